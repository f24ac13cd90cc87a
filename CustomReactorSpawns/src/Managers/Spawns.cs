/*
 * Models the JSON settings. Each entry names an objective ID and maps a zero-based reactor wave,
 * then an enemy wave index, to a layer and a local zone.
 */
using CustomReactorSpawns.Managers;
using GameData;
using System.Collections.Generic;

namespace CustomReactorSpawns.Managers;

public class SpawnContainer
{
    public Dictionary<int, Spawns> ReactorWaveDatas { get; set; }
    public int TargetWardenObjectiveID { get; set; }
}

public class SpawnPoint
{
    public eLocalZoneIndex CustomZoneIndex;
    public LevelGeneration.LG_LayerType FromLayer;
}

public class Spawns
{
    public Dictionary<int, SpawnPoint> ReactorWaveIndex { get; set; }
}
