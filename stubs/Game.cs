// Stand-in for the game itself (global types, AK, AIGraph, CellMenu, CullingSystem, Enemies, Globals,
// Player, SNetwork, Mastermind): plain holders that keep the state the plug-ins set, and the game
// methods the plug-ins patch.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AIGraph;
using CellMenu;
using Enemies;
using GameData;
using LevelGeneration;
using UnityEngine;

/// <summary>
/// Posts are only recorded, in Posted and in PostedAnywhere, and no sound plays, while the game's
/// player sends each event to its sound engine.
/// </summary>
public class CellSoundPlayer
{
    /// <summary>Every sound posted by any player, in order.</summary>
    public static readonly List<uint> PostedAnywhere = new List<uint>();
    public readonly List<uint> Posted = new List<uint>();

    public CellSoundPlayer(Vector3 position = default)
    {
    }

    public void Post(uint eventID)
    {
        Posted.Add(eventID);
        PostedAnywhere.Add(eventID);
    }
}

public static class ColorExt
{
    public static Color Hex(this string hex) => new Color(hex);
}

public class DRAMA_Alert
{
    public int m_updates;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() => m_updates++;
}

public class DRAMA_Encounter
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}

public class DRAMA_Sneaking
{
    public int m_updates;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() => m_updates++;
}

public enum DRAMA_State
{
    Alert,
    Combat,
    Encounter,
}

public static class DramaManager
{
    /// <summary>What the game itself computes for GoToCombat.</summary>
    public static bool m_goToCombat;
    public static bool GoToEncounter;
    public static bool GoToSneaking;
    public static bool GoToExploration;
    public static bool GoToAlert;
    public static float Tension;
    public static DRAMA_State CurrentStateEnum;

    public static bool GoToCombat { [MethodImpl(MethodImplOptions.NoInlining)] get => m_goToCombat; }

    public static void ChangeState(DRAMA_State state, bool forceChange) => CurrentStateEnum = state;
}

public enum ePUIMessageStyle
{
    Default,
    Error,
    DEFEND_CORE,
}

public static class GOUtil
{
    public static T SpawnChildAndGetComp<T>(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent) where T : MonoBehaviour
    {
        // rotation and parent are ignored and the prefab is not copied: a new object gets a fresh
        // component of the type of the prefab's first component, while the game instantiates the
        // prefab under parent and takes T from it.
        T component = (T)new GameObject().AddComponent(prefab.m_components[0].GetType());
        component.transform.position = position;
        return component;
    }
}

public static class GuiManager
{
    public static InteractionGuiLayer InteractionLayer = new InteractionGuiLayer();
    public static PlayerGuiLayer PlayerLayer = new PlayerGuiLayer();
}

public class InteractionGuiLayer
{
    public bool MessageVisible;
    public string m_message;

    public void SetMessage(string message, ePUIMessageStyle style, int priority)
    {
        m_message = message;
    }
}

public class PlayerGuiLayer
{
    public WardenIntelGui m_wardenIntel = new WardenIntelGui();
}

public class WardenIntelGui
{
    public readonly List<string> m_subObjectiveMessages = new List<string>();

    public void ShowSubObjectiveMessage(string header, string message, bool flash = false, System.Action onDone = null) => m_subObjectiveMessages.Add(message);
}

public class MUS_CombatBase : Il2CppSystem.Object
{
    public MusicStateDataBlock m_dataBlock;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Enter()
    {
    }
}

public class MUS_CombatEncounter : MUS_CombatBase
{
}

public enum MUS_State
{
    Alert,
}

public class MusicManager
{
    public static MusicManager Current = new MusicManager();
    public MusicMachine m_machine = new MusicMachine();

    public static MusicMachine Machine => Current.m_machine;
}

public class MusicMachine
{
    public MUS_State CurrentState;
    public CellSoundPlayer Sound = new CellSoundPlayer();
}

public static class RundownManager
{
    public static ExpeditionInTierData ActiveExpedition;
}

public class StartMainGame
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }
}

public enum SurvivalWaveSpawnType
{
    InSuppliedCourseNodeZone,
    InRelationToClosestAlivePlayer,
    Event,
}

namespace AIGraph
{
    public class AIG_CourseNode
    {
        public LG_LayerType LayerType;
        public LG_Area m_area;
    }
}

namespace AK
{
    public static class EVENTS
    {
        /// <summary>
        /// These are small plain numbers, not the hashed event ids the game's sound bank uses.
        /// </summary>
        public const uint LIGHTS_OFF_GLOBAL = 1;
        public const uint ALARM_AMBIENT_LOOP = 2;
        public const uint ALARM_AMBIENT_STOP = 3;
        public const uint REACTOR_POWER_LEVEL_2_TO_1_TRANSITION = 4;
        public const uint REACTOR_POWER_LEVEL_2_TO_3_TRANSITION = 5;
        public const uint REACTOR_POWER_LEVEL_3_TO_2_TRANSITION = 6;
        public const uint COMBAT_REGULAR = 7;
        public const uint MUSIC_COMBAT = 8;
        public const uint APEX_COMBAT_REGULAR = 9;
        public const uint MUSIC_APEX_COMBAT = 10;
        public const uint DISTANT_ROAR_TANK = 11;
        public const uint DISTANT_ROAR_LARGE = 12;
    }
}

