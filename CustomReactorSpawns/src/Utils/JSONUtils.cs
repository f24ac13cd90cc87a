/*
 * Reads and writes game data as JSON using Newtonsoft. Files are looked up by name, with a .json
 * extension added, in the custom folder reported by the MTFO config manager.
 */
using MTFO.Managers;
using Newtonsoft.Json;
using System.IO;

namespace CustomReactorSpawns.Utils;

public static class JSONUtils
{
    public static string GameDataFile = "GameData_21989";
    /// <summary>
    /// Uses Gamedata to get the correct GameData as per user configuration
    /// </summary>
    public static bool TryGetData<T>(string file, out T LoadedData)
    {
        // The out value is set before any check, so each failed path leaves it at default.
        LoadedData = default;
        if (ConfigManager.HasCustomContent)
        {
            var gameDatasLocation = file + ".json";
            var dataPath = Path.Combine(ConfigManager.CustomPath, gameDatasLocation);
            if (Directory.Exists(ConfigManager.CustomPath) && File.Exists(dataPath))
            {
                // Read or parse errors are not caught here and pass on to the caller.
                LoadedData = JsonConvert.DeserializeObject<T>(File.ReadAllText(dataPath));
                Logger.LogMessage($"Successfully loaded custom data for {typeof(T).Name} !!");
                // A file holding only a JSON null deserializes to null, so this returns false even
                // after the success message.
                return LoadedData != null;
            }
            else
            {
                Logger.LogWarning($"{dataPath} does not exist!!");
                return false;
            }
        }
        else
        {
            Logger.LogError($"{ConfigManager.GameDataPath} directory Does not exist! cannot load Data");
            Logger.LogFatal("Reminder that the current path loaded is " + ConfigManager.GameDataPath);
            return false;
        }
    }

    public static string Serialize<T>(T Data)
    {
        return JsonConvert.SerializeObject(Data, Formatting.Indented);
    }

    /// <summary>
    /// Returns default for T, null for reference types, whenever loading fails.
    /// </summary>
    public static T GetData<T>(string file)
    {
        TryGetData(file, out T Data);
        return Data;
    }
    /// <summary>
    /// Checks the game data folder, not the custom folder that TryGetData reads from.
    /// </summary>
    public static bool DoesPackageExist => Directory.Exists(ConfigManager.GameDataPath);
}
