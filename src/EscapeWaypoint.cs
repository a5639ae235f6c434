/*
 * A waypoint that ends the level as lost when a MovingCar or NPC reaches it. It drops any carried
 * object, cuts user input and reports the localized reason.
 */
using UnityEngine;

public class EscapeWaypoint : Waypoint
{
    public string reachKey;

    private string localizedText;

    private void Start()
    {
        base.Start();

        // When reachKey is empty, localizedText stays null, and null is what GameLost receives.
        if (reachKey.Length > 0)
            localizedText = LocalizationManager.instance.GetLocalizedValue(reachKey);
    }

    public override void OnReach(MovingCar car)
    {
        OnReach();
    }

    public override void OnReach(NPC npc)
    {
        OnReach();
    }

    private void OnReach()
    {
        // Drops the carried object before input is disabled, so the player is not left holding
        // something.
        PickupManager.DropObject();
        Player.UserInput = false;
        Level.instance.GameLost(localizedText);
    }
}
