/*
 * A base for raycastable objects that react to the pickup key. OnStay highlights the crosshair and
 * forwards key presses and releases to subclasses. OnExit clears the highlight.
 */
using UnityEngine;

public abstract class ClickableObject : RaycastAble
{
    protected abstract void PickupPressed();
    protected abstract void PickupRelease();

    public override void OnStay()
    {
        // No highlight and no input while user input is off, while the component is disabled or
        // not raycastable, or while this object is already carried.
        if (!Player.UserInput || !enabled || !raycastAble || PickupManager.IsCarrying(gameObject))
            return;

        CrosshairManager.Highlight(true);

        // Press and release are checked separately, so a subclass can act on either one.
        if (Input.GetKeyDown(SettingsManager.instance.keybindings.pickup))
        {
            PickupPressed();
        }

        if (Input.GetKeyUp(SettingsManager.instance.keybindings.pickup))
        {
            PickupRelease();
        }
    }

    public override void OnExit()
    {
        CrosshairManager.Highlight(false);
    }
}
