/*
 * Drives a combatant's blocking state while Action.IsBlocking holds. onInit locks attacking and
 * starts the "block" animation. Each attack telegraph sent to OnAttackTelegraph then either holds
 * a neutral stance or, when the opponent is within weapon reach, picks a matching block, sets the
 * blend parameter, slides the combatant and plays a sound. Block clips are written into two
 * override-controller slots chosen by sign, and LateUpdate eases the blend back toward zero while
 * drop-off is set.
 */
using UnityEngine;
using System;
public class BlockKinematic : KinematicNode
{
    private float mCrossfadeAnim;
    /// <summary>
    /// Its sign picks the override slot and the blend direction; selectNextBlock flips it, so the
    /// first block uses +1 and slot 1.
    /// </summary>
    private float mCrossfadeDir = -1;
    private bool mIsActive;

    private Vector3 mTargetPos = Vector3.zero;
    private Block mCurrentBlock;
    /// <summary>
    /// Starts true, so the first close telegraph already moves toward the position stored in
    /// onInit.
    /// </summary>
    private bool mKnockBack = true;
    private bool mAnimDropoff;

    private static string[] BLOCK_CLIP = 
    {
        "block_template0", "block_template1",
    };

    private static readonly int BLOCK_HASH = Animator.StringToHash("block");

    private static readonly int BLOCK_OPTION_HASH = Animator.StringToHash("BlockOption");

    public override bool isPending()
    {
        return Action.IsBlocking;
    }

    public override bool hasComplete()
    {
        return !Action.IsBlocking;
    }

    public override bool getIsVulnerable()
    {
        return false;
    }

    public override void onInit()
    {
        base.onInit();

        Combatant.CanAttack = false;

        Mechanim.SetFloat(BLOCK_OPTION_HASH, 0);

        Mechanim.CrossFade("block", 0.1f);

        mAnimDropoff = true;

        mIsActive = true;

        mTargetPos = transform.position;
    }

    public override void onComplete()
    {
        base.onComplete();

        mIsActive = false;

        mCrossfadeAnim = 0;

        Action.Mechanim.SetFloat(BLOCK_OPTION_HASH, mCrossfadeAnim);

        mCurrentBlock = null;
    }


    /// <summary>
    /// aAttackInfo holds an Attack, a progress unit as float, the opponent GameObject and a
    /// final-frame flag as bool. It is ignored unless onInit has run and onComplete has not.
    /// </summary>
    public void OnAttackTelegraph(object[] aAttackInfo)
    {
        if( mIsActive )
        {
            Attack tAttack = aAttackInfo[0] as Attack;
            float tUnit = (float) aAttackInfo[1];
            GameObject tOpponent = aAttackInfo[2] as GameObject;

            // Reach is the first frame's range plus 0.4, compared against horizontal distance
            // only.
            float tSwordRange = tAttack.Frames[0].Range + 0.4f;
            bool tIsFinalFrame = (bool)aAttackInfo[3];

            float tDist = Mathf.Abs(tOpponent.transform.position.x - transform.position.x);

            if (tDist <= tSwordRange)
            {
                doCloseEncounterBlocking(tAttack, tUnit, tOpponent, tSwordRange, tDist, tIsFinalFrame);
            }
            else
            {
                doBasicBlockStance(tUnit);
            }

            // On a close final frame selectNextBlock has just cleared the flag, so drop-off
            // resumes right after.
            if (!mAnimDropoff && tIsFinalFrame)
            {
                mAnimDropoff = true;
            }
        }
    }

    private void doCloseEncounterBlocking(Attack aAttack, float aAttackUnit, GameObject aOpponent, float aRange, float aDist, bool aIsFinalFrame)
    {
        // A new block is picked on the first close telegraph and on every final frame; in between,
        // the current one persists.
        if( mCurrentBlock == null || aIsFinalFrame)
        {
            selectNextBlock(aAttack, aAttackUnit);
        }

        doAnim(aAttackUnit);

        doPhysics(aOpponent, aRange, aIsFinalFrame);

        doSFX(aIsFinalFrame);
    }

