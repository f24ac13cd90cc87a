/*
 * A Unity component that keeps a reference to one terminal, stored into Connected by Setup, next
 * to a settable world position m_position.
 */
using LevelGeneration;
using UnityEngine;

namespace EastColonyProtocols.Components
{
    public class TerminalLockdownUplink : MonoBehaviour
    {
        public Vector3 m_position { get; set; }

        public LG_ComputerTerminal Connected { get; set; }
        public void Update()
        {

            
        }
        public void Setup(LG_ComputerTerminal terminal)
        {
            Connected = terminal;
        }

        public void OnStartTerminalLockdownPuzzle()
        {
            
        }
    }
}
