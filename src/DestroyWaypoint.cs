/*
 * A waypoint that destroys the whole GameObject of any NPC, CarMovement or MovingCar that reaches
 * it.
 */
using UnityEngine;

public class DestroyWaypoint : Waypoint
{
    public override void OnReach(NPC npc)
    {
        Destroy(npc.gameObject);
    }

    public override void OnReach(CarMovement car)
    {
        Destroy(car.gameObject);
    }

    public override void OnReach(MovingCar car)
    {
        Destroy(car.gameObject);
    }
}
