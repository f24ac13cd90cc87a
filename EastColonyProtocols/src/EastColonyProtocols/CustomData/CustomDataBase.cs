/*
 * Loads JSON config from the BepInEx config folder into typed objects. The self-referencing
 * generic constraint lets each subclass, such as LG_Warden_ReactorData or EnemyGroupDataOverride,
 * call GetData and receive its own type.
 */
using BepInEx;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;


namespace EastColonyProtocols.CustomData
{
    public class CustomDataBase<T> where T: CustomDataBase<T>
    {
        public static string GameDataFile = "GameData_21989";

        public static T GetData(string file)
        {
            string path = Paths.ConfigPath + "/Rundowns/ECP";
            if (Directory.Exists(path))
            {
                return JsonConvert.DeserializeObject<T>(
                    File.ReadAllText(path + "/custom/" + file + ".json")
                    );
            }
            return null;
        }
    }

    public class LG_Warden_ReactorData : CustomDataBase<LG_Warden_ReactorData>
    {
        public List<ModifiedReactor> ModifiedReactors { get; set; }
        public class ModifiedReactor
        {
            public uint ObjectiveID { get; set; }
            public LevelGeneration.LG_LayerType Layer { get; set; }
            public List<ReactorWave> ReactorWaves { get; set; }
            public bool Enabled { get; set; }
        }
    }

    public class EnemyGroupDataOverride : CustomDataBase<EnemyGroupDataOverride>
    {
        public List<OverrideEnemyGroupsData> OverrideEnemyGroups { get; set; }


        public class OverrideEnemyGroupsData
        {
            public uint LevelLayout { get; set; }
            public LevelGeneration.LG_LayerType Layer { get; set; }
            public GameData.eLocalZoneIndex LocalIndex { get; set; }
            public List<uint> EnemyGroupDataBlocks { get; set; }
            public bool Enabled { get; set; }
        }
    }
   
   
}
