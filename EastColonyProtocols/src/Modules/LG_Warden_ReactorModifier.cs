/*
 * Base for reactor modifiers. Each one holds a target layer and an objective data block ID. It
 * accepts a reactor only when the reactor's spawn node is on that layer and the active
 * expedition's objective for that layer has the matching ID. Subclasses assign
 * ExecuteOnStateChanged, and the manager invokes it for the accepted reactor. Diagnostic output
 * passes through DebugLog and DebugLogWarning, which print only when the private flag is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LevelGeneration;
using Enemies;
using SurvivalWavesModifier;
using ChainedPuzzles;
using Mastermind;
using GameData;
using System.IO;
using Newtonsoft.Json;
using EastColonyProtocols.CustomData;

namespace Modules
{
	public class LG_Warden_ReactorModifier
	{
		/* Automate certain Reactor Cycles within Warden Objective */
		private LG_WardenObjective_Reactor reactor;
		/// <summary>
		/// False by default, so every debug and warning message in the modifiers stays silent
		/// unless this is changed in code.
		/// </summary>
		private bool DEBUG_LOG = false;
		public LG_WardenObjective_Reactor Reactor { get { return reactor; } }
		uint MatchObjectiveDataID;
		public uint ObjectiveDataID { get { return MatchObjectiveDataID; } set { MatchObjectiveDataID = value; } }
		Action<LG_Warden_ReactorModifierManager.eEventType, object[]> MyAction;
		public Action<LG_Warden_ReactorModifierManager.eEventType, object[]> Execute { get { return MyAction; } set { MyAction = value; } }
		LG_LayerType Layer;
		public LG_LayerType CurrentLayer { get { return Layer; } set { Layer = value; } }
		Action<pReactorState, pReactorState, bool> action_OnStateChange;
		public Action<pReactorState, pReactorState, bool> ExecuteOnStateChanged { get { return action_OnStateChange; } set { action_OnStateChange = value; } }

		public List<ReactorWave> ReactorWaves { get; set; }
		/// <summary>
		/// A rejected reactor leaves any earlier accepted reactor in place, because the field is
		/// only ever overwritten on success.
		/// </summary>
		public void SetReactor(LG_WardenObjective_Reactor reactor)
		{
			if (IsReactorValid(reactor))
			{
				this.reactor = reactor;
				 DebugLog("Reactor validated and got!");
			}
		}

		public bool HasReactor => reactor != null;

		public bool IsReactorValid(LG_WardenObjective_Reactor reactor)
		{
			if (reactor.SpawnNode == null)
			{
				 DebugLogWarning("No SpawnNode for Reactor...");
				return false;
			}
			else if (reactor.SpawnNode.LayerType != this.CurrentLayer)
			{
				 DebugLogWarning("Layer does not match...");
				return false;
			}
			// The layer already equals CurrentLayer here, so the switch reads that same layer's
			// objective data. For example, with SecondaryLayer and ID 341, the reactor is accepted
			// only if the secondary objective's DataBlockId is 341.
			switch (reactor.SpawnNode.LayerType)
			{
				case LG_LayerType.MainLayer:
					return RundownManager.ActiveExpedition.MainLayerData.ObjectiveData.DataBlockId == this.ObjectiveDataID;
				case LG_LayerType.SecondaryLayer:
					return RundownManager.ActiveExpedition.SecondaryLayerData.ObjectiveData.DataBlockId == this.ObjectiveDataID;
				case LG_LayerType.ThirdLayer:
					return RundownManager.ActiveExpedition.ThirdLayerData.ObjectiveData.DataBlockId == this.ObjectiveDataID;
			}
			 // Reached only for layer types outside the three cases. An ID mismatch inside those
			 // cases returns false without this warning.
			 DebugLogWarning("ObjectiveDataID does not match..");
			return false;
		}

		public void DebugLog(string str)
		{
			if (DEBUG_LOG)
				EastColonyProtocols.EastColony.ECPLogger.LogMessage(str);
		}

		public void DebugLogWarning(string str)
		{
			if (DEBUG_LOG)
				EastColonyProtocols.EastColony.ECPLogger.LogWarning(str);
		}

		public void SetLightsEnabled(bool enabled, GameData.eLocalZoneIndex zoneIndex,  bool UseLocalIndex = false)
		{
		}

		public void GetReactionModifierData()
		{
			var file = File.ReadAllText("namehere");
			var data = JsonConvert.DeserializeObject<TankBodyPart>(file);
		}
	}

	public class TankBodyPart
	{
	}
}
