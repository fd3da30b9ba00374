// Plays the level "Runnable" from standard input, a line at a time: a number of frames, then the
// inputs held during them. After each line it prints what the game computed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Words accepted per line in keyboard mode; check rejects any other word.
    /// </summary>
    private static readonly string[] KEYBOARD = { "left", "right", "up", "down", "punch", "kick", "block", "special", "click" };
    /// <summary>
    /// Words accepted in touch mode. A word's index here is its finger id, so L is finger 0 and
    /// pause is finger 6; reordering this array renumbers the fingers.
    /// </summary>
    private static readonly string[] TOUCH = { "L", "R", "tapL", "tapR", "dragL", "dragR", "pause", "click" };

    // Where each touch word puts its finger, in pixels on a 1280 x 720 screen.
    private static readonly Dictionary<string, Vector2> PLACES = new Dictionary<string, Vector2> {
        { "L", new Vector2(320, 360) }, { "R", new Vector2(960, 360) },
        { "tapL", new Vector2(320, 360) }, { "tapR", new Vector2(960, 360) },
        { "dragL", new Vector2(320, 360) }, { "dragR", new Vector2(960, 360) },
        { "pause", new Vector2(1230, 670) },
    };

    /// <summary>
    /// Returns 2 on any unknown or incomplete argument, before anything is built, and 0 once
    /// standard input ends.
    /// </summary>
    public static int Main(string[] aArgs)
    {
        // Stays 1 without --seed. A value that does not parse makes TryParse fail, so the argument
        // falls to the usage branch and Main returns 2.
        int seed = 1;
        for (int i = 0; i < aArgs.Length; i++) {
            if (aArgs[i] == "--touch") {
                Runnable.UseTouch = true;
            }
            else if (aArgs[i] == "--seed" && i + 1 < aArgs.Length && int.TryParse(aArgs[i + 1], out seed)) {
                // Skips the number just read as the seed.
                i++;
            }
            else {
                Console.Error.WriteLine("usage: Runnable [--touch] [--seed N] < lines of 'frames input...'");
                return 2;
            }
        }

        // Seeded before Build, so the same seed and the same input lines give the same random
        // draws.
        UnityEngine.Random.InitState(seed);
        Runnable.Build();

        // The inputs of the last played line, empty at first; touches compares against it to tell
        // a new L or R press from one still held.
        HashSet<string> held = new HashSet<string>();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Runs of spaces collapse, so "  3   left" gives ["3", "left"], and a blank line is
            // ignored without output.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) {
                continue;
            }
            string why = check(words);
            // A rejected line is reported and plays nothing, and held keeps the line before it.
            if (why != null) {
                Console.WriteLine("skipped \"" + line + "\": " + why);
                continue;
            }
            // A set, so a word named twice counts once.
            HashSet<string> inputs = new HashSet<string>(words[1..]);
            play(int.Parse(words[0]), inputs, held);
            // Swapped only after play, since touches needs the previous line's set during the
            // frames.
            held = inputs;
            Console.WriteLine(status());
        }
        return 0;
    }

    /// <summary>
    /// Returns null when the line is playable, else the reason. Zero frames is allowed, but a
    /// negative or non-numeric count is not, and each later word must be in the current mode's
    /// list, so "left" fails under --touch.
    /// </summary>
    private static string check(string[] aWords)
    {
        if (!int.TryParse(aWords[0], out int frames) || frames < 0) {
            return "a line starts with a number of frames";
        }
        string[] known = Runnable.UseTouch ? TOUCH : KEYBOARD;
        for (int i = 1; i < aWords.Length; i++) {
            if (Array.IndexOf(known, aWords[i]) < 0) {
                return "\"" + aWords[i] + "\" is not one of " + string.Join(", ", known);
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the held inputs once for the whole line, then runs the frames.
    /// </summary>
    private static void play(int aFrames, HashSet<string> aInputs, HashSet<string> aHeldBefore)
    {
        // Opposite keys cancel: "left right" gives 0, and "left" alone gives -1.
        Input.SetAxis("Horizontal", (aInputs.Contains("right") ? 1 : 0) - (aInputs.Contains("left") ? 1 : 0));
        Input.SetAxis("Vertical", (aInputs.Contains("up") ? 1 : 0) - (aInputs.Contains("down") ? 1 : 0));
        Input.SetButton("Punch", aInputs.Contains("punch"));
        Input.SetButton("Kick", aInputs.Contains("kick"));
        Input.SetButton("Block", aInputs.Contains("block"));
        Input.SetButton("SpecialMove", aInputs.Contains("special"));
        // click is in both lists, so it presses mouse button 0 in touch mode too.
        Input.SetMouseButton(0, aInputs.Contains("click"));

        for (int frame = 0; frame < aFrames; frame++) {
            if (Runnable.UseTouch) {
                // Touches are rebuilt every frame, as their phases depend on the frame's index
                // within the line; keyboard mode never sets any.
                Input.SetTouches(touches(frame, aInputs, aHeldBefore));
            }
            Engine.Frame();
        }
    }

    /// <summary>
    /// The fingers on one frame of a line. L and R stay down through the line and lift on the next
    /// line's first frame; a tap or a press lifts on the second frame; a drag moves 100 px on the
    /// second and lifts on the third.
    /// </summary>
    private static Touch[] touches(int aFrame, HashSet<string> aInputs, HashSet<string> aHeldBefore)
    {
        List<Touch> found = new List<Touch>();
        // Only words with a place can become touches, so click never does.
        foreach (string word in PLACES.Keys) {
            int finger = Array.IndexOf(TOUCH, word);
            Vector2 place = PLACES[word];
            TouchPhase? phase = null;
            if (word == "L" || word == "R") {
                bool wasHeld = aHeldBefore.Contains(word);
                if (aInputs.Contains(word)) {
                    // Began only on the first frame of a line that newly holds the finger: "3 L"
                    // after a line without L gives Began, Stationary, Stationary, and a following
                    // "2 L" gives Stationary twice.
                    phase = aFrame == 0 && !wasHeld ? TouchPhase.Began : TouchPhase.Stationary;
                }
                else if (wasHeld && aFrame == 0) {
                    // A finger released by this line sends Ended on frame 0 only, at its place.
                    phase = TouchPhase.Ended;
                }
            }
            else if (aInputs.Contains(word)) {
                // Taps and pause go Began then Ended; drags go Began, Moved, Ended. Later frames
                // of the same line add no touch for that finger, so "5 tapL" taps once.
                bool isDrag = word.StartsWith("drag");
                if (aFrame == 0) {
                    phase = TouchPhase.Began;
                }
                else if (aFrame == 1) {
                    phase = isDrag ? TouchPhase.Moved : TouchPhase.Ended;
                }
                else if (aFrame == 2 && isDrag) {
                    phase = TouchPhase.Ended;
                }
                if (isDrag && aFrame > 0) {
                    // From frame 1 a drag sits 100 px aside, so dragL reports Moved and Ended at
                    // (220, 360).
                    place = place + new Vector2(word == "dragL" ? -100 : 100, 0);
                }
            }
            if (phase != null) {
                found.Add(new Touch { fingerId = finger, position = place, phase = phase.Value });
            }
        }
        return found.ToArray();
    }

    /// <summary>
    /// Objects are looked up afresh, since a reload replaces them.
    /// </summary>
    public static string status()
    {
        // Time.frameCount is never reset by a reload, so it counts every frame since start.
        string text = "frame " + Time.frameCount + " | ";
        GameObject player = GameObject.Find("Player");
        if (player != null) {
            // The player is expected to carry all three components, as Runnable.fighter builds it.
            text += string.Format("player x {0:F2} y {1:F2} {2} hp {3} best {4} | ", player.transform.position.x, player.transform.position.y,
                player.GetComponent<KinematicStateMachine>().ActiveNodeName, player.GetComponent<CharacterStats>().Health,
                player.GetComponent<PlayerStats>().BestDist);
        }
        else {
            text += "player gone | ";
        }
        foreach (string name in new[] { "Enemy1", "Enemy2" }) {
            GameObject enemy = GameObject.Find(name);
            if (enemy != null) {
                text += string.Format("{0} x {1:F2} {2} {3} hp {4} | ", name, enemy.transform.position.x,
                    enemy.GetComponent<KinematicStateMachine>().ActiveNodeName, enemy.GetComponent<AIStateMachine>().ActiveBehaviourName,
                    enemy.GetComponent<CharacterStats>().Health);
            }
            else {
                text += name + " gone | ";
            }
        }
        // The director lives on the main camera, which Build tags MainCamera.
        GameDirector director = Camera.main.GetComponent<GameDirector>();
        text += string.Format("combo {0} | timeScale {1:F2} | camera {2}", director.ComboCount, Time.timeScale, Runnable.CameraStateName());
        Transform gameOver = Camera.main.transform.Find("GameOver");
        // Only GameOver's own active flag is checked; Build creates it inactive.
        if (gameOver.gameObject.activeSelf) {
            // Newlines and tabs become spaces so each status stays one output line.
            text += " | game over: " + gameOver.Find("GameOverScore").GetComponent<TMPro.TextMeshPro>().text.Replace('\n', ' ').Replace('\t', ' ');
        }
        return text;
    }
}
