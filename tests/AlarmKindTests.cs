/*
 * Drives each special alarm kind end to end: a test loads one alarm entry for a puzzle id, builds
 * that puzzle, then completes scan cores, types terminal commands and steps frames. Assertions
 * read side effects recorded by the game objects, such as posted sounds, executed warden events,
 * the interaction prompt and Mastermind's wave list. Every test first calls Level.New to reset
 * that shared static state, and several effects appear only after a set number of seconds.
 */
using System.Collections.Generic;
using AK;
using ChainedPuzzles;
using eEVENTS;
using EastColonyProtocols.ALARM_TYPES;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using GameData;
using LevelGeneration;
using Mastermind;
using SNetwork;
using Xunit;

public class AlarmKindTests
{
    /// <summary>
    /// Loads one alarm entry of the given kind for this puzzle id, then builds a puzzle with that
    /// id and number of scan cores, so the entry is already loaded when the instance is created.
    /// </summary>
    private static ChainedPuzzleInstance Alarm(Alarm_Type kind, uint id, int scans)
    {
        Level.Alarms(new CustomAlarmData { ConnectedToPuzzleType = id, AlarmType = kind });
        return Level.Puzzle(id, scans);
    }

    /// <summary>
    /// Gives the first wave whose settings id matches, or null if none does, which the Shadow_P1
    /// test checks after its wave stops; the predicate casts each event it visits, so the list is
    /// expected to hold only SurvivalWave objects.
    /// </summary>
    private static SurvivalWave Wave(uint settings) => (SurvivalWave)Mastermind.Mastermind.Current.m_events.Find(e => ((SurvivalWave)e).m_settingsID == settings);

    [Fact]
    public void ShadowWaitsForTheRestoreAfterEachScanAndUnlocksOnSolve()
    {
        Level.New();
        LG_ComputerTerminal terminal = Level.Zone(eLocalZoneIndex.Zone_5, terminals: 1).TerminalsSpawnedInZone[0];
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        LG_Light light = Level.Elevator.m_lights[0];
        ChainedPuzzleInstance puzzle = Alarm(Alarm_Type.Shadow, 104, 2);
        // The second scan core now sits on the align point of the only terminal on the floor.
        Assert.Equal(terminal.m_wardenObjectiveSecurityScanAlign.position, puzzle.m_chainedPuzzleCores[1].transform.position);

        puzzle.m_chainedPuzzleCores[0].Complete();
        // Three seconds is six frames, as Level.Frames steps half a second at a time.
        Level.Frames(3);
        Assert.Equal(new List<uint> { EVENTS.LIGHTS_OFF_GLOBAL, EVENTS.REACTOR_POWER_LEVEL_3_TO_2_TRANSITION }, reactor.m_sound.Posted);
        Assert.Equal(0f, light.m_intensity);
        Assert.Contains(terminal.ItemKey, GuiManager.InteractionLayer.m_message);
        Assert.True(GuiManager.InteractionLayer.MessageVisible);

        terminal.m_command.EvaluateInput("ALARM_RESTORE");
        // An empty m_handled means the plug-in took ALARM_RESTORE and the game's own command
        // handler never saw it.
        Assert.Empty(terminal.m_command.m_handled);
        Assert.True(puzzle.m_chainedPuzzleCores[1].m_isActive);
        // Input handler count while the alarm waits; it must drop once the last scan is done.
        int handlers = CoreMain.Current.OnInputEvents.Count;

        puzzle.m_chainedPuzzleCores[1].Complete();
        Assert.Equal(new[] { eLocalZoneIndex.Zone_10, eLocalZoneIndex.Zone_10, eLocalZoneIndex.Zone_11 }, WardenObjectiveManager.m_executedEvents.ConvertAll(e => e.LocalIndex));
        Assert.Equal("D70000".Hex(), light.m_color);
        Assert.Same(reactor.SpawnNode, Wave(32).m_courseNode);
        Assert.True(CoreMain.Current.OnInputEvents.Count < handlers);

        // Puzzle 105 unlocks Zone_12 after its first scan.
        Level.Zone(eLocalZoneIndex.Zone_12, terminals: 1);
        Alarm(Alarm_Type.Shadow, 105, 2).m_chainedPuzzleCores[0].Complete();
        // Index 3 because puzzle 104's three events stay in the list; nothing is reset between the
        // two puzzles.
        Assert.Equal(eLocalZoneIndex.Zone_12, WardenObjectiveManager.m_executedEvents[3].LocalIndex);
    }

