/*
 * Checks edge rules of the game's parts outside normal play: saving and loading records through
 * PlayerPrefs, combos that name a missing attack, parts that switch themselves off when a needed
 * component is absent, and the player's enemy queries by facing, reach and line of sight. Most
 * tests rebuild the level with Level.Load, which also clears PlayerPrefs, so each test starts from
 * the same state.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// A record with a getter-only property ahead of the one that is set.
    /// </summary>
    private class DoubledRecord : ISaveGameData
    {
        /// <summary>
        /// Doubled is derived from Best and has no setter, so loading must pass over it and still
        /// restore Best.
        /// </summary>
        public int Doubled { get { return Best * 2; } }
        public int Best { get; set; }
        public string getGUID() { return "doubled"; }
        public void setGUID(string aGUID) { }
    }

    [Fact]
    public void LoadingWithNothingSavedReturnsFalseAndSkipsWhatCannotBeSet()
    {
        // This test does not call Level.Load, so PlayerPrefs is cleared here; a record saved by
        // another test could otherwise make the first load return true.
        PlayerPrefs.DeleteAll();
        PlayerRecord record = new PlayerRecord { BestDist = 5 };
        ISaveGameData target = record;
        Assert.False(GameStorage.load(ref target));
        // An empty store leaves the record's fields as they were.
        Assert.Equal(5, record.BestDist);

        ISaveGameData saved = new DoubledRecord { Best = 4 };
        GameStorage.save(ref saved);
        DoubledRecord loaded = new DoubledRecord();
        target = loaded;
        Assert.True(GameStorage.load(ref target));
        Assert.Equal(4, loaded.Best);
    }

    [Fact]
    public void AComboNamingAnUnknownAttackThrows()
    {
        Level.Load();
        Weapon weapon = new GameObject("Broken").AddComponent<Weapon>();
        Attack attack = new Attack { Name = "jab", Combos = new[] { "nope" } };
        weapon.Attacks = new[] { attack };
        // Assert.Throws demands exactly Exception, not a subclass, because the combo names no
        // attack on the weapon.
        Assert.Throws<Exception>(() => attack.init(weapon));
    }

    [Fact]
    public void PartsMissingWhatTheyNeedDisableThemselvesAndSaySo()
    {
        Level.Load();
        Combatant combatant = new GameObject("NoCollider").AddComponent<Combatant>();
        CameraStateMachine cameraStates = new GameObject("NoTarget").AddComponent<CameraStateMachine>();
        GameObject unarmed = new GameObject("NoAnimator");
        // The object gets no Animator, which the weapon part reports.
        unarmed.AddComponent<FightKinematic>();
        WeaponStateMachine weaponry = unarmed.AddComponent<WeaponStateMachine>();
        // One frame lets each new part run and find what it lacks.
        Level.Run(1);

        Assert.False(combatant.enabled);
        Assert.False(cameraStates.enabled);
        Assert.False(weaponry.enabled);
        string log = Level.Log.ToString();
        Assert.Contains("cant find the collider", log);
        Assert.Contains("No Target found", log);
        Assert.Contains("can't find the Mechanim", log);
    }

    [Fact]
    public void FacingEnemiesLeaveOutThoseBehindAndBeyondTheReach()
    {
        Level.Load();
        Combatant player = Level.Get("Player").GetComponent<Combatant>();
        GameObject enemy = Level.Opponent(1.4f);
        Level.Run(3);

        // The bounds are 0.8 apart: within a reach of 0.5 plus both radii.
        Assert.Equal(new[] { enemy }, player.queryFacingEnemies(0.5f));
        enemy.transform.position = new Vector3(2.5f, 0, 0);
        // At 2.5 the gap grows by 1.1 to 1.9, beyond the 0.5 reach.
        Assert.Empty(player.queryFacingEnemies(0.5f));
        Assert.Equal(new[] { enemy }, player.queryFacingEnemies(5));
        enemy.transform.position = new Vector3(-1.4f, 0, 0);
        // Behind the player, the enemy is left out even with a reach of 5.
        Assert.Empty(player.queryFacingEnemies(5));
    }

    [Fact]
    public void TheClosestEnemyReportsABlockedLineAndNoEnemyLeavesTheValues()
    {
        Level.Load();
        Combatant player = Level.Get("Player").GetComponent<Combatant>();
        GameObject enemy = Level.Opponent(3);
        Level.Run(3);

        float dist = 0;
        Vector3 normal = Vector3.zero;
        // Starting true proves the query wrote false.
        bool isBlocked = true;
        Assert.Same(enemy, player.queryClosestEnemy(ref dist, ref normal, ref isBlocked));
        Assert.Equal(3, dist, 3);
        Assert.Equal(Vector3.right, normal);
        Assert.False(isBlocked);

        BoxCollider crate = new GameObject("Crate").AddComponent<BoxCollider>();
        // The crate sits between the two fighters, on the line from player to enemy.
        crate.transform.position = new Vector3(1.5f, 0.5f, 0);
        player.queryClosestEnemy(ref dist, ref normal, ref isBlocked);
        Assert.True(isBlocked);

        player.Enemies.Clear();
        dist = 9;
        Assert.Null(player.queryClosestEnemy(ref dist, ref normal, ref isBlocked));
        // With no enemies the query returns null and leaves the ref values untouched.
        Assert.Equal(9, dist);
    }
}
