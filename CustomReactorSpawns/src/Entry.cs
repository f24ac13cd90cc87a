/*
 * Registers the plugin, applies every Harmony patch in this assembly, then loads the reactor spawn
 * settings from custom game data.
 */
using BepInEx;
using BepInEx.IL2CPP;
using CustomReactorSpawns.Managers;
using CustomReactorSpawns.Utils;
using HarmonyLib;
using System.Collections.Generic;

namespace CustomReactorSpawns;

[BepInPlugin("com.caldatra.CRS", "CRS", "0.0.1")]
public class Entry : BasePlugin
{
    public static List<SpawnContainer> ReactorSpawnSettings;
    public override void Load()
    {
        var harmony = new Harmony("CRS");
        harmony.PatchAll();
        // Stays null when loading fails, and the reactor build patch then assigns no custom
        // spawns.
        JSONUtils.TryGetData("CustomReactorSpawns", out ReactorSpawnSettings);
    }
}
