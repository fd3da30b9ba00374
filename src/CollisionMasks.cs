/*
 * Makes physics ignore collisions between each pair of layers named in Blacklist, once, when the
 * component starts.
 */
using UnityEngine;

public class CollisionMasks : MonoBehaviour
{
    public LayerTuple[] Blacklist;

    private void Start()
    {
        foreach (LayerTuple tuple in Blacklist) {
            Physics.IgnoreLayerCollision(
                LayerMask.NameToLayer(tuple.Name1), 
                LayerMask.NameToLayer(tuple.Name2)
                );
        }
    }
}
