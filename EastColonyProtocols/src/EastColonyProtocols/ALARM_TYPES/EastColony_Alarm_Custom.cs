/*
 * Runs a bioscan alarm chain in which later scans can be moved to a terminal in another zone, and
 * the chain pauses between scans until ALARM_RESTORE is typed on that terminal. OnPuzzleSetup
 * picks those terminals, respawns the affected scan cores at them and sends scan completion to
 * Actions_OnPuzzleDone. OnCustomPuzzleDone, hooked to action_OnPuzzleDone, either reports the
 * finished scan to the chain instance or holds the report back, stores the terminal in m_terminal
 * and, after a delay, shows the instruction and sets enabled. OnInputCommand then calls
 * ContinueAlarm, which activates the waiting scan. OnCustomStateChanged plays sounds and changes
 * lights when the alarm first triggers.
 */
using AK;
using ChainedPuzzles;
using CullingSystem;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.Managers;
using EastColonyProtocols.UpdateHandler;
using EastColonyProtocols.Utils;
using GameData;
using UnityEngine;
using LevelGeneration;
using EastColonyProtocols.EastColony;
using System;
using System.Collections.Generic;
using System.Linq;
using AIGraph;
using Player;
using SNetwork;
using UnhollowerBaseLib;

namespace EastColonyProtocols.ALARM_TYPES;

public class EastColony_Alarm_Custom : EastColony_Alarm_Base
{
    public CustomAlarmData CustomAlarmData { get; set; }
    public CustomPUIMessage CustomPUIMessage;
    /// <summary>
    /// Index of the scan after the last finished one, set to i + 1 in OnCustomPuzzleDone;
    /// ContinueAlarm uses it to find the core to activate.
    /// </summary>
    public int m_currentIndex;
    /// <summary>
    /// Filled only by the factory-build callback set up in OnPuzzleSetup, so it stays null until
    /// the level is built.
    /// </summary>
    private LG_LightCollection m_lightCollection;
    /// <summary>
    /// Makes the start-of-alarm sound and light changes run only once.
    /// </summary>
    public bool m_started;

    /// <summary>
    /// Terminal chosen for each relocated scan, keyed by that scan's index in the chain;
    /// Dictionary.Add throws if the same index is inserted twice.
    /// </summary>
    private Dictionary<int, LG_ComputerTerminal> terminals = new();
    public Dictionary<int, LG_ComputerTerminal> Terminals { get => terminals; set => terminals = value;}
    /// <summary>
    /// True only while ALARM_RESTORE is expected; set by the delayed callback in OnCustomPuzzleDone
    /// and cleared once the command is accepted.
    /// </summary>
    private bool enabled;
    /// <summary>
    /// Puzzle data of the scan waiting to resume; ContinueAlarm reads its show-time sound, wave
    /// stop and wave settings.
    /// </summary>
    private CustomAlarmPuzzlesData m_currentPuzzlesData;
    /// <summary>
    /// Terminal on which the restore command must be typed; ContinueAlarm clears it once the scan
    /// resumes.
    /// </summary>
    private LG_ComputerTerminal m_terminal;

    public EastColony_Alarm_Custom() : base()
    {
        // The message uses the defend-core style with priority 3; OnCustomPuzzleDone later
        // replaces its text with the restore instruction.
        CustomPUIMessage = new GameObject().AddComponent<CustomPUIMessage>();
        CustomPUIMessage.GUIStyle = ePUIMessageStyle.DEFEND_CORE;
        CustomPUIMessage.Priority = 3;
        CustomPUIMessage.Message = "LOCKDOWN PROTOCOLS INITIATED!!!";
        m_currentIndex = 0;
        Terminals = new Dictionary<int, LG_ComputerTerminal>();
    }

