/*
 * Runs a chained alarm whose later steps are terminal uplinks rather than scans. OnPuzzleSetup
 * reroutes each bioscan core's done event to Actions_OnPuzzleDone and adds OnPuzzleDone to
 * action_OnPuzzleDone. When step i finishes, OnPuzzleDone either hands the last step to the
 * chained puzzle instance or sets up an uplink on a terminal for step i + 1 and shows where to
 * connect. Solving that uplink calls OnPuzzleDone again with CurrentPuzzleInt, and OnInputEvent
 * hides the prompt once UPLINK_CONNECT is typed on that terminal.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using EastColonyProtocols.UpdateHandler;
using EastColonyProtocols.Utils;
using GameData;
using LevelGeneration;
using System;
using System.Linq;
using UnityEngine;
namespace EastColonyProtocols.ALARM_TYPES
{
    public class EastColony_Alarm_Shadow_P2 : EastColony_Alarm_Base
    {

        public CustomPUIMessage CustomPUIMessage;
        /// <summary>
        /// Step now in progress; the uplink's solved callback reads it when the callback fires, not
        /// when it is created.
        /// </summary>
        public int CurrentPuzzleInt;

        /// <summary>
        /// Terminal holding the current uplink; OnInputEvent compares the typing terminal against
        /// it.
        /// </summary>
        private LG_ComputerTerminal CurrentTerminalUplink;
        /// <summary>
        /// Only the main layer and steps 1 to 3 have terminals (Zone_3, Zone_5, Zone_0); any other
        /// step or layer returns false and sets up no uplink or prompt.
        /// </summary>
        public bool GetNextTerminal(int i, LG_LayerType layer, out LG_ComputerTerminal terminal)
        {
            terminal = null;
            if (layer == LG_LayerType.MainLayer)
            {
                if (i == 1)
                {
                    return GetTerminalToLink(layer, eLocalZoneIndex.Zone_3, out terminal);
                }
                else if (i == 2)
                {
                    return GetTerminalToLink(layer, eLocalZoneIndex.Zone_5, out terminal);
                }
                else if (i == 3)
                {
                    return GetTerminalToLink(layer, eLocalZoneIndex.Zone_0, out terminal);
                }
            }


            return false;
        }

        /// <summary>
        /// Chooses a terminal in the zone using Builder.SessionSeedRandom, gives it a new uplink
        /// puzzle, adds the UPLINK_CONNECT and UPLINK_VERIFY commands and marks it as a warden
        /// objective terminal; returns false when the zone is missing or has no terminals.
        /// </summary>
        public bool GetTerminalToLink(LG_LayerType layerType, eLocalZoneIndex localIndex, out LG_ComputerTerminal lg_ComputerTerminal)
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
                lg_ComputerTerminal.UplinkPuzzle = new TerminalUplinkPuzzle();
                lg_ComputerTerminal.UplinkPuzzle.Setup(lg_ComputerTerminal);
                TerminalUplinkPuzzle uplinkPuzzle = lg_ComputerTerminal.UplinkPuzzle;
                // Solving the uplink reports whichever step CurrentPuzzleInt holds at that moment.
                uplinkPuzzle.OnPuzzleSolved = new Action(() =>
                {
                    OnPuzzleDone(CurrentPuzzleInt);
                });
                lg_ComputerTerminal.m_command.AddCommand(TERM_Command.UplinkConnect, "UPLINK_CONNECT", "Verify Connect");
                lg_ComputerTerminal.m_command.AddCommand(TERM_Command.UplinkVerify, "UPLINK_VERIFY", "Verify Connections");

                lg_ComputerTerminal.m_isWardenObjective = true;
                // lg_ComputerTerminal is non-null here, so Connected is always set true.
                uplinkPuzzle.Connected = lg_ComputerTerminal != null;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Example with four steps: OnPuzzleDone(0) sets CurrentPuzzleInt to 1 and opens an uplink
        /// in Zone_3; solving it calls OnPuzzleDone(1), which opens Zone_5; OnPuzzleDone(2) opens
        /// Zone_0; OnPuzzleDone(3) equals Count - 1 and completes the chained puzzle. Each terminal
        /// is picked only when the previous step ends.
        /// </summary>
        public void OnPuzzleDone(int i)
        {
            if (chainedPuzzleDataBlock.ChainedPuzzle.Count - 1 == i)
            {
                chainedPuzzleInstance.OnPuzzleDone(i);
                return;
            }
            else
            {
                CurrentPuzzleInt = i + 1;
                if (GetNextTerminal(CurrentPuzzleInt, LG_LayerType.MainLayer, out LG_ComputerTerminal terminal))
                {
                    CurrentTerminalUplink = terminal;
                    CustomPUIMessage.Enabled = true;
                    CustomPUIMessage.Message = "Go to Terminal <color=orange>" + terminal.ItemKey + "</color> and type <color=orange>UPLINK_CONNECT " + terminal.UplinkPuzzle.TerminalUplinkIP + "</color> to initiate Uplink!";
                }
            }
        }

        /// <summary>
        /// Returns false in every case; it only hides the prompt when UPLINK_CONNECT is typed on
        /// the current uplink terminal.
        /// </summary>
        public bool OnInputEvent(LG_ComputerTerminalCommandInterpreter interpreter, TERM_Command cmd, string str1, string str2, string str3)
        {
            if (interpreter.m_terminal == CurrentTerminalUplink)
            {
                if (cmd == TERM_Command.UplinkConnect)
                {
                    CustomPUIMessage.Enabled = false;
                }
            }

            return false;
        }
        public override void OnPuzzleSetup(ChainedPuzzleInstance instance, GameData.ChainedPuzzleDataBlock data)
        {
            // Base setup runs before the loop reads this.chainedPuzzleInstance; the prompt gets
            // Priority -1 and stays hidden until OnPuzzleDone enables it.
            base.OnPuzzleSetup(instance, data);
            CustomPUIMessage = new GameObject().AddComponent<CustomPUIMessage>();
            CustomPUIMessage.GUIStyle = ePUIMessageStyle.Error;
            CustomPUIMessage.Priority = -1;
            CustomPUIMessage.Message = "LOCKDOWN PROTOCOLS INITIATED!!!";
            CurrentPuzzleInt = 0;

            for (int i = 0; i < data.ChainedPuzzle.Count; i++)
            {
                iChainedPuzzleCore core = this.chainedPuzzleInstance.m_chainedPuzzleCores[i];
                if (core != null)
                {
                    CP_Bioscan_Core cP_Bioscan_Core = core.TryCast<CP_Bioscan_Core>();

                    //This is exclusively for Terminal Puzzle Alarm, because this one is based in Uplinks.
                    if (cP_Bioscan_Core != null)
                    {
                        this.chainedPuzzleInstance.m_chainedPuzzleCores[i].OnPuzzleDone -= cP_Bioscan_Core.OnPuzzleDone;
                        this.chainedPuzzleInstance.m_chainedPuzzleCores[i].OnPuzzleDone += new Action<int>(Actions_OnPuzzleDone);
                    }
                }
            }
            EastColonyProtocols.EastColony.CoreMain.Current.OnInputEvents.Add(OnInputEvent);
            action_OnPuzzleDone += OnPuzzleDone;

        }
    }
}
