/*
 * Sets up a chained-puzzle alarm that, once its first stage (index 0) is done, replaces the
 * current survival event with a newly triggered survival wave and holds it. Setup hooks three
 * handlers into the base alarm's delegate fields and gives stage 0 grey-toned colors. The solved
 * and state-change handlers are empty. The new wave is wrapped in a modifier, which is kept on
 * this instance and added to a shared manager list.
 */
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.Network;
using GameData;
using Mastermind;
using Player;
using UnityEngine;

namespace EastColonyProtocols.ALARM_TYPES
{
    public class EastColony_Alarm_Survival_Rounds_1: EastColony_Alarm_Base
    {

        /// <summary>
        /// Set only in OnPuzzleDone, so it stays null until stage 0 is done and the new event casts
        /// to a SurvivalWave.
        /// </summary>
        public SurvivalWavesModifier.SurvivalWaveModifier survivalWaveModifier;

        public override void OnPuzzleSetup(ChainedPuzzleInstance instance, ChainedPuzzleDataBlock data)
        {
            base.OnPuzzleSetup(instance, data);
            action_OnStateChanged = OnStateChanged;
            action_OnPuzzleSolved = OnPuzzleFinished;
            action_OnPuzzleDone = OnPuzzleDone;
            SetCustomColor(0, eChainedPuzzleGraphicsColorMode.SECONDARY, "575757".Hex());
            SetCustomColor(0, eChainedPuzzleGraphicsColorMode.BACKGROUND, "000000".Hex());
            SetCustomColor(0, eChainedPuzzleGraphicsColorMode.PRIMARY, "D3D3D3".Hex());
        }

        private void OnPuzzleDone(int i)
        {
            if (i == 0)
            {
                // Stops the event the old ID points to before that ID is overwritten by the new
                // wave's ID.
                StopEvent(this.CurrentSurvivalEventID);
                ushort num = this.CurrentSurvivalEventID;
                Mastermind.Mastermind.Current.TriggerSurvivalWave(this.chainedPuzzleInstance.m_sourceArea.m_courseNode, 0U, 0U, ref num, SurvivalWaveSpawnType.Event, 10f, true, false, default(Vector3));
                // TriggerSurvivalWave writes the new event's ID into num through ref, so it is
                // stored back here.
                this.CurrentSurvivalEventID = num;
                Mastermind.MastermindEvent mastermindEvent;
                if (this.TryToGetEvent(this.CurrentSurvivalEventID, out mastermindEvent))
                {
                    SurvivalWave survivalWave = mastermindEvent.TryCast<SurvivalWave>();
                    if (survivalWave != null)
                    {
                        this.survivalWaveModifier = new SurvivalWavesModifier.SurvivalWaveModifier(survivalWave);
                        survivalWaveModifier.HoldWave(true);
                        SurvivalWavesModifier.MasterMindModifierManager.Current.modifiers.Add(survivalWaveModifier);
                    }  
                }
            }
        }

        private void OnPuzzleFinished()
        {

        }

        private void OnStateChanged(pChainedPuzzleState oldstate, pChainedPuzzleState newstate, bool isRecall)
        {
           
        }

    }
}
