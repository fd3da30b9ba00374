using UnityEngine;

/// <summary>
/// Defines the common invariants of what controls the player active node.
/// From a state machine perspective, this is the NODE that is driving
/// the controller [CharacterController] and Mechanim (currently) via a "waiting"
/// state machine that is polled each frame. In this model, the state machine
/// is subordinate to the controllers.
/// The terminology is misleading, but basically, there are many sources
/// about how to drive a character controller, and this pattern helps MVC
/// wrangle all the possibilities into a standadized set of properties that
/// cab be configured / swappable in a Unity prefab.
/// </summary>
public class ActionProxy : MonoBehaviour
{
    /// <summary>
    /// Intended as -1 or 1; 1, facing +x, until input sets it.
    /// </summary>
    public float FacingDir = 1;

    // Controls max aceel a character can freefall
    public float GravityScale = 0.2f;

    // Simple movement transform, assumed to update each frame.
    private Vector2 mMovement = Vector2.zero;
    public Vector2 Movement {
        get {
            // Read by every kinematic's pending test each frame, so proxies must write it before
            // states are polled.
            return mMovement;
        }

        set {
            mMovement = value;
        }
    }

    // These are gesture events for the palyer to be in combat state
    //
    public bool IsPunching;
    public bool IsKicking;
    public bool IsBlocking;
    public bool IsSpecialMoving;

    // Simple check if character is in combat
    public bool IsInCombat {
        get {
            // Blocking is left out on purpose, so a blocking character can still count as not in
            // combat.
            return IsPunching || IsKicking || IsSpecialMoving;
        }
    }

    // Convenience references
	//
	public Animator Mechanim { get; set; }
	public Combatant CombatantInfo { get; set; }
	public CharacterController CharacterInfo { get; set; }
	public KinematicStateMachine Kinematics { get; set; }
    public CharacterNarrative Narrative { get; set; }

    // Set movement and possibly mode
    public virtual void setInput(Vector2 aInput)
    {
    }

    public void playSFX(AudioClip aSFX)
    {
        if (aSFX != null) {
            AudioSource.PlayClipAtPoint(aSFX, transform.position);
        }
    }
    
    public void spawnVFX(GameObject aVFX, Vector3 aOffset)
    {
        if (aVFX != null) {
            Vector3 worldPos = transform.position;
            float fwd = transform.forward.x;
            // The offset's x follows facing, so effects mirror when the character turns.
            worldPos += new Vector3(fwd*aOffset.x, aOffset.y, aOffset.z);
            // Effects face opposite to the character, toward whoever it is looking at.
            Instantiate(aVFX, worldPos, Quaternion.LookRotation(-transform.forward));
        }
    }
    
    /// <summary>
    /// Subclasses must call this in Start before any convenience reference is used.
    /// </summary>
    protected virtual void init()
    {
        // Setup some convenience references
        //
        CombatantInfo = GetComponent<Combatant>();
        CharacterInfo = GetComponent<CharacterController>();
        Kinematics = GetComponent<KinematicStateMachine>();
        Mechanim = GetComponentInChildren<Animator>();
        Narrative = GetComponent<CharacterNarrative>();
    }

    // Your character's voice!
    //
    public void playNarrative(NarrativeOption aOption)
    {
        // Needs a CharacterNarrative on the same object, or this fails.
        AudioClip speechClip = Narrative.getSpeechClip(aOption);
        playSFX(speechClip);
    }

    private NarrativeOption mAsyncArg;
    public void playNarrativeAsync(NarrativeOption aOption, float aDelay)
    {
        // Only one pending argument is held; a second call before the delay changes what both
        // calls play.
        mAsyncArg = aOption;
        Invoke("onPlayNarrative", aDelay);
    }

    public void onPlayNarrative()
    {
        playNarrative(mAsyncArg);
    }
}
