/*
 * Tracks hit combos and forwards slow-motion and game-over requests. Each notifyHit increments the
 * combo, restarts a ComboDelay countdown and sends the UI the highest Announcement tier the combo
 * has reached. When the countdown runs out in LateUpdate, that tier's sound plays and the combo
 * resets. doBulletTimeSequence and gameOver pass requests on to BulletTime, the camera state
 * machine, and onGameOver receivers on this GameObject.
 */
using UnityEngine;

public class GameDirector : MonoBehaviour
{
    public Announcement[] Announcements;
    public float ComboDelay = 0.8f;

    private int mCombo = 0;
    private float mElapsedWaitTime = 0;
    private BulletTime mBulletTime;
    private CameraStateMachine mCamState;
    private GameObject mUI;

    public int ComboCount { get { return this.mCombo; } }

    public void notifyHit()
    {
        ++mCombo;
        mElapsedWaitTime = ComboDelay;

        // Takes the last entry whose Count fits, which is the highest tier only if Announcements
        // is sorted by ascending Count. With Counts 2, 5 and 10 and a combo of 6, the second entry
        // is picked; below 2, nothing is sent.
        for (int i = Announcements.Length - 1; i >= 0; --i)
        {
            if (Announcements[i].Count <= mCombo)
            {
                if (mUI != null)
                {
                    // BroadcastMessage carries a single argument, so the announcement and the
                    // combo travel together in an array.
                    object[] q = { Announcements[i], mCombo };
                    mUI.BroadcastMessage("onCombo", q);
                }
                break;
            }
        }
    }

    private void Start () 
    {
        mCombo = 0;
        mElapsedWaitTime = 0;

        mBulletTime = GetComponent<BulletTime>();
        mCamState = GetComponent<CameraStateMachine>();
        mUI = GameObject.FindWithTag("UI");
    }

    private void LateUpdate () 
    {
        if (mElapsedWaitTime > 0)
        {
            mElapsedWaitTime -= Time.smoothDeltaTime;

            if (mElapsedWaitTime <= 0)
            {
                announceCombo(mCombo);
                mCombo = 0;
                mElapsedWaitTime = 0;
            }
        }
    }

    public int getRushCount()
    {
        return mCombo;
    }

    private void announceCombo(int aCombo)
    {
        for (int i = Announcements.Length - 1; i >= 0; --i)
        {
            if (Announcements[i].Count <= aCombo)
            {
                if (Announcements[i].SFX != null) AudioSource.PlayClipAtPoint(Announcements[i].SFX, Vector3.zero);
                break;
            }
        }
    }

    public void doBulletTimeSequence(bool aIsDeathSequence)
    {
        if (mBulletTime != null)
        {
            mBulletTime.slowDown(aIsDeathSequence);
            // The camera zooms only on death, and only when a BulletTime was found at Start.
            if (aIsDeathSequence)
            {
                mCamState.zoom();
            }
        }
    }
    public void gameOver()
    {
        // SendMessage reaches only components on this GameObject that have an onGameOver method.
        SendMessage("onGameOver");
    }
}
