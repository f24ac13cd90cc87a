/*
 * Harmony patches that bend the game's drama state machine and combat music around a boss fight.
 * Setting up one named enemy turns on DramaStateManager.BossFight, which forces
 * DramaManager.GoToCombat to true. That enemy's death stops survival waves, clears the flag and
 * unlocks a door through a warden event, and level cleanup or session reset also clears the flag.
 * The sneaking and alert updates are skipped whenever DramaStateManager.OverrideDramaStateCheck
 * switches the state itself.
 */
using EastColonyProtocols.Managers;
using GameData;
using Mastermind;
using System;
using System.Collections.Generic;
using UnhollowerBaseLib;
using UnityEngine;
using Enemies;
using Globals;
using EastColonyProtocols.Utils;
using LevelGeneration;

namespace EastColonyProtocols.DramaStates
{
    class Patch_DramaState
    {
        [HarmonyLib.HarmonyPatch(typeof(DramaManager), nameof(DramaManager.GoToCombat), HarmonyLib.MethodType.Getter)]
        public class Patch_DRAMA_GoToCombat
        {
            /// <summary>
            /// This only raises the result to true; with BossFight off, the game's own value passes
            /// through.
            /// </summary>
            public static void Postfix(ref bool __result)
            {
                if (DramaStateManager.BossFight)
                {
                    __result = true;
                }
            }
        }
        [HarmonyLib.HarmonyPatch(typeof(DRAMA_Sneaking), nameof(DRAMA_Sneaking.Update))]
        public class Patch_DRAMA_Sneaking_UPDATE
        {
            /// <summary>
            /// Returning false skips the game's Update. The getter runs on every call and may
            /// itself switch to Combat or Encounter, in which case the sneaking update does not
            /// run.
            /// </summary>
            public static bool Prefix(DRAMA_Sneaking __instance)
            {
                return !DramaStateManager.OverrideDramaStateCheck;
            }
        }

        [HarmonyLib.HarmonyPatch(typeof(DRAMA_Alert), nameof(DRAMA_Alert.Update))]
        public class Patch_DRAMA_Alert_UPDATE
        {
            public static bool Prefix(DRAMA_Alert __instance)
            {
                return !DramaStateManager.OverrideDramaStateCheck;
            }
        }
        [HarmonyLib.HarmonyPatch(typeof(DRAMA_Encounter), nameof(DRAMA_Encounter.Update))]
        public class Patch_DRAMA_Encounter_UPDATE
        {
            public static void Postfix(DRAMA_Encounter __instance)
            {
                // This simplifies to GoToSneaking || GoToExploration || GoToAlert; any of these
                // sends the encounter state to Alert after the game's own update.
                if (!(!DramaManager.GoToSneaking && !DramaManager.GoToExploration) || DramaManager.GoToAlert)
                {
                    DramaManager.ChangeState(DRAMA_State.Alert, true);
                }
            }
        }
        [HarmonyLib.HarmonyPatch(typeof(MUS_CombatBase), nameof(MUS_CombatBase.Enter))]
        public class Patch_MUS_CombatEncounter_ENTER
        {
            public static void Prefix(MUS_CombatBase __instance)
            {
                // Only the encounter combat state is retuned, and the block is chosen by Tension
                // before the original Enter runs. Exactly 100 picks block 22, above 60 picks 21
                // (for example 75), and anything else, including 60, picks 13.
                if (__instance.IsEquals<MUS_CombatEncounter>())
                {
                    if (DramaManager.Tension == 100f)
                    {
                        __instance.m_dataBlock = MusicStateDataBlock.GetBlock(22u);
                    }
                    else if (DramaManager.Tension > 60f)
                    {
                        __instance.m_dataBlock = MusicStateDataBlock.GetBlock(21u); 
                    }
                    else
                    {
                        __instance.m_dataBlock = MusicStateDataBlock.GetBlock(13u);
                    }
                }
            }
        }
    }

    class Patch_Enemy
    {
        [HarmonyLib.HarmonyPatch(typeof(EnemyAgent), nameof(EnemyAgent.Setup))]
        public class Patch_EnemyAgent
        {
            public static void Postfix(EnemyAgent __instance, pEnemySpawnData spawnData)
            {
                // Matched by the enemy data block's name string, so renaming that block turns the
                // boss logic off.
                if (__instance.EnemyData.name == "Tank_Rampage_Killable_Fast")
                {
                    DramaStateManager.BossFight = true;
                    // Built once per boss and captured by the death callback below.
                    List<WardenObjectiveEventData> triggers = new List<WardenObjectiveEventData>()
                    {
                        new WardenObjectiveEventData()
                        {
                            WardenIntel = "BIOMASS HAS BEEN ELIMINATED. The Door to <color=orange>EXTRACTION</color> is unlocked.",
                            LocalIndex = eLocalZoneIndex.Zone_1,
                            Type = eWardenObjectiveEventType.UnlockSecurityDoor,
                            Delay = 2f, 
                            Layer =  LG_LayerType.MainLayer, 
                            Trigger = eWardenObjectiveEventTrigger.OnEnd
                        }
                    };

                    Action action = () =>
                    {
                        if (Mastermind.Mastermind.Current.m_events != null)
                        {
                            // Walks from the last index down, which stays correct even if
                            // StopEvent shrinks m_events.
                            for (int i = Mastermind.Mastermind.Current.m_events.Count - 1; i >= 0; i--)
                            {
                                MastermindEvent m = Mastermind.Mastermind.Current.m_events[i];
                                if (m.IsEquals<SurvivalWave>())
                                {
                                    m.StopEvent();
                                }
                            }
                        }

                        DramaStateManager.BossFight = false;
                        // Runs the single OnEnd event, which after its Delay of 2 unlocks the
                        // main-layer Zone_1 security door and shows the intel text.
                        WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(triggers.ToCppList(), eWardenObjectiveEventTrigger.OnEnd, false);
                    };
                    __instance.OnDeadCallback += (Il2CppSystem.Action)action;
                }
            }
        }
    }
    #region GlobalPatch
    class Patch_Global
    {
        [HarmonyLib.HarmonyPatch(typeof(Global))]
        internal class Inject_Global
        {
            [HarmonyLib.HarmonyPostfix]
            [HarmonyLib.HarmonyPatch("OnLevelCleanup")]
            internal static void Post_OnLevelCleanup()
            {
                // Clears the flag so an unfinished boss fight does not keep forcing combat in the
                // next level.
                DramaStateManager.BossFight = false;
            }

            [HarmonyLib.HarmonyPostfix]
            [HarmonyLib.HarmonyPatch("OnResetSession")]
            internal static void Post_OnResetSession()
            {
                DramaStateManager.BossFight = false;
            }
        }

    }
    #endregion
    }
