using UnityEngine;

/// <summary>
/// Runs toward the closest enemy until it is within Range, then hands over to FightBehaviour.
/// </summary>
public class ChaseBehaviour : AINode
{
    public float Range = 1.2f;

    public override void onUpdate()
    {
        float dist = 0;
        Vector3 normal = Vector3.zero;
        bool isBlocked = false;
        GameObject enemy = Action.CombatantInfo.queryClosestEnemy(ref dist, ref normal, ref isBlocked);

        if (enemy == null || dist <= Range)
        {
            mHasComplete = true;
            return;
        }

        Action.setInput(new Vector2(normal.x > 0 ? 1 : -1, 0));
    }

    public override string getNextBehaviour()
    {
        return "FightBehaviour";
    }

    public override void onComplete()
    {
        base.onComplete();

        // Let go of the stick, so the fighter stops.
        Action.setInput(Vector2.zero);
    }
}
