/*
 * Lets the player pick up, carry, rotate and drop one CarryableItem at a time, and keeps the
 * carried item and its original layer in static fields. Pick disables gravity, adds angular drag
 * and moves the item to the Ignore Raycast layer. FixedUpdate then sets its velocity toward a
 * point ahead of the player's hand, and drops it once it is too far away. Update drops the item
 * when the pickup key is pressed, and otherwise lets the rotate key turn it with the mouse while
 * the camera is frozen. DropObject restores the layer and the physics values.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    public static PickupManager instance;

    public PassedOutNPC carryingNPC;

    /// <summary>
    /// Static, so only one item can be carried in the whole game, and CanPickup and IsCarrying read
    /// this field.
    /// </summary>
    [HideInInspector]
    public static CarryableItem carriedItem;
    static int lastLayer;

    /// <summary>
    /// Stops the same key press that picked an item up from dropping it in the same frame.
    /// </summary>
    bool pickedUpThisFrame;
    Vector3 startHoldingPos;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        if (Player.UserInput)
        {
            // Pressing the pickup key drops the item. DropObject runs even when nothing is
            // carried, which re-locks the cursor and resets walk speed.
            if (!pickedUpThisFrame && Input.GetKeyDown(SettingsManager.instance.keybindings.pickup))
            {
                DropObject();
            }
            else if (IsCarrying())
            {
                RotateObject();
            }

            // Cleared after each frame's check, so the protection lasts only for the frame of the
            // pickup.
            pickedUpThisFrame = false;
        }
    }

    void FixedUpdate()
    {
        if (Player.UserInput && IsCarrying())
        {
            Vector3 closestPos = carriedItem.myRigidbody.ClosestPointOnBounds(Player.Transform.position);
            // Measures from the nearest point of the item's bounds, not from its centre, so large
            // items can stay close while their centre is farther away.
            if (Vector3.Distance(closestPos, Player.Transform.position) < SettingsManager.CARRY_DISTANCE_LIMIT)
            {
                Vector3 carryPos = PlayerHand.ray.GetPoint(2);
                Vector3 moveToCarrier = carryPos - carriedItem.GrabPosition();
                // Velocity is the gap times CARRY_SMOOTHING (10), so an offset of 0.3 gives a
                // speed of 3 per second, and the item slows as it closes in.
                carriedItem.myRigidbody.velocity = moveToCarrier * SettingsManager.CARRY_SMOOTHING;
            }
            else DropObject();
        }
    }

    public void Pick(CarryableItem item)
    {
        if (!IsCarrying())
        {
            carryingNPC = item.passedOutNPC;
            pickedUpThisFrame = true;
            CrosshairManager.Highlight(false);
            carriedItem = item;
            // Stored so that DropObject can put the item back on its own layer.
            lastLayer = carriedItem.myGameObject.layer;
            // Unity leaves the Ignore Raycast layer out of default raycasts, so the carried item
            // does not block them.
            carriedItem.myGameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            carriedItem.myRigidbody.useGravity = false;
            // Heavy angular drag keeps the item from spinning while it is held. DropObject sets it
            // back to 0.05.
            carriedItem.myRigidbody.angularDrag = 10;
        }
    }

    public void RotateObject()
    {
        // On the first frame of the press, the cursor is unlocked and hidden and the camera is
        // frozen, so mouse movement turns the item instead of the view.
        if (Input.GetKeyDown(SettingsManager.instance.keybindings.rotate))
        {
            startHoldingPos = Input.mousePosition;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = false;

            GameCamera.instance.frozen = true;
        }
        else if (Input.GetKey(SettingsManager.instance.keybindings.rotate))
        {
            // Uses the mouse movement since the last frame, because the start point is reset after
            // each torque is applied.
            Vector3 moveRot = startHoldingPos - Input.mousePosition;

            Vector3 torque = GameCamera.instance.myTransform.right * moveRot.y * -1 + GameCamera.instance.myTransform.up * moveRot.x;
            // Vertical mouse movement tilts the item around the camera's right axis and horizontal
            // movement turns it around the camera's up axis, scaled by 0.2 as a velocity change.
            carriedItem.myRigidbody.AddTorque(torque * 0.2f, ForceMode.VelocityChange);

            startHoldingPos = Input.mousePosition;
        }

        if (Input.GetKeyUp(SettingsManager.instance.keybindings.rotate))
        {
            Cursor.lockState = CursorLockMode.Locked;

            GameCamera.instance.frozen = false;
        }
    }

    public static void DropObject()
    {
        DropObject(false);
    }

    public static void DropObject(bool destroy)
    {
        // The cursor and camera are restored on every call, whether or not anything is carried.
        Cursor.lockState = CursorLockMode.Locked;
        GameCamera.instance.frozen = false;

        instance.carryingNPC = null;

        if (IsCarrying())
        {
            carriedItem.myGameObject.layer = lastLayer;
            carriedItem.myRigidbody.angularDrag = 0.05f;
            carriedItem.myRigidbody.useGravity = true;
            // The spin on release grows with the square of the item's speed.
            carriedItem.myRigidbody.AddTorque(Player.Transform.right * carriedItem.myRigidbody.velocity.sqrMagnitude);

            // Destroys the whole GameObject only after its layer and physics values have been
            // restored.
            if (destroy)
                Destroy(carriedItem.gameObject);

            carriedItem = null;
        }

        // Walk speed is reset to WALK_FORCE on every call.
        PlayerMovement.walkSpeed = SettingsManager.WALK_FORCE;
    }

    public static bool CanPickup()
    {
        return !IsCarrying();
    }

    public static bool IsCarrying()
    {
        return carriedItem != null;
    }

    public static bool IsCarrying(GameObject component)
    {
        // Compares against the item's GameObject, so it tests the carried object and not a
        // component.
        return carriedItem != null && carriedItem.gameObject == component;
    }

    public static string CarriedObjectName()
    {
        if (IsCarrying())
            return carriedItem.name;

        return null;
    }
}