namespace CellMenu
{
    public class CM_ExpeditionIcon_New
    {
        public eExpeditionAccessibility Accessibility;
        public TextLabel m_decryptErrorText = new TextLabel();
    }

    public class TextLabel
    {
        public string text;
    }

    public class CM_PageRundown_New
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIconStatus(CM_ExpeditionIcon_New icon, eExpeditionIconStatus wantedStatus, string mainFinishCount, string secondFinishCount, string thirdFinishCount, string allFinishedCount)
        {
        }
    }

    public enum eExpeditionIconStatus
    {
    }
}

namespace CullingSystem
{
    public class C_Light
    {
    }
}

namespace Enemies
{
    public class Dam_EnemyDamageBase
    {
        public Il2CppSystem.Collections.Generic.List<Dam_EnemyDamageLimb> DamageLimbs = new Il2CppSystem.Collections.Generic.List<Dam_EnemyDamageLimb>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup(EnemyAgent owner, float startingHealthRel, float startingGlueRel)
        {
        }
    }

    public class Dam_EnemyDamageLimb
    {
        public eLimbDamageType m_type;
    }

    public enum eLimbDamageType
    {
        Normal,
        Armor,
    }

    public class EnemyAgent
    {
        public EnemyDataBlock EnemyData;
        public Dam_EnemyDamageBase Damage = new Dam_EnemyDamageBase();
        public Il2CppSystem.Action OnDeadCallback;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup(pEnemySpawnData spawnData)
        {
        }
    }

    public class EnemyGroup
    {
        public Mastermind.SurvivalWave SurvivalWave;
    }

    public struct pEnemySpawnData
    {
    }
}

namespace Globals
{
    public static class Global
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnLevelCleanup()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnResetSession()
        {
        }
    }
}

namespace Player
{
    public class PlayerAgent
    {
    }
}

namespace SNetwork
{
    public static class SNet
    {
        /// <summary>
        /// Starts true, so the code runs as host, while in the game this tells whether this client
        /// hosts the session.
        /// </summary>
        public static bool IsMaster = true;
    }
}

namespace Mastermind
{
    /// <summary>Keeps the live events; each frame runs every survival wave's MastermindUpdate.</summary>
    public class Mastermind : MonoBehaviour
    {
        private static Mastermind s_current;
        private ushort m_lastEventID;
        public Il2CppSystem.Collections.Generic.List<MastermindEvent> m_events = new Il2CppSystem.Collections.Generic.List<MastermindEvent>();
        public Il2CppSystem.Collections.Generic.List<EnemyGroup> m_activeGroups = new Il2CppSystem.Collections.Generic.List<EnemyGroup>();

        public static Mastermind Current
        {
            get
            {
                if (s_current == null)
                {
                    s_current = new GameObject().AddComponent<Mastermind>();
                    DontDestroyOnLoad(s_current);
                }
                return s_current;
            }
        }

        /// <summary>
        /// Only records a SurvivalWave and hands out ids from a counter, so the first is 1. No
        /// enemies spawn, and the delay, scream, trickle and position arguments are dropped, while
        /// the game spawns the wave.
        /// </summary>
        public bool TriggerSurvivalWave(AIG_CourseNode refNode, uint settingsID, uint populationDataID, ref ushort eventID, SurvivalWaveSpawnType spawnType = SurvivalWaveSpawnType.InRelationToClosestAlivePlayer, float spawnDelay = 0f, bool playScreamOnSpawn = false, bool doTrickleSettings = false, Vector3 position = default)
        {
            eventID = ++m_lastEventID;
            m_events.Add(new SurvivalWave { EventID = eventID, m_courseNode = refNode, m_settingsID = settingsID, m_populationID = populationDataID, m_spawnType = spawnType });
            return true;
        }

        public bool TryGetEvent(ushort eventID, ref MastermindEvent mastermindEvent)
        {
            mastermindEvent = m_events.Find(e => e.EventID == eventID);
            return mastermindEvent != null;
        }

        public void Update()
        {
            foreach (MastermindEvent mastermindEvent in m_events.ToArray())
                (mastermindEvent as SurvivalWave)?.MastermindUpdate();
        }
    }

    public class MastermindEvent : Il2CppSystem.Object
    {
        public ushort EventID;

        public void StopEvent() => Mastermind.Current.m_events.Remove(this);
    }

    public class SurvivalWave : MastermindEvent
    {
        public AIG_CourseNode m_courseNode;
        public uint m_settingsID;
        public uint m_populationID;
        public SurvivalWaveSpawnType m_spawnType;
        public int m_updates;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MastermindUpdate() => m_updates++;
    }
}
