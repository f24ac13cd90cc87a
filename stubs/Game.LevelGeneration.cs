// Stand-in for the game's level (LevelGeneration): the floor with its zones, areas, lights and
// terminals, the reactor, security doors and the warden objective's events, kept as plain state.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AIGraph;
using CullingSystem;
using GameData;
using UnityEngine;

namespace LevelGeneration
{
    public enum LG_LayerType
    {
        MainLayer,
        SecondaryLayer,
        ThirdLayer,
    }

    public enum eReactorStatus
    {
        Startup_intro,
        Startup_intense,
        Startup_waitForVerify,
        Startup_complete,
    }

    public enum TERM_Command
    {
        ReactorStartup,
        UplinkConnect,
        UplinkVerify,
    }

    public enum LG_LightModifierType
    {
    }

    public enum LG_LightCollectionSorting
    {
        Closest_To_Position,
    }

    public enum LG_LightAnimatorType
    {
        Strobe,
    }

    public struct pReactorState
    {
        public eReactorStatus status;
        public float stateProgress;
        public int stateCount;
        public bool verifyFailed;
    }

    public class LG_WardenObjective_Reactor : MonoBehaviour
    {
        public AIG_CourseNode SpawnNode;
        public CellSoundPlayer m_sound = new CellSoundPlayer();
        public bool m_spawnEnemies;
        public int m_currentEnemyWaveIndex;
        public int m_currentWaveCount;
        public float m_currentWaveProgress;
        public ReactorWaveData m_currentWaveData;
        public ushort m_enemyWaveID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBuildDone()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLateBuildJob()
        {
        }

        /// <summary>The game's own wave spawning, on the host: a due enemy wave spawns by the reactor and the index moves on.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // At most one wave starts per call, and only when this is the host, spawning is on, a
            // wave is left and m_currentWaveProgress has passed its SpawnTimeRel. Nothing here
            // moves the progress or the reactor's state, which the game's reactor also drives from
            // Update.
            if (SNetwork.SNet.IsMaster && m_spawnEnemies && m_currentEnemyWaveIndex < m_currentWaveData.EnemyWaves.Count && m_currentWaveProgress > m_currentWaveData.EnemyWaves[m_currentEnemyWaveIndex].SpawnTimeRel)
            {
                ReactorWaveEnemyData wave = m_currentWaveData.EnemyWaves[m_currentEnemyWaveIndex++];
                Mastermind.Mastermind.Current.TriggerSurvivalWave(SpawnNode, wave.WaveSettings, wave.WavePopulation, ref m_enemyWaveID);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStateChange(pReactorState oldState, pReactorState newState, bool isDropinState)
        {
        }
    }

    public class LG_Floor
    {
        public Il2CppSystem.Collections.Generic.List<LG_Zone> allZones = new Il2CppSystem.Collections.Generic.List<LG_Zone>();

        public bool TryGetZoneByLocalIndex(LG_LayerType layer, eLocalZoneIndex localIndex, out LG_Zone zone)
        {
            zone = allZones.Find(z => z.m_layer == layer && z.LocalIndex == localIndex);
            return zone != null;
        }
    }

    public class LG_Zone
    {
        public LG_LayerType m_layer;
        public eLocalZoneIndex LocalIndex;
        public Il2CppSystem.Collections.Generic.List<LG_Area> m_areas = new Il2CppSystem.Collections.Generic.List<LG_Area>();
        public Il2CppSystem.Collections.Generic.List<AIG_CourseNode> m_courseNodes = new Il2CppSystem.Collections.Generic.List<AIG_CourseNode>();
        public Il2CppSystem.Collections.Generic.List<LG_ComputerTerminal> TerminalsSpawnedInZone = new Il2CppSystem.Collections.Generic.List<LG_ComputerTerminal>();
    }

    public class LG_Area
    {
        public Il2CppSystem.Collections.Generic.List<LG_Light> m_lights = new Il2CppSystem.Collections.Generic.List<LG_Light>();
        public AIG_CourseNode m_courseNode;
        public Vector3 Position;
    }

    public class LG_Light
    {
        public enum LightCategory
        {
            General,
        }

        public LightCategory m_category;
        public bool m_enabled = true;
        public float m_intensity;
        public Color m_color;
        public LG_LightAnimator m_animator;
        private readonly C_Light m_cLight = new C_Light();

        public void SetEnabled(bool enabled, string tag) => m_enabled = enabled;

        public void AddModifier(LG_LightModifierType type)
        {
        }

        public void ChangeIntensity(float intensity) => m_intensity = intensity;

        public void ChangeColor(Color color) => m_color = color;

        public C_Light GetC_Light() => m_cLight;
    }

    public class LG_LightCollection
    {
        public Il2CppSystem.Collections.Generic.List<CollectedLight> collectedLights = new Il2CppSystem.Collections.Generic.List<CollectedLight>();

        /// <summary>Collects every light of the node's area.</summary>
        public static LG_LightCollection Create(AIG_CourseNode node, Vector3 position, LG_LightCollectionSorting sorting, float radius)
        {
            LG_LightCollection collection = new LG_LightCollection();
            foreach (LG_Light light in node.m_area.m_lights)
                collection.collectedLights.Add(new CollectedLight { light = light });
            return collection;
        }

        public void SetMode(bool on)
        {
            foreach (CollectedLight collected in collectedLights)
                collected.light.SetEnabled(on, "");
        }
    }

    public class CollectedLight
    {
        public LG_Light light;
    }

    public class LG_LightAnimator
    {
        public LG_LightAnimatorType m_type;

