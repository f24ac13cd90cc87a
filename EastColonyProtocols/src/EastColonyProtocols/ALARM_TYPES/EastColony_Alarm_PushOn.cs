/*
 * Alarm that keeps the base setup and, when its chained puzzle is solved, raises the PushOn event
 * through CoreMain.ListenerManager with two empty strings.
 */
using ChainedPuzzles;
using EastColonyProtocols.EastColony;
using eEVENTS;
using GameData;

namespace EastColonyProtocols.ALARM_TYPES
{
    public class EastColony_Alarm_PushOn : EastColony_Alarm_Base
    {
        public override void OnPuzzleSetup(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            base.OnPuzzleSetup(instance, data);
            action_OnPuzzleSolved += OnPuzzleSolvedPushOn;
        }

        public void OnPuzzleSolvedPushOn()
        {
            CoreMain.ListenerManager.CallListeners(eECPEventType.PushOn, "", "");
        }
    }
}
