// The level "Runnable", built in code with the game's own classes, as Unity would load the scene.
// Clips and sounds are blank placeholders; there is no art.
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the level's objects directly and reads one private camera field for the status line.
/// </summary>
public static class Runnable
{
    /// <summary>
    /// Whether the touch controls are on; otherwise the keyboard is read.
    /// </summary>
    public static bool UseTouch;

    public static void Build()
    {
        // Registering Build under its own name lets a later level load, such as a retry, clear
        // every object and call Build again; each rebuild just overwrites this entry.
        Engine.Levels["Runnable"] = Build;

        // The touch zones come before the player, so that they read the touches first.
        TouchController touch = new GameObject("TouchController").AddComponent<TouchController>();
        // Pixel zones on the 1280 x 720 screen that Program's touch places assume: 0 is the left
        // half, 1 the right half, 2 a 100 px square from (1180, 620). The pause place (1230, 670)
        // lies in both zone 1 and zone 2.
        touch.Zones = new TouchZone[] {
            new TouchZone { Area = new Rect(0, 0, 640, 720) },
            new TouchZone { Area = new Rect(640, 0, 640, 720) },
            new TouchZone { Area = new Rect(1180, 620, 100, 100) },
        };
        // Built in both modes because the player's proxy takes a reference to it, but disabled in
        // keyboard mode so its Update never runs.
        touch.enabled = UseTouch;

        // The MainCamera tag is what Camera.main finds, and status, CameraStateName and
        // PlayerStats all reach the camera's components through it.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 1.5f, -6);
        cam.AddComponent<Camera>();
        CameraStateMachine cameraStates = cam.AddComponent<CameraStateMachine>();
        cameraStates.ListCamState.Add(cam.AddComponent<CamStateSmooth>());
        cameraStates.ListCamState.Add(cam.AddComponent<CamStateImpact>());
        CamStateZoom zoom = cam.AddComponent<CamStateZoom>();
        zoom.MaxTime = 1;
        cameraStates.ListCamState.Add(zoom);
        cam.AddComponent<BulletTime>().SlowDownUnit = 0.3f;
        GameDirector director = cam.AddComponent<GameDirector>();
        // Combo tiers from 3, 6 and 10 hits, each with a blank clip named for it.
        director.Announcements = new Announcement[] {
            new Announcement { Count = 3, SFX = clip<AudioClip>("combo_nice") },
            new Announcement { Count = 6, SFX = clip<AudioClip>("combo_great") },
            new Announcement { Count = 10, SFX = clip<AudioClip>("combo_unstoppable") },
        };
        cam.AddComponent<GamePrefs>().Difficulty = 0.5f;
        GameOverPrompt prompt = cam.AddComponent<GameOverPrompt>();
        // Its Update reloads the level on any click, so it starts disabled; otherwise a "click"
        // input would restart the level mid-fight.
        cam.AddComponent<MainMenuButtons>().enabled = false;
        Advertising ads = cam.AddComponent<Advertising>();
        cam.AddComponent<AudioSource>();
        child(cam, "UI").tag = "UI";
        // GameOver starts hidden; status prints the score text only once it is active.
        GameObject gameOver = child(cam, "GameOver");
        gameOver.SetActive(false);
        child(gameOver, "GameOverScore").AddComponent<TextMeshPro>();
        // Retry swings between -10 and 10 degrees about z, but stays off at start.
        SwingRotator swing = child(gameOver, "Retry").AddComponent<SwingRotator>();
        swing.RotationStart = new Vector3(0, 0, -10);
        swing.RotationEnd = new Vector3(0, 0, 10);
        swing.Speed = 1;
        swing.enabled = false;

        new GameObject("AdBanner").AddComponent<AdMobPlugin>().enabled = false;
        new GameObject("CollisionMasks").AddComponent<CollisionMasks>().Blacklist = new LayerTuple[0];

        // One Weapon object is shared as PrimaryWeapon by all three fighters.
        Weapon fists = buildFists();
        // The six clips each fighter's override controller is built from; idle appears twice.
        AnimationClip[] templates = {
            clip<AnimationClip>("idle"), clip<AnimationClip>("idle"),
            clip<AnimationClip>("attack_template0"), clip<AnimationClip>("attack_template1"),
            clip<AnimationClip>("block_template0"), clip<AnimationClip>("block_template1"),
        };
        // The player starts at x 0 facing +x; the enemies start at x 6 and 12 facing -x, toward
        // it.
        GameObject player = fighter("Player", "Player", 0, 1, fists, templates);
        fighter("Enemy1", "Enemies", 6, -1, fists, templates);
        fighter("Enemy2", "Enemies", 12, -1, fists, templates);

        // The camera follows this anchor, which follows the player, rather than the player itself;
        // it starts 1 unit up at the player's x.
        GameObject anchor = new GameObject("CamAnchor");
        anchor.transform.position = new Vector3(0, 1, 0);
        anchor.AddComponent<CamAnchor>().Target = player;
        cameraStates.Target = anchor;
        // Set only now, as the player did not exist when the prompt was added.
        prompt.Player = player;

        // As the title screen's start does.
        ads.beginGame();
    }

