/*
 * Data types for reactor startup scripting. Each ReactorWave holds one Reactor_State per startup
 * phase, and each state lists TriggerEvents that can combine a sound, warden intel, a survival
 * wave, a mastermind event start or stop, and a warden event type with a delay.
 */
using LevelGeneration;
using System;
using System.Collections.Generic;

namespace EastColonyProtocols.CustomData
{
    /// <summary>
    /// One entry per reactor startup phase; a phase left out of the JSON stays null.
    /// </summary>
    public class ReactorWave
    {
        public Reactor_State OnStartUp_Intro { get; set; }
        public Reactor_State OnStartUp_Intense { get; set; } 
        public Reactor_State OnStartUp_Verify { get; set; } 
        public Reactor_State OnStartUp_VerifyFailed { get; set; } 
        public Reactor_State OnStartUp_Complete { get; set; } 
    }

    public class Reactor_State
    {
        public List<TriggerEvent> EventsOnEnter { get; set; }


        public void TriggerEvents()
        {

        }
    }
    public class TriggerEvent
    {
        public uint Sound { get; set; }

        public uint ChainedPuzzleType { get; set; }
        public TriggerSurvivalWave SurvivalWave { get; set; }
        public float EventDelay { get; set; }
        public string WardenIntel { get; set; }
        public bool Enabled { get; set; }
        public StopMasterMindEventTrigger StopMasterMindEvent { get; set; }
        public UnityEngine.Vector3 ChainedPuzzlePosition { get; set; }

        public StartMasterMindEventTrigger MasterMindEventTrigger { get; set; }
        public GameData.eLocalZoneIndex LocalIndex { get; set; }
        public GameData.eWardenObjectiveEventType Type { get; set; }


        public class StopMasterMindEventTrigger
        {
            public LevelGeneration.eReactorStatus ForReactorStatus { get; set; }
            public int WaveID { get; set; }
            public ushort MasterMindEventID { get; set; }
        }

        /// <summary>
        /// Has exactly the same fields as the stop trigger; the separate type only tells a start
        /// apart from a stop.
        /// </summary>
        public class StartMasterMindEventTrigger : StopMasterMindEventTrigger
        {

        }

    }
    public class TriggerSurvivalWave
    {
        public uint SurvivalWaveSettings { get; set; }
        public uint SurvivalWavePopulation { get; set; }

        public float SurvivalWaveDelay { get; set; }
    }
}
