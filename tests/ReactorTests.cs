/*
 * Xunit tests that push reactor state changes through the game's reactor and check what the
 * shipped reactor modifier does in response: sounds posted, intel messages, survival waves and
 * chained puzzles started or stopped, and warden events run. Each test starts a level for an
 * objective id with Level.New, builds a reactor and advances frames after each change, because the
 * effects appear only after frames pass. The later tests cover custom reactor spawns, which put a
 * due enemy wave in a zone taken from settings rather than at the reactor, and the cases where the
 * game's own wave is left in place.
 */
using System.Collections.Generic;
using System.IO;
using BepInEx;
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using GameData;
using LevelGeneration;
using Mastermind;
using Modules;
using SNetwork;
using Xunit;

public class ReactorTests
{
    /// <summary>
    /// Sends a transition with stateCount 1 on both sides, then advances two frames. The first test
    /// shows a sound appears only on the second frame, so one frame would be too few.
    /// </summary>
    private static void Change(LG_WardenObjective_Reactor reactor, eReactorStatus from, eReactorStatus to, bool verifyFailed = false)
    {
        reactor.OnStateChange(new pReactorState { status = from, stateCount = 1 }, new pReactorState { status = to, stateCount = 1, verifyFailed = verifyFailed }, false);
        Level.Frames(2);
    }

    private static List<MastermindEvent> Waves => Mastermind.Mastermind.Current.m_events;

    private static List<string> Intel => GuiManager.PlayerLayer.m_wardenIntel.m_subObjectiveMessages;

    [Fact]
    public void TheShippedModifierRunsEachStatusEventsOnTheReactorItBinds()
    {
        // Objective 400 is the one the shipped modifier data binds, as the start test checks.
        Level.New(400);
        // Registers chained puzzle block 200, the puzzle type that the shipped alarm data is
        // connected to.
        ChainedPuzzleDataBlock.AddBlock(new ChainedPuzzleDataBlock { persistentID = 200 });
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        Assert.Same(reactor, CoreMain.Reactor);

        // Called directly rather than through Change so the frame timing can be checked: nothing
        // is posted after one frame, and sound 2 is posted after the second.
        reactor.OnStateChange(new pReactorState { status = eReactorStatus.Startup_complete }, new pReactorState { status = eReactorStatus.Startup_intro, stateCount = 1 }, false);
        Level.Frames(1);
        Assert.Empty(reactor.m_sound.Posted);
        Level.Frames(1);
        Assert.Equal(new List<uint> { 2 }, reactor.m_sound.Posted);
        Assert.Equal(new List<string> { "REACTOR STARTUP: HOLD THE REACTOR ROOM" }, Intel);

        Change(reactor, eReactorStatus.Startup_intro, eReactorStatus.Startup_intense);
        Change(reactor, eReactorStatus.Startup_intense, eReactorStatus.Startup_waitForVerify);
        // Reaching waitForVerify starts exactly one survival wave at the reactor's spawn node with
        // settings 1, and adds a chained puzzle at (1, 0, 2) in that node's area.
        SurvivalWave wave = (SurvivalWave)Assert.Single(Waves);
        Assert.Same(reactor.SpawnNode, wave.m_courseNode);
        Assert.Equal(1u, wave.m_settingsID);
        ChainedPuzzleInstance puzzle = ChainedPuzzleManager.m_instances[^1];
        Assert.Equal(new UnityEngine.Vector3(1, 0, 2), puzzle.transform.position);
        Assert.Same(reactor.SpawnNode.m_area, puzzle.m_sourceArea);

        // Completing the startup stops the wave, and the last event run unlocks the Zone_1
        // security door in the main layer.
        Change(reactor, eReactorStatus.Startup_waitForVerify, eReactorStatus.Startup_complete);
        Assert.Empty(Waves);
        WardenObjectiveEventData unlock = WardenObjectiveManager.m_executedEvents[^1];
        Assert.Equal((eWardenObjectiveEventType.UnlockSecurityDoor, eLocalZoneIndex.Zone_1, LG_LayerType.MainLayer), (unlock.Type, unlock.LocalIndex, unlock.Layer));
    }

    [Fact]
    public void AFailedVerifyRunsOnlyTheFailureEvents()
    {
        Level.New(400);
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        // The count is taken before the change so the final check shows a failed verify adds no
        // puzzle.
        int puzzles = ChainedPuzzleManager.m_instances.Count;

        Change(reactor, eReactorStatus.Startup_intense, eReactorStatus.Startup_waitForVerify, verifyFailed: true);

        Assert.Equal(new List<string> { "VERIFICATION FAILED" }, Intel);
        Assert.Empty(Waves);
        Assert.Equal(puzzles, ChainedPuzzleManager.m_instances.Count);
    }