    /// <summary>
    /// The name of the camera's current state. The machine keeps it private, so it is read here as
    /// a debugger would read it.
    /// </summary>
    public static string CameraStateName()
    {
        CameraStateMachine machine = Camera.main.GetComponent<CameraStateMachine>();
        // The name must match CameraStateMachine's private field exactly; otherwise GetField
        // returns null and GetValue throws.
        object state = typeof(CameraStateMachine).GetField("mCurrentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(machine);
        // A CamStateZoom state reads "CamStateZoom"; "none" is returned before any state is set.
        return state == null ? "none" : state.GetType().Name;
    }

    /// <summary>
    /// A blank asset of type T that carries only its name, such as
    /// clip&lt;AudioClip&gt;("jab_hit"); Object here is UnityEngine.Object.
    /// </summary>
    private static T clip<T>(string aName) where T : Object, new()
    {
        return new T { name = aName };
    }

    private static GameObject child(GameObject aParent, string aName)
    {
        GameObject go = new GameObject(aName);
        // With worldPositionStays false the child keeps its identity local transform, so it sits
        // exactly at its parent.
        go.transform.SetParent(aParent.transform, false);
        return go;
    }

    private static Weapon buildFists()
    {
        Weapon fists = new GameObject("Fists").AddComponent<Weapon>();
        fists.IdleAnimation = clip<AnimationClip>("fists_idle");
        // Combos name follow-ups by Name: jab leads to cross, cross to uppercut or low_kick,
        // low_kick back to jab, and front_kick to low_kick. Only jab and front_kick are entry
        // points, and only front_kick has a launch force, (8, 6, 0).
        fists.Attacks = new Attack[] {
            attack("jab", ButtonMap.PUNCH, BlockMapping.MID, true, 4, 6, 4, 0.5f, Vector3.zero, "cross"),
            attack("cross", ButtonMap.PUNCH, BlockMapping.UPPER, false, 5, 8, 6, 0.6f, Vector3.zero, "uppercut", "low_kick"),
            attack("uppercut", ButtonMap.PUNCH, BlockMapping.UPPER, false, 6, 10, 8, 0.6f, Vector3.zero),
            attack("front_kick", ButtonMap.KICK, BlockMapping.MID, true, 6, 10, 6, 0.8f, new Vector3(8, 6, 0), "low_kick"),
            attack("low_kick", ButtonMap.KICK, BlockMapping.LOWER, false, 5, 8, 5, 0.7f, Vector3.zero, "jab"),
        };
        // One block per BlockMapping, covering the three heights the attacks use.
        fists.Blocks = new Block[] {
            new Block { Mapping = BlockMapping.UPPER, Anim = clip<AnimationClip>("block_high"), SFX = clip<AudioClip>("block_high") },
            new Block { Mapping = BlockMapping.MID, Anim = clip<AnimationClip>("block_mid"), SFX = clip<AudioClip>("block_mid") },
            new Block { Mapping = BlockMapping.LOWER, Anim = clip<AnimationClip>("block_low"), SFX = clip<AudioClip>("block_low") },
        };
        return fists;
    }

    /// <summary>
    /// Each attack gets one FrameSet from the given numbers and three clips named after it; for
    /// "jab" these are jab, jab_swing and jab_hit.
    /// </summary>
    private static Attack attack(string aName, ButtonMap aButton, BlockMapping aBlock, bool aIsEntryPoint, int aDelay, int aRecovery, int aDamage, float aRange, Vector3 aLaunchForce, params string[] aCombos)
    {
        return new Attack {
            Name = aName, ButtonMap = aButton, Block = aBlock, IsEntryPoint = aIsEntryPoint, Combos = aCombos,
            Frames = new FrameSet[] { new FrameSet { Delay = aDelay, Recovery = aRecovery, Damage = aDamage, Range = aRange, LaunchForce = aLaunchForce } },
            Anim = clip<AnimationClip>(aName), LaunchSFX = clip<AudioClip>(aName + "_swing"), ImpactSFX = clip<AudioClip>(aName + "_hit"),
        };
    }

    /// <summary>
    /// A fighter, its components added in this order so that the proxy writes Movement before the
    /// nodes read it.
    /// </summary>
    private static GameObject fighter(string aName, string aTag, float aX, float aFacing, Weapon aFists, AnimationClip[] aTemplates)
    {
        bool isPlayer = aTag == "Player";
        GameObject go = new GameObject(aName) { tag = aTag };
        go.transform.position = new Vector3(aX, 0, 0);
        // An aFacing of 1 points the forward axis along +x, and -1 points it along -x.
        go.transform.rotation = Quaternion.LookRotation(Vector3.right * aFacing);

        CharacterController controller = go.AddComponent<CharacterController>();
        controller.radius = 0.3f;
        controller.height = 2;
        // The center sits at half the height, so the capsule spans y 0 to 2 above the feet.
        controller.center = new Vector3(0, 1, 0);
        BoxCollider senses = go.AddComponent<BoxCollider>();
        senses.isTrigger = true;
        senses.center = new Vector3(0, 1, 0);
        senses.size = new Vector3(8, 2, 2);
        go.AddComponent<Rigidbody>();

        if (isPlayer) {
            // Takes the first TouchController in the scene; indexing throws if there is none,
            // which is why Build creates it before any fighter.
            go.AddComponent<PlayerActionProxy>().TouchController = Object.FindObjectsOfType<TouchController>()[0];
        }
        else {
            // Enemies get a scripted proxy instead, told which way they face.
            go.AddComponent<EnemyActionProxy>().FacingDir = aFacing;
        }
        go.AddComponent<Combatant>();
        // Only the player gets PlayerStats, which status reads for the best distance.
        CharacterStats stats = isPlayer ? go.AddComponent<PlayerStats>() : go.AddComponent<CharacterStats>();
        stats.Health = isPlayer ? 100 : 30;
        stats.Aggression = isPlayer ? 0.5f : 0.25f;

        // KinematicStateMachine collects the nodes with GetComponents and, when no successor is
        // named, takes the first pending one, so this order is also their priority and
        // IdleKinematic is checked first.
        go.AddComponent<KinematicStateMachine>();
        go.AddComponent<IdleKinematic>().WakeupDelay = 0.1f;
        go.AddComponent<FightKinematic>();
        go.AddComponent<BlockKinematic>();
        go.AddComponent<RunKinematic>();
        go.AddComponent<JumpKinematic>().JumpForce = 0.5f;
        FlipKinematic flip = go.AddComponent<FlipKinematic>();
        flip.JumpForce = 0.5f;
        flip.FlipDuration = 0.5f;
        flip.RollDuration = 0.3f;
        go.AddComponent<LandKinematic>().StartupDelay = 0.5f;
        go.AddComponent<DamagedKinematic>().StartupDelay = 0.4f;
        go.AddComponent<KOdKinematic>();
        go.AddComponent<RecoverKinematic>().StartupDelay = 0.5f;
        // The player's body outlasts GameOverPrompt.StartDelay, so the screen can read its stats.
        go.AddComponent<DeadKinematic>().StartupDelay = isPlayer ? 3 : 2;

        go.AddComponent<WeaponStateMachine>().PrimaryWeapon = aFists;
        CharacterNarrative narrative = go.AddComponent<CharacterNarrative>();
        // Voice clips are named per fighter, such as Enemy1_kiai.
        narrative.Vocabulary = new Narrative[] {
            new Narrative { Option = NarrativeOption.KIAI, Clips = new[] { clip<AudioClip>(aName + "_kiai") } },
            new Narrative { Option = NarrativeOption.FOUND_NEW_COMBATANT, Clips = new[] { clip<AudioClip>(aName + "_found") } },
            new Narrative { Option = NarrativeOption.FATALITY, Clips = new[] { clip<AudioClip>(aName + "_fatality") } },
        };

        // The Animator sits on a child, where KinematicNode.Start finds it with
        // GetComponentInChildren.
        child(go, "Model").AddComponent<Animator>().runtimeAnimatorController = new AnimatorOverrideController(aTemplates);

        if (!isPlayer) {
            // Enemies only. AIStateMachine also tries behaviours in this order when none is named,
            // and ChaseBehaviour hands over to FightBehaviour once the closest enemy is within 1.2
            // units or there is none.
            go.AddComponent<AIStateMachine>();
            go.AddComponent<IdleBehaviour>();
            go.AddComponent<ChaseBehaviour>().Range = 1.2f;
            go.AddComponent<FightBehaviour>();
        }
        return go;
    }
}