        public static LG_LightAnimator Create(LG_Light light, C_Light cLight, LG_LightAnimatorType type, float speed, float intensityMax, float intensityMin, float duration)
        {
            return light.m_animator = new LG_LightAnimator { m_type = type };
        }
    }

    public class LG_ComputerTerminal
    {
        public LG_ComputerTerminalCommandInterpreter m_command;
        public string ItemKey;
        public TerminalUplinkPuzzle UplinkPuzzle;
        public bool m_isWardenObjective;
        public Transform m_wardenObjectiveSecurityScanAlign = new Transform();
        public AIG_CourseNode SpawnNode;
        public Vector3 m_position;

        public LG_ComputerTerminal()
        {
            m_command = new LG_ComputerTerminalCommandInterpreter { m_terminal = this };
        }
    }

    public class LG_ComputerTerminalCommandInterpreter
    {
        public LG_ComputerTerminal m_terminal;
        public readonly List<string> m_outputs = new List<string>();
        /// <summary>Commands that reached the game's own handling.</summary>
        public readonly List<TERM_Command> m_handled = new List<TERM_Command>();
        private readonly Dictionary<string, TERM_Command> m_commands = new Dictionary<string, TERM_Command>();

        public void AddCommand(TERM_Command cmd, string cmdName, string helpText) => m_commands[cmdName] = cmd;

        public void AddOutput(string line, bool spacing = true) => m_outputs.Add(line);

        /// <summary>Stand-in for a line typed at the terminal: a registered command goes to ReceiveCommand.</summary>
        public void EvaluateInput(string inputLine)
        {
            string[] words = (inputLine + "  ").Split(' ');
            if (m_commands.TryGetValue(words[0].ToUpperInvariant(), out TERM_Command cmd))
                ReceiveCommand(cmd, inputLine, words[1], words[2]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveCommand(TERM_Command cmd, string inputLine, string param1, string param2)
        {
            m_handled.Add(cmd);
            TerminalUplinkPuzzle uplink = m_terminal.UplinkPuzzle;
            if (cmd == TERM_Command.UplinkConnect && uplink != null && param1 == uplink.TerminalUplinkIP)
            {
                uplink.Connected = true;
                AddOutput("Connection established to " + param1);
            }
            else if (cmd == TERM_Command.UplinkVerify && uplink != null && uplink.Connected)
            {
                AddOutput("Uplink verified");
                uplink.OnPuzzleSolved?.Invoke();
            }
        }
    }

    public class TerminalUplinkPuzzle
    {
        public Il2CppSystem.Action OnPuzzleSolved;
        public bool Connected;
        public string TerminalUplinkIP;

        public void Setup(LG_ComputerTerminal terminal)
        {
            SeededRandom random = Builder.SessionSeedRandom;
            TerminalUplinkIP = random.Range(1, 255, "") + "." + random.Range(0, 255, "") + "." + random.Range(0, 255, "") + "." + random.Range(1, 255, "");
        }
    }

    public class SeededRandom
    {
        /// <summary>
        /// Seeded with 0 and ignoring the tag, so every run yields the same numbers and the same
        /// uplink address, while the game's session random follows the session seed.
        /// </summary>
        private readonly System.Random m_random = new System.Random(0);

        public int Range(int min, int max, string tag) => m_random.Next(min, max);
    }

    public static class Builder
    {
        public static LG_Floor CurrentFloor = new LG_Floor();
        public static SeededRandom SessionSeedRandom = new SeededRandom();

        /// <summary>The elevator lands in the first area of the main layer's Zone_0.</summary>
        public static LG_Area GetElevatorArea()
        {
            CurrentFloor.TryGetZoneByLocalIndex(LG_LayerType.MainLayer, eLocalZoneIndex.Zone_0, out LG_Zone zone);
            return zone.m_areas[0];
        }
    }

    public static class LG_Factory
    {
        public static System.Action OnFactoryBuildDone;
    }

    public class LG_SecurityDoor
    {
        public LG_LayerType LinksToLayerType;
        public string m_lockedText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupAsLockedNoKey(string interactionText) => m_lockedText = interactionText;
    }

    public static class WardenObjectiveManager
    {
        public static readonly List<WardenObjectiveEventData> m_executedEvents = new List<WardenObjectiveEventData>();

        public static WardenObjectiveDataBlock ActiveWardenObjective(LG_LayerType layer)
        {
            ExpeditionInTierData expedition = RundownManager.ActiveExpedition;
            LayerData data = layer == LG_LayerType.MainLayer ? expedition.MainLayerData : layer == LG_LayerType.SecondaryLayer ? expedition.SecondaryLayerData : expedition.ThirdLayerData;
            return WardenObjectiveDataBlock.GetBlock(data.ObjectiveData.DataBlockId);
        }

        /// <summary>
        /// Delay is not waited for here, and a matching event is only appended to m_executedEvents
        /// at once, while the game waits out each event's Delay and then carries the event out.
        /// </summary>
        public static void CheckAndExecuteEventsOnTrigger(Il2CppSystem.Collections.Generic.List<WardenObjectiveEventData> eventsToActivate, eWardenObjectiveEventTrigger trigger, bool ignoreTrigger)
        {
            foreach (WardenObjectiveEventData eventData in eventsToActivate)
                if (ignoreTrigger || eventData.Trigger == trigger)
                    ExcecuteEvent(eventData);
        }

        public static void ExcecuteEvent(WardenObjectiveEventData eventToExecute) => m_executedEvents.Add(eventToExecute);
    }
}
