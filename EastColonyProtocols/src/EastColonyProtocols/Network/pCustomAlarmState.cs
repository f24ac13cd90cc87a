/*
 * Network state for a custom alarm: the puzzle status, a survival-wave event ID, and active and
 * solved flags. ToString reports only the status.
 */
using Il2CppSystem;
using ChainedPuzzles;
namespace EastColonyProtocols.Network
{
	public struct pCustomAlarmState
	{
		public eChainedPuzzleStatus status;
		public ushort currentSurvivalWave_EventID;
		public bool isActive;
		public bool isSolved;
		public override string ToString()
		{
			return "pChainedPuzzleState. status: " + status.ToString();
		}
	}
}
