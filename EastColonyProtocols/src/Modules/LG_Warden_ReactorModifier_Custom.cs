/*
 * Runs configured reactor-wave events. On each status change it selects the wave entry for the
 * reactor's stateCount. It then schedules that status's events through the shared callback
 * manager, each after its own delay. When a delayed event runs, it can start a survival wave and
 * record its event ID, post a sound, spawn a chained puzzle, stop earlier wave events and show
 * warden intel. Every run then executes a warden objective event on this modifier's layer. WaveID
 * and currentReactorstatus are set at each status change and read later when the delayed events
 * run.
 */
using UnityEngine;
using LevelGeneration;
using System;
using EastColonyProtocols.CustomData;
using SurvivalWavesModifier;
using ChainedPuzzles;
using Mastermind;

namespace Modules
{
	public  class LG_Warden_ReactorModifier_Custom : LG_Warden_ReactorModifier
	{
		/// <summary>
		/// Filled by reference from the survival-wave trigger, so it holds only the most recently
		/// started wave's event ID.
		/// </summary>
		ushort eventID;
		public void OnStateChanged(pReactorState oldstate, pReactorState newstate, bool isDropIn)
		{
			// Repeated updates with an unchanged status are ignored, so the events fire once per
			// transition.
			if (oldstate.status != newstate.status)
			{				
				currentReactorstatus = newstate.status;
				WaveID = newstate.stateCount;
				// stateCount is treated as one-based. stateCount 1 selects ReactorWaves[0]. With 3
				// waves configured, stateCount 4 gives index 3 and fails the bound check, so no
				// events fire.
				int currentWave = newstate.stateCount - 1;
				if (ReactorWaves.Count > 0 && ReactorWaves.Count >  currentWave)
				{

					// Each matched status fires its events and returns.
					if (newstate.status == eReactorStatus.Startup_intense)
					{
						TriggerEvents(ReactorWaves[currentWave].OnStartUp_Intense);
						return;
					}

					if (newstate.status == eReactorStatus.Startup_intro)
					{
						TriggerEvents(ReactorWaves[currentWave].OnStartUp_Intro);
						return;
					}

					// A failed verify fires only the failure events; a passed verify falls through.
					if (newstate.status == eReactorStatus.Startup_waitForVerify)
                    {
						if (newstate.verifyFailed)
						{
							TriggerEvents(ReactorWaves[currentWave].OnStartUp_VerifyFailed);
							return;
						}
						else
						{
							// Verify events fire here, then the complete check below cannot match
							// this status, so nothing else runs.
							TriggerEvents(ReactorWaves[currentWave].OnStartUp_Verify);
						}
					}

					if (newstate.status == eReactorStatus.Startup_complete)
					{
						TriggerEvents(ReactorWaves[currentWave].OnStartUp_Complete);
					}
				}
			}
		}

		public LG_Warden_ReactorModifier_Custom()
		{
			// Hooks this modifier's handler into the base delegate that the manager invokes.
			this.ExecuteOnStateChanged = new Action<pReactorState, pReactorState, bool>(this.OnStateChanged);
		}


		public void TriggerSurvivalWave(TriggerSurvivalWave triggerSurvivalWave)
		{
				// Spawns the wave in the zone of the reactor's spawn node, using the configured
				// settings, population and delay. The new event ID is written into eventID.
				Mastermind.Mastermind.Current.TriggerSurvivalWave(Reactor.SpawnNode, triggerSurvivalWave.SurvivalWaveSettings, 
					triggerSurvivalWave.SurvivalWavePopulation, ref eventID, SurvivalWaveSpawnType.InSuppliedCourseNodeZone,
					triggerSurvivalWave.SurvivalWaveDelay, true, false, default);

		}
		int WaveID;
		eReactorStatus currentReactorstatus;
		public void TriggerEvents(Reactor_State state)
		{
			if (state.EventsOnEnter != null && state.EventsOnEnter.Count > 0)
				foreach (var Event in state.EventsOnEnter)
				{
					if (Event == null) continue;
					if (Event.Enabled == false) continue;
					// Each closure captures its own element, because C# foreach gives every
					// iteration a fresh variable.
					Action delayedEvent = () => DelayEvent(Event);
					// The delay is added to Clock.Time, so it uses the same time units the handler
					// compares against.
					EastColonyProtocols.EastColony.CoreMain.CallBackManager.AddCallBack(delayedEvent, Event.EventDelay);
				}
		}

