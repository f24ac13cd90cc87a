/*
 * Checks game behaviour changed by the plug-in's patches, one behaviour per test: the killable
 * boss forcing combat and unlocking extraction on death, drama state overrides, encounter music
 * choice, limb armour, the rundown decrypt error and the locked door wave count text. Each test
 * gets a fresh level, and tests that touch static drama flags set them before acting.
 */
using System.Collections.Generic;
using CellMenu;
using EastColonyProtocols.Managers;
using Enemies;
using GameData;
using Globals;
using LevelGeneration;
using Xunit;

public class PatchTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with Level.New.
    /// </summary>
    public PatchTests() => Level.New();

    private static EnemyAgent Enemy(string name)
    {
        // Two damage limbs, so the armour test has more than one limb to check.
        EnemyAgent enemy = new EnemyAgent { EnemyData = new EnemyDataBlock { name = name } };
        enemy.Damage.DamageLimbs.Add(new Dam_EnemyDamageLimb());
        enemy.Damage.DamageLimbs.Add(new Dam_EnemyDamageLimb());
        return enemy;
    }

    [Fact]
    public void TheBossForcesCombatUntilItDiesThenStopsTheWavesAndUnlocksExtraction()
    {
        // The flag is static, so it is cleared here before the boss forces it.
        DramaManager.m_goToCombat = false;
        ushort wave = 0;
        // A running wave that the boss's death must clear.
        Mastermind.Mastermind.Current.TriggerSurvivalWave(Level.Elevator.m_courseNode, 1, 1, ref wave);
        EnemyAgent boss = Enemy("Tank_Rampage_Killable_Fast");
        boss.Setup(default);
        Assert.True(DramaManager.GoToCombat);

        // The death callback ends forced combat, empties the wave list and executes one warden
        // event unlocking the main layer's Zone_1 with the eliminated message.
        boss.OnDeadCallback.Invoke();

        Assert.False(DramaManager.GoToCombat);
        Assert.Empty(Mastermind.Mastermind.Current.m_events);
        WardenObjectiveEventData unlock = Assert.Single(WardenObjectiveManager.m_executedEvents);
        Assert.Equal((eWardenObjectiveEventType.UnlockSecurityDoor, eLocalZoneIndex.Zone_1, LG_LayerType.MainLayer), (unlock.Type, unlock.LocalIndex, unlock.Layer));
        Assert.StartsWith("BIOMASS HAS BEEN ELIMINATED.", unlock.WardenIntel);
    }

    [Fact]
    public void CleanupAndResetEndAFightLeftRunningAndOtherEnemiesStartNone()
    {
        DramaManager.m_goToCombat = false;
        // Plain Tank_Rampage does not force combat; the killable boss does, and both level cleanup
        // and session reset end it.
        Enemy("Tank_Rampage").Setup(default);
        Assert.False(DramaManager.GoToCombat);
        Enemy("Tank_Rampage_Killable_Fast").Setup(default);
        Global.OnLevelCleanup();
        Assert.False(DramaManager.GoToCombat);
        Enemy("Tank_Rampage_Killable_Fast").Setup(default);
        Global.OnResetSession();
        Assert.False(DramaManager.GoToCombat);
    }

    [Fact]
    public void DramaOverridesSkipSneakingAndAlertForCombatOrEncounterAndEncounterFallsBackToAlert()
    {
        DRAMA_Sneaking sneaking = new DRAMA_Sneaking();
        DRAMA_Alert alert = new DRAMA_Alert();
        DramaStateManager.BossFight = false;
        DramaManager.m_goToCombat = false;
        DramaManager.GoToEncounter = false;
        sneaking.Update();
        alert.Update();
        // With every flag off, both states run their own Update once.
        Assert.Equal((1, 1), (sneaking.m_updates, alert.m_updates));

        DramaManager.GoToEncounter = true;
        sneaking.Update();
        Assert.Equal(DRAMA_State.Encounter, DramaManager.CurrentStateEnum);
        DramaStateManager.BossFight = true;
        alert.Update();
        Assert.Equal(DRAMA_State.Combat, DramaManager.CurrentStateEnum);
        // The overrides switch state without running the original Update: the counts stay at one,
        // with Encounter from sneaking and Combat from alert under BossFight.
        Assert.Equal((1, 1), (sneaking.m_updates, alert.m_updates));
        DramaStateManager.BossFight = false;
        DramaManager.GoToEncounter = false;

        // GoToSneaking in the encounter state falls back to Alert rather than Sneaking.
        DramaManager.GoToSneaking = true;
        new DRAMA_Encounter().Update();
        DramaManager.GoToSneaking = false;
        Assert.Equal(DRAMA_State.Alert, DramaManager.CurrentStateEnum);
    }

    [Theory]
    [InlineData(100f, 22u)]
    [InlineData(60.5f, 21u)]
    [InlineData(60f, 13u)]
    public void EncounterMusicPicksItsBlockByTension(float tension, uint block)
    {
        foreach (uint id in new uint[] { 13, 21, 22, 30 })
            MusicStateDataBlock.AddBlock(new MusicStateDataBlock { persistentID = id });
        DramaManager.Tension = tension;
        MUS_CombatEncounter encounter = new MUS_CombatEncounter();
        MUS_CombatBase combat = new MUS_CombatBase { m_dataBlock = MusicStateDataBlock.GetBlock(30) };

        encounter.Enter();
        combat.Enter();

        // Tension 60 gives block 13 and 60.5 gives 21, so the switch lies strictly above 60; 100
        // gives 22. The combat base keeps its assigned block 30 in every case.
        Assert.Equal(block, encounter.m_dataBlock.persistentID);
        Assert.Equal(30u, combat.m_dataBlock.persistentID);
    }

    [Fact]
    public void OnlyTankRampageLimbsTakeArmourDamage()
    {
        EnemyAgent tank = Enemy("Tank_Rampage");
        EnemyAgent other = Enemy("Striker");

        tank.Damage.Setup(tank, 1f, 1f);
        other.Damage.Setup(other, 1f, 1f);

        // Only the Tank_Rampage limbs become armour.
        Assert.All(tank.Damage.DamageLimbs, limb => Assert.Equal(eLimbDamageType.Armor, limb.m_type));
        Assert.All(other.Damage.DamageLimbs, limb => Assert.Equal(eLimbDamageType.Normal, limb.m_type));
    }

    [Fact]
    public void OnlyEventLockedIconsShowTheDecryptError()
    {
        CM_ExpeditionIcon_New locked = new CM_ExpeditionIcon_New { Accessibility = eExpeditionAccessibility.Event };
        CM_ExpeditionIcon_New open = new CM_ExpeditionIcon_New { Accessibility = eExpeditionAccessibility.Lock_Auto };
        open.m_decryptErrorText.text = "kept";

        foreach (CM_ExpeditionIcon_New icon in new[] { locked, open })
            new CM_PageRundown_New().SetIconStatus(icon, default, "0", "0", "0", "0");

        // The icon that is not Event-locked keeps the text it had.
        Assert.Equal("://err: UNABLE TO DECRYPT", locked.m_decryptErrorText.text);
        Assert.Equal("kept", open.m_decryptErrorText.text);
    }

    [Fact]
    public void LockedDoorTextShowsTheLinkedLayersReactorWaveCount()
    {
        Level.New(500);
        RundownManager.ActiveExpedition.SecondaryLayerData.ObjectiveData.DataBlockId = 501;
        WardenObjectiveDataBlock withWaves = new WardenObjectiveDataBlock { persistentID = 500 };
        for (int i = 0; i < 3; i++)
            withWaves.ReactorWaves.Add(new ReactorWaveData());
        WardenObjectiveDataBlock.AddBlock(withWaves);
        WardenObjectiveDataBlock.AddBlock(new WardenObjectiveDataBlock { persistentID = 501 });
        LG_SecurityDoor main = new LG_SecurityDoor { LinksToLayerType = LG_LayerType.MainLayer };
        LG_SecurityDoor secondary = new LG_SecurityDoor { LinksToLayerType = LG_LayerType.SecondaryLayer };

        main.SetupAsLockedNoKey("SURVIVE [LAST_WAVE_COUNT] WAVES");
        secondary.SetupAsLockedNoKey("SURVIVE [LAST_WAVE_COUNT] WAVES");

        // The main door reads the main layer's objective 500 with three reactor waves; the
        // secondary layer's objective 501 has none, and that door keeps the placeholder.
        Assert.Equal("SURVIVE 3 WAVES", main.m_lockedText);
        Assert.Equal("SURVIVE [LAST_WAVE_COUNT] WAVES", secondary.m_lockedText);
    }
}
