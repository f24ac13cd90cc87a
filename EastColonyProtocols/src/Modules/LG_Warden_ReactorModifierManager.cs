/*
 * Builds the modifier list at construction. The list holds the fixed lockdown modifier plus one
 * custom modifier for each enabled entry in the LG_WardenData custom data, and each custom
 * modifier copies the entry's layer, objective ID and waves. Two Harmony postfixes feed the list.
 * After a reactor's late build job, the reactor is offered to every modifier and stored on
 * CoreMain. After each reactor state change, the change is forwarded to the modifiers that hold
 * that reactor. CallEvents walks the separate reactormodifiers dictionary rather than this list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LevelGeneration;
using HarmonyLib;
using EastColonyProtocols.CustomData;

namespace Modules
{
	public class LG_Warden_ReactorModifierManager
	{
		public enum eEventType
		{
			OnSetup,
			OnStateChange
		}

		public Dictionary<int, LG_Warden_ReactorModifier> reactormodifiers;
		public Action<object[]> OnEvents;

		private List<LG_Warden_ReactorModifier> modifiers;
		private LG_Warden_ReactorData m_data;

		public LG_Warden_ReactorModifierManager()
		{
			modifiers = new List<LG_Warden_ReactorModifier>();
			modifiers.Add(new LG_Warden_ReactorModifier_Lockdown());
			m_data = EastColonyProtocols.CustomData.CustomDataBase<LG_Warden_ReactorData>.GetData("LG_WardenData");
			// Missing data or an empty list leaves the lockdown modifier as the only modifier.
			// Disabled entries are skipped below.
			if (m_data != null && m_data.ModifiedReactors.Count > 0)
			{
				foreach (var v in m_data.ModifiedReactors)
				{
					if (v.Enabled)
					{
						var modified = new LG_Warden_ReactorModifier_Custom();
						modified.CurrentLayer = v.Layer;
						modified.ObjectiveDataID = v.ObjectiveID;
						modified.ReactorWaves = v.ReactorWaves;
						modifiers.Add(modified);
					}
				}
			}
		}

		public void CallEvents(eEventType eEvent, object[] events)
		{
			foreach (var modifier in reactormodifiers.Values)
				if (modifier.HasReactor && modifier.Execute != null)
					modifier.Execute(eEvent, events);
		}

		public void SetReactor(LG_WardenObjective_Reactor reactor)
		{
			// Each modifier validates the reactor on its own, so several modifiers can accept the
			// same reactor.
			foreach (LG_Warden_ReactorModifier modifier in modifiers)
				modifier.SetReactor(reactor);
		}

		public void OnStateChange(LG_WardenObjective_Reactor reactor, pReactorState oldState, pReactorState newState, bool isDropinState)
		{
			foreach (var modifier in modifiers)
			{
				// Matches by reference, so modifiers that rejected this reactor or never received
				// one are skipped.
				if (modifier.Reactor == reactor)
					if (modifier.ExecuteOnStateChanged != null)
						modifier.ExecuteOnStateChanged(oldState, newState, isDropinState);
			}
		}

		[HarmonyPatch(typeof(LG_WardenObjective_Reactor), "OnLateBuildJob")]
		public class Patch_WardenObjective_Reactor_Setup
		{
			public static void Postfix(LG_WardenObjective_Reactor __instance)
			{
				// The reactor is handed over only while a CoreMain instance exists.
				if (EastColonyProtocols.EastColony.CoreMain.Current != null)
				{
					EastColonyProtocols.EastColony.CoreMain.ReactorModifierManager.SetReactor(__instance);
					EastColonyProtocols.EastColony.CoreMain.Reactor = __instance;
				}
			}
		}

		[HarmonyPatch(typeof(LG_WardenObjective_Reactor), nameof(LG_WardenObjective_Reactor.OnStateChange))]
		public class Patch_WardenObjective_Reactor_OnStateChange
		{
			public static void Postfix(LG_WardenObjective_Reactor __instance, pReactorState oldState, pReactorState newState, bool isDropinState)
			{
				// Runs after the game's own state-change handling on every reactor.
				EastColonyProtocols.EastColony.CoreMain.ReactorModifierManager.OnStateChange(__instance, oldState, newState, isDropinState);
			}
		}
	}
}
