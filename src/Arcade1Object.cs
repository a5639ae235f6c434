/*
 * Registers each arcade object with ArcadeObjectPooler on Start and unregisters it only after it
 * has stayed disabled for 180 seconds. Enabling it again within that time cancels the pending
 * removal.
 */
using UnityEngine;

public class Arcade1Object : MonoBehaviour
{
    [HideInInspector]
    public bool active;
    [HideInInspector]
    public Transform firstTransform;

    public virtual void Start()
    {
        firstTransform = transform;
        ArcadeObjectPooler.instance.AddObject(this);
    }

    public virtual void OnEnable()
    {
        active = true;
        CancelInvoke();
    }

    public virtual void OnDisable()
    {
        active = false;
        Invoke("RemoveFromPool", 180);
    }

    void RemoveFromPool()
    {
        ArcadeObjectPooler.instance.RemoveObject(this);
    }
}
