/*
 * AI node for a fighter engaging its enemy. onInit turns the first enemy's distance from x = 0
 * into a rage scale from 0 to 1, which shortens the startup delay and makes attacks more frequent.
 * onDelayedUpdate asks CombatantInfo.queryClosestEnemy for distance, facing and a flag, and ends
 * the node when the flag is set or no enemies remain. onUpdate turns toward the enemy, rolls
 * punch, kick or block choices on a timer, switches attacks during a recoil period, and may start
 * bullet time while an attack is telegraphed close to the target.
 */
using UnityEngine;

public class FightBehaviour : AINode
{
    public bool Punching = false;
    public bool Kicking = false;
    public bool Blocking = false;

    public Vector3 mFacingDir = Vector3.zero;
    public float HitDelay     = 3.0f;
    public float RecoilDelay  = 0.5f;
    public float TelegraphWindow = 0.3f;
    public float KeySwitchDelay = 0.25f;

    private float mHitDelay = 0;
    private float mRecoilDelay = 0;
    private float mTelegraphWindow = 0;
    private float mKeySwitchDelay = 0;

    private float mDistToTarget = 0;
    private BulletTime mBulletTime = null;

    private float mRageScale = 1;
    private static float sMaxRange = 35;
    private static float sMinRange = 6;
    private static float sStartupDelay = 4.0f;

	public override void onInit()
	{
	    base.onInit();

	    mBulletTime = Camera.main.transform.GetComponent<BulletTime>();
        mRageScale = 1;

        // With no enemies the scale stays 1, so the startup delay is 0.
        if (Action.CombatantInfo.Enemies.Count > 0)
	    {
	        GameObject enemy = Action.CombatantInfo.Enemies[0];
	        float absDist = Mathf.Abs(enemy.transform.position.x);

	        // Clamps the distance into 6 to 35. For an enemy at x = 20, the scale is (20-6)/29 ≈
	        // 0.48, giving a startup delay of 4 × 0.52 ≈ 2.07 s. Nearer enemies mean a calmer
	        // fighter.
	        float absR = Mathf.Min(sMaxRange, Mathf.Max(absDist, sMinRange));

	        this.mRageScale = (absR - sMinRange) / (sMaxRange - sMinRange);
	    }

        StartupDelay = sStartupDelay * (1 - this.mRageScale);
    }

    public override void onDelayedUpdate()
    {
        base.onDelayedUpdate();

        bool flag = false;
        Action.CombatantInfo.queryClosestEnemy(ref mDistToTarget, ref mFacingDir, ref flag);
        
        if (flag || Action.CombatantInfo.Enemies.Count == 0)
        {
            mHasComplete = true;
        }
    }

    public override void onUpdate()
    {
        Vector2 motion = Action.Movement;
        // Facing is corrected only while nearly still and once a facing direction is known.
        // Zeroing y and z keeps the turn to left or right.
        if (Mathf.Abs(motion.x) < 0.01f && this.mFacingDir.x != 0)
        {
            // not moving, but still face towards the enemy
            this.mFacingDir.y = this.mFacingDir.z = 0;
            this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(mFacingDir), 0.3f);
            Action.Mechanim.SetFloat("FacingDirection", this.transform.forward.x);
        }

        if (Action.CombatantInfo.Enemies.Count > 0)
        {
            CharacterStats enemyStats = Action.CombatantInfo.EnemyStats;
            if (enemyStats != null && enemyStats.Health <= 0)
            {
                // player is dead, don't do anything
                this.Punching = this.Kicking = this.Blocking = false;
                Action.IsPunching = Action.IsKicking = Action.IsBlocking = false;
                return;
            }
        }