    [Fact]
    public void ShadowP1RaisesItsWaveAndPromptUntilReactorStartup()
    {
        Level.New();
        LG_ComputerTerminal terminal = Level.Zone(eLocalZoneIndex.Zone_1, terminals: 1).TerminalsSpawnedInZone[0];
        // Gives the game a REACTOR_STARTUP command so typing it reaches a handler, as the single
        // m_handled entry later confirms.
        terminal.m_command.AddCommand(TERM_Command.ReactorStartup, "REACTOR_STARTUP", "");
        Level.Reactor();
        ChainedPuzzleInstance puzzle = Alarm(Alarm_Type.Shadow_P1, 110, 1);

        puzzle.OnStateChange(Level.State(eChainedPuzzleStatus.Triggered), Level.State(eChainedPuzzleStatus.Active), false);
        Assert.Same(Level.Elevator.m_courseNode, Wave(53).m_courseNode);
        Level.Frames(3);
        // After six frames the sounds have all played but the prompt stays hidden until three
        // seconds later.
        Assert.Equal(new List<uint> { EVENTS.ALARM_AMBIENT_LOOP, EVENTS.REACTOR_POWER_LEVEL_2_TO_3_TRANSITION, EVENTS.REACTOR_POWER_LEVEL_3_TO_2_TRANSITION, EVENTS.DISTANT_ROAR_TANK, EVENTS.APEX_COMBAT_REGULAR, EVENTS.MUSIC_APEX_COMBAT }, CellSoundPlayer.PostedAnywhere);
        Assert.False(GuiManager.InteractionLayer.MessageVisible);
        Level.Frames(3);
        Assert.Contains(EVENTS.DISTANT_ROAR_LARGE, CellSoundPlayer.PostedAnywhere);
        Assert.True(GuiManager.InteractionLayer.MessageVisible);

        terminal.m_command.EvaluateInput("REACTOR_STARTUP");
        Level.Frames(1);
        Assert.Null(Wave(53));
        Assert.False(GuiManager.InteractionLayer.MessageVisible);
        Assert.Single(terminal.m_command.m_handled);

        puzzle.m_chainedPuzzleCores[0].Complete();
        Assert.Equal(2, GuiManager.PlayerLayer.m_wardenIntel.m_subObjectiveMessages.Count);
        Assert.Contains("REACTOR_STARTUP", GuiManager.PlayerLayer.m_wardenIntel.m_subObjectiveMessages[1]);
    }

    [Fact]
    public void ShadowP1HidesItsPromptOnAClientToo()
    {
        Level.New();
        // Client run: the prompt still appears after six seconds and still hides on
        // REACTOR_STARTUP.
        SNet.IsMaster = false;
        LG_ComputerTerminal terminal = Level.Zone(eLocalZoneIndex.Zone_1, terminals: 1).TerminalsSpawnedInZone[0];
        terminal.m_command.AddCommand(TERM_Command.ReactorStartup, "REACTOR_STARTUP", "");
        Level.Reactor();
        Alarm(Alarm_Type.Shadow_P1, 111, 1).OnStateChange(Level.State(eChainedPuzzleStatus.Triggered), Level.State(eChainedPuzzleStatus.Active), false);
        Level.Frames(6);
        Assert.True(GuiManager.InteractionLayer.MessageVisible);

        terminal.m_command.EvaluateInput("REACTOR_STARTUP");
        Level.Frames(1);
        Assert.False(GuiManager.InteractionLayer.MessageVisible);
    }