		public void DelayEvent(TriggerEvent triggerEvent)
		{
			if (triggerEvent.SurvivalWave != null)
            {
				TriggerSurvivalWave(triggerEvent.SurvivalWave);
				// These values are recorded on the shared configuration object when the delayed
				// event runs. A status change during the delay therefore records the newer status
				// and wave.
				triggerEvent.MasterMindEventTrigger.ForReactorStatus = this.currentReactorstatus;
				triggerEvent.MasterMindEventTrigger.WaveID = this.WaveID;
				triggerEvent.MasterMindEventTrigger.MasterMindEventID = eventID;
			}

			if (triggerEvent.Sound != 0)
				Reactor.m_sound.Post(triggerEvent.Sound);

			if (triggerEvent.ChainedPuzzleType != 0)
				TriggerPuzzle(triggerEvent.ChainedPuzzleType, triggerEvent.ChainedPuzzlePosition);

			if (triggerEvent.StopMasterMindEvent != null)
				StopMasterMindEvent(triggerEvent.StopMasterMindEvent.WaveID, triggerEvent.StopMasterMindEvent.ForReactorStatus);

			if (!string.IsNullOrEmpty(triggerEvent.WardenIntel))
				GuiManager.PlayerLayer.m_wardenIntel.ShowSubObjectiveMessage("", triggerEvent.WardenIntel);

			// A fresh objective event is built on every run with zero delay, because the
			// configured delay has already passed.
			GameData.WardenObjectiveEventData Event = new GameData.WardenObjectiveEventData();
			Event.Delay = 0f;
			Event.Layer = CurrentLayer;
			Event.Trigger = GameData.eWardenObjectiveEventTrigger.OnStart;
			Event.LocalIndex = triggerEvent.LocalIndex;
			Event.Type = triggerEvent.Type;
			Event.WardenIntel = "";

			WardenObjectiveManager.ExcecuteEvent(Event);
		}
		ChainedPuzzleInstance m_chainedPuzzleMidObjective;
		public void TriggerPuzzle(uint puzzleID, Vector3 position)
		{
			// The puzzle is created in the area of the reactor's spawn node at the configured
			// position. Only the latest instance is kept in this field.
			m_chainedPuzzleMidObjective = ChainedPuzzleManager.CreatePuzzleInstance(puzzleID, Reactor.SpawnNode.m_area, position, Reactor.transform);
			m_chainedPuzzleMidObjective.OnPuzzleSolved += new Action(this.OnMidObjectivePuzzleSolved);
		}

		public ushort MasterMindEvent { get { return eventID; } }

		private void OnMidObjectivePuzzleSolved()
		{
		}

		public void StopMasterMindEvent(int WaveID, eReactorStatus reactorStatus)
		{
			// WaveID indexes ReactorWaves directly, so 0 is the first wave. A status outside the
			// four cases leaves state null, and nothing is stopped.
			Reactor_State state = null;
			switch (reactorStatus)
			{
				case eReactorStatus.Startup_intro:
					state = ReactorWaves[WaveID].OnStartUp_Intro;
					break;
				case eReactorStatus.Startup_intense:
					state = ReactorWaves[WaveID].OnStartUp_Intense;
					break;
				case eReactorStatus.Startup_waitForVerify:
					// The waitForVerify status maps to the verify events, not the verify-failed
					// events.
					state = ReactorWaves[WaveID].OnStartUp_Verify;
					break;
				case eReactorStatus.Startup_complete:
					state = ReactorWaves[WaveID].OnStartUp_Complete;
					break;
			}
			Mastermind.MastermindEvent foundEvent = null;
			if (state != null)
				foreach (var triggerEvent in state.EventsOnEnter)
				if (triggerEvent.MasterMindEventTrigger != null)
				if (triggerEvent.MasterMindEventTrigger.ForReactorStatus== reactorStatus)
					{
						// Looks up each recorded event ID whose trigger status matches and stops
						// the events that Mastermind still finds.
						if(Mastermind.Mastermind.Current.TryGetEvent(triggerEvent.MasterMindEventTrigger.MasterMindEventID, ref foundEvent))
						foundEvent.StopEvent();
					}
		}
	}
}
