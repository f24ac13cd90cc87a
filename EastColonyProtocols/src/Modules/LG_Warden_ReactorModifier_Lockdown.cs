/*
 * Fixed modifier targeting objective data block 341 on the main layer. On each status change it
 * only writes the new status, progress and count to the debug log, which stays silent while the
 * base class flag is off.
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
	public class LG_Warden_ReactorModifier_Lockdown : LG_Warden_ReactorModifier
	{
		public void OnStateChanged(pReactorState oldstate, pReactorState newstate, bool isDropIn)
		{
			if (oldstate.status != newstate.status)
			{
				 DebugLog("------New State Data-----");
				 DebugLog(GetType().ToString() + " status : " + newstate.status.ToString());
				 DebugLog(GetType().ToString() + " stateProgress : " + newstate.stateProgress.ToString());
				 DebugLog(GetType().ToString() + " stateCount : " + newstate.stateCount.ToString());
				 DebugLog("-------------------------");
			}
		}

		public LG_Warden_ReactorModifier_Lockdown()
		{
			this.ObjectiveDataID = 341u;
			this.CurrentLayer = LG_LayerType.MainLayer;
			this.ExecuteOnStateChanged = new Action<pReactorState, pReactorState, bool>(this.OnStateChanged);
		}
	}
}
