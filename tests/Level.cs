/*
 * Shared fixture: the static constructor starts the program once with the shipped data, and New
 * resets the static game state and floor before each test. Builder methods then add zones, a
 * reactor and puzzles to the current floor, alarm entries load through the normal JSON path, and
 * Frames advances time. Parallel test runs are disabled because all of this state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AIGraph;
using ChainedPuzzles;
using EastColonyProtocols.CustomData;
using EastColonyProtocols.EastColony;
using EastColonyProtocols.Managers;
using EastColonyProtocols.Utils;
using GameData;
using LevelGeneration;
using Newtonsoft.Json;
using SNetwork;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program once, as the host does, then builds a fresh level for each test.</summary>
public static class Level
{
    /// <summary>
    /// The manager loaded from the shipped data; New puts it back so each test starts from those
    /// entries whatever an earlier test loaded.
    /// </summary>
    public static readonly CustomAlarmManager ShippedAlarms;

    static Level()
    {
        Program.Start(Path.Combine(AppContext.BaseDirectory, "data"));
        ShippedAlarms = CoreMain.CustomAlarmManager;
    }

    public static LG_Area Elevator => Builder.GetElevatorArea();

    public static void New(uint mainObjective = 0)
    {
        // Drops components left live by the previous test so their Update no longer runs during
        // Frames.
        UnityEngine.Object.UnloadScene();
        CoreMain.CustomAlarmManager = ShippedAlarms;
        Builder.CurrentFloor = new LG_Floor();
        LG_Factory.OnFactoryBuildDone = null;
        Mastermind.Mastermind.Current.m_events.Clear();
        WardenObjectiveManager.m_executedEvents.Clear();
        CellSoundPlayer.PostedAnywhere.Clear();
        GuiManager.InteractionLayer = new InteractionGuiLayer();
        GuiManager.PlayerLayer = new PlayerGuiLayer();
        SNet.IsMaster = true;
        RundownManager.ActiveExpedition = new ExpeditionInTierData();
        RundownManager.ActiveExpedition.MainLayerData.ObjectiveData.DataBlockId = mainObjective;
        Zone(eLocalZoneIndex.Zone_0);
    }

    public static LG_Zone Zone(eLocalZoneIndex index, int terminals = 0, LG_LayerType layer = LG_LayerType.MainLayer)
    {
        AIG_CourseNode node = new AIG_CourseNode { LayerType = layer };
        node.m_area = new LG_Area { m_courseNode = node };
        node.m_area.m_lights.Add(new LG_Light());
        LG_Zone zone = new LG_Zone { m_layer = layer, LocalIndex = index };
        zone.m_areas.Add(node.m_area);
        zone.m_courseNodes.Add(node);
        for (int i = 0; i < terminals; i++)
        {
            // The key joins the zone's enum value and the terminal's position as text, so an index
            // whose value is 1 with i 0 gives TERMINAL_10.
            LG_ComputerTerminal terminal = new LG_ComputerTerminal { ItemKey = "TERMINAL_" + (int)index + i, SpawnNode = node };
            // A distinct align point per terminal, which tests compare with moved scan cores.
            terminal.m_wardenObjectiveSecurityScanAlign.position = new Vector3((int)index, i, 0);
            zone.TerminalsSpawnedInZone.Add(terminal);
        }
        Builder.CurrentFloor.allZones.Add(zone);
        return zone;
    }

    public static LG_WardenObjective_Reactor Reactor(LG_LayerType layer = LG_LayerType.MainLayer)
    {
        // The component is live, so its Update runs on each frame; its node is the first course
        // node of the first zone on that layer, which Level.New's Zone_0 provides on the main
        // layer.
        LG_WardenObjective_Reactor reactor = new GameObject().AddComponent<LG_WardenObjective_Reactor>();
        reactor.SpawnNode = Builder.CurrentFloor.allZones.Find(z => z.m_layer == layer).m_courseNodes[0];
        reactor.OnLateBuildJob();
        return reactor;
    }

    public static ChainedPuzzleInstance Puzzle(uint id, int scans)
    {
        ChainedPuzzleDataBlock block = new ChainedPuzzleDataBlock { persistentID = id };
        for (int i = 0; i < scans; i++)
            block.ChainedPuzzle.Add(new ChainedPuzzleComponent());
        ChainedPuzzleDataBlock.AddBlock(block);
        // One scan core per data block component; the instance is placed at the elevator.
        return ChainedPuzzleManager.CreatePuzzleInstance(id, Elevator, default, null);
    }

    /// <summary>Loads these alarm entries through the plug-in's JSON reading.</summary>
    public static void Alarms(params CustomAlarmData[] entries)
    {
        // A fresh temp folder per call; the trailing slash matters because paths here are joined
        // by plain concatenation.
        string folder = Directory.CreateTempSubdirectory().FullName + "/";
        File.WriteAllText(folder + "CustomAlarmDataTypes.json", JsonConvert.SerializeObject(new CustomAlarmDataTypes { Data = new List<CustomAlarmData>(entries) }));
        string shipped = JSONUtils.CustomDataDirectory;
        JSONUtils.CustomDataDirectory = folder;
        CoreMain.Current.Setups();
        JSONUtils.CustomDataDirectory = shipped;
    }

    public static void Frames(float seconds)
    {
        // Steps of 0.5 seconds, so Frames(3) runs six frames, and a value that is not a multiple
        // rounds up: 1.2 runs at times 0, 0.5 and 1.0, three frames.
        for (float time = 0; time < seconds; time += 0.5f)
            Clock.Frame();
    }

    public static pChainedPuzzleState State(eChainedPuzzleStatus status) => new pChainedPuzzleState { status = status };
}
