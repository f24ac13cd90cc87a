/*
 * Declares an example class whose constructor sets nothing.
 */
using LevelGeneration;

namespace DEBUG
{
	public class LevelLayoutDataBlockExample
	{
		public LevelLayoutDataBlockExample()
		{
		}
	}
}
