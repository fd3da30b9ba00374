using UnityEngine;

/// <summary>
/// This class is part of a hit-reaction chain of playback.
/// +Known state transitions from FightKinematic
/// </summary>
public class KOdKinematic : KinematicNode
{
    public float MaxThrowHeight = 1.0f;
    public float TransitionDelay = 1.0f;
    public float ParticleDelay = 0.2f;

    /// <summary>
    /// x scales the hit force into sideways throw; y is the initial upward acceleration.
    /// </summary>
    public Vector2 FallVelocity = new Vector2(0.25f, 0.45f);

    public GameObject FloorDecal;

    public AudioClip ImpactSFX;
    public AudioClip DecalImpactSFX;

    private float mElapsed = 0;
    private bool mParticleTriggered = false;

    private Vector3 mVelocity = Vector3.zero;
    private Vector3 mAcceleration = Vector3.zero;

    public override void onInit()
    {
        base.onInit();

        mAcceleration = Vector3.up * FallVelocity.y;
        mVelocity = Vector3.zero;

        // Trigger animation
        Mechanim.Play("damaged_ko", 0, 0f);
        mElapsed = 0;
        mParticleTriggered = false;
        Combatant.CanAttack = false;
    }

    public override void onForce(Vector3 aForce)
    {
        // Only the horizontal part of the hit is kept; the vertical throw comes from
        // FallVelocity.y.
        mAcceleration.x = aForce.x * FallVelocity.x;
    }

    public override string getNextKinematic()
    {
        return "RecoverKinematic";
    }

    public override void onUpdate()
    {
        mVelocity += mAcceleration * Time.smoothDeltaTime * Time.timeScale;
        Controller.Move(mVelocity * Time.timeScale);

        // This is a fix for -VERY- nasty actors falling into ground
        RaycastHit hit;
        // A missed raycast leaves hit.distance at zero, so the clamp below then caps at height
        // plus MaxThrowHeight.
        Physics.Raycast(transform.position, Vector3.down, out hit);
        // For example, y 2 with ground 1.5 below and MaxThrowHeight 1 caps y at 1.5.
        float distToGround = transform.position.y-hit.distance + MaxThrowHeight;

        // Actor's position frequently jitters- haven't figured out why yet
        transform.position = 
            new Vector3(transform.position.x, 
                        Mathf.Min(transform.position.y, distToGround),
                        transform.position.z);

        // Calculate gravity requirements
        //
        mAcceleration += Physics.gravity * Action.GravityScale * 
                         Time.smoothDeltaTime * Time.timeScale;

        // Cut off horizontal movemnet as fast as possible
        //
        mAcceleration.x -= mAcceleration.x * Time.smoothDeltaTime * Time.timeScale;

        // Animation frame 37 hack- to prevent character from like skiing away
        //
        if (mElapsed > TransitionDelay) {
            mAcceleration.x = 0;
        }

        // Horizontal velocity is zeroed every frame, so sideways motion comes only from this
        // frame's acceleration.
        mVelocity.x = 0;

        // Accumulate elapsed time once actor touches ground, then attempt
        // to transition into the Recover Kinematic.
        //
        if (Controller.isGrounded) {
            // The timer only runs while grounded, so a long airborne throw does not shorten time
            // on the floor.
            mElapsed += Time.smoothDeltaTime * Time.timeScale;
        }

        // This is for visual effect purposes tied to animation
        //
        if (!mParticleTriggered && mElapsed > ParticleDelay) {
            mParticleTriggered = true;
            triggerParticles(hit.distance);
        }
    }

    public override bool hasComplete()
    {
        // This anim triggers at frame 52
        return Controller.isGrounded && 
               mElapsed > TransitionDelay;
    }

    public override bool getIsVulnerable()
    {
        // Invulnerable once grounded for over half a second, so a downed character cannot be
        // juggled.
        return !(mElapsed > 0.5f && Controller.isGrounded);
    }

    private void triggerParticles(float aDistToGround)
    {
        // This is for shock effect that causes things attached to the
        // touching floor to jump.
        //
        // Camera shake
        CameraStateMachine camera = Camera.main.GetComponent<CameraStateMachine>();
        if (camera != null) {
            camera.shake(1.0f);
        }

        // Decal trigger
        if (FloorDecal != null && Random.Range(0.0f, 1.0f) > 0.8f) {
            // Places the decal at the raycast ground point below the actor.
            Vector3 decalPos = gameObject.transform.position + Vector3.down * aDistToGround;
            Instantiate(FloorDecal, decalPos, Quaternion.identity);

            // SFX trigger
            if (DecalImpactSFX != null) {
                AudioSource.PlayClipAtPoint(DecalImpactSFX, transform.position);
            }
        }

        // SFX trigger
        else
        if (ImpactSFX != null) {
            AudioSource.PlayClipAtPoint(ImpactSFX, transform.position);
        }
    }
}
