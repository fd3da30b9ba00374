using UnityEngine;
using System;

/// <summary>
/// A combo tier: it holds from Count hits, and SFX announces it.
/// </summary>
[Serializable]
public class Announcement
{
    public int Count;
    public AudioClip SFX;
}