    [Fact]
    public void AReactorOfAnotherLayerOrObjectiveIsNotBound()
    {
        Level.New(401);
        // The secondary layer is given objective 400, so the loop checks two cases: a main-layer
        // objective with no entry (401), and a matching objective in the wrong layer. Neither case
        // posts a sound or intel.
        RundownManager.ActiveExpedition.SecondaryLayerData.ObjectiveData.DataBlockId = 400;
        Level.Zone(eLocalZoneIndex.Zone_0, layer: LG_LayerType.SecondaryLayer);
        foreach (LG_LayerType layer in new[] { LG_LayerType.MainLayer, LG_LayerType.SecondaryLayer })
        {
            LG_WardenObjective_Reactor reactor = Level.Reactor(layer);
            Change(reactor, eReactorStatus.Startup_complete, eReactorStatus.Startup_intro);
            Assert.Empty(reactor.m_sound.Posted);
            Assert.Empty(Intel);
        }
    }

    [Fact]
    public void ADisabledEventDoesNotRun()
    {
        Level.New(400);
        LG_Warden_ReactorModifier_Custom modifier = new LG_Warden_ReactorModifier_Custom { CurrentLayer = LG_LayerType.MainLayer, ObjectiveDataID = 400 };
        // The first event leaves Enabled at its default and the second sets it to true. Only sound
        // 10 is posted, so an event runs only when Enabled is set.
        Reactor_State intro = new Reactor_State { EventsOnEnter = new List<TriggerEvent> { new TriggerEvent { Sound = 9 }, new TriggerEvent { Sound = 10, Enabled = true } } };
        modifier.ReactorWaves = new List<ReactorWave> { new ReactorWave { OnStartUp_Intro = intro } };
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        // Binds the modifier to the reactor itself, without going through the manager.
        modifier.SetReactor(reactor);

        modifier.OnStateChanged(new pReactorState { status = eReactorStatus.Startup_complete }, new pReactorState { status = eReactorStatus.Startup_intro, stateCount = 1 }, false);
        Level.Frames(2);

        Assert.Equal(new List<uint> { 10 }, reactor.m_sound.Posted);
    }

