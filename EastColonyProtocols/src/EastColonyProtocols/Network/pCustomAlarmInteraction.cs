/*
 * Network payload that carries one chained-puzzle interaction type for a custom alarm.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using SNetwork;
using Player;
using static ChainedPuzzles.ChainedPuzzleManager;

namespace EastColonyProtocols.Network
{
    public struct pCustomAlarmInteraction
    {
        public eChainedPuzzleInteraction type;
    }
}
