/*
 * Wraps a survival wave with a hold flag that HoldWave sets. A Harmony prefix on the wave's
 * MastermindUpdate skips the original update while the manager reports that wave's event ID as
 * held.
 */
using Mastermind;
using HarmonyLib;
using BepInEx.Logging;
namespace SurvivalWavesModifier
{
	public class SurvivalWaveModifier
	{
		public bool holding;
		public SurvivalWave survivalWave;

		public SurvivalWaveModifier(SurvivalWave survivalWave)
		{
			this.survivalWave = survivalWave;
		}
		public void HoldWave(bool hold)
		{
			holding = hold;
		}

		[HarmonyPatch(typeof(SurvivalWave))]
		[HarmonyPatch("MastermindUpdate")]
		public class Patch_SurvivalWave
		{
			public static bool Prefix(SurvivalWave __instance)
			{
				// Returning false from a Harmony prefix skips the original method for this frame.
				if (MasterMindModifierManager.Current.IsWaveHolding(__instance.EventID))
					return false;
				else
					return true;
			}
		}
	}
}
