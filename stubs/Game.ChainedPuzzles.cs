// Stand-in for the game's chained puzzles (ChainedPuzzles): an instance makes one bioscan core per
// entry of its data block; a finished core calls the instance's OnPuzzleDone through its delegate.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameData;
using LevelGeneration;
using Player;
using UnhollowerBaseLib;
using UnityEngine;

namespace ChainedPuzzles
{
    public class ChainedPuzzleInstance : MonoBehaviour
    {
        public Il2CppSystem.Action OnPuzzleSolved;
        public iChainedPuzzleCore[] m_chainedPuzzleCores = new iChainedPuzzleCore[0];
        public LG_Area m_sourceArea;
        public Transform m_parent;
        public CellSoundPlayer m_sound = new CellSoundPlayer();
        private ushort m_survivalWaveID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup(ChainedPuzzleDataBlock data)
        {
            m_parent = transform;
            m_chainedPuzzleCores = new iChainedPuzzleCore[data.ChainedPuzzle.Count];
            for (int i = 0; i < m_chainedPuzzleCores.Length; i++)
            {
                iChainedPuzzleCore core = GOUtil.SpawnChildAndGetComp<iChainedPuzzleCore>(ChainedPuzzleManager.GetPuzzleComponentPrefabForType(data.ChainedPuzzle[i].PuzzleType), transform.position, Quaternion.identity, transform);
                core.Setup(i, m_sourceArea, false, transform.position, i > 0 ? m_chainedPuzzleCores[i - 1] : null, data.TriggerAlarmOnActivate, data.UseRandomPositions, data.OnlyShowHUDWhenPlayerIsClose, "");
                core.OnPuzzleDone = new System.Action<int>(OnPuzzleDone);
                m_chainedPuzzleCores[i] = core;
            }
        }

        /// <summary>Triggering the puzzle starts its alarm wave.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStateChange(pChainedPuzzleState oldState, pChainedPuzzleState newState, bool isRecall)
        {
            if (newState.status == eChainedPuzzleStatus.Triggered && m_survivalWaveID == 0)
                Mastermind.Mastermind.Current.TriggerSurvivalWave(m_sourceArea.m_courseNode, 0, 0, ref m_survivalWaveID);
        }

        public void OnPuzzleDone(int puzzleIndex)
        {
            if (puzzleIndex + 1 < m_chainedPuzzleCores.Length)
                m_chainedPuzzleCores[puzzleIndex + 1].Activate();
            else
                OnPuzzleSolved?.Invoke();
        }

        public ushort GetSetSurvivalWaveID() => m_survivalWaveID;

        public void Master_OnPlayerScanChanged(float scanProgress, Il2CppSystem.Collections.Generic.List<PlayerAgent> playersInScan, int inScanMax, Il2CppStructArray<bool> reqObjsInScan)
        {
        }
    }

    public static class ChainedPuzzleManager
    {
        public static readonly List<ChainedPuzzleInstance> m_instances = new List<ChainedPuzzleInstance>();

        /// <summary>
        /// puzzleType is ignored, so each call makes a new object holding a CP_Bioscan_Core, while
        /// the game returns the prefab that belongs to the given type.
        /// </summary>
        public static GameObject GetPuzzleComponentPrefabForType(uint puzzleType)
        {
            GameObject prefab = new GameObject();
            prefab.AddComponent<CP_Bioscan_Core>();
            return prefab;
        }

        public static ChainedPuzzleInstance CreatePuzzleInstance(uint puzzleID, LG_Area sourceArea, Vector3 position, Transform parent)
        {
            ChainedPuzzleInstance instance = new GameObject().AddComponent<ChainedPuzzleInstance>();
            instance.m_sourceArea = sourceArea;
            instance.transform.position = position;
            instance.Setup(ChainedPuzzleDataBlock.GetBlock(puzzleID));
            m_instances.Add(instance);
            return instance;
        }
    }

    public class iChainedPuzzleCore : MonoBehaviour
    {
        public Il2CppSystem.Action<int> OnPuzzleDone;
        public System.Action<float, Il2CppSystem.Collections.Generic.List<PlayerAgent>, int, Il2CppStructArray<bool>> Master_OnScanStateChanged;
        public int m_puzzleIndex;
        public bool m_isActive;

        /// <summary>
        /// Only the index is kept here, and the area, positions, previous core, flags and text go
        /// unused, while the game's cores set themselves up from them.
        /// </summary>
        public void Setup(int puzzleIndex, LG_Area sourceArea, bool revealWithHoloPath, Vector3 prevPuzzlePos, iChainedPuzzleCore prevPuzzle, bool triggerAlarmOnActivate, bool useRandomPositions, bool onlyShowHUDWhenPlayerIsClose, string overrideText)
        {
            m_puzzleIndex = puzzleIndex;
        }

        public void Activate() => m_isActive = true;

        /// <summary>Stand-in for the players finishing this scan.</summary>
        public void Complete()
        {
            m_isActive = false;
            OnPuzzleDone?.Invoke(m_puzzleIndex);
        }
    }

    public class CP_Bioscan_Core : iChainedPuzzleCore
    {
        public Vector3 m_position;
        public CP_Bioscan_Graphics m_graphics = new CP_Bioscan_Graphics();
    }

    public class CP_Bioscan_Graphics : Il2CppSystem.Object
    {
        public Dictionary<eChainedPuzzleGraphicsColorMode, Color> m_colorsByMode = new Dictionary<eChainedPuzzleGraphicsColorMode, Color>();
    }

    public enum eChainedPuzzleGraphicsColorMode
    {
        PRIMARY,
        SECONDARY,
        BACKGROUND,
    }

    public enum eChainedPuzzleInteraction
    {
    }

    public enum eChainedPuzzleStatus
    {
        Active,
        Triggered,
    }

    public struct pChainedPuzzleState
    {
        public eChainedPuzzleStatus status;
    }
}