    [Fact]
    public void ShadowP2LinksAnUplinkPerStepAndCompletesAfterTheLast()
    {
        Level.New();
        // Zone_0 from Level.New has no terminals, so one is added by hand; it serves the last
        // uplink.
        Builder.CurrentFloor.allZones[0].TerminalsSpawnedInZone.Add(new LG_ComputerTerminal { ItemKey = "TERMINAL_0" });
        Level.Zone(eLocalZoneIndex.Zone_3, terminals: 1);
        Level.Zone(eLocalZoneIndex.Zone_5, terminals: 1);
        ChainedPuzzleInstance puzzle = Alarm(Alarm_Type.Shadow_P2, 120, 4);
        bool solved = false;
        puzzle.OnPuzzleSolved += (System.Action)(() => solved = true);

        // Only the first of four scan cores is completed by hand; the three uplinks follow.
        puzzle.m_chainedPuzzleCores[0].Complete();
        foreach (eLocalZoneIndex zone in new[] { eLocalZoneIndex.Zone_3, eLocalZoneIndex.Zone_5, eLocalZoneIndex.Zone_0 })
        {
            Assert.False(solved);
            Builder.CurrentFloor.TryGetZoneByLocalIndex(LG_LayerType.MainLayer, zone, out LG_Zone lgZone);
            LG_ComputerTerminal terminal = lgZone.TerminalsSpawnedInZone[0];
            Level.Frames(1);
            Assert.True(GuiManager.InteractionLayer.MessageVisible);
            // Each step prompts with the terminal and its uplink IP, and connecting hides the
            // prompt within a frame.
            Assert.Contains(terminal.ItemKey + "</color> and type <color=orange>UPLINK_CONNECT " + terminal.UplinkPuzzle.TerminalUplinkIP, GuiManager.InteractionLayer.m_message);

            terminal.m_command.EvaluateInput("UPLINK_CONNECT " + terminal.UplinkPuzzle.TerminalUplinkIP);
            Level.Frames(1);
            Assert.False(GuiManager.InteractionLayer.MessageVisible);
            terminal.m_command.EvaluateInput("UPLINK_VERIFY");
        }
        Assert.True(solved);
    }

    [Fact]
    public void PushOnTellsEveryListenerOnSolve()
    {
        Level.New();
        List<eECPEventType> heard = new List<eECPEventType>();
        new EventListener().AddEvent((type, first, second) => heard.Add(type));

        Alarm(Alarm_Type.PushOn, 130, 1).m_chainedPuzzleCores[0].Complete();

        Assert.Equal(new List<eECPEventType> { eECPEventType.PushOn }, heard);
    }

    [Fact]
    public void SurvivalRoundsHoldsTheWaveItStartsAfterTheFirstScan()
    {
        Level.New();
        ChainedPuzzleInstance puzzle = Alarm(Alarm_Type.Survival_Rounds_1, 140, 2);
        puzzle.OnStateChange(Level.State(eChainedPuzzleStatus.Active), Level.State(eChainedPuzzleStatus.Triggered), false);
        ushort alarmWave = puzzle.GetSetSurvivalWaveID();

        puzzle.m_chainedPuzzleCores[0].Complete();
        ushort other = 0;
        // A second wave with settings 7, started outside the alarm, for comparison.
        Mastermind.Mastermind.Current.TriggerSurvivalWave(Level.Elevator.m_courseNode, 7, 7, ref other);
        Level.Frames(2);

        MastermindEvent ignored = null;
        Assert.False(Mastermind.Mastermind.Current.TryGetEvent(alarmWave, ref ignored));
        Assert.Equal(SurvivalWaveSpawnType.Event, Wave(0).m_spawnType);
        Assert.Equal(0, Wave(0).m_updates);
        // Frames(2) is four frames, so wave 7 updated four times, while the settings-0 wave the
        // alarm spawned as an event was never updated, and the alarm's first wave is gone.
        Assert.Equal(4, Wave(7).m_updates);
    }
}
