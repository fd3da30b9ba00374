using UnityEngine;

/// <summary>
/// The player's settings, on the main camera.
/// </summary>
public class GamePrefs : MonoBehaviour
{
    [Range(0, 1)] public float Difficulty;
}
