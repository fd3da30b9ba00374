/*
 * Runs the whole level through Level and the Input class and checks the game around the fight. The
 * checks cover the enemy AI's behaviours, trigger-based noticing of enemies and friends, the
 * camera and its shake, and slow motion with the music pitch. They also cover combo announcements,
 * game over and retry, saving the best distance, the ad banner, the layer blacklist and small
 * helper components. Several tests lean on the physics and object rules of UnityEngine: trigger
 * enter and exit from Physics.step, static ignored layers, and destroyed objects comparing equal
 * to null.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void AnEnemyIdlesChasesThenFightsAndIdlesAgainWithNoEnemyLeft()
    {
        Level.Load();
        // Far out, where enemies fight at full rage.
        GameObject player = Level.Get("Player");
        player.transform.position = new Vector3(40, 0, 0);
        GameObject enemy = Level.Get("Enemy1");
        // Three metres ahead, so the enemy starts idle and has to chase.
        enemy.transform.position = new Vector3(43, 0, 0);
        AIStateMachine mind = enemy.GetComponent<AIStateMachine>();

        List<string> seen = Level.Trace(40, () => mind.ActiveBehaviourName);
        Level.InOrder(seen, "IdleBehaviour", "ChaseBehaviour", "FightBehaviour");
        // The enemy ends 0.5 to 1.3 ahead of the player at 40, the distance it fights from.
        Assert.InRange(enemy.transform.position.x, 40.5f, 41.3f);

        List<string> moves = Level.Trace(60, () => Level.Node(enemy));
        // A fight or a block both count, and the message lists every traced node when neither
        // appears.
        Assert.True(moves.Contains("FightKinematic") || moves.Contains("BlockKinematic"), string.Join(", ", moves));

        // Destroy takes effect at the end of a frame, so five steps give the AI time to find the
        // player gone.
        Object.Destroy(player);
        Level.Run(5);
        Assert.Equal("IdleBehaviour", mind.ActiveBehaviourName);
    }

    [Fact]
    public void TriggersNoticeEnemiesAndFriendsAndLeavingForgetsThem()
    {
        Level.Load();
        Combatant player = Level.Get("Player").GetComponent<Combatant>();
        GameObject enemy = Level.Opponent(6);
        // Three steps give the new overlap time to be found and reported as a trigger enter.
        Level.Run(3);

        Assert.Equal(new[] { enemy }, player.Enemies);
        Assert.Same(enemy.GetComponent<CharacterStats>(), player.EnemyStats);
        Assert.Equal(new[] { Level.Get("Enemy2") }, enemy.GetComponent<Combatant>().Friendlies);
        Assert.Contains("PlayClipAtPoint Player_found", Level.Log.ToString());

        // Moving to x 30 ends the overlap; both colliders stay live, so Physics sends
        // OnTriggerExit and the lists are expected to empty.
        enemy.transform.position = new Vector3(30, 0, 0);
        Level.Run(3);
        Assert.Empty(player.Enemies);
        Assert.Null(player.EnemyStats);
    }

    [Fact]
    public void TheCameraFollowsTheAnchorAndAShakeEndsAfterItsTime()
    {
        Level.Load();
        Level.Opponent(30);
        GameObject cam = Camera.main.gameObject;
        GameObject anchor = Level.Get("CamAnchor");
        Level.Run(10);
        Input.SetAxis("Horizontal", 1);
        Level.Run(60);
        Input.SetAxis("Horizontal", 0);
        Level.Run(30);
        // Running right carries the anchor past 4, and the camera is expected to match its x to
        // one decimal.
        Assert.True(anchor.transform.position.x > 4);
        Assert.Equal(anchor.transform.position.x, cam.transform.position.x, 1);

        // The shake is expected to hold the impact state after 5 steps and hand back to smooth by
        // 11.
        cam.GetComponent<CameraStateMachine>().shake(1);
        Level.Run(5);
        Assert.Equal("CamStateImpact", Runnable.CameraStateName());
        Level.Run(6);
        Assert.Equal("CamStateSmooth", Runnable.CameraStateName());
    }

    [Fact]
    public void SlowMotionEasesDownHoldsAndComesBackWithThePitch()
    {
        Level.Load();
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        Level.Run(1);
        Camera.main.GetComponent<GameDirector>().doBulletTimeSequence(false);

        // SlowDownUnit 0.3, 0.1 s in, 0.3 s held, 0.1 s out, in real seconds.
        Level.Run(3);
        // At 60 steps a second the ease-in takes 6 steps, the hold 18 and the ease-out 6, 30 in
        // all. After 3 steps timeScale is mid-ease, after 8 it holds 0.3, after 20 it still holds,
        // and after 35 it is back at 1.
        Assert.InRange(Time.timeScale, 0.31f, 0.99f);
        // The music's pitch must follow timeScale exactly.
        Assert.Equal(Time.timeScale, music.pitch);
        Level.Run(5);
        Assert.Equal(0.3f, Time.timeScale);
        Level.Run(12);
        Assert.Equal(0.3f, Time.timeScale);
        Level.Run(15);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, music.pitch);
    }

    [Fact]
    public void CombosCountHitsAndAnnounceTheHighestTierWhenTheyLapse()
    {
        Level.Load();
        GameDirector director = Camera.main.GetComponent<GameDirector>();
        Level.Run(1);
        // Seven hits land within one step, with no stepping between them.
        for (int i = 0; i < 7; i++) {
            director.notifyHit();
        }
        Assert.Equal(7, director.ComboCount);

        // Nothing is announced 40 steps after the hits, but combo_great is by 50, so the combo
        // lapses in between.
        Level.Run(40);
        Assert.DoesNotContain("combo_", Level.Log.ToString());
        Level.Run(10);
        Assert.Contains("PlayClipAtPoint combo_great", Level.Log.ToString());
        // Only the highest tier reached is announced, not combo_nice as well.
        Assert.DoesNotContain("combo_nice", Level.Log.ToString());
        Assert.Equal(0, director.ComboCount);
    }

    [Fact]
    public void ThePlayersDeathBringsTheGameOverScreenAndAClickRetries()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        GameObject cam = Camera.main.gameObject;
        GameObject enemy = Level.Opponent(30);
        Level.Run(10);
        Input.SetAxis("Horizontal", 1);
        Level.Run(90);
        Input.SetAxis("Horizontal", 0);
        Level.Run(10);

        // Beaten to death by Enemy1's jab, which pushes the body on past 8 m.
        player.transform.position = new Vector3(7.9f, 0, 0);
        player.GetComponent<CharacterStats>().Health = 1;
        enemy.transform.position = player.transform.position + new Vector3(1.2f, 0, 0);
        // Punching is held for 12 steps with the player 1.2 away, in jab reach.
        enemy.GetComponent<ActionProxy>().IsPunching = true;
        Level.Run(12);
        enemy.GetComponent<ActionProxy>().IsPunching = false;
        Assert.Equal("DeadKinematic", Level.Node(player));
        Level.Run(60);
        Assert.True(player.transform.position.x > 8);

        Transform ui = cam.transform.Find("UI");
        Transform gameOver = cam.transform.Find("GameOver");
        Assert.False(ui.gameObject.activeSelf);
        Assert.True(gameOver.gameObject.activeSelf);
        // The saved best distance is read back through load's ref parameter to build the expected
        // text.
        ISaveGameData saved = new PlayerRecord();
        GameStorage.load(ref saved);
        // The distance shows 7 though the body ends past 8, so the push after death does not raise
        // it.
        Assert.Equal(string.Format("Distance    7M\nBest\t      {0}M", ((PlayerRecord)saved).BestDist), gameOver.Find("GameOverScore").GetComponent<TextMeshPro>().text);
        Transform retry = gameOver.Find("Retry");
        Level.Run(10);
        Assert.True(retry.GetComponent<SwingRotator>().enabled);
        // A nonzero z in the rotation shows the retry swing has begun turning it.
        Assert.NotEqual(0f, retry.localRotation.z);

        // One step of a click; afterwards the old camera and GameOver are gone and a fresh Player
        // has 100 health, so the level was reloaded.
        Input.SetMouseButton(0, true);
        Level.Run(1);
        Input.SetMouseButton(0, false);
        Assert.True(cam == null);
        Assert.True(Level.Get("GameOver") == null);
        Assert.Equal(100, Level.Get("Player").GetComponent<CharacterStats>().Health);
    }

    [Fact]
    public void TheBestDistanceIsSavedAndANewLevelStartsWithIt()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        Level.Opponent(30);
        Level.Run(10);
        Input.SetAxis("Horizontal", 1);
        Level.Run(90);
        Input.SetAxis("Horizontal", 0);
        // Ninety steps of running right give a MaxDist of 7.
        Assert.Equal(7, player.GetComponent<PlayerStats>().MaxDist);

        // Switching straight to DeadKinematic, with no hit, is expected to save the record.
        player.GetComponent<KinematicStateMachine>().switchToKinematic("DeadKinematic");
        ISaveGameData saved = new PlayerRecord();
        Assert.True(GameStorage.load(ref saved));
        Assert.Equal(7, ((PlayerRecord)saved).BestDist);

        // The reloaded level's player starts its run distance at 0 but reads its best from the
        // save.
        Application.LoadLevelAsync("Runnable");
        Level.Run(2);
        PlayerStats stats = Level.Get("Player").GetComponent<PlayerStats>();
        Assert.Equal(0, stats.MaxDist);
        Assert.Equal(7, stats.BestDist);
    }

    [Fact]
    public void BeginGameShowsTheAdBanner()
    {
        Level.Load();
        Assert.True(Level.Get("AdBanner").GetComponent<AdMobPlugin>().enabled);
        Assert.Contains("Ad banner shown", Level.Log.ToString());
    }

    [Fact]
    public void TheBlacklistStopsTriggersBetweenItsLayers()
    {
        Level.Load();
        // Water is layer 4 in LayerMask.NameToLayer, so the tuple blacklists layer 4 against
        // itself and the three fighters are moved onto it.
        Level.Get("CollisionMasks").GetComponent<CollisionMasks>().Blacklist = new[] { new LayerTuple { Name1 = "Water", Name2 = "Water" } };
        foreach (string name in new[] { "Player", "Enemy1", "Enemy2" }) {
            Level.Get(name).layer = 4;
        }
        try {
            Level.Run(3);
            // The blacklist reaches Physics as an ignored pair, so step finds no trigger overlap
            // among them and the player notices no enemies.
            Assert.True(Physics.GetIgnoreLayerCollision(4, 4));
            Assert.Empty(Level.Get("Player").GetComponent<Combatant>().Enemies);
        }
        finally {
            // The ignored-layer table in Physics is static and outlives the test, so the pair is
            // restored even when an assertion fails; otherwise later tests would get no triggers
            // on layer 4.
            Physics.IgnoreLayerCollision(4, 4, false);
        }
    }

    [Fact]
    public void TheHelpersMoveTheirObjectsAsTheirCodeSays()
    {
        Level.Load();
        GameObject player = Level.Get("Player");
        GameObject anchor = Level.Get("CamAnchor");
        Level.Opponent(30);
        GameObject joint = new GameObject("Joint");
        joint.AddComponent<FixedJoint>().Target = player;
        SwingRotator swing = new GameObject("Swing").AddComponent<SwingRotator>();
        swing.RotationEnd = new Vector3(0, 90, 0);
        swing.ScaleEnd = new Vector3(2, 2, 2);
        swing.Speed = 1;
        YawTimer yaw = new GameObject("Yaw").AddComponent<YawTimer>();
        // Under a parent turned 90 degrees, the yaw is turned under the parent.
        YawTimer turned = new GameObject("Turned").AddComponent<YawTimer>();
        turned.transform.parent = new GameObject("Stand").transform;
        // SetParent kept the child's world pose, so turning the stand afterwards turns Turned with
        // it.
        turned.transform.parent.rotation = Quaternion.Euler(0, 90, 0);
        XYDebug fly = new GameObject("Fly").AddComponent<XYDebug>();
        Level.Run(1);

        // The anchor closes half the gap a frame.
        player.transform.position = new Vector3(4, 0, 0);
        Input.SetKey(KeyCode.D, true);
        Input.SetKey(KeyCode.W, true);
        yaw.beginYaw();
        turned.beginYaw();
        Level.Run(1);
        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(new Vector3(4, 0, 0), joint.transform.position);
        // Half of the gap from 0 to the player at 4 puts the anchor at 2.
        Assert.Equal(2, anchor.transform.position.x, 3);
        Assert.Equal(new Vector3(0.5f, 0, 0.5f), fly.transform.position);

        // Half a second in, the swing is about half way and the yaw has turned out to -90.
        Level.Run(29);
        // Thirty-one steps have run since Swing was made: 90 x 31 / 60 = 46.5 degrees and 1 + 31 /
        // 60 ≈ 1.52 in scale, so Speed 1 covers the swing in 60 steps.
        Assert.Equal(90 * 31 / 60f, swing.transform.localRotation.eulerAngles.y, 1);
        Assert.Equal(1 + 31 / 60f, swing.transform.localScale.x, 2);
        // The yaw turned to -90 faces -x; under the stand's +90 the two cancel, and Turned faces
        // +z.
        Assert.Equal(-1, yaw.transform.forward.x, 3);
        Assert.Equal(1, turned.transform.forward.z, 3);

        // It holds for 3 s, then turns back.
        Level.Run(150);
        // The 3 s hold spans the 150 steps just run, so the yaw still faces -x; the 60 further
        // steps bring it back to +z.
        Assert.Equal(-1, yaw.transform.forward.x, 3);
        Level.Run(60);
        Assert.Equal(1, yaw.transform.forward.z, 3);
    }
}