    [Fact]
    public void AWaveStartedAtIntenseIsStoppedByACompleteEventNamingIntense()
    {
        Level.New(402);
        // Writes a config file under a fresh temp directory. Paths.ConfigPath points there only
        // while the manager is built, then goes back to the shipped path so other tests are not
        // affected.
        string config = Directory.CreateTempSubdirectory().FullName, shipped = Paths.ConfigPath;
        Directory.CreateDirectory(config + "/Rundowns/ECP/custom");
        File.WriteAllText(config + "/Rundowns/ECP/custom/LG_WardenData.json", @"{ ""ModifiedReactors"": [ { ""ObjectiveID"": 402, ""Enabled"": true, ""ReactorWaves"": [ { ""OnStartUp_Intro"": {}, ""OnStartUp_Verify"": {},
            ""OnStartUp_Intense"": { ""EventsOnEnter"": [ { ""Enabled"": true, ""MasterMindEventTrigger"": {}, ""SurvivalWave"": { ""SurvivalWaveSettings"": 1 } } ] },
            ""OnStartUp_Complete"": { ""EventsOnEnter"": [ { ""Enabled"": true, ""StopMasterMindEvent"": { ""WaveID"": 0, ""ForReactorStatus"": ""Startup_intense"" } } ] } } ] } ] }");
        Paths.ConfigPath = config;
        LG_Warden_ReactorModifierManager manager = new LG_Warden_ReactorModifierManager();
        Paths.ConfigPath = shipped;
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        manager.SetReactor(reactor);
        foreach (eReactorStatus status in new[] { eReactorStatus.Startup_intro, eReactorStatus.Startup_intense, eReactorStatus.Startup_waitForVerify, eReactorStatus.Startup_complete })
        {
            // The old state is left at its default, and each status is sent in startup order with
            // one frame between them.
            manager.OnStateChange(reactor, new pReactorState(), new pReactorState { status = status, stateCount = 1 }, false);
            Level.Frames(1);
            // The wave started on entering Startup_intense exists here. The final empty check
            // shows that the Complete event, with WaveID 0 and ForReactorStatus Startup_intense,
            // stopped it.
            if (status == eReactorStatus.Startup_intense)
                Assert.Single(Waves);
        }

        Assert.Empty(Waves);
    }

    /// <summary>A built reactor whose first enemy wave, of this spawn type, is due.</summary>
    private static LG_WardenObjective_Reactor DueReactor(eReactorWaveSpawnType spawnType)
    {
        // Progress 0.6 is past the first enemy wave's 0.5 and short of the second's 0.9, so only
        // the first wave is due.
        WardenObjectiveDataBlock.AddBlock(new WardenObjectiveDataBlock { persistentID = 400 });
        LG_WardenObjective_Reactor reactor = Level.Reactor();
        reactor.OnBuildDone();
        reactor.m_spawnEnemies = true;
        reactor.m_currentWaveCount = 1;
        reactor.m_currentWaveData = new ReactorWaveData();
        // Settings 8 and population 9 are the values the spawned wave is later checked against.
        reactor.m_currentWaveData.EnemyWaves.Add(new ReactorWaveEnemyData { SpawnTimeRel = 0.5f, SpawnType = spawnType, WaveSettings = 8, WavePopulation = 9 });
        reactor.m_currentWaveData.EnemyWaves.Add(new ReactorWaveEnemyData { SpawnTimeRel = 0.9f, SpawnType = spawnType });
        reactor.m_currentWaveProgress = 0.6f;
        return reactor;
    }

    [Fact]
    public void CustomReactorSpawnsSpawnsTheDueWaveOnceInItsZone()
    {
        Level.New(400);
        LG_Zone zone = Level.Zone(eLocalZoneIndex.Zone_2);
        LG_WardenObjective_Reactor reactor = DueReactor((eReactorWaveSpawnType)2);
        // At 0.4 the 0.5 wave is not yet due, so a frame passes with no wave.
        reactor.m_currentWaveProgress = 0.4f;
        Level.Frames(1);
        Assert.Empty(Waves);

        reactor.m_currentWaveProgress = 0.6f;
        Level.Frames(2);

        SurvivalWave wave = (SurvivalWave)Assert.Single(Waves);
        // The wave is placed at the first course node of Zone_2 with spawn type
        // InSuppliedCourseNodeZone, not at the reactor's spawn node.
        Assert.Equal((zone.m_courseNodes[0], 8u, 9u, SurvivalWaveSpawnType.InSuppliedCourseNodeZone), (wave.m_courseNode, wave.m_settingsID, wave.m_populationID, wave.m_spawnType));
        // The reactor stores the wave's event id, and the wave index moves to 1 so the same wave
        // is not spawned again.
        Assert.Equal(wave.EventID, reactor.m_enemyWaveID);
        Assert.Equal(1, reactor.m_currentEnemyWaveIndex);
    }

    /// <summary>The due wave was spawned once, by the game itself at the reactor.</summary>
    private static void AssertGameWaveAfterFrames(LG_WardenObjective_Reactor reactor)
    {
        Level.Frames(1);
        Assert.Same(reactor.SpawnNode, ((SurvivalWave)Assert.Single(Waves)).m_courseNode);
        Assert.Equal(1, reactor.m_currentEnemyWaveIndex);
    }

    [Fact]
    public void CustomReactorSpawnsLeavesPinnedWavesClientsAndMissingZonesAlone()
    {
        Level.New(400);
        Level.Zone(eLocalZoneIndex.Zone_2);
        // A ClosestToReactor wave is left for the game to spawn at the reactor.
        AssertGameWaveAfterFrames(DueReactor(eReactorWaveSpawnType.ClosestToReactor));

        Level.New(400);
        Level.Zone(eLocalZoneIndex.Zone_2);
        // On a client, no wave is spawned and the index stays at 0.
        SNet.IsMaster = false;
        LG_WardenObjective_Reactor client = DueReactor((eReactorWaveSpawnType)2);
        Level.Frames(1);
        Assert.Empty(Waves);
        Assert.Equal(0, client.m_currentEnemyWaveIndex);

        Level.New(400);
        // This level has no Zone_2, so the game spawns the wave at the reactor.
        AssertGameWaveAfterFrames(DueReactor((eReactorWaveSpawnType)2));

        // A later level whose objective has no entry keeps none of the earlier level's zones.
        Level.New(500);
        Level.Zone(eLocalZoneIndex.Zone_2);
        WardenObjectiveDataBlock.AddBlock(new WardenObjectiveDataBlock { persistentID = 500 });
        AssertGameWaveAfterFrames(DueReactor((eReactorWaveSpawnType)2));
    }
}
