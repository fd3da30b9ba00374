/*
 * Serializable move data for a weapon. Attack holds its frame sets, clips and effects, plus the
 * names of its follow-up attacks. init looks up those names in the parent weapon's Attacks and
 * splits the matches into punch and kick lists. nextPunch and nextKick then pick from those lists
 * at random. FrameSet holds one step's timing, damage, reach and motion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Attack : IMove
{
    public string Name;
    public BlockMapping Block;
    public ButtonMap ButtonMap;
    public bool IsEntryPoint;
    public FrameSet[] Frames;
    public string[] Combos;
    public AnimationClip Anim;
    public AudioClip LaunchSFX;
    public AudioClip ImpactSFX;
    public GameObject ImpactVFX;
    public Vector3 ImpactOffset = Vector3.zero;

    private List<Attack> mPunches = new List<Attack>();
    private List<Attack> mKicks = new List<Attack>();

    /// <summary>
    /// Total length of the attack in ticks. Example: frame sets (Delay 3, Recovery 5) and (2, 4)
    /// give 14; null Frames gives 0.
    /// </summary>
    public int getFrameCount()
    {
        int cnt = 0;
        if (Frames != null)
        {
            foreach (FrameSet f in Frames)
            {
                cnt += f.Delay + f.Recovery;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Must run before nextPunch or nextKick. An unknown name throws. Any button map other than
    /// PUNCH goes to the kick list. A second call would add duplicates, which Weapon prevents with
    /// mHasInit.
    /// </summary>
    public void init(Weapon aWeaponParent)
    {
        foreach (string tComboID in Combos)
        {
            Attack att = Array.Find(aWeaponParent.Attacks, delegate(Attack a) { return a.Name == tComboID; });

            if (att == null)
            {
                throw new Exception("Cant find attack " + tComboID + " to connect");
            }
            if (att.ButtonMap == ButtonMap.PUNCH)
            {
                mPunches.Add(att);
            }
            else
            {
                mKicks.Add(att);
            }

        }
    }

    public Attack nextPunch()
    {
        if (mPunches.Count == 0)
        {
            return null;
        }
        // Random.Range excludes the integer upper bound, so every index from 0 to Count - 1 can be
        // chosen.
        return mPunches[UnityEngine.Random.Range(0, mPunches.Count)];
    }

    public Attack nextKick()
    {
        if (mKicks.Count == 0)
        {
            return null;
        }
        return mKicks[UnityEngine.Random.Range(0, mKicks.Count)];
    }
}

public interface IMove
{
}

[Serializable]
public class Block : IMove
{
    public BlockMapping Mapping;
    public AnimationClip Anim;
    public AudioClip SFX;
}

[System.Serializable]
public class FrameSet
{
    /// <summary>
    /// Delay is the number of ticks before the strike and Recovery the ticks after it. Translation
    /// is spread evenly over Delay + Recovery ticks. LaunchForce has its x and z mirrored to the
    /// attacker's facing.
    /// </summary>
    public int Delay;
    public int Recovery;
    public int Damage;
    public float Range; // this is the distance from the center the target is, in radius, measured from the center of the two radii, so sum of this number and the character's radius
    public Vector3 Translation = Vector3.zero;
    public Vector3 LaunchForce = Vector3.zero;
}
