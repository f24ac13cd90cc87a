/*
 * Event kinds for alarms, terminal pings and input, puzzle stages, reactor startup and setup, and
 * push-on.
 */
using EastColonyProtocols.Network;

namespace eEVENTS
{
    public enum eECPEventType
    {
        AlarmEnded,
        AlarmStarted,
        AlarmSustained,
        OnTerminalPing,
        OnTerminalInput,
        OnPuzzleDone,
        OnPuzzleStarted,
        OnPuzzleSolved,
        OnReactorStartUp,
        PushOn,
        OnReactorSetup,
    }
}
