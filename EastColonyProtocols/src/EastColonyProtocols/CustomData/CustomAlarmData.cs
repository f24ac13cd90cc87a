/*
 * JSON shapes for the custom alarms that CustomAlarmManager loads. The root holds a list of alarm
 * entries, each matched to chained puzzles by ConnectedToPuzzleType, and each entry carries
 * per-subpuzzle settings for waves, sounds and warden events.
 */
using System.Collections.Generic;

namespace EastColonyProtocols.CustomData
{
    public class CustomAlarmDataTypes
    {
        public List<CustomAlarmData> Data { get; set; }
    }

    public class CustomAlarmData
    {
        public string name { get; set; }
        /// <summary>
        /// Nullable. CustomAlarmManager builds the custom alarm when this is null or holds a value
        /// its switch does not list.
        /// </summary>
        public ALARM_TYPES.Alarm_Type? AlarmType { get; set; }
        public bool CueLightsOffOnStart { get; set; }
        public bool CueLightsOnOnEnd { get; set; }
        public bool ChangeToEmergencyLightsOnStart { get; set; }
        public bool ChangeToEmergencyLightsOnDone { get; set; }

        public uint ReactorSoundEventOnStart { get; set; }
        public uint DoorSoundEventOnStart { get; set; }

        /// <summary>
        /// what is the ID of the puzzleInstance 
        /// if the ID is Right then the instance will use this data
        /// </summary>
        public uint ConnectedToPuzzleType { get; set; }

        public LevelGeneration.LG_LayerType LayerType { get; set; }


        /// <summary>
        /// give the order for each Subpuzzle done
        /// </summary>
        public List<CustomAlarmPuzzlesData> Puzzles { get; set; } = new List<CustomAlarmPuzzlesData>();
    }

    public class CustomAlarmPuzzlesData
    {
        public bool LookForTerminalInOtherZone { get; set; }
        public GameData.eLocalZoneIndex LookforTerminalInZone { get; set; }

        public uint OnPuzzleShowWaveSettings { get; set; }
        public uint OnPuzzleShowWavePopulation { get; set; }
        public float SpawnDelayOnPuzzleShowWave { get; set; }
        public bool StopWavesOnPuzzleShow { get; set; }
        public uint ReactorSoundEventOnPuzzleDone { get; set; }
        public uint ReactorSoundEventOnPuzzleShow { get; set; }


        /// <summary>
        /// Starts as an empty list, so entries whose JSON omits this key still have a non-null list
        /// to iterate.
        /// </summary>
        public List<GameData.WardenObjectiveEventData> EventsOnPuzzleDone { get; set; } = new List<GameData.WardenObjectiveEventData>() { };

        public uint OnPuzzleDoneWaveSettings { get; set; }
        public uint OnPuzzleDoneWavePopulation { get; set; }
        public float SpawnDelayOnPuzzleDoneWave { get; set; }
        public bool StopWavesOnPuzzleDone { get; set; }

    }
}
