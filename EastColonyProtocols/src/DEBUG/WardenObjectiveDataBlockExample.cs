/*
 * Constructor creates a warden objective data block and sets only its type to central generator
 * cluster.
 */
using GameData;
using UnhollowerBaseLib;

namespace DEBUG
{
	public class WardenObjectiveDataBlockExample
	{
		public WardenObjectiveDataBlockExample()
		{
			WardenObjectiveDataBlock WardenObjectiveDataBlock = new WardenObjectiveDataBlock();

			WardenObjectiveDataBlock.Type = eWardenObjectiveType.CentralGeneratorCluster;
		}
	}
}
