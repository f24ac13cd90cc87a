/*
 * Static entry point that deserializes a chained puzzle data block through the generic manager and
 * does not keep the result.
 */
using GameData;

public class CustomChainedPuzzleDataBlock : CustomGameDataBlockManager<ChainedPuzzleDataBlock>
{
	public static void AddDataBlock()
	{
		GetCustomDataBlocks();
	}
}
