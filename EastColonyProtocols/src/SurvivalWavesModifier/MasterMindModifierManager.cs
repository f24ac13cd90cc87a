/*
 * Keeps a static instance, recreated after the main game's Start, that holds survival wave
 * modifiers. It finds an active enemy group by survival-wave event ID. It also reports whether any
 * registered modifier for an event ID is holding, and the SurvivalWave patch uses that answer to
 * skip wave updates.
 */
using HarmonyLib;
using BepInEx.Logging;
using Enemies;
using Mastermind;
using System.Collections.Generic;

namespace SurvivalWavesModifier
{
	public class MasterMindModifierManager
	{
		public static MasterMindModifierManager Current;
		public List<SurvivalWaveModifier> modifiers = new List<SurvivalWaveModifier>();

		public bool TryGetEnemyGroupBySurvivalWaveEventID(ushort EventID, out EnemyGroup GrouptoGet)
		{
			GrouptoGet = null;
			// Returns the first active group whose wave event ID matches. It returns false when
			// Mastermind is absent or has no active groups.
			if (Mastermind.Mastermind.Current != null && Mastermind.Mastermind.Current.m_activeGroups.Count > 0)
				foreach (var ActiveGroup_EnemyGroup in Mastermind.Mastermind.Current.m_activeGroups)
				if(ActiveGroup_EnemyGroup != null && ActiveGroup_EnemyGroup.SurvivalWave.EventID == EventID)
					{
						GrouptoGet = ActiveGroup_EnemyGroup;
						return true;
					}

			return false;
		}

		public bool IsWaveHolding(ushort EventID)
		{
		// One holding modifier with the matching event ID is enough. Null entries are skipped.
		foreach(var wavemod in modifiers)
				if (wavemod!= null && wavemod.survivalWave.EventID == EventID && wavemod.holding)
					return true;
			return false;
	    }

		[HarmonyPatch(typeof(StartMainGame), "Start")]
		public class Patch_StartMainGame
		{
			public static void Postfix()
			{
				Current = new MasterMindModifierManager();
				BepInEx.Logging.Logger.CreateLogSource("hellow2").LogMessage("MasterMindModifierManager initiated!");
			}
		}
	}
}
