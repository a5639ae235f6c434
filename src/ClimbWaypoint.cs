/*
 * A waypoint that starts climbing, at the waypoint's z position, for arriving Zombie NPCs only.
 */
using UnityEngine;

public class ClimbWaypoint : Waypoint
{
    public override void OnReach(NPC npc)
    {
        // This is an exact type match, so subclasses of Zombie are ignored.
        if (npc.GetType() == typeof(Zombie))
            ((Zombie) npc).StartClimbing(myTransform.position.z);
    }
}
