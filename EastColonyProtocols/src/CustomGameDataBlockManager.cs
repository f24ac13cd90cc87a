/*
 * Reads the JSON text at the path that GetPath returns and deserializes it into a single data
 * block of type T. Because both methods are static, GetCustomDataBlocks always uses this class's
 * GetPath.
 */
using GameData;
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

public class CustomGameDataBlockManager<T> where T : GameDataBlockBase<T>, new()
{
	public static string GetPath()
	{ return "None"; }

	public static T GetCustomDataBlocks()
	{
		return JsonConvert.DeserializeObject<T>(File.ReadAllText(GetPath()));
	}
}
