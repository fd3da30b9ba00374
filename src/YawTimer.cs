/*
 * When beginYaw is called, turns the local yaw from RotationSource to RotationTarget over about
 * half a second, holds it for DELAY seconds, then turns it back. It sends onYawBegin and
 * onYawComplete messages to the object's components.
 */
using UnityEngine;

public class YawTimer : MonoBehaviour
{
    public float RotationSource;
    public float RotationTarget = -90f;

    private static float DELAY = 3f;
    private static float SPEED = 2.0f;

    private float mDir = 1f;
    private float mUnit;
    private bool mAnimating;

    public void beginYaw()
    {
        mDir = 1f;
        mAnimating = true;
        SendMessage("onYawBegin");
    }

    private void Update()
    {
        if (!mAnimating) {
            return;
        }

        mUnit += SPEED * mDir * Time.deltaTime;

        // Timer completed, wait 'x' seconds
        if (mDir > 0 && mUnit > 1.0f) {
            mAnimating = false;
            Invoke("onYawRetract", DELAY);
        }

        // Totally recovered
        else
        if (mDir < 0 && mUnit <= 0.01f) {
            SendMessage("onYawComplete");
            mAnimating = false;
        }

        // Clamping keeps the SmoothStep input within 0..1 after the last step overshoots.
        mUnit = Mathf.Clamp01(mUnit);

        // Now apply the value
        Vector3 euler = transform.localRotation.eulerAngles;
        euler.y = Mathf.SmoothStep(RotationSource, RotationTarget, mUnit);
        transform.localRotation = Quaternion.Euler(euler);
    }

    public void onYawRetract()
    {
        // A retract that arrives while a new yaw is still running is ignored, so the turn is not
        // reversed partway through.
        if (mAnimating) {
            return;
        }

        mDir = -1f;
        mAnimating = true;
    }
}
