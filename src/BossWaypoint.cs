/*
 * A waypoint that makes the arriving NPC, which must be a ZombieBoss, start leaning.
 */
using UnityEngine;

public class BossWaypoint : Waypoint
{
    /// <summary>
    /// The cast throws for any NPC that is not a ZombieBoss.
    /// </summary>
    public override void OnReach(NPC npc)
    {
        ((ZombieBoss) npc).StartLeaning();
    }
}
