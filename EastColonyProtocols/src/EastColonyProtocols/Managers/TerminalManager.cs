/*
 * Adds a custom command to one terminal by casting the CustomTermCommands value to the game's
 * TERM_Command and passing its command text and description.
 */
using BepInEx.IL2CPP;
using EastColonyProtocols.CustomData;
using LevelGeneration;

namespace EastColonyProtocols.Managers
{
    public static class TerminalManager
    {
        public static void AddCustomCommand(CustomTermCommands cmd,LG_ComputerTerminal terminal, string CommandLine, string desc)
        {
            terminal.m_command.AddCommand((TERM_Command)cmd, CommandLine, desc); 
           
        }
    }
}
