using CustomReactorSpawns.Managers;
using GameData;
using HarmonyLib;
using LevelGeneration;
using SNetwork;
using System.Collections.Generic;

namespace CustomReactorSpawns.Patches;

[HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.Update))]
class Patch_ReactorUpdate
{
    /// <summary>
    /// Keyed by layer; each reactor build on the host drops its layer's entry, then fills it if an
    /// entry matches the layer's objective.
    /// </summary>
    public static Dictionary<LG_LayerType, SpawnContainer> m_containers = new();
    public static void Prefix(LG_WardenObjective_Reactor __instance)
    {
        if (SNet.IsMaster)
        {
            // Runs before every frame of the game's own update, so a wave spawned here is consumed
            // before the game would spawn it, and each wave index is consumed exactly once.
            if (__instance.m_spawnEnemies && __instance.m_currentEnemyWaveIndex < __instance.m_currentWaveData.EnemyWaves.Count)
            {
                ReactorWaveEnemyData enemyWaveData = __instance.m_currentWaveData.EnemyWaves[__instance.m_currentEnemyWaveIndex];
                // Same timing test as the game: the wave fires once progress passes its relative
                // spawn time.
                if (__instance.m_currentWaveProgress > enemyWaveData.SpawnTimeRel)
                {
                    eReactorWaveSpawnType spawnType = enemyWaveData.SpawnType;
                    // Waves pinned to the reactor or elevator are left to the game's own logic.
                    if (spawnType != eReactorWaveSpawnType.ClosestToReactor && spawnType != eReactorWaveSpawnType.InElevatorZone)
                    {
                        LG_Zone lg_Zone = null;
                        if (m_containers.TryGetValue(__instance.SpawnNode.LayerType, out SpawnContainer Container))
                        {
                            // The wave count is one-based here while the JSON keys are zero-based:
                            // the first reactor wave reads key 0.
                            if (Container.ReactorWaveDatas.TryGetValue(__instance.m_currentWaveCount - 1, out Spawns spawns))
                            {
                                // Enemy waves with no entry fall through to the game's normal
                                // spawning.
                                if (spawns.ReactorWaveIndex.TryGetValue(__instance.m_currentEnemyWaveIndex, out SpawnPoint Point))
                                {
                                    // The zone's first course node is the anchor; zones without
                                    // nodes cannot spawn.
                                    if (Builder.CurrentFloor.TryGetZoneByLocalIndex(Point.FromLayer, Point.CustomZoneIndex, out lg_Zone) && lg_Zone.m_courseNodes.Count > 0)
                                    {
                                        ushort WaveID = 0;
                                        Mastermind.Mastermind.Current.TriggerSurvivalWave(lg_Zone.m_courseNodes[0], enemyWaveData.WaveSettings, enemyWaveData.WavePopulation, ref WaveID, SurvivalWaveSpawnType.InSuppliedCourseNodeZone, 0f);
                                        __instance.m_enemyWaveID = WaveID;
                                        // Advancing the index keeps this wave from firing again on
                                        // the next frame.
                                        __instance.m_currentEnemyWaveIndex++;
                                    }
                                    else
                                    {
                                        // The index is not advanced here, so the game's own update
                                        // spawns this wave its usual way.
                                        Logger.LogFatal("ERROR: CustomZoneIndex " + Point.CustomZoneIndex + " does not exist in Layer " + Point.FromLayer);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
