/*
 * Holds a back-reference to its BreakableObjectParent and cached GameObject and Transform for one
 * broken piece.
 */
using UnityEngine;

public class BrokenObject : MonoBehaviour
{
    [HideInInspector] public BreakableObjectParent parent;
    [HideInInspector] public GameObject myGameObject;
    [HideInInspector] public Transform myTransform;

    /// <summary>
    /// Must be called before myGameObject or myTransform are read, since both stay null until then.
    /// </summary>
    public void Initialize()
    {
        myGameObject = gameObject;
        myTransform = transform;
    }
}
