/*
 * Loads optional custom JSON data from an ECP folder under the BepInEx plugin path. TryGetData
 * logs errors and returns false when the package folder is missing. It returns false without
 * logging when the custom folder or the file is absent. It succeeds only when the deserialized
 * value is not null.
 */
using Enemies;
using Newtonsoft.Json;
using System.IO;
using Player;
using BepInEx;

namespace EastColonyProtocols.Utils
{
	public static class JSONUtils
	{
		public static string PluginPath = Paths.PluginPath;
		public static string PackageDirectory = PluginPath + "/ECP/";
		public static string CustomDataDirectory = PackageDirectory + "/custom/";
		public static string GameDataFile = "GameData_21989";
		public static bool DoesECPExist => Directory.Exists(PackageDirectory);
		public static bool TryGetData<T>(string file, out T LoadedData)
		{
			// The out value starts as default(T), so callers see default on every false path that
			// is reached before deserializing.
			LoadedData = default(T);
			if (!DoesECPExist)
			{
				EastColony.ECPLogger.LogError($"ECP Does not exist! cannot load Data");
				EastColony.ECPLogger.LogFatal($"Reminder that the current path loaded is {PackageDirectory}");
				return false;
			}

			// Callers pass a bare name and ".json" is appended, so "LG_WardenData" looks for
			// LG_WardenData.json in the custom folder.
			string Path = CustomDataDirectory + file + ".json";
			if (Directory.Exists(CustomDataDirectory) && File.Exists(Path))
			{
				LoadedData = JsonConvert.DeserializeObject<T>(File.ReadAllText(Path));
				EastColony.ECPLogger.LogMessage($"Successfully loaded custom data for {typeof(T).Name} !!");
				// Success is logged before the null check, so a file holding JSON null logs
				// success yet returns false.
				return LoadedData != null;
			}
			return false;
		}
	}
}
