/*
 * Tests the generic custom alarm flow read from a JSON entry: start effects, per-scan done and
 * show effects, a pause before a scan placed at a terminal, and the ALARM_RESTORE command that
 * resumes it. PlayToPause builds one fixed scenario and fills four fields that later assertions
 * read. Other tests cover a pause inside a longer chain, a restore typed at the wrong terminal,
 * the delayed callback timer and a puzzle with no entry.
 */
using System.Collections.Generic;
using AK;
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using GameData;
using LevelGeneration;
using Xunit;

public class CustomAlarmTests
{
    /// <summary>
    /// Set by PlayToPause; each test that reads these fields calls it first.
    /// </summary>
    private LG_WardenObjective_Reactor m_reactor;
    private LG_ComputerTerminal m_terminal;
    private ChainedPuzzleInstance m_puzzle;
    private LG_Light m_light;

    /// <summary>Plays the alarm up to the pause after its first scan and the restore prompt.</summary>
    private void PlayToPause()
    {
        Level.New();
        m_terminal = Level.Zone(eLocalZoneIndex.Zone_1, terminals: 1).TerminalsSpawnedInZone[0];
        m_reactor = Level.Reactor();
        m_light = Level.Elevator.m_lights[0];
        Level.Alarms(new CustomAlarmData
        {
            ConnectedToPuzzleType = 300,
            ReactorSoundEventOnStart = 21,
            CueLightsOffOnStart = true,
            ChangeToEmergencyLightsOnStart = true,
            CueLightsOnOnEnd = true,
            Puzzles =
            {
                new CustomAlarmPuzzlesData
                {
                    LookForTerminalInOtherZone = true,
                    ReactorSoundEventOnPuzzleDone = 22,
                    StopWavesOnPuzzleDone = true,
                    EventsOnPuzzleDone = { new WardenObjectiveEventData { Trigger = eWardenObjectiveEventTrigger.OnMid, Type = eWardenObjectiveEventType.UnlockSecurityDoor, LocalIndex = eLocalZoneIndex.Zone_1 } },
                },
                new CustomAlarmPuzzlesData
                {
                    LookForTerminalInOtherZone = true,
                    LookforTerminalInZone = eLocalZoneIndex.Zone_1,
                    OnPuzzleDoneWaveSettings = 3,
                    OnPuzzleDoneWavePopulation = 4,
                    ReactorSoundEventOnPuzzleShow = 23,
                    OnPuzzleShowWaveSettings = 5,
                    OnPuzzleShowWavePopulation = 6,
                },
            },
        });
        m_puzzle = Level.Puzzle(300, 2);
        // Level.New clears the build-done hook, so invoking it here runs only what the alarm setup
        // or the puzzle creation attached since then.
        LG_Factory.OnFactoryBuildDone();
        m_puzzle.OnStateChange(Level.State(eChainedPuzzleStatus.Active), Level.State(eChainedPuzzleStatus.Triggered), false);
        m_puzzle.m_chainedPuzzleCores[0].Complete();
        // Six frames, enough for the restore prompt to show.
        Level.Frames(3);
    }

    /// <summary>
    /// Settings ids of all current waves in list order; each event is cast to SurvivalWave.
    /// </summary>
    private static List<uint> Waves()
    {
        List<uint> waves = new List<uint>();
        foreach (Mastermind.MastermindEvent e in Mastermind.Mastermind.Current.m_events)
            waves.Add(((Mastermind.SurvivalWave)e).m_settingsID);
        return waves;
    }

    [Fact]
    public void TheAlarmPausesForARestoreAtItsTerminalAndCompletes()
    {
        PlayToPause();
        // Setup moved the second scan to the terminal and gave the terminal ALARM_RESTORE.
        Assert.Equal(m_terminal.m_wardenObjectiveSecurityScanAlign.position, m_puzzle.m_chainedPuzzleCores[1].transform.position);
        // Start: reactor sound, lights off and emergency red.
        Assert.Contains(21u, m_reactor.m_sound.Posted);
        Assert.Contains(EVENTS.LIGHTS_OFF_GLOBAL, CellSoundPlayer.PostedAnywhere);
        Assert.False(m_light.m_enabled);
        Assert.Equal("DC5454".Hex(), m_light.m_color);
        Assert.Equal(LG_LightAnimatorType.Strobe, m_light.m_animator.m_type);
        // Scan 0 done: its sound and events, the alarm wave stopped, the done wave, the prompt.
        Assert.Contains(22u, m_reactor.m_sound.Posted);
        Assert.Equal(eLocalZoneIndex.Zone_1, Assert.Single(WardenObjectiveManager.m_executedEvents).LocalIndex);
        // The alarm's own wave was stopped, so only the done wave, settings 3, is listed.
        Assert.Equal(new List<uint> { 3 }, Waves());
        // The next scan stays inactive until the restore.
        Assert.False(m_puzzle.m_chainedPuzzleCores[1].m_isActive);
        Assert.True(GuiManager.InteractionLayer.MessageVisible);
        Assert.Equal("INPUT COMMAND <color=orange>ALARM_RESTORE</color> IN <color=orange>" + m_terminal.ItemKey + "</color> TO CONTINUE THE ALARM SEQUENCE!", GuiManager.InteractionLayer.m_message);

        m_terminal.m_command.EvaluateInput("ALARM_RESTORE");
        Level.Frames(1);
        Assert.Contains("ALARM SEQUENCE SCAN RESTORED!!", m_terminal.m_command.m_outputs);
        // The plug-in consumes the first ALARM_RESTORE, so the game's handler records nothing; the
        // show sound and wave 5 follow within a frame.
        Assert.Empty(m_terminal.m_command.m_handled);
        Assert.False(GuiManager.InteractionLayer.MessageVisible);
        Assert.Contains(23u, m_reactor.m_sound.Posted);
        Assert.Equal(new List<uint> { 3, 5 }, Waves());
        Assert.True(m_puzzle.m_chainedPuzzleCores[1].m_isActive);

        // Once the alarm has resumed, a second ALARM_RESTORE is no longer taken by the plug-in and
        // reaches the game's handler.
        m_terminal.m_command.EvaluateInput("ALARM_RESTORE");
        Assert.Single(m_terminal.m_command.m_handled);

        bool solved = false;
        m_puzzle.OnPuzzleSolved += (System.Action)(() => solved = true);
        m_puzzle.m_chainedPuzzleCores[1].Complete();
        Assert.True(solved);
        // CueLightsOnOnEnd turns the light back on after the final scan.
        Assert.True(m_light.m_enabled);
    }

