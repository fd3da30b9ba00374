using UnityEngine;

/// <summary>
/// Action proxy for AI controllers- separate to localize changes to either AI/Player
/// </summary>
public class EnemyActionProxy : ActionProxy
{
    public float ControlDampening = 0.01f;

    private Vector2 mControlInput = Vector2.zero;

    // Need to access the difficulty sliders each update
    //
    private GamePrefs prefs;

    private void Start()
    {
        init();

        // The difficulty setting comes from a GamePrefs on the main camera; without one,
        // Difficulty fails.
        prefs = Camera.main.GetComponent<GamePrefs>();
    }

    public float Difficulty
    {
        get {
            return prefs.Difficulty;
        }
    }

    public override void setInput(Vector2 aInput)
    {
        mControlInput = aInput;

        // Zero input keeps the last facing, so the AI does not turn back when it stops.
        if (aInput.x != 0) {
            FacingDir = aInput.x > 0 ? 1 : -1;
        }
    }

    private void LateUpdate()
    {
        // Have the AI ramp down their motion after a limited width
        //
        mControlInput = Vector2.Lerp(mControlInput, Vector2.zero, 
            ControlDampening);

        // Clamp near zero
        //
        if (Mathf.Abs(mControlInput.x) < 0.001f) {
            // Only x is snapped to zero, so idle and run checks see a clean stop; y decays on its
            // own.
            mControlInput.x = 0;
        }

        Movement = mControlInput;
    }
}
