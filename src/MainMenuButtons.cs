using UnityEngine;

/// <summary>
/// The retry button of the game-over screen: once enabled, a click or tap loads the level again.
/// </summary>
public class MainMenuButtons : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Application.LoadLevelAsync("Runnable");
        }
    }
}
