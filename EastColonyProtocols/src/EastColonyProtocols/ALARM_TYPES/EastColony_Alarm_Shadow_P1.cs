/*
 * Runs a reactor lockdown alarm. When the chained puzzle becomes active, the host starts a
 * survival wave from the elevator area; every client plays alarm and reactor sounds, shows a
 * warning, and schedules roars, apex music and a prompt through DelayApexEvent. Typing
 * REACTOR_STARTUP on any terminal while inputEnable is set raises OnReactorStartUp, stops the
 * puzzle's survival wave and the alarm loop, and disables further input. OnTerminalInput,
 * registered on the class's own EventListener, stops the custom wave and hides the prompt when it
 * receives that event type.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using EastColonyProtocols.Managers;
using EastColonyProtocols.UpdateHandler;
using LevelGeneration;
using SNetwork;
using System;
using UnityEngine;
using eEVENTS;
namespace EastColonyProtocols.ALARM_TYPES
{
    //Shadow Puzzle Type P1 Alarm
    public class EastColony_Alarm_Shadow_P1 : EastColony_Alarm_Base
    {
        /// <summary>
        /// Prompt component created in OnPuzzleSetup before the base setup runs, and filled in by
        /// DelayApexEvent's last callback.
        /// </summary>
        public CustomPUIMessage custompuiMessage;
        public override void OnPuzzleSetup(ChainedPuzzleInstance instance, GameData.ChainedPuzzleDataBlock data)
        {
            custompuiMessage = new GameObject().AddComponent<CustomPUIMessage>();
            base.OnPuzzleSetup(instance, data);
            // Both handlers replace any earlier ones, while OnInputCommand is added to the shared
            // input list on each setup.
            action_OnStateChanged = new Action<pChainedPuzzleState, pChainedPuzzleState, bool>(OnShadowStateChanged);
            action_OnPuzzleSolved = new Action(OnPuzzleSolvedP1);
            EastColonyProtocols.EastColony.CoreMain.Current.OnInputEvents.Add(OnInputCommand);
        }
        /// <summary>
        /// Any terminal counts, and the handler returns false even after acting. If music is in its
        /// alert state, it switches to regular combat music. Clearing inputEnable makes the command
        /// act once per activation.
        /// </summary>
        public bool OnInputCommand(LG_ComputerTerminalCommandInterpreter __instance, TERM_Command cmd, string inputLine, string param1, string param2)
        {
            if (inputEnable && cmd == TERM_Command.ReactorStartup)
            {
                CoreMain.Current.eventListenerManager.CallListeners(eECPEventType.OnReactorStartUp, "", "");
                if (MusicManager.Machine.CurrentState == MUS_State.Alert)
                {
                    MusicManager.Machine.Sound.Post(AK.EVENTS.COMBAT_REGULAR);
                    MusicManager.Machine.Sound.Post(AK.EVENTS.MUSIC_COMBAT);
                }

                // This stops the wave the chained puzzle itself tracks; the wave started in
                // OnShadowStateChanged is stopped in OnTerminalInput through
                // CustomSurvivalEventID.
                StopEvent(chainedPuzzleInstance.GetSetSurvivalWaveID());
                Reactor.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_STOP);
                Reactor.m_sound.Post(AK.EVENTS.REACTOR_POWER_LEVEL_2_TO_1_TRANSITION);

                inputEnable = false;
            }
            return false;
        }
        string SubObjectiveMessage = "WARNING: REACTOR LOCKDOWN PROTOCOLS INTIATED!";
        string LastSubObjectiveMessage = "FIND THE REACTOR AND INPUT COMMAND <color=orange>REACTOR_STARTUP</color> TO STOP THE ALARM!";
        /// <summary>
        /// Set when the puzzle turns Active and cleared after the first accepted REACTOR_STARTUP.
        /// </summary>
        bool inputEnable = false;
        private EventListener eventListener;
        /// <summary>
        /// Both listeners are registered on the alarm's own EventListener at construction, before
        /// any puzzle setup.
        /// </summary>
        public EastColony_Alarm_Shadow_P1()
        {
            eventListener = new EventListener();
            eventListener.AddEvent(OnEvent);
            eventListener.AddEvent(OnTerminalInput);
        }
        public void OnEvent(eECPEventType eventType, string str1, string str2)
        {
            if (eventType == eECPEventType.PushOn)
            {
                bool check = SNet.IsMaster;
            }
        }
        /// <summary>
        /// ID of the wave started on activation, written through ref by TriggerSurvivalWave and
        /// used by OnTerminalInput to find and stop it.
        /// </summary>
        private ushort CustomSurvivalEventID;
        public void OnShadowStateChanged(pChainedPuzzleState oldstate, pChainedPuzzleState newstate, bool isRecall)
        {

            // Acts only on a change into Active; an update that keeps the same status, such as
            // Active to Active, does nothing. Only the host spawns the wave, while every client
            // plays the sounds and shows the message.
            if (oldstate.status != newstate.status && newstate.status == eChainedPuzzleStatus.Active)
            {
                if (SNet.IsMaster)
                {
                    Mastermind.Mastermind.Current.TriggerSurvivalWave(Builder.GetElevatorArea().m_courseNode, 53, 20, ref CustomSurvivalEventID, SurvivalWaveSpawnType.InSuppliedCourseNodeZone, 15, true, false, default);
                }
                DelayApexEvent();
                inputEnable = true;
                Reactor.m_sound.Post(AK.EVENTS.ALARM_AMBIENT_LOOP);
                Reactor.m_sound.Post(AK.EVENTS.REACTOR_POWER_LEVEL_2_TO_3_TRANSITION);
                Reactor.m_sound.Post(AK.EVENTS.REACTOR_POWER_LEVEL_3_TO_2_TRANSITION);
                GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", SubObjectiveMessage, true, null);
            }
        }
        /// <summary>
        /// On solve, the sub-objective switches to telling players to run REACTOR_STARTUP.
        /// </summary>
        void OnPuzzleSolvedP1()
        {
            GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", LastSubObjectiveMessage, true, null);
        }
        public void OnTerminalInput(eECPEventType eECPEventType, string str1, string str2)
        {
            Mastermind.MastermindEvent @event = default;
            // Only the host stops the wave; every client hides the prompt, and the listener removes
            // itself so a later startup does nothing more.
            if (eECPEventType == eECPEventType.OnReactorStartUp)
            {
                if (SNet.IsMaster && Mastermind.Mastermind.Current.TryGetEvent(CustomSurvivalEventID, ref @event))
                {
                    @event.StopEvent();
                }
                custompuiMessage.Enabled = false;
                custompuiMessage.GUIStyle = ePUIMessageStyle.Error;
                custompuiMessage.Message = "";
                eventListener.RemoveEvent(OnTerminalInput);
            }
        }

        /// <summary>
        /// The elevator position is captured once, so both roars play there; the callbacks run
        /// after delays of 1, 2, 3 and 5, with the prompt last.
        /// </summary>
        public void DelayApexEvent()
        {
            Vector3 ElevatorPos = Builder.GetElevatorArea().Position;
            Action tankRoar = new Action(() =>
            {
                new CellSoundPlayer(ElevatorPos).Post(AK.EVENTS.DISTANT_ROAR_TANK);
            });

            Action largeRoar = new Action(() =>
            {
                new CellSoundPlayer(ElevatorPos).Post(AK.EVENTS.DISTANT_ROAR_LARGE);
            });

            Action apexMusic = new Action(() =>
            {
                MusicManager.Current.m_machine.Sound.Post(AK.EVENTS.APEX_COMBAT_REGULAR);
                MusicManager.Current.m_machine.Sound.Post(AK.EVENTS.MUSIC_APEX_COMBAT);
            });
            Action showPrompt = new Action(() =>
            {
                custompuiMessage.Enabled = true;
                custompuiMessage.GUIStyle = ePUIMessageStyle.Error;
                custompuiMessage.Message = "FIND THE REACTOR AND INPUT COMMAND <color=orange>REACTOR_STARTUP</color> TO STOP THE ALARM!";
            });
            CoreMain.CallBackManager.AddCallBack(tankRoar, 1);
            CoreMain.CallBackManager.AddCallBack(apexMusic, 2);
            CoreMain.CallBackManager.AddCallBack(largeRoar, 3f);
            CoreMain.CallBackManager.AddCallBack(showPrompt, 5);
        }
    }
}
