// Stand-in for BepInEx (BepInEx, BepInEx.IL2CPP, BepInEx.Logging): the plug-in attribute and base
// class, the paths the start sets, and log sources that print "[Level:Source] message".
using System;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name;

        /// <summary>
        /// GUID and Version are taken but dropped, so only Name is readable here, while BepInEx's
        /// own attribute keeps all three.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.Name = Name;
        }
    }

    public static class Paths
    {
        public static string PluginPath;
        public static string ConfigPath;
    }
}

namespace BepInEx.IL2CPP
{
    public abstract class BasePlugin
    {
        public Logging.ManualLogSource Log;

        protected BasePlugin()
        {
            Log = Logging.Logger.CreateLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? GetType().Name);
        }

        public abstract void Load();
    }
}

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new ManualLogSource { SourceName = sourceName };
    }

    public class ManualLogSource
    {
        public string SourceName;

        private void Log(string level, object data) => Console.WriteLine("[" + level + ":" + SourceName + "] " + data);

        public void LogMessage(object data) => Log("Message", data);

        public void LogDebug(object data) => Log("Debug", data);

        public void LogWarning(object data) => Log("Warning", data);

        public void LogError(object data) => Log("Error", data);

        public void LogFatal(object data) => Log("Fatal", data);
    }
}
