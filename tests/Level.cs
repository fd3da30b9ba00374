using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The level as the program builds it, played frame by frame through the stand-in's input device.
/// </summary>
internal static class Level
{
    /// <summary>
    /// What Debug.Log wrote since the level was loaded.
    /// </summary>
    public static StringWriter Log;

    public static void Load(bool aTouch = false)
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        UnityEngine.Random.InitState(1);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        foreach (string button in new[] { "Punch", "Kick", "Block" }) {
            Input.SetButton(button, false);
        }
        Input.SetMouseButton(0, false);
        Input.SetTouches();
        Log = new StringWriter();
        Console.SetOut(Log);
        Runnable.UseTouch = aTouch;
        Runnable.Build();
    }

    public static void Run(int aFrames)
    {
        for (int i = 0; i < aFrames; i++) {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Plays the frames and returns each value the probe gave, without repeats in a row.
    /// </summary>
    public static List<string> Trace(int aFrames, Func<string> aProbe)
    {
        List<string> seen = new List<string>();
        for (int i = 0; i < aFrames; i++) {
            Engine.Frame();
            string value = aProbe();
            if (seen.Count == 0 || seen[seen.Count - 1] != value) {
                seen.Add(value);
            }
        }
        return seen;
    }

    public static void InOrder(List<string> aSeen, params string[] aExpected)
    {
        int at = -1;
        foreach (string expected in aExpected) {
            at = aSeen.FindIndex(at + 1, s => s == expected);
            Assert.True(at >= 0, "expected " + expected + " in order within " + string.Join(", ", aSeen));
        }
    }

    public static GameObject Get(string aName)
    {
        return GameObject.Find(aName);
    }

    public static string Node(GameObject aFighter)
    {
        return aFighter.GetComponent<KinematicStateMachine>().ActiveNodeName;
    }

    public static Weapon WeaponOf(GameObject aFighter)
    {
        return aFighter.GetComponent<WeaponStateMachine>().ActiveWeapon;
    }

    /// <summary>
    /// Enemy1 at x, with its mind switched off, so that only the test moves it.
    /// </summary>
    public static GameObject Opponent(float aX)
    {
        GameObject enemy = Get("Enemy1");
        enemy.transform.position = new Vector3(aX, 0, 0);
        enemy.GetComponent<AIStateMachine>().enabled = false;
        return enemy;
    }

    public static void Press(string aButton)
    {
        Input.SetButton(aButton, true);
        Run(1);
        Input.SetButton(aButton, false);
    }

    public static Touch Finger(int aId, float aX, float aY, TouchPhase aPhase)
    {
        return new Touch { fingerId = aId, position = new Vector2(aX, aY), phase = aPhase };
    }
}
