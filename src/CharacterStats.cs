using UnityEngine;

/// <summary>
/// A fighter's health and temper. Aggression 1 makes it take no damage; 0 takes it in full.
/// </summary>
public class CharacterStats : MonoBehaviour
{
    public int Health;
    public float Aggression;

    /// <summary>
    /// The longest rush of connected hits so far.
    /// </summary>
    public int MaxRush;

    public void updateTelem(int aRushCount)
    {
        MaxRush = System.Math.Max(MaxRush, aRushCount);
    }
}
