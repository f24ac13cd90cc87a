/*
 * Builds an expedition tier entry in memory by setting its fields one by one. Most IDs and seeds
 * are zero and both extra layers are enabled. It also builds a bulkhead door placement and a
 * one-item zone placement list in the Il2Cpp list type. Nothing is returned or stored, so
 * everything lives only inside the constructor.
 */
using GameData;
using LevelGeneration;
using Newtonsoft.Json;
using UnityEngine;
namespace DEBUG
{
	public class ExpeditionInTierDataExample
	{
		public ExpeditionInTierDataExample()
		{
			ExpeditionInTierData EXPEDITION = new ExpeditionInTierData();
			EXPEDITION.Enabled = false;
			EXPEDITION.Accessibility = eExpeditionAccessibility.Lock_Auto;
			// The secondary layer is built from zone 0 of the main layer, and the third layer from
			// zone 1 of the main layer.
			EXPEDITION.BuildSecondaryFrom.LayerType = LG_LayerType.MainLayer;
			EXPEDITION.BuildSecondaryFrom.Zone = eLocalZoneIndex.Zone_0;
			EXPEDITION.BuildThirdFrom.LayerType = LG_LayerType.MainLayer;
			EXPEDITION.BuildThirdFrom.Zone = eLocalZoneIndex.Zone_1;
			// Each progression lock count is set to 1: all cleared, main, secondary and third.
			EXPEDITION.CustomProgressionLock.AllClearedSectors = 1;
			EXPEDITION.CustomProgressionLock.MainSectors = 1;
			EXPEDITION.CustomProgressionLock.SecondarySectors = 1;
			EXPEDITION.CustomProgressionLock.ThirdSectors = 1;
			EXPEDITION.Descriptive.DevInfo = "Dev information of this";
			EXPEDITION.Descriptive.EstimatedDuration = "1 hours";
			EXPEDITION.Descriptive.ExpeditionDepth = 1;
			EXPEDITION.Descriptive.ExpeditionDescription = "Description of this Expedition";
			EXPEDITION.Descriptive.IsExtraExpedition = false;
			EXPEDITION.Descriptive.Prefix = "D";
			EXPEDITION.Descriptive.PublicName = "GhostTown";
			// The intel text uses rich-text color and size tags and newline escapes, and the game
			// renders them as markup.
			EXPEDITION.Descriptive.RoleplayedWardenIntel = ">..Hello?\n<color=red><size=150%>>..FUCK THIS SHIT!!</size></color>";
			EXPEDITION.Expedition.ComplexResourceData = 0;
			EXPEDITION.Expedition.EnemyPopulation = 0;
			EXPEDITION.Expedition.ExpeditionBalance = 0;
			EXPEDITION.Expedition.FogSettings = 0;
			EXPEDITION.Expedition.LightSettings = 0;
			EXPEDITION.Expedition.ScoutWavePopulation = 0;
			EXPEDITION.Expedition.ScoutWaveSettings = 0;
			EXPEDITION.HostIDSeed = 0;
			EXPEDITION.LevelLayoutData = 0;
			BulkheadDoorPlacementData bulkheadDoorPlacementData = new BulkheadDoorPlacementData();
			bulkheadDoorPlacementData.ZoneIndex = eLocalZoneIndex.Zone_0;
			bulkheadDoorPlacementData.AreaSeedOffset = 0;
			bulkheadDoorPlacementData.MarkerSeedOffset = 0;
			// Weights of 100, 0 and 0 put all of the door's placement weight on the start of the
			// zone.
			bulkheadDoorPlacementData.PlacementWeights.Start = 100;
			bulkheadDoorPlacementData.PlacementWeights.Middle = 0;
			bulkheadDoorPlacementData.PlacementWeights.End = 0;

			ZonePlacementData zonePlacementData = new ZonePlacementData();
			zonePlacementData.LocalIndex = eLocalZoneIndex.Zone_1;
			// Equal weights of 10 each spread the zone's placement evenly across start, middle and
			// end.
			zonePlacementData.Weights.Start = 10;
			zonePlacementData.Weights.Middle = 10;
			zonePlacementData.Weights.End = 10;
			// The game's own list type is used here instead of System.Collections.Generic.List.
			Il2CppSystem.Collections.Generic.List<ZonePlacementData> zonePlacementDatas = new Il2CppSystem.Collections.Generic.List<ZonePlacementData>();
			zonePlacementDatas.Add(zonePlacementData);

			// Both additional layers are given the main layer's data, and the lines below enable
			// them with layout 0.
			EXPEDITION.SecondaryLayerData = EXPEDITION.MainLayerData;
			EXPEDITION.ThirdLayerData = EXPEDITION.MainLayerData;
			EXPEDITION.ThirdLayerEnabled = true;
			EXPEDITION.ThirdLayout = 0;
			EXPEDITION.SecondaryLayerEnabled = true;
			EXPEDITION.SecondaryLayout = 0;
			EXPEDITION.Seeds.BuildSeed = 0;
			EXPEDITION.Seeds.FunctionMarkerOffset = 0;
			EXPEDITION.Seeds.LightJobSeedOffset = 0;
			EXPEDITION.Seeds.StandardMarkerOffset = 0;
			EXPEDITION.SessionSeed = 0;
			EXPEDITION.SpecialOverrideData.WeakResourceContainerWithPackChanceForLocked = -1;
		}
	}
}
