/*
 * A clickable object the player can pick up through PickupManager. Pressing the pickup key starts
 * carrying it, and releasing the key does nothing here. A child grab point remembers where on the
 * object the player's hand was when it was picked up.
 */
using UnityEngine;

public class CarryableItem : ClickableObject
{
    public CarryMode carryMode;

    [HideInInspector] public Rigidbody myRigidbody;
    [HideInInspector] public Transform grabPoint;

    public float carryDistance = 2.0f;

    public PassedOutNPC passedOutNPC;

    /// <summary>
    /// base.Start must run first because it sets myTransform, which the grab point is parented to.
    /// </summary>
    public override void Start()
    {
        base.Start();
        // As a child, the grab point follows the object, keeping the hand offset as it moves and
        // turns.
        grabPoint = new GameObject("Grab Point").transform;
        grabPoint.parent = myTransform;
        myRigidbody = GetComponent<Rigidbody>();
    }

    protected override void PickupRelease()
    {
    }

    protected override void PickupPressed()
    {
        Pickup();
    }

    public virtual void Pickup()
    {
        // Places the grab point at the hand's world position at pickup time, fixing the hold
        // offset.
        grabPoint.position = PlayerHand.position;
        PickupManager.instance.Pick(this);
    }

    public Vector3 GrabPosition()
    {
        // NORMAL carries by the object's own pivot, and every other mode carries by the grab
        // point.
        return carryMode == CarryMode.NORMAL ? myTransform.position : grabPoint.position;
    }
}