    /// <summary>
    /// Picks one terminal in the zone with the session-seeded random and registers ALARM_RESTORE on
    /// it; returns false if the zone is not found or has no spawned terminals.
    /// </summary>
    public bool TryToGetTerminalForAlarm(LG_LayerType layerType, eLocalZoneIndex localIndex, out LG_ComputerTerminal lg_ComputerTerminal)
    {
        lg_ComputerTerminal = null;

        if(Builder.CurrentFloor.TryGetZoneByLocalIndex(layerType, localIndex, out var zone))
        {

            if(zone.TerminalsSpawnedInZone != null && zone.TerminalsSpawnedInZone.Count > 0)
            {
                lg_ComputerTerminal = zone.TerminalsSpawnedInZone[Builder.SessionSeedRandom.Range(0, zone.TerminalsSpawnedInZone.Count, "NO_TAG")];
            }

            if(lg_ComputerTerminal != null)
            {
                TerminalManager.AddCustomCommand(CustomTermCommands.AlarmSequenceRestore, lg_ComputerTerminal, "ALARM_RESTORE", "Restore the Alarm Sequence.");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Records the chosen terminal under scan index i so OnCustomPuzzleDone can find it when scan i
    /// is about to start.
    /// </summary>
    public bool InsertTerminal(int i, LG_LayerType layer, eLocalZoneIndex localIndex, out LG_ComputerTerminal lg_ComputerTerminal)
    {
        lg_ComputerTerminal = null;
        if(TryToGetTerminalForAlarm(layer, localIndex, out lg_ComputerTerminal))
        {
            Terminals.Add(i, lg_ComputerTerminal);
            return true;
        }

        return false;
    }

    public override void OnPuzzleSetup(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
    {
        base.OnPuzzleSetup(instance, data);
        
        // Light collection waits until the factory build is done; lights are gathered around the
        // puzzle's position, closest first, with no distance limit.
        Action onBuildDone = new(() => 
            m_lightCollection = LG_LightCollection.Create(this.chainedPuzzleInstance.m_sourceArea.m_courseNode, this.chainedPuzzleInstance.transform.position, LG_LightCollectionSorting.Closest_To_Position, float.MaxValue)
        );

        LG_Factory.OnFactoryBuildDone += onBuildDone;


        for (int x = 0; x < data.ChainedPuzzle.Count; x++)
        {
            if (this.chainedPuzzleInstance.m_chainedPuzzleCores[x] != null)
            {
                CP_Bioscan_Core cP_Bioscan_Core =
                    this.chainedPuzzleInstance.m_chainedPuzzleCores[x].TryCast<CP_Bioscan_Core>();

                if (cP_Bioscan_Core != null)
                {
                    // Scan 0 is never moved; only a later scan whose puzzle data sets
                    // LookForTerminalInOtherZone is respawned at the chosen terminal.
                    if (x != 0)
                    {
                        GameObject puzzlePrefabForType =
                            ChainedPuzzleManager.GetPuzzleComponentPrefabForType(data.ChainedPuzzle[x].PuzzleType);

                        if (puzzlePrefabForType != null)
                        {
                            if(CustomAlarmData.Puzzles.ElementAtOrDefault(x) is CustomAlarmPuzzlesData puzzle)
                            {
                                if(puzzle.LookForTerminalInOtherZone)
                                {
                                    if(InsertTerminal(x, CustomAlarmData.LayerType, puzzle.LookforTerminalInZone, out var terminal))
                                    {
                                        // The new core is placed at the terminal's security-scan
                                        // point, and its scan-state changes are forwarded to the
                                        // instance's Master_OnPlayerScanChanged.
                                        instance.m_chainedPuzzleCores[x] = GOUtil.SpawnChildAndGetComp<iChainedPuzzleCore>(puzzlePrefabForType, terminal.m_wardenObjectiveSecurityScanAlign.position, Quaternion.identity, instance.m_parent);
                                        instance.m_chainedPuzzleCores[x].Setup(x, terminal.SpawnNode.m_area, false, terminal.m_position, null, data.TriggerAlarmOnActivate, data.UseRandomPositions, data.OnlyShowHUDWhenPlayerIsClose, "");
                                        instance.m_chainedPuzzleCores[x].Master_OnScanStateChanged += new Action<float, Il2CppSystem.Collections.Generic.List<PlayerAgent>, int, Il2CppStructArray<bool>>(instance.Master_OnPlayerScanChanged);
                                    }
                                }
                            }
                        }
                    }

                    // Each bioscan's completion goes to Actions_OnPuzzleDone instead of the core's
                    // own handler, so OnCustomPuzzleDone decides when the instance is told a scan
                    // is done.
                    this.chainedPuzzleInstance.m_chainedPuzzleCores[x].OnPuzzleDone -= cP_Bioscan_Core.OnPuzzleDone;
                    this.chainedPuzzleInstance.m_chainedPuzzleCores[x].OnPuzzleDone += (Action<int>) Actions_OnPuzzleDone;
                }
                // OnInputCommand ignores every input until enabled is set.
                CoreMain.Current.OnInputEvents.Add(OnInputCommand);
            }
        }
        action_OnPuzzleDone += OnCustomPuzzleDone;
        // Assigned rather than added, so it replaces any state handler already set on the field.
        action_OnStateChanged = OnCustomStateChanged;
    }

    /// <summary>
    /// Turns every collected light red at full intensity and strobes those backed by a C_Light;
    /// needs m_lightCollection to be built first.
    /// </summary>
    private void ChangeToEmergencyLights()
    {
        foreach(var light in m_lightCollection.collectedLights)
        {
            light.light.ChangeColor(ColorExt.Hex("DC5454"));
            light.light.ChangeIntensity(1f);
            if (light.light.GetC_Light() is C_Light cLight)
            {
                LG_LightAnimator.Create(light.light, cLight, LG_LightAnimatorType.Strobe, 0.1f, 2.5f, 0.1f, 1f);
            }
        }
    }

    public void OnCustomStateChanged(pChainedPuzzleState oldstate, pChainedPuzzleState newstate, bool isRecall)
    {
        if (oldstate.status != newstate.status) 
        {
            // Start effects run on the first change into Triggered; later status changes do
            // nothing here. A sound event ID of 0 means no sound is set.
            if (!m_started && newstate.status == eChainedPuzzleStatus.Triggered)
            {
                m_started = true;
                if (CustomAlarmData.ReactorSoundEventOnStart != 0u)
                {
                    Reactor.m_sound.Post(CustomAlarmData.ReactorSoundEventOnStart);
                }
                if (CustomAlarmData.CueLightsOffOnStart)
                {
                    new CellSoundPlayer(chainedPuzzleInstance.transform.position).Post(EVENTS.LIGHTS_OFF_GLOBAL);
                    m_lightCollection.SetMode(false);
                }

                if (CustomAlarmData.ChangeToEmergencyLightsOnStart)
                {
                    ChangeToEmergencyLights();
                }
            }
        }
    }

    /// <summary>
    /// Moves the waiting scan to the stored terminal's scan point and activates it; needs
    /// m_terminal, which OnCustomPuzzleDone sets before enabling the command.
    /// </summary>
    public void ContinueAlarm()
    {
        if (this.chainedPuzzleInstance.m_chainedPuzzleCores[m_currentIndex] is { } chainedCore)
        {
            if (chainedCore.TryCast<CP_Bioscan_Core>() is { } coreBase)
            {
                coreBase.m_position = m_terminal.m_wardenObjectiveSecurityScanAlign.position;
                CustomPUIMessage.Enabled = false;
                if (m_currentPuzzlesData != null)
                {
                    if (Reactor != null && m_currentPuzzlesData.ReactorSoundEventOnPuzzleShow != 0u)
                    {
                        Reactor.m_sound.Post(m_currentPuzzlesData.ReactorSoundEventOnPuzzleShow);
                    }

                    if (m_currentPuzzlesData.StopWavesOnPuzzleShow)
                    {
                        ECPLogger.LogError($"Stopping waves on Puzzle Show for EVENT {CurrentSurvivalEventID}");
                        StopEvent(CurrentSurvivalEventID);
                    }
                    // A wave is spawned only on the master, in the elevator area's zone, and only
                    // when both settings and population are non-zero.
                    if (m_currentPuzzlesData.OnPuzzleShowWaveSettings > 0 && m_currentPuzzlesData.OnPuzzleShowWavePopulation != 0u)
                    {
                        if (SNet.IsMaster)
                        {
                            AIG_CourseNode courseNode = Builder.GetElevatorArea().m_courseNode;
                            Mastermind.Mastermind.Current.TriggerSurvivalWave(
                                courseNode,
                                m_currentPuzzlesData.OnPuzzleShowWaveSettings,
                                m_currentPuzzlesData.OnPuzzleShowWavePopulation,
                                ref EventManager.CleanupManager,
                                SurvivalWaveSpawnType.InSuppliedCourseNodeZone,
                                m_currentPuzzlesData.SpawnDelayOnPuzzleShowWave
                                );
                        }
                    }
                }
                // Cleared so the restore command can't match this terminal again until the next
                // pause sets a new one.
                m_terminal = null;
                chainedCore.Activate();
            }
        }
    }

    /// <summary>
    /// Returns true only when it consumed ALARM_RESTORE typed on the waiting terminal while
    /// enabled; all other input returns false.
    /// </summary>
    public bool OnInputCommand(LG_ComputerTerminalCommandInterpreter __instance, TERM_Command cmd, string? inputLine, string? param1, string? param2)
    {
        if (enabled)
        {
            if (m_terminal == __instance.m_terminal)
            {
                if (inputLine != null)
                {
                    if (cmd == (TERM_Command)CustomTermCommands.AlarmSequenceRestore)
                    {
                        ContinueAlarm();
                        __instance.AddOutput("ALARM SEQUENCE SCAN RESTORED!!", true);
                        enabled = false;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Handles scan i finishing: runs that scan's done effects, then either reports it to the chain
    /// instance or pauses before the next scan.
    /// </summary>
    public void OnCustomPuzzleDone(int i)
    {
        // Example: with three scans, finishing scan 0 sets the index to 1; if puzzle 1 looks for a
        // terminal in another zone, the chain waits for ALARM_RESTORE on Terminals[1].
        m_currentIndex = i + 1;

        if(CustomAlarmData.Puzzles.ElementAtOrDefault(i) is CustomAlarmPuzzlesData puzzle )
        {
            if (Reactor != null && puzzle.ReactorSoundEventOnPuzzleDone != 0u)
            {
                Reactor.m_sound.Post(puzzle.ReactorSoundEventOnPuzzleDone);
            }
            // The puzzle's done events are run with the OnMid trigger.
            WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(I2CPPUtils.ToCppList(puzzle.EventsOnPuzzleDone), eWardenObjectiveEventTrigger.OnMid, false);

            if (puzzle.StopWavesOnPuzzleDone)
            {
                ECPLogger.LogMessage($"Stopping waves on Puzzle Done for EVENT {CurrentSurvivalEventID}");
                StopEvent(CurrentSurvivalEventID);
            }
        }

        CustomAlarmPuzzlesData puzzlesData = CustomAlarmData.Puzzles.ElementAtOrDefault(m_currentIndex);
        bool reportDone = true;
        // isLastScan is true when i is the final scan of the chain, for example i == 2 with 3 scans.
        bool isLastScan = chainedPuzzleDataBlock.ChainedPuzzle.Count - 1 == i;
        // The chain pauses only when this is not the last scan and the next puzzle's data asks for
        // a terminal in another zone. Otherwise, the chain instance is told the scan is done as
        // usual.
        if (!isLastScan)
        {
            if (puzzlesData != null)
            {
                if (puzzlesData.LookForTerminalInOtherZone)
                {
                    reportDone = false;
                }
            }
        }

        if (reportDone)
        {
            chainedPuzzleInstance.OnPuzzleDone(i);
            // Only after the final scan do the lights come back on and/or turn to emergency
            // lights, as configured.
            if (isLastScan)
            {
                if (CustomAlarmData.CueLightsOnOnEnd)
                {
                    m_lightCollection.SetMode(true);
                }

                if (CustomAlarmData.ChangeToEmergencyLightsOnDone)
                {
                    ChangeToEmergencyLights();
                }
            }
        }
        else
        {
            m_currentPuzzlesData = CustomAlarmData.Puzzles.ElementAtOrDefault(m_currentIndex);
            if (m_currentPuzzlesData != null)
            {
                if (m_currentPuzzlesData.LookForTerminalInOtherZone)
                {
                    // If setup recorded no terminal for this index, nothing more is done here.
                    if (Terminals.TryGetValue(m_currentIndex, out m_terminal))
                    {
                        if (m_currentPuzzlesData.OnPuzzleDoneWaveSettings > 0 && m_currentPuzzlesData.OnPuzzleDoneWavePopulation != 0u)
                        {
                            if (SNet.IsMaster)
                            {
                                AIG_CourseNode courseNode = Builder.GetElevatorArea().m_courseNode;
                                Mastermind.Mastermind.Current.TriggerSurvivalWave(
                                    courseNode,
                                    m_currentPuzzlesData.OnPuzzleDoneWaveSettings,
                                    m_currentPuzzlesData.OnPuzzleDoneWavePopulation,
                                    ref EventManager.CleanupManager,
                                    SurvivalWaveSpawnType.InSuppliedCourseNodeZone,
                                    m_currentPuzzlesData.SpawnDelayOnPuzzleDoneWave
                                    );
                            }
                        }
                        // The instruction and the enabled flag come 2 seconds later, and only if
                        // m_terminal is still set by then.
                        Action showRestoreMessage = () =>
                        {
                            if (m_terminal != null)
                            {
                                CustomPUIMessage.Enabled = true;
                                CustomPUIMessage.Message = "INPUT COMMAND <color=orange>ALARM_RESTORE</color> IN <color=orange>" + m_terminal.ItemKey + "</color> TO CONTINUE THE ALARM SEQUENCE!";
                                enabled = true;
                            }
                        };

                        CoreMain.CallBackManager.AddCallBack(showRestoreMessage, 2f);
                    }
                }
                else
                {
                    ECPLogger.LogMessage($"Could not get a terminal for {m_currentPuzzlesData.LookforTerminalInZone}");
                }
            }
        }
    }
}
