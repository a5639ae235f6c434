using UnityEngine;

/// <summary>
/// A base for objects that react to being looked at through OnEnter, OnStay and OnExit, and that
/// cache their Transform and GameObject at Start.
/// </summary>
public abstract class RaycastAble : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;

    /// <summary>
    /// Starts true at Start; subclasses clear it to stop reacting.
    /// </summary>
    protected bool raycastAble;

    /// <summary>
    /// Subclasses that override Start must call this to get the cached references.
    /// </summary>
    public virtual void Start()
    {
        raycastAble = true;
        myTransform = transform;
        myGameObject = gameObject;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnStay()
    {
    }

    public virtual void OnExit()
    {
    }
}
