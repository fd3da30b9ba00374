/*
 * Serializable struct pairing one NarrativeOption with an array of Unity AudioClips.
 */
using System;
using UnityEngine;

[Serializable]
public enum NarrativeOption 
{
	KIAI,
	FOUND_NEW_COMBATANT,
	FATALITY,
}

[Serializable]
public struct Narrative
{
	public NarrativeOption Option;
	public AudioClip[] Clips;
}
