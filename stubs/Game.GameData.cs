// Stand-in for the game's data blocks and clock (GameData): blocks kept by id, the expedition's
// layer data, and a frame that moves the clock on and updates every live component.
using System.Collections.Generic;
using LevelGeneration;

namespace GameData
{
    public class GameDataBlockBase<T> where T : GameDataBlockBase<T>
    {
        private static readonly Dictionary<uint, T> s_blocks = new Dictionary<uint, T>();
        public uint persistentID;
        public string name;

        public static T GetBlock(uint id) => s_blocks.TryGetValue(id, out T block) ? block : null;

        /// <summary>Stand-in for the game loading its data blocks.</summary>
        public static void AddBlock(T block) => s_blocks[block.persistentID] = block;
    }

    public class ChainedPuzzleDataBlock : GameDataBlockBase<ChainedPuzzleDataBlock>
    {
        public Il2CppSystem.Collections.Generic.List<ChainedPuzzleComponent> ChainedPuzzle = new Il2CppSystem.Collections.Generic.List<ChainedPuzzleComponent>();
        public bool TriggerAlarmOnActivate;
        public bool UseRandomPositions;
        public bool OnlyShowHUDWhenPlayerIsClose;
    }

    public class ChainedPuzzleComponent
    {
        public uint PuzzleType;
    }

    public class WardenObjectiveDataBlock : GameDataBlockBase<WardenObjectiveDataBlock>
    {
        public eWardenObjectiveType Type;
        public Il2CppSystem.Collections.Generic.List<ReactorWaveData> ReactorWaves = new Il2CppSystem.Collections.Generic.List<ReactorWaveData>();
    }

    public class MusicStateDataBlock : GameDataBlockBase<MusicStateDataBlock>
    {
    }

    public class EnemyDataBlock : GameDataBlockBase<EnemyDataBlock>
    {
    }

    public class ReactorWaveData
    {
        public Il2CppSystem.Collections.Generic.List<ReactorWaveEnemyData> EnemyWaves = new Il2CppSystem.Collections.Generic.List<ReactorWaveEnemyData>();
    }

    public class ReactorWaveEnemyData
    {
        public float SpawnTimeRel;
        public eReactorWaveSpawnType SpawnType;
        public uint WaveSettings;
        public uint WavePopulation;
    }

    public enum eReactorWaveSpawnType
    {
        ClosestToReactor,
        InElevatorZone,
    }

    public enum eWardenObjectiveType
    {
        /// <summary>
        /// This is the only member, so its value is 0, while the game's enum has many objective
        /// types and gives this one a different number, so numbers stored for it differ from the
        /// game's.
        /// </summary>
        CentralGeneratorCluster,
    }

    public enum eLocalZoneIndex
    {
        Zone_0,
        Zone_1,
        Zone_2,
        Zone_3,
        Zone_4,
        Zone_5,
        Zone_6,
        Zone_7,
        Zone_8,
        Zone_9,
        Zone_10,
        Zone_11,
        Zone_12,
    }

    public enum eWardenObjectiveEventType
    {
        None,
        UnlockSecurityDoor,
    }

    public enum eWardenObjectiveEventTrigger
    {
        None,
        OnStart,
        OnMid,
        OnEnd,
    }

    public enum eExpeditionAccessibility
    {
        Lock_Auto,
        Event,
    }

    public class WardenObjectiveEventData
    {
        public string WardenIntel;
        public eLocalZoneIndex LocalIndex;
        public eWardenObjectiveEventType Type;
        public float Delay;
        public LG_LayerType Layer;
        public eWardenObjectiveEventTrigger Trigger;
    }

    public static class Clock
    {
        /// <summary>
        /// Time moves only when Frame adds to it or when it is set, unlike the game's clock, which
        /// follows the game's own frames.
        /// </summary>
        public static float Time;

        /// <summary>Stand-in for one frame of the game: the clock moves on and every live component updates.</summary>
        public static void Frame(float seconds = 0.5f)
        {
            Time += seconds;
            UnityEngine.Object.UpdateLive();
        }
    }

    public class ExpeditionInTierData
    {
        public bool Enabled;
        public eExpeditionAccessibility Accessibility;
        public BuildFromData BuildSecondaryFrom = new BuildFromData();
        public BuildFromData BuildThirdFrom = new BuildFromData();
        public ProgressionLockData CustomProgressionLock = new ProgressionLockData();
        public DescriptiveData Descriptive = new DescriptiveData();
        public ExpeditionData Expedition = new ExpeditionData();
        public int HostIDSeed;
        public uint LevelLayoutData;
        public LayerData MainLayerData = new LayerData();
        public LayerData SecondaryLayerData = new LayerData();
        public LayerData ThirdLayerData = new LayerData();
        public bool SecondaryLayerEnabled;
        public uint SecondaryLayout;
        public bool ThirdLayerEnabled;
        public uint ThirdLayout;
        public SeedData Seeds = new SeedData();
        public int SessionSeed;
        public SpecialOverrideData SpecialOverrideData = new SpecialOverrideData();
    }

    public class BuildFromData
    {
        public LG_LayerType LayerType;
        public eLocalZoneIndex Zone;
    }

    public class ProgressionLockData
    {
        public int AllClearedSectors;
        public int MainSectors;
        public int SecondarySectors;
        public int ThirdSectors;
    }

    public class DescriptiveData
    {
        public string DevInfo;
        public string EstimatedDuration;
        public int ExpeditionDepth;
        public string ExpeditionDescription;
        public bool IsExtraExpedition;
        public string Prefix;
        public string PublicName;
        public string RoleplayedWardenIntel;
    }

    public class ExpeditionData
    {
        public uint ComplexResourceData;
        public uint EnemyPopulation;
        public uint ExpeditionBalance;
        public uint FogSettings;
        public uint LightSettings;
        public uint ScoutWavePopulation;
        public uint ScoutWaveSettings;
    }

    public class LayerData
    {
        public ObjectiveData ObjectiveData = new ObjectiveData();
    }

    public class ObjectiveData
    {
        public uint DataBlockId;
    }

    public class SeedData
    {
        public int BuildSeed;
        public int FunctionMarkerOffset;
        public int LightJobSeedOffset;
        public int StandardMarkerOffset;
    }

    public class SpecialOverrideData
    {
        public float WeakResourceContainerWithPackChanceForLocked;
    }

    public class BulkheadDoorPlacementData
    {
        public eLocalZoneIndex ZoneIndex;
        public int AreaSeedOffset;
        public int MarkerSeedOffset;
        public ZonePlacementWeights PlacementWeights = new ZonePlacementWeights();
    }

    public class ZonePlacementData
    {
        public eLocalZoneIndex LocalIndex;
        public ZonePlacementWeights Weights = new ZonePlacementWeights();
    }

    public class ZonePlacementWeights
    {
        public float Start;
        public float Middle;
        public float End;
    }
}
