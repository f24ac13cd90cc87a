/*
 * After a reactor finishes building, the host finds the settings entry whose objective ID matches
 * its layer's active objective. It then stores that entry per layer for the reactor update patch.
 */
using CustomReactorSpawns.Managers;
using GameData;
using HarmonyLib;
using LevelGeneration;
using SNetwork;

namespace CustomReactorSpawns.Patches;

[HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.OnBuildDone))]
class Patch_ReactorBuildDone
{
    static void Postfix(LG_WardenObjective_Reactor __instance)
    {
        // Only the host spawns waves, and nothing happens if the settings file failed to load.
        if (SNet.IsMaster && Entry.ReactorSpawnSettings != null)
        {
            // A container left from an earlier level's reactor in this layer is dropped first.
            Patch_ReactorUpdate.m_containers.Remove(__instance.SpawnNode.LayerType);
            foreach (var c in Entry.ReactorSpawnSettings)
            {
                // Every entry is checked against the objective, so when several entries share an
                // ID the last one overwrites the earlier ones.
                if (c.TargetWardenObjectiveID == WardenObjectiveManager.ActiveWardenObjective(__instance.SpawnNode.LayerType).persistentID)
                {
                    if (!Patch_ReactorUpdate.m_containers.ContainsKey(__instance.SpawnNode.LayerType))
                    {
                        Patch_ReactorUpdate.m_containers.Add(__instance.SpawnNode.LayerType, c);
                    }
                    else
                    {
                        Patch_ReactorUpdate.m_containers[__instance.SpawnNode.LayerType] = c;
                    }
                    Logger.LogMessage("Successfully loaded custom zone spawns for Layer" + __instance.SpawnNode.LayerType.ToString());
                }
            }
        }
    }
}
