/*
 * Turns a chained bioscan alarm into a staged lockdown: after each step except the last, the next
 * scan is held until players type ALARM_RESTORE on a terminal chosen for that step. OnPuzzleSetup
 * gets the zone for each step through GetTerminals. It moves later bioscan cores to the terminals
 * that InsertTerminal finds, and it reroutes each bioscan's done event to Actions_OnPuzzleDone
 * while hooking OnShadowPuzzleDone and OnShadowPuzzleSolved. OnShadowPuzzleDone advances
 * CurrentPuzzleInt and sets TerminalForAlarm and enabled, DeactivatePuzzle shows the prompt, and
 * OnInputCommand then calls ContinueAlarm to activate the held scan. Data block IDs 104 and 105
 * add light, sound, door and wave events.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using EastColonyProtocols.Managers;
using EastColonyProtocols.UpdateHandler;
using EastColonyProtocols.Utils;
using Enemies;
using GameData;
using LevelGeneration;
using Player;
using SNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnhollowerBaseLib;
using UnityEngine;
using eEVENTS;
namespace EastColonyProtocols.ALARM_TYPES
{
    public class EastColony_Alarm_Shadow : EastColony_Alarm_Base
    {
        public CustomPUIMessage CustomPUIMessage;
        /// <summary>
        /// Terminal where ALARM_RESTORE currently resumes the alarm; set from terminals when a step
        /// finishes and cleared to null by ContinueAlarm, so a second restore on the same terminal
        /// no longer matches in OnInputCommand.
        /// </summary>
        public LG_ComputerTerminal TerminalForAlarm;


        /// <summary>
        /// One light collection per course node, built on the first RedAlarm call for that node and
        /// reused afterwards so later calls recolor the same lights.
        /// </summary>
        public Dictionary<AIGraph.AIG_CourseNode, LG_LightCollection> lightcollections = new Dictionary<AIGraph.AIG_CourseNode, LG_LightCollection>();
        /// <summary>
        /// Recolors every light gathered around node, and only for data blocks listed in
        /// PuzzleIDSAllowedLightEvents; color is a hex string without '#'. For example, "000000"
        /// with intensity 0 darkens the area after step 0, and "D70000" with intensity 2 turns it
        /// red when the alarm is solved.
        /// </summary>
        public void RedAlarm(AIGraph.AIG_CourseNode node, string color, float intensity)
        {
            if (!PuzzleIDSAllowedLightEvents.Contains(chainedPuzzleDataBlock.persistentID))
            {
                return;
            }
            if (lightcollections != null)
            {
                if (!lightcollections.ContainsKey(node))
                {
                    // The collection is created once per node with float.MaxValue as its last
                    // argument; both branches then apply the same category, modifier, intensity
                    // and color to each collected light.
                    lightcollections[node] = LG_LightCollection.Create(node, new Vector3(0, 0, 0), (LG_LightCollectionSorting)1, float.MaxValue);

                    foreach (CollectedLight collectedLight in lightcollections[node].collectedLights)
                    {
                        collectedLight.light.m_category = LG_Light.LightCategory.General;
                        collectedLight.light.AddModifier((LG_LightModifierType)2);
                        collectedLight.light.ChangeIntensity(intensity);
                        collectedLight.light.ChangeColor(color.Hex());
                    }
                }
                else
                {
                    foreach (CollectedLight collectedLight in lightcollections[node].collectedLights)
                    {
                        collectedLight.light.m_category = LG_Light.LightCategory.General;
                        collectedLight.light.AddModifier((LG_LightModifierType)2);
                        collectedLight.light.ChangeIntensity(intensity);
                        collectedLight.light.ChangeColor(color.Hex());
                    }
                }
            }


        }

        /// <summary>
        /// Index of the step that is waiting for or running its scan; reset to 0 at setup and set
        /// to i + 1 when step i finishes.
        /// </summary>
        public int CurrentPuzzleInt = 0;
        /// <summary>
        /// Builds the prompt component up front with Priority 3; it is only shown later, when
        /// DeactivatePuzzle's callback sets Enabled.
        /// </summary>
        public EastColony_Alarm_Shadow()
        {
            CustomPUIMessage = new GameObject().AddComponent<CustomPUIMessage>();
            CustomPUIMessage.GUIStyle = ePUIMessageStyle.Error;
            CustomPUIMessage.Priority = 3;
            CustomPUIMessage.Message = "LOCKDOWN PROTOCOLS INITIATED!!!";
            CurrentPuzzleInt = 0;
            TEST_SHADOW_ALARM = false;
            terminals = new Dictionary<int, LG_ComputerTerminal>();
        }
        /// <summary>
        /// Maps a step index to the zone of the terminal that gates that step; GetTerminals fills
        /// it from the data block ID. Index 0 has no entry because the first scan is never gated.
        /// </summary>
        public Dictionary<int, eLocalZoneIndex> eLocalZoneIndexesDictionary = new Dictionary<int, eLocalZoneIndex>();
        /// <summary>
        /// Maps a step index to the terminal InsertTerminal actually chose; OnShadowPuzzleDone
        /// reads it to find where ALARM_RESTORE must be typed.
        /// </summary>
        public Dictionary<int, LG_ComputerTerminal> terminals = new Dictionary<int, LG_ComputerTerminal>();
        public override void OnPuzzleSetup(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            // The base setup runs before the loop reads this.chainedPuzzleInstance; the loop
            // indexes m_chainedPuzzleCores for every step in data, so it needs at least
            // data.ChainedPuzzle.Count entries.
            base.OnPuzzleSetup(instance, data);

            CurrentPuzzleInt = 0;

            // Zones must be known before the loop, since InsertTerminal reads
            // eLocalZoneIndexesDictionary.
            GetTerminals(data.persistentID);
            //Build the terminal Alarm;
            for (int i = 0; i < data.ChainedPuzzle.Count; i++)
            {
                iChainedPuzzleCore core = this.chainedPuzzleInstance.m_chainedPuzzleCores[i];
                if (core != null)
                {
                    CP_Bioscan_Core cP_Bioscan_Core = core.TryCast<CP_Bioscan_Core>();

                    if (cP_Bioscan_Core != null)
                    {
                        // Step 0 keeps its original core; later bioscan steps are respawned at
                        // their terminal's security scan align point, in the terminal's area, so
                        // the resumed scan sits beside the terminal where the command is typed.
                        if (i != 0)
                        {
                            GameObject ObjectToSpawn = ChainedPuzzleManager.GetPuzzleComponentPrefabForType(data.ChainedPuzzle[i].PuzzleType);

                            // If no prefab exists for the step's puzzle type or no terminal is
                            // found, the original core stays in place, but its done event is still
                            // rerouted below.
                            if (ObjectToSpawn != null && InsertTerminal(i, out LG_ComputerTerminal Terminal) == true)
                            {
                                instance.m_chainedPuzzleCores[i] = GOUtil.SpawnChildAndGetComp<iChainedPuzzleCore>(ObjectToSpawn, Terminal.m_wardenObjectiveSecurityScanAlign.position, Quaternion.identity, instance.m_parent);
                                instance.m_chainedPuzzleCores[i].Setup(i, Terminal.SpawnNode.m_area, false, Terminal.m_position, null, data.TriggerAlarmOnActivate, data.UseRandomPositions, data.OnlyShowHUDWhenPlayerIsClose, "");
                                // The new core reports scan progress to the instance's
                                // Master_OnPlayerScanChanged, as a core built by the instance
                                // would.
                                instance.m_chainedPuzzleCores[i].Master_OnScanStateChanged += new Action<float, Il2CppSystem.Collections.Generic.List<PlayerAgent>, int, Il2CppStructArray<bool>>(instance.Master_OnPlayerScanChanged);
                            }

                        }
                        // Slot i now holds the spawned core when one was made; its done event is
                        // detached from the bioscan's own handler and sent to Actions_OnPuzzleDone
                        // instead.
                        chainedPuzzleInstance.m_chainedPuzzleCores[i].OnPuzzleDone -= cP_Bioscan_Core.OnPuzzleDone;
                        chainedPuzzleInstance.m_chainedPuzzleCores[i].OnPuzzleDone += new Action<int>(Actions_OnPuzzleDone);
                    }
                    // Runs once per non-null core, but the handler is added to OnInputEvents only
                    // once, so the single removal on solve clears it.
                    if (!EastColonyProtocols.EastColony.CoreMain.Current.OnInputEvents.Contains(OnInputCommand))
                    {
                        EastColonyProtocols.EastColony.CoreMain.Current.OnInputEvents.Add(OnInputCommand);
                    }
                }
            }
            // += adds the step handler alongside any others, while = replaces any earlier solved
            // handler.
            action_OnPuzzleDone += OnShadowPuzzleDone;
            action_OnPuzzleSolved = OnShadowPuzzleSolved;
        }
        /// <summary>
        /// Handles the end of step i: the last step hands completion to the chained puzzle
        /// instance, and any earlier step leaves the next scan inactive until ALARM_RESTORE.
        /// Example: with five steps and ID 104, finishing step 0 darkens the lights, sets
        /// CurrentPuzzleInt to 1, takes the terminal stored for step 1 (picked from Zone_5) and
        /// schedules its prompt.
        /// </summary>
        public void OnShadowPuzzleDone(int i)
        {
            ChainedPuzzleInstance instance = chainedPuzzleInstance;
            ChainedPuzzleDataBlock data = chainedPuzzleDataBlock;
            // Count - 1 == i marks the final step, so no terminal gate follows it.
            if (data.ChainedPuzzle.Count - 1 == i)
            {
                instance.OnPuzzleDone(i);
                return;
            }

            // Lights go out only when the first step finishes, and only for data blocks allowed
            // light events.
            if (i == 0 && PuzzleIDSAllowedLightEvents.Contains(chainedPuzzleDataBlock.persistentID))
            {
                if (Reactor != null)
                {
                    Reactor.m_sound.Post(AK.EVENTS.LIGHTS_OFF_GLOBAL);
                }
                RedAlarm(chainedPuzzleInstance.m_sourceArea.m_courseNode, "000000", 0);
            }
            //UPDATE STATES
            if (chainedPuzzleDataBlock.persistentID == 105)
            {
                Reactor.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_LOOP);

                WardenObjectiveEventData wardenObjectiveEventData = new WardenObjectiveEventData()
                {
                    Trigger = eWardenObjectiveEventTrigger.OnMid,
                    LocalIndex = eLocalZoneIndex.Zone_12,
                    Type = eWardenObjectiveEventType.UnlockSecurityDoor,
                    Layer = LG_LayerType.MainLayer,
                    Delay = 2,
                    WardenIntel = "Door to [ZONE_12] unlocked by Reactor Lockdown Sequence, located near Elevator Area."
                };
                List<WardenObjectiveEventData> wardenObjectiveEvents = new List<WardenObjectiveEventData>
                {
                    wardenObjectiveEventData
                };
                WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(wardenObjectiveEvents.ToCppList(), eWardenObjectiveEventTrigger.OnMid, false);
            }


            // enabled lets OnInputCommand accept ALARM_RESTORE. TryGetValue leaves
            // TerminalForAlarm null when no terminal was stored for the next step; then no prompt
            // appears and no terminal matches. The next core is read at CurrentPuzzleInt, so i + 1
            // must be a valid core index.
            if (i > -1 && i < data.ChainedPuzzle.Count)
            {
                enabled = true;
                CurrentPuzzleInt = i + 1;
                terminals.TryGetValue(CurrentPuzzleInt, out TerminalForAlarm);
                iChainedPuzzleCore currentcore = instance.m_chainedPuzzleCores[CurrentPuzzleInt];
                if (currentcore != null)
                {
                    DeactivatePuzzle(currentcore, true);
                }
            }
        }

        /// <summary>
        /// Plays the power-down sound and, after a delay of 2, shows the restore prompt naming
        /// TerminalForAlarm; the null check runs inside the callback, so the terminal is read when
        /// the delay ends, not when this is called.
        /// </summary>
        public void DeactivatePuzzle(iChainedPuzzleCore core, bool RequiresTerminal = false)
        {
            if (Reactor != null)
            {
                Reactor.m_sound.Post(AK.EVENTS.REACTOR_POWER_LEVEL_3_TO_2_TRANSITION);
            }
            Action action = new Action(() =>
            {
                if (TerminalForAlarm != null)
                {
                    CustomPUIMessage.Enabled = true;
                    CustomPUIMessage.Message = "INPUT COMMAND <color=orange>ALARM_RESTORE</color> IN <color=orange>" + TerminalForAlarm.ItemKey + "</color> TO CONTINUE THE ALARM SEQUENCE!";
                }
            });
            CoreMain.CallBackManager.AddCallBack(action, 2f);
        }
        /// <summary>
        /// Resumes the held step: moves the bioscan at CurrentPuzzleInt to the restore terminal's
        /// scan align point, hides the prompt, plays the power-up sound and activates the scan.
        /// TerminalForAlarm is read before it is cleared, so it must be non-null when this runs.
        /// </summary>
        public void ContinueAlarm()
        {
            iChainedPuzzleCore currentcore = chainedPuzzleInstance.m_chainedPuzzleCores[CurrentPuzzleInt];
            if (currentcore != null)
            {
                CP_Bioscan_Core bioscan = currentcore.TryCast<CP_Bioscan_Core>();
                if (bioscan != null)
                {
                    bioscan.m_position = TerminalForAlarm.m_wardenObjectiveSecurityScanAlign.position;
                    CustomPUIMessage.Enabled = false;
                    if (Reactor != null)
                    {
                        Reactor.m_sound.Post(AK.EVENTS.REACTOR_POWER_LEVEL_2_TO_3_TRANSITION);
                    }
                    TerminalForAlarm = null;
                    bioscan.Activate();
                }
            }
        }
        /// <summary>
        /// Picks one terminal from the zone at localIndex in layerType, drawing the index from
        /// Builder.SessionSeedRandom, and adds the ALARM_RESTORE command to it; returns false when
        /// the zone is missing or has no terminals.
        /// </summary>
        public bool TryToGetTerminalForAlarm(LG_LayerType layerType, GameData.eLocalZoneIndex localIndex, out LG_ComputerTerminal lg_ComputerTerminal)
        {
            lg_ComputerTerminal = null;

            if (Builder.CurrentFloor.TryGetZoneByLocalIndex(layerType, localIndex, out LG_Zone zone))
            {
                if (zone.TerminalsSpawnedInZone != null && zone.TerminalsSpawnedInZone.Count > 0)
                {
                    lg_ComputerTerminal = zone.TerminalsSpawnedInZone[Builder.SessionSeedRandom.Range(0, zone.TerminalsSpawnedInZone.Count, "NO_TAG")];
                }
            }

            if (lg_ComputerTerminal != null)
            {
                TerminalManager.AddCustomCommand(CustomTermCommands.AlarmSequenceRestore, lg_ComputerTerminal, "ALARM_RESTORE", "Restore the Alarm Sequence.");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when it handled ALARM_RESTORE; any other command, any other terminal,
        /// or input while enabled is false returns false. Clearing enabled after one restore means
        /// each gated step accepts the command once.
        /// </summary>
        public bool OnInputCommand(LG_ComputerTerminalCommandInterpreter __instance, TERM_Command cmd, string inputLine, string param1, string param2)
        {
            if (enabled && TerminalForAlarm == __instance.m_terminal && inputLine != null)
            {
                switch (cmd)
                {
                    case (TERM_Command)CustomTermCommands.AlarmSequenceRestore:
                        if (chainedPuzzleDataBlock.persistentID == 105)
                        {
                            Reactor.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_STOP);
                        }
                        ContinueAlarm();
                        __instance.AddOutput("ALARM SEQUENCE SCAN RESTORED!!", true);
                        enabled = false;
                        return true;
                }
            }
            return false;
        }
        private bool TEST_SHADOW_ALARM;
        /// <summary>
        /// Finds and records the terminal that gates step i. An empty zone map returns false, so
        /// for IDs other than 104 and 105 no core is respawned. Otherwise i must be a key of the
        /// map or the indexer throws, and terminals.Add throws if step i already has a terminal.
        /// </summary>
        public bool InsertTerminal(int i, out LG_ComputerTerminal lg_ComputerTerminal)
        {
            lg_ComputerTerminal = null;
            if (eLocalZoneIndexesDictionary == null || eLocalZoneIndexesDictionary.Count <= 0)
            {
                return false;
            }
            else
            {
                eLocalZoneIndex eLocalZoneIndex = eLocalZoneIndexesDictionary[i];
                // With TEST_SHADOW_ALARM set, every step uses Zone_0; the constructor sets it
                // false.
                if (TEST_SHADOW_ALARM)
                {
                    eLocalZoneIndex = eLocalZoneIndex.Zone_0;
                }
                if (TryToGetTerminalForAlarm(LG_LayerType.MainLayer, eLocalZoneIndex, out lg_ComputerTerminal))
                {
                    terminals.Add(i, lg_ComputerTerminal);
                    return true;
                }

            }

            return false;
        }
        /// <summary>
        /// Sets the step-to-zone map by data block ID: 104 gates steps 1 to 4, and 105 gates step 1
        /// only; for any other ID the map is left as it was.
        /// </summary>
        public void GetTerminals(uint id)
        {
            switch (id)
            {
                case 104:
                    eLocalZoneIndexesDictionary = new Dictionary<int, eLocalZoneIndex>()
                    {
                        {1, eLocalZoneIndex.Zone_5 },
                        {2, eLocalZoneIndex.Zone_6 },
                        {3, eLocalZoneIndex.Zone_3 },
                        {4, eLocalZoneIndex.Zone_0 },
                    };
                    break;
                case 105:
                    eLocalZoneIndexesDictionary = new Dictionary<int, eLocalZoneIndex>()
                    {
                        {1, eLocalZoneIndex.Zone_12 },
                    };
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Filled through ref by TriggerSurvivalWave when the ID 104 alarm is solved.
        /// </summary>
        public ushort m_eventID;

        public EventListener listener;
        /// <summary>
        /// True only from the moment a non-final step finishes until its ALARM_RESTORE is accepted.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Detaches a bioscan core's own done handler from its event; the Unity object check skips
        /// cores that are not bioscans.
        /// </summary>
        public void EraseOnPuzzleDone(iChainedPuzzleCore core)
        {
            CP_Bioscan_Core oldcore = core.TryCast<CP_Bioscan_Core>();
            if (oldcore)
            {
                core.OnPuzzleDone -= oldcore.OnPuzzleDone;
            }
        }
        /// <summary>
        /// Data block IDs whose steps recolor lights through RedAlarm.
        /// </summary>
        private List<uint> PuzzleIDSAllowedLightEvents = new List<uint> { 104 };
        /// <summary>
        /// On solve, ID 104 queues a Warden intel line and the unlocking of the Zone_10 and Zone_11
        /// security doors, each with a delay of 2. It then turns the source area red, starts the
        /// alarm loops and triggers a survival wave at the reactor's spawn node. For every ID, the
        /// input handler is then removed, so terminal input is no longer checked.
        /// </summary>
        public void OnShadowPuzzleSolved()
        {
            if (chainedPuzzleDataBlock.persistentID == 104)
            {
                WardenObjectiveEventData wardenObjectiveEventData3 = new WardenObjectiveEventData()
                {
                    Trigger = eWardenObjectiveEventTrigger.OnMid,
                    LocalIndex = GameData.eLocalZoneIndex.Zone_10,
                    Type = eWardenObjectiveEventType.None,
                    Layer = LG_LayerType.MainLayer,
                    Delay = 2,
                    WardenIntel = "[ZONE_10] and [ZONE_11] unlocked by Lockdown alarm sequence."
                };
                WardenObjectiveEventData wardenObjectiveEventData2 = new WardenObjectiveEventData()
                {
                    Trigger = eWardenObjectiveEventTrigger.OnMid,
                    LocalIndex = GameData.eLocalZoneIndex.Zone_10,
                    Type = eWardenObjectiveEventType.UnlockSecurityDoor,
                    Layer = LG_LayerType.MainLayer,
                    Delay = 2,
                    WardenIntel = ""
                };
                WardenObjectiveEventData wardenObjectiveEventData1 = new WardenObjectiveEventData()
                {
                    Trigger = eWardenObjectiveEventTrigger.OnMid,
                    LocalIndex = GameData.eLocalZoneIndex.Zone_11,
                    Type = eWardenObjectiveEventType.UnlockSecurityDoor,
                    Layer = LG_LayerType.MainLayer,
                    Delay = 2,
                    WardenIntel = ""
                };
                List<WardenObjectiveEventData> wardenObjectiveEvents = new List<WardenObjectiveEventData>
                    {
                        wardenObjectiveEventData3,
                        wardenObjectiveEventData2,
                        wardenObjectiveEventData1,
                    };

                WardenObjectiveManager.CheckAndExecuteEventsOnTrigger(wardenObjectiveEvents.ToCppList(), eWardenObjectiveEventTrigger.OnMid, false);



                chainedPuzzleInstance.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_LOOP);
                RedAlarm(chainedPuzzleInstance.m_sourceArea.m_courseNode, "D70000", 2);
                Reactor.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_LOOP);
                Mastermind.Mastermind.Current.TriggerSurvivalWave(Reactor.SpawnNode, 32, 1, ref m_eventID, SurvivalWaveSpawnType.InRelationToClosestAlivePlayer, 10, true, false, default);
            }
            EastColonyProtocols.EastColony.CoreMain.Current.OnInputEvents.Remove(OnInputCommand);
        }

        public void OnShadowChangeState(pChainedPuzzleState oldstate, pChainedPuzzleState newstate, bool isRecall)
        {

        }
    }
}
