// The start: what BepInEx and the game do at start-up, no more. It points the plug-in, config and
// MTFO custom paths at a data folder, loads every [BepInPlugin] class of the two plug-ins and raises
// the game's start menu.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.IL2CPP;
using MTFO.Managers;

public static class Program
{
    public static void Main(string[] args) => Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"));

    public static void Start(string dataFolder)
    {
        Paths.PluginPath = Path.Combine(dataFolder, "plugins");
        Paths.ConfigPath = Path.Combine(dataFolder, "config");
        ConfigManager.GameDataPath = dataFolder;
        ConfigManager.CustomPath = Path.Combine(dataFolder, "custom");
        Assembly[] plugins = { typeof(EastColonyProtocols.EastColony.CoreMain).Assembly, typeof(CustomReactorSpawns.Entry).Assembly };
        foreach (Type type in plugins.SelectMany(a => a.GetTypes()).Where(t => t.GetCustomAttribute<BepInPlugin>() != null))
            ((BasePlugin)Activator.CreateInstance(type)).Load();
        new StartMainGame().Start();
    }
}
