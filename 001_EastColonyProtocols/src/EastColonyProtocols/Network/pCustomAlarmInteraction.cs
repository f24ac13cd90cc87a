using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.CustomData.Network;
using SNetwork;
using Player;
using EastColonyProtocols.Integration;
using static ChainedPuzzles.ChainedPuzzleManager;

namespace EastColonyProtocols.Network
{
    /// <summary>
    /// Packet carrying one chained puzzle interaction for a custom alarm.
    /// </summary>
    public struct pCustomAlarmInteraction
    {
        public eChainedPuzzleInteraction type;
    }
}