    [Fact]
    public void TheChainPausesBeforeTheScanAtATerminalAndNotAfterIt()
    {
        Level.New();
        LG_ComputerTerminal terminal = Level.Zone(eLocalZoneIndex.Zone_1, terminals: 1).TerminalsSpawnedInZone[0];
        Level.Alarms(new CustomAlarmData
        {
            ConnectedToPuzzleType = 302,
            Puzzles = { new CustomAlarmPuzzlesData(), new CustomAlarmPuzzlesData { LookForTerminalInOtherZone = true, LookforTerminalInZone = eLocalZoneIndex.Zone_1 }, new CustomAlarmPuzzlesData() },
        });
        // Three scans with only the middle one at a terminal: the chain stops before scan 1, and
        // completing scan 1 activates scan 2 with no second pause.
        ChainedPuzzleInstance puzzle = Level.Puzzle(302, 3);

        puzzle.m_chainedPuzzleCores[0].Complete();
        Level.Frames(3);
        Assert.False(puzzle.m_chainedPuzzleCores[1].m_isActive);
        Assert.Contains(terminal.ItemKey, GuiManager.InteractionLayer.m_message);

        terminal.m_command.EvaluateInput("ALARM_RESTORE");
        puzzle.m_chainedPuzzleCores[1].Complete();
        Assert.True(puzzle.m_chainedPuzzleCores[2].m_isActive);
    }

    [Fact]
    public void ARestoreAtAnotherTerminalIsLeftToTheGame()
    {
        PlayToPause();
        LG_ComputerTerminal other = Level.Zone(eLocalZoneIndex.Zone_2, terminals: 1).TerminalsSpawnedInZone[0];
        // A second terminal given the same command by hand; typing there goes to the game and
        // leaves the alarm paused with its prompt showing.
        other.m_command.AddCommand((TERM_Command)CustomTermCommands.AlarmSequenceRestore, "ALARM_RESTORE", "");

        other.m_command.EvaluateInput("ALARM_RESTORE");

        Assert.Equal((TERM_Command)CustomTermCommands.AlarmSequenceRestore, Assert.Single(other.m_command.m_handled));
        Assert.False(m_puzzle.m_chainedPuzzleCores[1].m_isActive);
        Assert.True(GuiManager.InteractionLayer.MessageVisible);
    }

    [Fact]
    public void ADelayedCallbackRunsOnceOnAFrameAfterItsTime()
    {
        Level.New();
        int calls = 0;
        // Due one second after being added; the single Clock.Frame(5f) call that follows does not
        // run it.
        CoreMain.CallBackManager.AddCallBack(() => calls++, 1f);
        Clock.Frame(5f);
        Assert.Equal(0, calls);

        CoreMain.CallBackManager.AddCallBack(() => calls += 10, 2f);
        // Frames(1.5f) is three frames at half-second steps; by then the first callback has run
        // once, the second adds 10 during the next three frames, and nothing runs again after
        // that.
        Level.Frames(1.5f);
        Assert.Equal(1, calls);
        Level.Frames(1.5f);
        Assert.Equal(11, calls);
        Level.Frames(3);
        Assert.Equal(11, calls);
    }

    [Fact]
    public void APuzzleWithNoEntryGetsNoAlarm()
    {
        Level.New();
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        // Handler count before the puzzle; with no entry for id 301 it must not change and the
        // reactor stays silent.
        int handlers = CoreMain.Current.OnInputEvents.Count;

        ChainedPuzzleInstance puzzle = Level.Puzzle(301, 2);
        puzzle.OnStateChange(Level.State(eChainedPuzzleStatus.Active), Level.State(eChainedPuzzleStatus.Triggered), false);

        Assert.Equal(handlers, CoreMain.Current.OnInputEvents.Count);
        Assert.Empty(reactor.m_sound.Posted);
    }
}
