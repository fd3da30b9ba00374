/*
 * Owns the fighter's active weapon, which is a fresh instance of the primary or secondary prefab,
 * and drives it each fixed step. Start requires an Animator in the children and a FightKinematic,
 * then arms the primary weapon. Arming destroys the previous instance first and applies the new
 * weapon's idle clips. IsFinished gates FixedUpdate: nothing runs without a weapon, while the
 * combatant cannot attack, or once the weapon is idle.
 */
using UnityEngine;

public class WeaponStateMachine : MonoBehaviour 
{
	public Weapon			PrimaryWeapon;
	public Weapon			SecondaryWeapon;
	public Weapon			ActiveWeapon
	{
		get; set;
	}
	private Animator		mMechanim;
	private ActionProxy		mAction;
	private FightKinematic	mKinematic;
	
	public bool IsFinished
	{
		get
		{
			// ActiveWeapon is checked first so that IsInUse is never read on a null weapon.
			return 	
				(ActiveWeapon == null			) ||
				(!mAction.CombatantInfo.CanAttack	) ||
				(!ActiveWeapon.IsInUse				) ;
		}
	}
	
	void Start()
	{
		mMechanim = GetComponentInChildren<Animator>();
		if(mMechanim == null)
		{
			this.enabled = false;
			throw new UnityException("Darn it, can't find the Mechanim");
		}
		mKinematic = GetComponent<FightKinematic>();
		
		if(mKinematic == null)
		{
			this.enabled = false;
			throw new UnityException("Darn it, can't find the Kinematic");
		}
		
		mAction = GetComponent<ActionProxy>();
		
		armPrimaryWeapon();
	}
	
	/// <summary>
	/// Only stores the prefab; armSecondaryWeapon must run before it is used.
	/// </summary>
	public void equipWeapon(Weapon aWeapon)
	{
		SecondaryWeapon = aWeapon;
	}
	
	public void armPrimaryWeapon()
	{	
		killActiveWeapon();
		if(PrimaryWeapon != null)
		{
			// An instance rather than the prefab, so each fighter's frame counters are its own.
			ActiveWeapon = (Weapon)GameObject.Instantiate(PrimaryWeapon);
		}
		setKata();
	}
	
	public void armSecondaryWeapon()
	{
		killActiveWeapon();
		if(SecondaryWeapon != null)
		{
			ActiveWeapon = (Weapon)GameObject.Instantiate(SecondaryWeapon);
		}
		setKata();
	}
	
	private void killActiveWeapon()
	{
		if(ActiveWeapon != null)
		{
			Destroy(ActiveWeapon.gameObject);
			ActiveWeapon = null;
		}
	}
	
	private void setKata()
	{
		if(mMechanim != null && ActiveWeapon != null)
		{
			ActiveWeapon.setKata(mMechanim);
		}
	}
	
	/// <summary>
	/// Disabling the component stops FixedUpdate from driving the weapon, and the weapon instance
	/// is destroyed.
	/// </summary>
	public void OnDead()
	{	
		this.enabled = false;
		killActiveWeapon();
	}
	
	void FixedUpdate()
	{	
		// test to see if we are deciding on an action
		if(!IsFinished)
		{
			ActiveWeapon.updateFrames(mMechanim, mKinematic, mAction);
		}
	}

	void Update()
	{
		if(!IsFinished)
		{
		}
	}
}
