using UnityEngine;

/// <summary>
/// An NPC that dies when hit faster than killThreshold, grants its reward and makes the level lost
/// through its fail script.
/// </summary>
public class RunOverNPC : NPC
{
    public override void CheckCollision(Collision col)
    {
        if (Died)
            return;

        // Compares squared values; with a killThreshold of 4, any relative speed above 4 units/s
        // kills.
        if (col.relativeVelocity.sqrMagnitude > killThreshold * killThreshold)
        {
            Die(true);
        }
    }

    public override bool Die(bool grantPoints = true)
    {
        // Returns false on repeat calls, so the reward and the loss happen once.
        if (Died)
            return false;

        Died = true;

        this.Ragdoll();
        // Unparenting lets the ragdoll fall free of any moving parent.
        myTransform.parent = null;
        ResetLayer();

        if (grantPoints)
            PointTextManager.instance.DispatchText(rewardOnDeath, PointTextManager.MORALITY_POITNS);

        failScript.Restart();
        return true;
    }
}
