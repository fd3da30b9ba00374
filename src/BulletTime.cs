/*
 * Slows global time for a while and then restores it. slowDownTo records a target scale, a hold
 * duration and the ramp rates, and LateUpdate then steps a small state machine from ramping in, to
 * holding, to ramping out, and back to inactive. Time.timeScale and the pitch of the AudioSources
 * found at the start of the effect move together, so sound slows with the game. All timing uses
 * unscaled delta time, so ramps and holds last real seconds whatever the current slowdown.
 */
using UnityEngine;

public class BulletTime : MonoBehaviour
{

    [Range(0, 1)] public float SlowDownUnit;
    [Range(0.1f, 5)] public float NormalDuration = 0.3f;
    [Range(0.1f, 5)] public float DeathDuration = 1f;
    [Range(0, 1)] public float TransitionInDuration = 0.1f;
    [Range(0, 1)] public float TransitionOutDuration = 0.1f;

    private BulletTimeState mBulletTimeState;
    private float mLerpInSpeed;
    private float mLerpOutSpeed;
    private float mBulletTimeUnit;
    private float mBulletTimeDuration;
    private AudioSource[] mSources;

    public void slowDown(bool aIsDeathSequence)
    {
        slowDownTo(SlowDownUnit, aIsDeathSequence ? DeathDuration : NormalDuration, TransitionInDuration, TransitionOutDuration);
    }

    public void slowDownTo(float aSpeedUnit, float aDuration = 2f, float aTransitionInDuration = 0.1f, float aTransitionOutDuration = 0.1f)
    {
        // Audio sources are captured once per call. Sources created later keep their pitch, and
        // destroyed ones are skipped by the null checks in the ramps.
        mSources = FindObjectsOfType<AudioSource>();

        aSpeedUnit = Mathf.Clamp01(aSpeedUnit);
        // The rate in is built from the current scale, so a call made mid-effect starts from
        // wherever time is now; the rate out goes from the target back to 1. For example, from 1
        // to 0.5 over 0.1 s gives -5 per second in and +5 per second out.
        float speedDifference = aSpeedUnit - Time.timeScale;

        // A zero transition duration gives a zero rate, which the ramp steps treat as finishing at
        // once and snapping to the end value.
        mLerpInSpeed = aTransitionInDuration > 0 ? speedDifference / aTransitionInDuration : 0;
        mLerpOutSpeed = aTransitionOutDuration > 0 ? (1f - aSpeedUnit) / aTransitionOutDuration : 0;

        mBulletTimeUnit = aSpeedUnit;
        mBulletTimeDuration = aDuration;

        mBulletTimeState = BulletTimeState.TRANSITIONING_IN;
    }
    /// <summary>
    /// Runs the stage chosen by the last call. INACTIVE and any other state do nothing.
    /// </summary>
    private void LateUpdate()
    {
        switch (mBulletTimeState)
        {
            case BulletTimeState.TRANSITIONING_IN:
                onTransitionIn();
                break;
            case BulletTimeState.ACTIVE:
                onBulletTime();
                break;
            case BulletTimeState.TRANSITIONING_OUT:
                onTransitionOut();
                break;
            default:
                break;
        }
    }

    private void onTransitionIn()
    {
        Time.timeScale = Mathf.Clamp01(Time.timeScale + mLerpInSpeed * Time.unscaledDeltaTime);

        foreach (var source in mSources)
        {
            if (source != null) source.pitch = Time.timeScale;
        }

        // Ramp-in ends once the scale is at or below the target. A target above the current scale
        // is already passed on the first frame, so the scale snaps straight to it.
        if (mLerpInSpeed == 0 || Time.timeScale - mBulletTimeUnit < float.Epsilon)
        {
            Time.timeScale = mBulletTimeUnit;
            mBulletTimeState = BulletTimeState.ACTIVE;
        }
    }

    private void onBulletTime()
    {
        // Counts down in real seconds so the hold is not stretched by the slowed time scale.
        mBulletTimeDuration -= Time.unscaledDeltaTime;
        if (mBulletTimeDuration <= 0)
        {
            mBulletTimeState = BulletTimeState.TRANSITIONING_OUT;
        }
    }

    private void onTransitionOut()
    {
        Time.timeScale = Mathf.Clamp01(Time.timeScale + mLerpOutSpeed * Time.unscaledDeltaTime);

        foreach (var source in mSources)
        {
            if (source != null) source.pitch = Time.timeScale;
        }

        if (mLerpOutSpeed == 0 || Time.timeScale >= 1f)
        {
            Time.timeScale = 1f;
            // Drops the source list once time is back at 1; the next slowDownTo gathers it again.
            mSources = null;
            mBulletTimeState = BulletTimeState.INACTIVE;
        }
    }
}
