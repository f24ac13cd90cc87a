/*
 * Before a security door is set up as locked without a key, replaces [LAST_WAVE_COUNT] in its
 * interaction text with the reactor wave count of the active objective on the layer the door leads
 * to.
 */
using LevelGeneration;
using HarmonyLib;
using GameData;

namespace Modules
{
	public class SecurityDoorsModifiers
	{
		[HarmonyPatch(typeof(LG_SecurityDoor), nameof(LG_SecurityDoor.SetupAsLockedNoKey))]
		public class PATCH_LG_SecurityDoor
		{
			private static void Prefix(LG_SecurityDoor __instance, ref string interactionText)
			{
				WardenObjectiveDataBlock block = WardenObjectiveManager.ActiveWardenObjective(__instance.LinksToLayerType);
				// With no objective or zero waves, the placeholder text stays unchanged.
				if (block != null && block.ReactorWaves.Count > 0)
				{
					int numwaves = block.ReactorWaves.Count;
					interactionText = interactionText.Replace("[LAST_WAVE_COUNT]", numwaves.ToString());
				}
			}
		}
	}
}
