/*
 * Tracks the fighters that enter and leave this object's trigger and resolves the hits it takes.
 * Start caches sibling components and the main camera's state machine. The trigger handlers sort
 * other fighters into Enemies or Friendlies by tag, and refresh EnemyStats from the nearest enemy.
 * A weapon calls queryFacingEnemies to choose who a frame set can reach, then calls onReceiveHit
 * on each of them. scanTelegraphs fills Targets with the same query at range 5, and telegraph
 * sends each target a warning about the current attack.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class Combatant : MonoBehaviour
{
    /// <summary>
    /// Kinematic node names passed to switchToKinematic: the reaction to a hit while standing,
    /// while launched or airborne, and on death.
    /// </summary>
    private const string DAMAGED_IDLE_KINEMATIC = "DamagedKinematic";
    private const string KO_LAUNCHED_KINEMATIC = "KOdKinematic";
	private const string DEAD_RAGDOLL_KINEMATIC = "DeadKinematic";
	
    private CharacterStats mStats;
    private CameraStateMachine mCamStateMachine;
    private KinematicStateMachine mKinematicStateMachine;
    private WeaponStateMachine mWeaponry;
    private CharacterController mCController;
    private ActionProxy mAction;

    public List<GameObject> Enemies = new List<GameObject>();
    public List<GameObject> Friendlies = new List<GameObject>();
    public List<GameObject> Targets = new List<GameObject>();

    /// <summary>
    /// Half-width of a body; queryFacingEnemies doubles it to cover both fighters.
    /// </summary>
    private float CharacterRadius = 0.3f;

    /// <summary>
    /// Layer index for the blocking raycast in queryClosestEnemy, filled in by Start.
    /// </summary>
    private static int RAYCAST_LAYER = -1;
	
	/// <summary>
	/// Stats of the nearest enemy, refreshed by updateClosestStats whenever Enemies changes through
	/// a trigger; null when no enemy is left.
	/// </summary>
	public CharacterStats EnemyStats
	{
		get;
		set;
	}

    public CharacterStats Stats { get { return mStats; } }

    /// <summary>
    /// While non-empty, this node replaces the damaged-idle reaction for every non-lethal hit;
    /// onReceiveHit only ever sets it to the launched node and never clears it.
    /// </summary>
    private string mStickyKinematic = string.Empty;
    public string StickyKinematic
    {
        get { return mStickyKinematic; }
        set { mStickyKinematic = value; }
    }
	
    /// <summary>
    /// False until Start has cached stats and the kinematic machine, or while that machine has no
    /// active node; otherwise true only while Health is above zero.
    /// </summary>
    public bool CanReceiveBlows
    {
        get
        {
            if (mStats == null || mKinematicStateMachine == null || mKinematicStateMachine.ActiveNode == null)
            {
                return false;
            }
			return mStats.Health > 0 ;
        }
    }

    private bool mCanAttack = true;
    public bool CanAttack
    {
        get { return mCanAttack; }
        set { mCanAttack = value; }
    }
    public CharacterController Controller { get { return mCController; } }
    public WeaponStateMachine Weaponry { get { return mWeaponry; } }
    /// <summary>
    /// A missing collider, camera state machine, kinematic machine or weapon machine disables this
    /// behaviour and throws. Stats, controller and ActionProxy are fetched without a check.
    /// </summary>
    void Start()
    {
        Collider c = GetComponent<Collider>();

        if (c == null)
        {
            enabled = false;
            throw new UnityException("Darn it, cant find the collider, this is necessary to detect combatants nearby.");
        }



        CameraStateMachine cameraStateMachine = Camera.main.GetComponent<CameraStateMachine>();

        if (cameraStateMachine == null)
        {
            enabled = false;
            throw new UnityException("Darn it, cant find the Box collider, this is necessary to detect combatants nearby.");
        }

        KinematicStateMachine kinematicStateMachine = GetComponent<KinematicStateMachine>();

        if (kinematicStateMachine == null)
        {
            enabled = false;
            throw new UnityException("Darn it, cant find the Box collider, this is necessary to detect combatants nearby.");
        }

        WeaponStateMachine weaponStateMachine = GetComponent<WeaponStateMachine>();

        if (weaponStateMachine == null)
        {
            enabled = false;
            throw new UnityException("Darn it, cant find the Box collider, this is necessary to detect combatants nearby.");
        }

        mStats = GetComponent<CharacterStats>();
        mCamStateMachine = cameraStateMachine;
        mKinematicStateMachine = kinematicStateMachine;
        mCController = GetComponent<CharacterController>();
        mAction = GetComponent<ActionProxy>();
        mWeaponry = weaponStateMachine;

        // RAYCAST_LAYER is static, so the layer lookup runs once and every combatant shares it; -1
        // means not yet set.
        if (RAYCAST_LAYER == -1)
        {
            RAYCAST_LAYER = LayerMask.NameToLayer("Default");
        }
    }

    /// <summary>
    /// Depth-first search: the object itself first, then each child subtree in order; returns the
    /// first match, or null.
    /// </summary>
    private GameObject findGameObjectWithLayer(GameObject aGameObject, int aLayer)
    {
        if (aGameObject.layer == aLayer)
        {
            return aGameObject;
        }
        for (int cnt = 0; cnt < aGameObject.transform.childCount; cnt++)
        {
            GameObject c = findGameObjectWithLayer(aGameObject.transform.GetChild(cnt).gameObject, aLayer);

            if (c != null)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks for an object on this combatant's own layer inside the entering hierarchy, and counts
    /// it only if tagged Player or Enemies. Sides are compared by the tags' first letters. A Player
    /// meeting an Enemies object compares P with E, so it is added as an enemy, EnemyStats is
    /// refreshed and a narrative plays. A matching first letter files it as a friendly. Contains
    /// stops duplicates.
    /// </summary>
    void OnTriggerEnter(Collider aOther)
    {
        GameObject o = findGameObjectWithLayer(aOther.gameObject, gameObject.layer);

        if (o != null && o != gameObject)
        {
            if (o.tag == "Player" || o.tag == "Enemies")
            {
                if (o.tag[0] != gameObject.tag[0] &&
                    !Enemies.Contains(o))
                {
                    Enemies.Add(o);
                    updateClosestStats();
                    mAction.playNarrative(NarrativeOption.FOUND_NEW_COMBATANT);
                }
                else
                    if (o.tag[0] == gameObject.tag[0] &&
                        !Friendlies.Contains(o))
                    {
                        Friendlies.Add(o);
                    }
            }
        }
    }

    void OnTriggerExit(Collider aOther)
    {
        // The same search as on enter, so the object that was added is the one removed.
        GameObject o = findGameObjectWithLayer(aOther.gameObject, gameObject.layer);

        if (o != null && o != gameObject)
        {
            if (o.tag == "Player" || o.tag == "Enemies")
            {
                // Only a change to Enemies refreshes EnemyStats, since friendlies never affect it.
                if (o.tag[0] != gameObject.tag[0] &&
                    Enemies.Contains(o))
                {
                    Enemies.Remove(o);
                    updateClosestStats();
                }
                else
                    if (o.tag[0] == gameObject.tag[0] &&
                        Friendlies.Contains(o))
                    {
                        Friendlies.Remove(o);
                    }
            }
        }
    }

    /// <summary>
    /// aHitData holds the FrameSet at 0, an optional boxed Vector3 launch force at 1, and the
    /// attacker's collider at 2. Returns false only when the active node is invulnerable.
    /// aWasInvulnerable is only ever set to true, never cleared, so over several calls it records
    /// whether any target was invulnerable.
    /// </summary>
    public bool onReceiveHit(object[] aHitData, ref bool aWasInvulnerable)
    {
		
        if (!mKinematicStateMachine.ActiveNode.getIsVulnerable())
        {
            aWasInvulnerable = true;
			return false;
        }

        FrameSet frame = (FrameSet)aHitData[0];
        bool sendVel = aHitData.Length > 1 && aHitData[1] != null;
        int forceSide = 1;

        Collider c = aHitData.Length > 2 ? (Collider)aHitData[2] : null;

        if (c != null)
        {
            // +1 when this fighter stands to the right of the attacker, so the push moves it away.
            forceSide = (transform.position.x - c.transform.position.x) > 0 ? 1 : -1;
        }

        // Damage is floor(Damage * 3 * (1 - Aggression)), and Health never drops below 0. Example:
        // Damage 4 and Aggression 0.25 give 4 * 3 * 0.75 = 9, so Health 20 becomes 11.
        float hate = (1.0f - mStats.Aggression);

        mStats.Health = System.Math.Max(0, mStats.Health - (int)Mathf.Floor(frame.Damage * 3 * hate));

        mCamStateMachine.shake(frame.Damage);

        if (mStats.Health <= 0)
        {
            // On death the fighter gets the supplied launch velocity, or else a fixed push of 20
            // along +x.
            Vector3 force = sendVel ?
                (Vector3)aHitData[1] : new Vector3(20, 0, 0);
            mKinematicStateMachine.switchToKinematic(DEAD_RAGDOLL_KINEMATIC);
            mKinematicStateMachine.applyForce(force);
            return true;
        }
		
        // A launching hit, or any hit while airborne, makes the launched node sticky for this and
        // all later hits.
        if (sendVel || !Controller.isGrounded)
        {
            StickyKinematic = KO_LAUNCHED_KINEMATIC;
        }
        // Either reaction gets a unit push along x, away from the attacker.
        if (StickyKinematic != string.Empty)
        {
            mKinematicStateMachine.switchToKinematic(StickyKinematic);
            mKinematicStateMachine.applyForce(new Vector3(forceSide, 0, 0));
        }
        else
        {
            mKinematicStateMachine.switchToKinematic(DAMAGED_IDLE_KINEMATIC);
            mKinematicStateMachine.applyForce(new Vector3(forceSide, 0, 0));
        }
        return true;
    }

    public float getHealth()
    {
        return mStats.Health;
    }

    /// <summary>
    /// The targets must be alive and have a Combatant with a controller. They must lie within about
    /// 72.5 degrees of forward (dot &gt;= 0.3), and the squared gap between the two controllers'
    /// closest bound points must be under weaponRange. Example: aRange 5 and radius 0.3 give (5 +
    /// 0.6) * (5 + 0.6) = 31.36.
    /// </summary>
    public List<GameObject> queryFacingEnemies(float aRange)
    {
        List<GameObject> result = new List<GameObject>();
        CharacterController cc = mCController;
        float p = CharacterRadius * 2;
        float weaponRange = ((aRange + p) * (aRange + p));
      
        int enemyCount = Enemies.Count;
        // The loop runs backwards so destroyed enemies can be removed in place.
        for (int cnt = enemyCount - 1; cnt >= 0 ; cnt--)
        {
            GameObject enemy = Enemies[cnt];
            
            if (enemy == null)
            {
                Enemies.RemoveAt(cnt);
                continue;
            }

            // Skips any entry that shares this fighter's tag.
            if (enemy.tag == gameObject.tag)
            {
                continue;
            }

            float dot = Vector3.Dot(transform.forward, (enemy.transform.position - transform.position).normalized );

            if (dot >= .3f)
            {
                Combatant enemyCombatant = enemy.GetComponent<Combatant>();

                if (enemyCombatant != null)
                {
                    // The gap is measured between the two controllers' bounds, not between their
                    // centres.
                    Vector3 p0 = enemyCombatant.Controller.ClosestPointOnBounds(transform.position);

                    Vector3 p1 = cc.ClosestPointOnBounds(enemy.transform.position);

                    Vector3 gap = (p0 - p1);

                    if (gap.sqrMagnitude < weaponRange && enemyCombatant.CanReceiveBlows)
                    {
                        result.Add(enemy);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The nearest enemy, or null with the three values left as they were. aDist is the distance
    /// between the two fighters, aNormal the unit direction toward the enemy, and aIsBlocked whether
    /// a ray toward it on the Default layer first hits something else.
    /// </summary>
    public GameObject queryClosestEnemy(ref float aDist, ref Vector3 aNormal, ref bool aIsBlocked)
    {
        GameObject closest = null;
        float closestDist = float.MaxValue;

        // Backwards, so destroyed (null) enemies can be removed in place.
        for (int cnt = Enemies.Count - 1; cnt >= 0; cnt--)
        {
            GameObject enemy = Enemies[cnt];

            if (enemy == null)
            {
                Enemies.RemoveAt(cnt);
                continue;
            }

            float d = Vector3.Distance(enemy.transform.position, transform.position);
            if (d < closestDist)
            {
                closestDist = d;
                closest = enemy;
            }
        }

        if (closest != null)
        {
            aDist = closestDist;
            aNormal = (closest.transform.position - transform.position).normalized;

            // The ground has no collider of its own, so a ground hit counts as blocked too.
            RaycastHit hit;
            // The raycast mask is the single bit for the Default layer.
            aIsBlocked = Physics.Raycast(transform.position, aNormal, out hit, aDist, 1 << RAYCAST_LAYER) &&
                (hit.collider == null || hit.collider.gameObject != closest);
        }
        return closest;
    }

    public void scanTelegraphs()
    {
        // Uses a fixed range of 5 rather than a frame set's Range. Weapon calls this each time it
        // loads a frame set.
        Targets = queryFacingEnemies(5f);
    }

    /// <summary>
    /// The payload is the current attack, a fullness value from 0 to 1, the attacker, and whether
    /// this tick is the strike. SendMessage reaches every component on each target that has
    /// OnAttackTelegraph.
    /// </summary>
    public void telegraph(float aUnit, bool aIsFinal)
    {
        object[] telData = new object[]
        {
            mWeaponry.ActiveWeapon.CurrentAttack,
            aUnit,
            gameObject,
            aIsFinal
        };
        for (int cnt = 0; cnt < Targets.Count; cnt++)
        {
            Targets[cnt].SendMessage("OnAttackTelegraph", telData);
        }
    }

    /// <summary>
    /// Has no body; Weapon.notifyAttack calls it after a kill, or after a launch during a long
    /// rush.
    /// </summary>
    public void givePoints()
    {

    }
	
	/// <summary>
	/// Only the returned enemy is used; the distance, direction and block result are thrown away.
	/// </summary>
	private void updateClosestStats()
	{
		float dist = 0;
		Vector3 norm = Vector3.zero;
		bool block = false;
		GameObject o  = queryClosestEnemy(ref dist, ref norm, ref block);
		if(o)
		{
			EnemyStats = o.GetComponent<CharacterStats>();
		}
		else
		{
			EnemyStats = null;
		}
	}
}
