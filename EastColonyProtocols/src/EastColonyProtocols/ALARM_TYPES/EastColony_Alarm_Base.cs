/*
 * Base class for custom alarms attached to a chained puzzle. OnPuzzleSetup stores the puzzle
 * instance and its data block. It also subscribes the instance's solved event and each core's done
 * event to the Actions_ methods, which forward to the public action_ delegates that a subclass or
 * caller assigns. State changes arrive from outside through Actions_OnStateChanged. The other
 * helpers work on the stored instance or on Mastermind events, so OnPuzzleSetup must run before
 * them.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using Mastermind;
using EastColonyProtocols.Utils;
using GameData;
using LevelGeneration;
using System;
using System.Collections.Generic;
using UnhollowerBaseLib;
using UnityEngine;

namespace EastColonyProtocols.ALARM_TYPES
{
    public abstract class EastColony_Alarm_Base
    {
        /// <summary>
        /// Zero means the ID has not been fetched yet; see CurrentSurvivalEventID.
        /// </summary>
        protected ushort currentSurvivalEventID;
        public ChainedPuzzleInstance chainedPuzzleInstance;
        public ChainedPuzzleDataBlock chainedPuzzleDataBlock;

        public MastermindEvent mastermindEvent;
        /// <summary>
        /// True only while a message shown by this alarm's SetNewGUIMessage is up.
        /// </summary>
        public bool m_new_GuiVisible;
        public Action action_OnPuzzleSolved;
        public Action<int> action_OnPuzzleDone;

        public Action<pChainedPuzzleState, pChainedPuzzleState, bool>  action_OnStateChanged;

        public virtual void OnPuzzleSetup(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            CoreMain.Current.Log.LogMessage("Setting Up instance with a persistentID " + data.persistentID);

            chainedPuzzleDataBlock = data;
            chainedPuzzleInstance = instance;

            // The managed delegate is cast to the Il2Cpp Action type so it can be added to the
            // game's event.
            instance.OnPuzzleSolved += (Il2CppSystem.Action)new Action(Actions_OnPuzzleSolved);
            // The loop is bounded by the data block's count, so m_chainedPuzzleCores must have at
            // least data.ChainedPuzzle.Count entries. Null cores are skipped and get no done
            // handler.
            for (int i = 0; i < data.ChainedPuzzle.Count; i++)
            {
                if ((instance.m_chainedPuzzleCores[i] != null))
                {
                    instance.m_chainedPuzzleCores[i].OnPuzzleDone += (Il2CppSystem.Action<int>)new Action<int>(Actions_OnPuzzleDone);
                }
            }
        }

        #region Accessors
        public ushort CurrentSurvivalEventID
        {

            get
            {
                // The ID is fetched lazily: the first read while it is zero asks the puzzle
                // instance, and setting it back to 0 makes the next read fetch again. A read
                // therefore needs chainedPuzzleInstance to be set.
                if (this.currentSurvivalEventID == 0)
                {
                    this.currentSurvivalEventID = chainedPuzzleInstance.GetSetSurvivalWaveID();
                }

                return this.currentSurvivalEventID;
            }
            set
            {
                this.currentSurvivalEventID = value;
            }
        }

        public void SetNewGUIMessage(bool visible, string msg = "", ePUIMessageStyle style = ePUIMessageStyle.Default)
        {
            // This is equivalent to visible || m_new_GuiVisible. Showing always goes through, but
            // hiding only happens if this alarm's message is the one up. For example,
            // SetNewGUIMessage(false) before any show does nothing and leaves other messages
            // alone.
            if (visible || (!visible && this.m_new_GuiVisible))
            {
                this.m_new_GuiVisible = visible;

                if (visible)
                {
                    GuiManager.InteractionLayer.SetMessage(msg, style, 2);
                }
                // This also runs when hiding, and then sets visibility to false after the flag has
                // been cleared.
                GuiManager.InteractionLayer.MessageVisible = (this.m_new_GuiVisible);
            }
        }

        public LG_WardenObjective_Reactor Reactor => CoreMain.Reactor;

        public void StopEvent(ushort eventID)
        {
            // This only succeeds on the master, so clients stop nothing here, and events that are
            // not survival waves keep running.
            if(TryToGetEvent(eventID, out MastermindEvent e))
            {
                if (e.TryCast<SurvivalWave>() is SurvivalWave si)
                {
                    si.StopEvent();
                }
            }
        }

        public void SetCustomColor(int coreIndex, eChainedPuzzleGraphicsColorMode colorMode, Color color)
        {
            // coreIndex must lie within m_chainedPuzzleCores. Only bioscan cores with bioscan
            // graphics are recolored; other kinds are skipped without error.
            if (chainedPuzzleInstance.m_chainedPuzzleCores[coreIndex] != null)
            {
                var core = chainedPuzzleInstance.m_chainedPuzzleCores[coreIndex].TryCast<CP_Bioscan_Core>();

                if (core != null)
                {
                    var v = core.m_graphics.TryCast<CP_Bioscan_Graphics>();
                    if (v != null)
                    {
                        // Adds the mode's color if it is missing and otherwise replaces it, so
                        // repeated calls keep one entry per mode.
                        if (!v.m_colorsByMode.ContainsKey(colorMode))
                        {
                            v.m_colorsByMode.Add(colorMode, color);
                        }
                        else v.m_colorsByMode[colorMode] = color;
                    }
                }
            }
        }

        /// <summary>
        /// Virtual hook for subclasses; the base ignores the scan progress and the player list.
        /// </summary>
        public virtual void Master_OnScanStateChanged(float scanProgress, Il2CppSystem.Collections.Generic.List<Player.PlayerAgent> playersInScan, int inScanMax, Il2CppStructArray<bool> reqObjsInScan)
        {

        }

        #endregion

        #region Action Triggers 


        #region General
        /// <summary>
        /// Subscribed to each core's OnPuzzleDone in OnPuzzleSetup, and the core's int is passed on
        /// unchanged. A null delegate means nobody is listening.
        /// </summary>
        public void Actions_OnPuzzleDone(int i)
        {
            if (action_OnPuzzleDone != null)
            {
                action_OnPuzzleDone(i);
            }
        }

        public void Actions_OnPuzzleSolved()
        {
            if (action_OnPuzzleSolved != null)
            {
                action_OnPuzzleSolved();
            }
        }

        /// <summary>
        /// Called by CustomAlarmManager.OnSpecialAlarm_StateChanged when the game reports a state
        /// change for this alarm's instance.
        /// </summary>
        public void Actions_OnStateChanged(pChainedPuzzleState oldState, pChainedPuzzleState newState,  bool isRecall)
        {
            if (action_OnStateChanged != null)
            {
                action_OnStateChanged(oldState, newState,  isRecall);
            }
        }

        public bool TryToGetEvent(ushort eventID, out MastermindEvent mastermindevent)
        {
            mastermindevent = null;
            // Non-master peers always get false and a null event.
            if (SNetwork.SNet.IsMaster)
            {
                if (Mastermind.Mastermind.Current.TryGetEvent(eventID, ref mastermindevent))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #endregion

    }
}
