/*
 * Runs one weapon's attack timeline, advanced once per fixed step by WeaponStateMachine through
 * updateFrames. beginUse picks a random entry attack for the pressed button, and startupMove loads
 * that attack's frame budget. Each tick steps through the frame sets: it telegraphs to targets,
 * strikes when the signal countdown reaches zero, and moves the fighter by the set's translation.
 * A hit, a strike on an invulnerable target, or a press late in the attack queues a follow-up for
 * the held button; the follow-up starts once the budget runs out and crossfades between two
 * override clip slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Weapon : MonoBehaviour
{
	public int			ComboDelay = 10;
	public int			ComboWindow = 10;
	public AnimationClip IdleAnimation;
	public Attack[] Attacks;
	public Block[] Blocks;
	
	/// <summary>
	/// Idle ticks that keep IsInUse true after the frames run out. Example: with ComboDelay 10, the
	/// weapon stays in use for 10 more ticks.
	/// </summary>
	private int	mDelayFrames = 0;
	private int		mMoveFramesetIndex = 0;
	private int		mMoveFramesetCount = 0;
	private int mTotalFrames = 0;
	private int		mCurrentFrames = 0;
	
	/// <summary>
	/// Ticks until the current frame set strikes; at exactly zero notifyAttack runs, then the value
	/// keeps falling until the next set reloads it.
	/// </summary>
	private int		mAttackSignalDelay = 0;
	
	private Attack	mCurrentAttack;
	private Attack	mQueuedAttack;
	private bool mHasInit = false;
	
	private Vector3 mMoveFramesetTranslationSpeed = Vector3.zero;
	
	public bool IsInUse
	{
		get { return (mTotalFrames + mDelayFrames) > 0; }
	}
	
	public Attack CurrentAttack
	{
		get { return mCurrentAttack; }
	}
	
	bool mHitConnected = false;
	
	// anim info
	public void setKata(Animator aMechanim)
	{
		AnimatorOverrideController mech = aMechanim.runtimeAnimatorController as AnimatorOverrideController;
		// clips hands back a copy, so the edited pairs are assigned back.
		AnimationClipPair[] clips = mech.clips;
		
		// The first two override pairs both receive the idle clip, or both are cleared when none
		// is set.
		if(IdleAnimation != null)
		{
			clips[0].overrideClip = IdleAnimation;
			clips[1].overrideClip = IdleAnimation;
		}
		else
		{
			clips[0].overrideClip = null;
			clips[1].overrideClip = null;
		}
		mech.clips = clips;
	}
	
	/// <summary>
	/// Attack links are resolved once per Weapon instance. If neither punch nor kick is pressed,
	/// mCurrentAttack stays null, startupMove returns at once and IsInUse stays false.
	/// </summary>
	public void beginUse(Animator aMechanim, ActionProxy aAction)
	{
		if(!mHasInit)
		{
			mHasInit = true;
			Array.ForEach(Attacks, (Attack att)=>{	att.init(this);	});
		}
		
		mQueuedAttack = null;
		mCurrentAttack = null;
		mCrossfadeDir = 0;
		
		if(aAction.IsPunching)
		{
			Attack[] options = Array.FindAll(Attacks, (Attack att)=>
			{
				return att.ButtonMap == ButtonMap.PUNCH && att.IsEntryPoint;
			});
			
			int cnt = UnityEngine.Random.Range(0, options.Length);
			mCurrentAttack = options[cnt];
		}
		else if(aAction.IsKicking)
		{
			Attack[] options = Array.FindAll(Attacks, (Attack att) =>
			{
				return att.ButtonMap == ButtonMap.KICK && att.IsEntryPoint;
			});
			
			int cnt = UnityEngine.Random.Range(0, options.Length);
			mCurrentAttack = options[cnt];
		}
		startupMove(aMechanim, aAction);
	}
	
	public void endUse()
	{	
		mCurrentAttack = null;
		mTotalFrames = mDelayFrames = 0;
	}
	
	private static int COMBAT_HASH = Animator.StringToHash("combat");
	private static int ATTACK_OPTION_HASH = Animator.StringToHash("AttackOption");
	private static string[] ATTACK_CLIP = new string[]{"attack_template0","attack_template1"};
	private int		mCrossfadeDir = -1;
	private float		mCrossfadeAnim = -1;
	
	private static float CROSSFADE_SPEED = 0.35f;
	
	public void updateFrames(Animator aMechanim, FightKinematic aKinematic, ActionProxy aAction)
	{	
		animate(aMechanim);
		aKinematic.AttackLerp = mCrossfadeAnim;
		
		// Starts from the last strike's result, so a landed hit keeps re-queuing on every tick
		// until the next strike overwrites mHitConnected.
		bool queueCombo = mHitConnected;
		if(mTotalFrames > 0)
		{
			mTotalFrames--;
			mCurrentFrames--;
			mAttackSignalDelay--;
			
			if(mMoveFramesetIndex > -1 && mMoveFramesetIndex < mCurrentAttack.Frames.Length)
			{
				// telegraph: signal to stick around for damage show unit: fullness of tgraph, True if about to strike for the first time
				FrameSet f = mCurrentAttack.Frames[mMoveFramesetIndex];
				// Stays at 1 until fewer than Delay ticks remain in the set, then falls toward 0.
				// Example: Delay 3, Recovery 5 strikes with 5 ticks left, so the fullness is still
				// 1 at the strike.
				float remainder = Mathf.Clamp01((float)mCurrentFrames / f.Delay);
				aAction.CombatantInfo.telegraph(remainder,(mAttackSignalDelay == 0));
			}
			
			if(mAttackSignalDelay == 0)
			{
				FrameSet f = mCurrentAttack.Frames[mMoveFramesetIndex];
				bool wasInvincible = false;
				
				mHitConnected = notifyAttack(f, aAction, ref wasInvincible);

				
				if(mHitConnected)
				{
					aAction.playSFX(mCurrentAttack.ImpactSFX);
				}
				
				if(mHitConnected || wasInvincible)
				{
					aAction.spawnVFX(mCurrentAttack.ImpactVFX, mCurrentAttack.ImpactOffset);
					queueCombo = true;
				}
			}
			
			// startupMove sets mCurrentFrames to 1, so the first tick reaches 0 and loads set 0.
			// Both counters are decremented once because this tick already counts; this tick's
			// strike check has run, so the signal stays at 1 or more and a Delay of 1 strikes on
			// the next tick. Delay + Recovery must be positive. Translation (2,0,0) over 3 + 5
			// frames moves 0.25 per tick.
			if(mCurrentFrames <= 0)
			{
				if(mMoveFramesetIndex < mMoveFramesetCount - 1)
				{
					FrameSet f = mCurrentAttack.Frames[++mMoveFramesetIndex];
					mAttackSignalDelay = f.Delay;
					mCurrentFrames = (f.Delay + f.Recovery);
					mMoveFramesetTranslationSpeed = f.Translation / mCurrentFrames;
					--mCurrentFrames;
					mAttackSignalDelay = System.Math.Max(mAttackSignalDelay - 1, 1);
					
					scanForTelegraph(aAction);
				}
			}
			aKinematic.move(mMoveFramesetTranslationSpeed);
		}
		else
		{
			// The queued follow-up starts only once the frame budget is spent; startupMove then
			// resets mDelayFrames to ComboDelay.
			--mDelayFrames;
			
			if(mQueuedAttack != null)
			{
				mCurrentAttack = mQueuedAttack;
				startupMove(aMechanim, aAction);
				// Cleared only after startupMove, which checks it to choose the crossfade
				// animation over a fresh start.
				mQueuedAttack = null;
			}
		}
		
		// With ComboDelay 10 and ComboWindow 10, the sum is 10 plus the remaining frames while an
		// attack runs, so a press opens the window only after the frames are spent.
		int combinedFrameCounts = mTotalFrames +  mDelayFrames;
		if(aAction.IsPunching || aAction.IsKicking)
		{
			if(combinedFrameCounts <= ComboWindow)
			{
				queueCombo = true;	
			}
		}
		
		if(queueCombo)
		{
			queueNextComboMove(aMechanim, aAction);
		}
	}
	
	/// <summary>
	/// The mQueuedAttack check picks the crossfade to the other slot for a follow-up, or a hard
	/// start for an entry attack.
	/// </summary>
	private void startupMove(Animator aMechanim, ActionProxy aAction)
	{
		if(mCurrentAttack == null || mCurrentAttack.Frames == null) 
		{
			return;
		}
		mTotalFrames = 0;
		mDelayFrames = ComboDelay;
		
		if(mCurrentAttack != null)
		{
			if(mQueuedAttack != null)
			{
				doNextAnim(aMechanim);
			}
			else
			{
				doStartupAnim(aMechanim);
			}
			
			mTotalFrames = mCurrentAttack.getFrameCount();
			mMoveFramesetCount = mCurrentAttack.Frames.Length;
			mMoveFramesetIndex = -1;
			mCurrentFrames = 1;
			mAttackSignalDelay = 0;
			
			if(mCurrentAttack.LaunchSFX != null)
			{
				aAction.playSFX(mCurrentAttack.LaunchSFX);
			}
			
			aAction.playNarrative(NarrativeOption.KIAI);
		}
	}

	private void scanForTelegraph(ActionProxy aAction)
	{
		aAction.CombatantInfo.scanTelegraphs();
	}

	/// <summary>
	/// Replaces any earlier queue entry. When neither button is held, or the attack has no
	/// follow-up of that kind, the result is null and clears the queue.
	/// </summary>
	private void queueNextComboMove(Animator aMechanim, ActionProxy aAction)
	{
		Attack nextAttack = null;
		if(aAction.IsPunching)
		{
			nextAttack = mCurrentAttack.nextPunch();
		}
		else if(aAction.IsKicking)
		{
			nextAttack = mCurrentAttack.nextKick();
		}
		
		mQueuedAttack = nextAttack;
	}
	
	/// <summary>
	/// Returns a boxed Vector3 or null, which matches onReceiveHit's null check on slot 1. Example:
	/// LaunchForce (5, 3, 0) while facing -x gives (-5, 3, 0).
	/// </summary>
	private object getLaunchForce(FrameSet aFrameInfo, ActionProxy aAction)
	{
		if(aFrameInfo.LaunchForce.sqrMagnitude > 0)
		{
			int fwd = (aAction.transform.forward.x > 0) ? 1 : -1;
			
			return new Vector3(	(aFrameInfo.LaunchForce.x * fwd),
								(aFrameInfo.LaunchForce.y),	
								(aFrameInfo.LaunchForce.z * fwd));
		}
		
		return null;
	}

	/// <summary>
	/// Every victim shares the same hitInfo array. Victims passed CanReceiveBlows, so fatCount
	/// counts only those this strike killed. For the player, the camera's GameDirector is told of
	/// each hit. Bullet time plays with true after a kill, or with false for a launching hit once
	/// the rush count exceeds 5.
	/// </summary>
	private bool notifyAttack(FrameSet aFrameInfo, ActionProxy aAction, ref bool aIsInvulnerable)
	{
		List<GameObject> victims = aAction.CombatantInfo.queryFacingEnemies(aFrameInfo.Range);
		
		int fatCount = 0;
		bool connected = false;

		object bodyLaunchForce = getLaunchForce(aFrameInfo, aAction);
		
		object[] hitInfo = new object[]{aFrameInfo, bodyLaunchForce, aAction.CharacterInfo.collider};
		
		foreach(GameObject g in victims)
		{
			Combatant c = g.GetComponent<Combatant>();
			
			connected |= c.onReceiveHit(hitInfo, ref aIsInvulnerable);
			
			if(c.getHealth() <= 0)
			{
				++fatCount;
				
				// give some time before fatality is invoked
				aAction.playNarrativeAsync(NarrativeOption.FATALITY, .5f);
			}
		}
		if(connected && aAction.gameObject.tag == "Player")
		{
			GameDirector g = Camera.main.transform.GetComponent<GameDirector>();
			if(g != null)
			{
				g.notifyHit();
				
				aAction.CombatantInfo.Stats.updateTelem(g.getRushCount());
				if(fatCount > 0)
				{
					g.doBulletTimeSequence(true);
					aAction.CombatantInfo.givePoints();
				}
				else if(bodyLaunchForce != null && g.getRushCount() > 5)
				{
					g.doBulletTimeSequence(false);
					aAction.CombatantInfo.givePoints();
				}
			
			}
		}
		return connected;
	}

	/// <summary>
	/// The blend moves 0.35 per tick toward the direction's sign, so a full swing from -1 to 1
	/// takes 6 ticks. Play is skipped during a layer-0 transition, so it does not cut short
	/// doNextAnim's CrossFade.
	/// </summary>
	private void animate(Animator aMechanim)
	{
		float dist = mCrossfadeDir * CROSSFADE_SPEED;
		mCrossfadeAnim = Mathf.Clamp(mCrossfadeAnim + dist, -1, 1);
		if(!aMechanim.IsInTransition(0))
		{
			aMechanim.Play(COMBAT_HASH);
			aMechanim.SetFloat(ATTACK_OPTION_HASH, mCrossfadeAnim);
		}
	}
	
	/// <summary>
	/// Snaps the blend to -1 and clears slot 1, so only the new clip plays.
	/// </summary>
	private void doStartupAnim(Animator aMechanim)
	{
		AnimatorOverrideController mech = aMechanim.runtimeAnimatorController as AnimatorOverrideController;
		AnimationClip anim = mCurrentAttack.Anim;

		mCrossfadeDir = -1;
		mCrossfadeAnim = -1;
		mech[ATTACK_CLIP[0]] = anim;
		mech[ATTACK_CLIP[1]] = null;
	}
	
	/// <summary>
	/// Flips the direction and loads the new clip into the slot it now points to, leaving the
	/// outgoing clip in the other. Example: -1 becomes 1, so slot 1 receives the clip.
	/// </summary>
	private void doNextAnim(Animator aMechanim)
	{
		AnimatorOverrideController mech = aMechanim.runtimeAnimatorController as AnimatorOverrideController;
		AnimationClip anim = mCurrentAttack.Anim;
		mCrossfadeDir *= -1;
		if(mCrossfadeDir < 0)
		{
			mech[ATTACK_CLIP[0]] = anim;
		}
		else
		{
			mech[ATTACK_CLIP[1]] = anim;
		}
		aMechanim.CrossFade(COMBAT_HASH, 0.2f);
	}
}
