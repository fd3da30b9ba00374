/*
 * Maps each NarrativeOption to its Narrative entry at Start and returns a random clip for a
 * requested option. It returns null when the option is unknown or has no clips.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterNarrative : MonoBehaviour
{
    public Narrative[] Vocabulary;

    private Dictionary<NarrativeOption, Narrative> mCache = new Dictionary<NarrativeOption, Narrative>();

    private void Start()
    {
        foreach (var phrase in this.Vocabulary)
        {
            // Dictionary.Add throws on a repeated key, so each Option may appear only once in
            // Vocabulary.
            this.mCache.Add(phrase.Option, phrase);
        }
    }
    public AudioClip getSpeechClip(NarrativeOption aOption)
    {
        if (mCache.ContainsKey(aOption))
        {
            Narrative phrase = mCache[aOption];
            if (phrase.Clips.Length > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so any index from 0
                // to Length-1 can be picked.
                int diceRoll = Random.Range(0, phrase.Clips.Length);
                return phrase.Clips[diceRoll];
            }
        }


        return null;

    }
}
