// Stand-in for the MTFO mod's ConfigManager: the custom data paths, set by the start.
using System.IO;

namespace MTFO.Managers
{
    public static class ConfigManager
    {
        public static string GameDataPath;
        public static string CustomPath;

        public static bool HasCustomContent => Directory.Exists(CustomPath);
    }
}
