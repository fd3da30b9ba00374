/*
 * Plays the fighting level through Level and the Input class and checks what the player and an
 * opponent do: node names from Level.Node, animator states, positions, health, weapons and camera
 * states. Each test loads a fresh level, runs it a few steps, then sets axes, buttons or touches
 * and steps it on. Level.Trace gathers the strings its function returns while the level runs, and
 * Level.InOrder matches them against the listed states.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FighterTests
{
    [Fact]
    public void RightHeldRunsThePlayerRightAndLettingGoGivesIdle()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        Level.Run(10);

        Input.SetAxis("Horizontal", 1);
        Level.Run(30);
        Assert.Equal("RunKinematic", Level.Node(player));
        Assert.Equal("sprint", player.GetComponentInChildren<Animator>().StateName);
        // Starting from x 0 at 60 steps a second, 30 steps that end between 2.2 and 2.6 mean a run
        // speed of about 4.4 to 5.2 m/s.
        Assert.InRange(player.transform.position.x, 2.2f, 2.6f);

        Input.SetAxis("Horizontal", 0);
        Level.Run(2);
        Assert.Equal("IdleKinematic", Level.Node(player));
    }

    [Fact]
    public void UpJumpsAndLandsAndUpWithRightFlipsFurtherRight()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        Level.Run(10);

        Input.SetAxis("Vertical", 1);
        Level.Run(3);
        // Up is let go before the trace, so the trace covers the airtime and landing with no input
        // held.
        Input.SetAxis("Vertical", 0);
        float top = 0;
        List<string> seen = Level.Trace(60, () => {
            // Besides the node name, each traced step records the highest y seen, so the apex can
            // be checked afterwards.
            top = Mathf.Max(top, player.transform.position.y);
            return Level.Node(player);
        });
        Level.InOrder(seen, "JumpKinematic", "LandKinematic", "IdleKinematic");
        Assert.True(top > 0.3f);
        // Landing leaves y at 0 to three decimal places, the ground plane that Physics and
        // CharacterController stop at.
        Assert.Equal(0, player.transform.position.y, 3);

        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", 1);
        Level.Run(3);
        Input.SetAxis("Vertical", 0);
        seen = Level.Trace(60, () => Level.Node(player));
        Level.InOrder(seen, "FlipKinematic", "RunKinematic");
        Assert.True(player.transform.position.x > 2);
        Assert.Equal(0, player.transform.position.y, 3);
    }

    [Fact]
    public void APunchInReachHurtsShakesTheCameraAndHeldIntoTheWindowChainsTheNextAttack()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        GameObject enemy = Level.Opponent(1.2f);
        // The enemy starts at 30 health, as the blocking test asserts, so 30 - 9 gives the 21
        // after the jab and 21 - 13 the 8 after the cross.
        CharacterStats stats = enemy.GetComponent<CharacterStats>();
        Level.Run(10);

        // The button stays held through the whole trace, which is what carries the jab on into the
        // cross.
        Input.SetButton("Punch", true);
        // Each entry joins health, enemy node, camera state and attack name; with no attack
        // running ?.Name gives null, which joins as empty text.
        List<string> seen = Level.Trace(40, () =>
            stats.Health + " " + Level.Node(enemy) + " " + Runnable.CameraStateName() + " " + Level.WeaponOf(player).CurrentAttack?.Name);

        // The jab deals floor(4 x 3 x (1 - 0.25)) = 9, then the cross floor(6 x 3 x 0.75) = 13.
        Level.InOrder(seen, "21 DamagedKinematic CamStateImpact jab", "8 DamagedKinematic CamStateImpact cross");
        // Never turned to face the screen.
        Assert.True(player.transform.forward.x > 0.99f);

        // A jab with a Delay of 1 strikes too.
        Input.SetButton("Punch", false);
        // Releases the button and waits, so the next press starts a fresh jab rather than a
        // chained attack.
        Level.Run(60);
        // Restores the starting distance of 1.2 so the next jab is in reach, whatever the hits did
        // to the enemy's position.
        enemy.transform.position = new Vector3(1.2f, 0, 0);
        // Changes the jab in the armed weapon that Level.WeaponOf returns.
        Level.WeaponOf(player).Attacks[0].Frames[0].Delay = 1;
        Level.Press("Punch");
        Level.Run(10);
        // The 8 health left takes the jab's 9 and is expected to read 0, not -1.
        Assert.Equal(0, stats.Health);
    }

    [Fact]
    public void ALaunchKnocksOutAndAKillingHitEndsTheEnemyInSlowMotion()
    {
        Level.Load();
        GameObject enemy = Level.Opponent(1.2f);
        Weapon enemyWeapon = Level.WeaponOf(enemy);
        Level.Run(10);

        Level.Press("Kick");
        Level.InOrder(Level.Trace(200, () => Level.Node(enemy)), "KOdKinematic", "RecoverKinematic", "IdleKinematic");

        enemy.transform.position = new Vector3(1.2f, 0, 0);
        // The enemy goes back in reach with 1 health, so the next punch kills it.
        enemy.GetComponent<CharacterStats>().Health = 1;
        Level.Press("Punch");
        // One entry shows the node, camera state and whether time runs slow, so death, zoom and
        // slow motion must meet in the same step.
        List<string> seen = Level.Trace(20, () => Level.Node(enemy) + " " + Runnable.CameraStateName() + " " + (Time.timeScale < 1));
        Assert.Contains("DeadKinematic CamStateZoom True", seen);
        // The == goes through UnityEngine.Object's operator, so a destroyed weapon reads as null
        // although the reference is still held.
        Assert.True(enemyWeapon == null);

        // The body goes after its StartupDelay of 2 s.
        Level.Run(100);
        // At 60 steps a second, as GameTests' 90 x 31 / 60 check implies, 100 steps are about 1.7
        // s, short of the 2 s delay, and 200 steps are about 3.3 s, past it.
        Assert.True(enemy != null);
        Assert.Contains("PlayClipAtPoint Player_fatality", Level.Log.ToString());
        Level.Run(100);
        Assert.True(enemy == null);
    }

    [Fact]
    public void ABlockingEnemyIsNotHurtAndBlocksAsTheAttackMaps()
    {
        Level.Load();
        GameObject enemy = Level.Opponent(0.8f);
        // Setting IsBlocking directly makes the enemy block from the start.
        enemy.GetComponent<ActionProxy>().IsBlocking = true;
        Level.Run(10);
        Assert.Equal("BlockKinematic", Level.Node(enemy));

        // The jab maps to MID and the cross that follows it to UPPER; each new block goes into the
        // slot not playing.
        AnimatorOverrideController controller = (AnimatorOverrideController)enemy.GetComponentInChildren<Animator>().runtimeAnimatorController;
        Level.Press("Punch");
        // A slot with no override gives null, and null?.name joins as empty text, which is why the
        // first expected entry begins with a space.
        List<string> seen = Level.Trace(40, () => controller["block_template0"]?.name + " " + controller["block_template1"]?.name);
        Level.InOrder(seen, " block_mid", "block_mid block_mid", "block_mid block_high");
        // Health still at 30 shows the blocked jab and cross did no damage.
        Assert.Equal(30, enemy.GetComponent<CharacterStats>().Health);
    }

    [Fact]
    public void TouchesPunchKickBlockRunAndPause()
    {
        Level.Load(true);
        GameObject player = Level.Get("Player");
        // At x 30 the enemy is outside the player's trigger, as GameTests shows by moving an enemy
        // there to clear Enemies, so only facing and movement are checked.
        Level.Opponent(30);
        Level.Run(10);

        // A tap in the left half punches facing left, then one in the right half facing right.
        foreach (float x in new[] { 320f, 960f }) {
            // Each tap is a Began step then an Ended step, and the empty SetTouches afterwards
            // leaves later steps with no finger down.
            Input.SetTouches(Level.Finger(1, x, 360, TouchPhase.Began));
            Level.Run(1);
            Input.SetTouches(Level.Finger(1, x, 360, TouchPhase.Ended));
            Level.Run(1);
            Input.SetTouches();
            Level.Run(20);
            Assert.Equal("FightKinematic", Level.Node(player));
            // The halves split at x 640: the tap at 320 is expected to face -1 and the one at 960
            // to face +1.
            Assert.Equal(x < 640 ? -1 : 1, player.transform.forward.x, 1);
            Level.Run(40);
        }

        // A swipe: finger 2 goes down at 320 and moves 100 pixels left to 220 before it lifts,
        // which is expected to start front_kick.
        Input.SetTouches(Level.Finger(2, 320, 360, TouchPhase.Began));
        Level.Run(1);
        Input.SetTouches(Level.Finger(2, 220, 360, TouchPhase.Moved));
        Level.Run(1);
        Input.SetTouches(Level.Finger(2, 220, 360, TouchPhase.Ended));
        Level.Run(5);
        Assert.Equal("front_kick", Level.WeaponOf(player).CurrentAttack.Name);
        Input.SetTouches();
        Level.Run(90);

        // Two fingers held still, one in each half, are expected to block.
        Input.SetTouches(Level.Finger(3, 320, 360, TouchPhase.Began), Level.Finger(4, 960, 360, TouchPhase.Began));
        Level.Run(1);
        Input.SetTouches(Level.Finger(3, 320, 360, TouchPhase.Stationary), Level.Finger(4, 960, 360, TouchPhase.Stationary));
        Level.Run(5);
        Assert.Equal("BlockKinematic", Level.Node(player));
        Input.SetTouches(Level.Finger(3, 320, 360, TouchPhase.Ended), Level.Finger(4, 960, 360, TouchPhase.Ended));
        Level.Run(1);
        Input.SetTouches();
        Level.Run(60);

        float startX = player.transform.position.x;
        Input.SetTouches(Level.Finger(5, 960, 360, TouchPhase.Began));
        Level.Run(1);
        Input.SetTouches(Level.Finger(5, 960, 360, TouchPhase.Stationary));
        Level.Run(30);
        Assert.Equal("RunKinematic", Level.Node(player));
        Assert.True(player.transform.position.x > startX + 0.5f);
        Input.SetTouches(Level.Finger(5, 960, 360, TouchPhase.Ended));
        Level.Run(1);

        // A tap near the corner at (1230, 670) is expected to restart the level: the old player
        // reads as null at once and a new one stands at x 0.
        Input.SetTouches(Level.Finger(6, 1230, 670, TouchPhase.Began));
        Level.Run(1);
        Input.SetTouches();
        Assert.True(player == null);
        Assert.Equal(0, Level.Get("Player").transform.position.x);
    }

    [Fact]
    public void ArmingSwitchesBetweenCopiesOfTheTwoWeapons()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        WeaponStateMachine weaponry = player.GetComponent<WeaponStateMachine>();
        AnimatorOverrideController controller = (AnimatorOverrideController)player.GetComponentInChildren<Animator>().runtimeAnimatorController;
        Level.Run(1);
        Weapon first = weaponry.ActiveWeapon;
        // The armed weapon is a copy, named with Instantiate's (Clone) suffix, not the weapon
        // passed in.
        Assert.Equal("Fists(Clone)", first.name);
        Assert.Equal("fists_idle", controller.clips[0].overrideClip.name);

        // A bare weapon made at runtime, with an empty attack list.
        Weapon staff = new GameObject("Staff").AddComponent<Weapon>();
        staff.Attacks = new Attack[0];
        weaponry.equipWeapon(staff);
        weaponry.armSecondaryWeapon();
        Level.Run(1);
        Assert.Equal("Staff(Clone)", weaponry.ActiveWeapon.name);
        // The fists copy was destroyed when the staff was armed, so it compares equal to null.
        Assert.True(first == null);
        Assert.Null(controller.clips[0].overrideClip);

        weaponry.armPrimaryWeapon();
        Assert.Equal("Fists(Clone)", weaponry.ActiveWeapon.name);
        // Arming the fists again makes a new copy rather than bringing back the destroyed one.
        Assert.NotSame(first, weaponry.ActiveWeapon);

        // With no weapon armed, a punch goes into the fight state and out of it again.
        weaponry.SecondaryWeapon = null;
        weaponry.armSecondaryWeapon();
        Level.Run(10);
        Level.Press("Punch");
        Level.InOrder(Level.Trace(30, () => Level.Node(player)), "FightKinematic", "IdleKinematic");
    }

    [Fact]
    public void TheVoiceGivesAClipOfTheOptionAndNullForOneItLacks()
    {
        Level.Load();
        CharacterNarrative narrative = Level.Get("Player").GetComponent<CharacterNarrative>();
        // Vocabulary is set before the first step: KIAI has one clip, FATALITY an empty clip
        // array, and FOUND_NEW_COMBATANT no entry at all.
        narrative.Vocabulary = new[] {
            new Narrative { Option = NarrativeOption.KIAI, Clips = new[] { new AudioClip { name = "hai" } } },
            new Narrative { Option = NarrativeOption.FATALITY, Clips = new AudioClip[0] },
        };
        Level.Run(1);

        Assert.Equal("hai", narrative.getSpeechClip(NarrativeOption.KIAI).name);
        Assert.Null(narrative.getSpeechClip(NarrativeOption.FATALITY));
        Assert.Null(narrative.getSpeechClip(NarrativeOption.FOUND_NEW_COMBATANT));
    }
}
