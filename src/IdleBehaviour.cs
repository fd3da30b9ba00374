/*
 * AI node that does nothing and stays pending until an enemy appears. It then completes and names
 * ChaseBehaviour as the next behaviour.
 */
using UnityEngine;

public class IdleBehaviour : AINode
{
	public override void onComplete(){}
	
	public override void onUpdate(){}

    public override bool hasComplete()
    {
        return Action.CombatantInfo.Enemies.Count > 0;
    }

    public override bool isPending() { return true; }

    public override string getNextBehaviour()
    {
        return "ChaseBehaviour";
    }          
}
