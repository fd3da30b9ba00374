using UnityEngine;
using System;

/// <summary>
/// Runs the fighter's KinematicNode components, in the order they were added. When the active node
/// completes, the node it names comes next, or else the first pending one.
/// </summary>
public class KinematicStateMachine : MonoBehaviour
{
    private KinematicNode[] mNodes;

    public KinematicNode ActiveNode { get; private set; }

    public string ActiveNodeName
    {
        get { return ActiveNode != null ? ActiveNode.GetType().Name : string.Empty; }
    }

    private void Start()
    {
        mNodes = GetComponents<KinematicNode>();
    }

    private void Update()
    {
        if (ActiveNode == null || ActiveNode.hasComplete())
        {
            KinematicNode next = ActiveNode != null ? findNode(ActiveNode.getNextKinematic()) : null;
            if (next == null)
            {
                next = Array.Find(mNodes, (KinematicNode n) => n.isPending());
            }
            if (next != null)
            {
                switchTo(next);
            }
        }

        if (ActiveNode != null)
        {
            ActiveNode.updateKinematic();
        }
    }

    /// <summary>
    /// The named node becomes active at once, even when it already is, so that it starts over.
    /// </summary>
    public void switchToKinematic(string aName)
    {
        switchTo(findNode(aName));
    }

    public void applyForce(Vector3 aForce)
    {
        if (ActiveNode != null)
        {
            ActiveNode.onForce(aForce);
        }
    }

    private KinematicNode findNode(string aName)
    {
        return Array.Find(mNodes, (KinematicNode n) => n.GetType().Name == aName);
    }

    private void switchTo(KinematicNode aNode)
    {
        if (ActiveNode != null)
        {
            ActiveNode.onComplete();
        }
        ActiveNode = aNode;
        ActiveNode.onInit();
    }
}
