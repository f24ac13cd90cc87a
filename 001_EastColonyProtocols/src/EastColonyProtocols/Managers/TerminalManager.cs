using BepInEx.IL2CPP;
using EastColonyProtocols.CustomData;
using LevelGeneration;

namespace EastColonyProtocols.Managers
{
    public static class TerminalManager
    {
        /// <summary>
        /// The command is always registered under the fixed name "Thing"; the CommandLine argument
        /// is not used.
        /// </summary>
        public static void AddCustomCommand(CustomTermCommands cmd,LG_ComputerTerminal terminal, string CommandLine, string desc)
        {
            terminal.m_command.AddCommand((TERM_Command)cmd, "Thing", desc); 
           
        }
    }
}