    private void doBasicBlockStance(float aUnit)
    {
        // A zero direction makes doAnim compute a blend of 0 whatever the unit.
        mCrossfadeDir = 0;

        doAnim(aUnit);
    }

    private void LateUpdate()
    {
        //Fade back into ready state to continue block behaviour
        if( mAnimDropoff )
        {
            // Applied every frame, so values shrink slowly: 1 falls to about 0.905 after 1000
            // frames.
            mCrossfadeDir *= 0.9999f;
            mCrossfadeAnim *= 0.9999f;

            Mechanim.SetFloat(BLOCK_OPTION_HASH, mCrossfadeAnim);
        }
    }

    private void doPhysics(GameObject aOpponent, float aRange, bool aIsFinalFrame)
    {
        if( aIsFinalFrame )
        {
            // Unit x-direction from the opponent to this combatant. With the opponent at x 0, self
            // at x 2 and range 1.4, the target x is 1.4. If both share an x, the normal is zero
            // and the target is the opponent's position.
            Vector3 tNormal = (Vector3.right * (transform.position.x - aOpponent.transform.position.x)).normalized;
            mTargetPos = aOpponent.transform.position + tNormal * aRange; //Adjusted for weapon range

            mKnockBack = true;
        }

        if (mKnockBack)
        {
            // The full remaining offset is passed each call, and movement continues until
            // selectNextBlock clears mKnockBack.
            Combatant.Controller.SimpleMove(mTargetPos - transform.position);
        }

    }

    private void doSFX(bool aIsFinalFrame)
    {
        if( aIsFinalFrame && mCurrentBlock != null && mCurrentBlock.SFX != null )
        {
            AudioSource.PlayClipAtPoint(mCurrentBlock.SFX, transform.position);
        }
    }

    private void doAnim(float aUnit)
    {
        Animator tAnim = Action.Mechanim;

        // Direction 1 with unit 0.5 gives 0.6; with unit 1 it gives 1.2, clamped to 1.
        mCrossfadeAnim = Mathf.Clamp(mCrossfadeDir * 1.2f * aUnit, -1.0f, 1.0f);

        // Skipped while layer 0 is transitioning, so the CrossFade started in selectNextBlock is
        // not cut short.
        if ( !tAnim.IsInTransition(0) )
        {
            tAnim.Play(BLOCK_HASH);
            tAnim.SetFloat(BLOCK_OPTION_HASH, mCrossfadeAnim);
        }
    }

    private void selectNextBlock(Attack aOpponentAttack, float aUnit)
    {
        BlockMapping tBlockType = aOpponentAttack.Block;

        Predicate<Block> tCompare = delegate(Block b)
        {
            return b.Mapping == tBlockType;
        };

        Block[] tTemplateList = Array.FindAll(Combatant.Weaponry.ActiveWeapon.Blocks, tCompare);

        // With no matching block, mCurrentBlock and both slots keep their previous contents.
        if( tTemplateList.Length == 0 )
        {
            return;
        }

        mCurrentBlock = tTemplateList [UnityEngine.Random.Range (0, tTemplateList.Length)];

        Animator tAnim = Action.Mechanim;
        AnimatorOverrideController tController = tAnim.runtimeAnimatorController as AnimatorOverrideController;

        AnimationClip tBlockAnim = mCurrentBlock.Anim;

        // Any non-positive value, including 0 from the basic stance, becomes 1; 1 becomes -1.
        mCrossfadeDir = mCrossfadeDir > 0 ? -1 : 1;

        if (mCrossfadeDir < 0)
        {
            tController[BLOCK_CLIP[0]] = tBlockAnim;
        }
        else
        {
            tController[BLOCK_CLIP[1]] = tBlockAnim;
        }

        tAnim.playbackTime = 0;

        tAnim.CrossFade(BLOCK_HASH, 0.1f);

        // Holds the combatant still until a final frame re-enables knock-back in doPhysics.
        mKnockBack = false;

        mAnimDropoff = false;

    }
}
