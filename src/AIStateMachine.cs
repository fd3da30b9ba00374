using UnityEngine;
using System;

/// <summary>
/// Runs the enemy's AINode components as KinematicStateMachine runs kinematic nodes: when the
/// active behaviour completes, the one it names comes next, or else the first pending one.
/// </summary>
public class AIStateMachine : MonoBehaviour
{
    private AINode[] mBehaviours;

    public AINode ActiveBehaviour { get; private set; }

    public string ActiveBehaviourName
    {
        get { return ActiveBehaviour != null ? ActiveBehaviour.GetType().Name : string.Empty; }
    }

    private void Start()
    {
        mBehaviours = GetComponents<AINode>();
    }

    private void Update()
    {
        if (ActiveBehaviour == null || ActiveBehaviour.hasComplete())
        {
            string nextName = ActiveBehaviour != null ? ActiveBehaviour.getNextBehaviour() : null;
            AINode next = Array.Find(mBehaviours, (AINode b) => b.GetType().Name == nextName);
            if (next == null)
            {
                next = Array.Find(mBehaviours, (AINode b) => b.isPending());
            }
            if (next != null)
            {
                if (ActiveBehaviour != null)
                {
                    ActiveBehaviour.onComplete();
                }
                ActiveBehaviour = next;
                ActiveBehaviour.onInit();
            }
        }

        if (ActiveBehaviour != null)
        {
            ActiveBehaviour.updateBehaviour();
        }
    }
}