        // random punch or kick
        mHitDelay -= Time.smoothDeltaTime;
        if (mHitDelay <= 0)
        {
            // The next roll comes after 0 to HitDelay + 1 seconds, which is 0 to 4 with the
            // default.
            mHitDelay = UnityEngine.Random.Range(0.0f, HitDelay + 1);

            // At rage 0.48 the die has floor(15 - 12 × 0.48) = 9 sides, so punch, kick and block
            // each have a 1 in 9 chance. Other faces clear all three.
            float diceSides = Mathf.Lerp(15, 3, mRageScale);
            int dice = UnityEngine.Random.Range(0, (int)Mathf.Floor(diceSides));

            Action.IsPunching = this.Punching   = (dice == 0);
            Action.IsKicking  = this.Kicking    = (dice == 1);
            Action.IsBlocking = this.Blocking   = (dice == 2);

            // A block holds for 2 s. Otherwise recoil lasts 5 × rage, e.g. 2.4 s at rage 0.48 and
            // none at rage 0.
            mRecoilDelay = Action.IsBlocking ? 2 : 5 * mRageScale;

            // Time before switching attack: a random 0 to KeySwitchDelay + 1 at rage 0, pulled
            // toward 0.2 s as rage rises.
            mKeySwitchDelay = Mathf.Lerp(Random.Range(0.0f, KeySwitchDelay + 1), 0.2f, mRageScale);
            if (Punching || Kicking)
            {
                // means will do an attack, so give it a telegraph window
                mTelegraphWindow = TelegraphWindow;
            }
        }

        if (mRecoilDelay >= 0)
        {
            // Fires only while the telegraph window is open, the active kinematics node name
            // starts with 'F', and the target is within 0.8 units. Setting the window to -1 limits
            // this to once per attack.
            if (mTelegraphWindow > 0 && (Action.Kinematics.ActiveNodeName[0] == 'F') && mDistToTarget < 0.8f)
            {
                // Range(0, 100) yields 0 to 99, so 89 of the 100 rolls slow time.
                int roll = UnityEngine.Random.Range(0, 100);
                if (roll > 10)
                {
                    mBulletTime.slowDownTo(0.5f, 1.0f, 0.1f, 0.1f);
                }

                mTelegraphWindow = -1;
            }

            mTelegraphWindow -= Time.smoothDeltaTime;
            mRecoilDelay -= Time.smoothDeltaTime;
            mKeySwitchDelay -= Time.smoothDeltaTime;

            // When recoil runs out, all attack flags clear and recoil rests at 0 until the next
            // roll.
            if (mRecoilDelay < 0)
            {
                mRecoilDelay = 0;
                Punching  = Kicking   = Blocking = false;
                Action.IsPunching = Action.IsKicking = Action.IsBlocking = false;
            }
            else if (mKeySwitchDelay < 0)
            {
                // Resetting to 0 rather than to a new delay makes the choice re-roll on every
                // later frame of the recoil.
                mKeySwitchDelay = 0;

                // After a kick, the fighter punches if a roll beats 50 (calm) to 10 (full rage);
                // otherwise it kicks again if a roll beats 33 to 0. After anything else, punch and
                // kick swap roles.
                if (Action.IsKicking)
                {
                    Punching = Random.Range(0, 100) > Mathf.Lerp(50, 10, mRageScale);
                    Kicking = !Punching && Random.Range(0, 100) > Mathf.Lerp(33, 0, mRageScale);
                }
                else
                {
                    Kicking = Random.Range(0, 100) > Mathf.Lerp(50, 10, mRageScale);
                    Punching = !Kicking && Random.Range(0, 100) > Mathf.Lerp(33, 0, mRageScale);
                }

                Action.IsPunching = Punching;
                Action.IsKicking = Kicking;
                // When neither attack is chosen, the fighter blocks only at rage above 0.4.
                Action.IsBlocking = (!Punching && !Kicking && this.mRageScale > 0.4f);
            }
        }
        else
        {
            Action.IsBlocking = this.Blocking = true;
        }
    }

    public override void onComplete()
    {
        base.onComplete();

        // Clears all attack inputs so they do not stay held after the node ends.
        Action.IsPunching = Action.IsKicking = Action.IsBlocking = false;
    }
}
