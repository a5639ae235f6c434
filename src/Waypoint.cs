using UnityEngine;

public enum WaypointLoopType { SINGLE, LOOP, LOOP_AND_REVERSE, LOOP_AND_TELEPORT }

/// <summary>
/// Base of the waypoints. Reaching one does nothing unless a subclass says so.
/// </summary>
public class Waypoint : MonoBehaviour
{
    [HideInInspector]
    public Transform myTransform;

    protected void Start()
    {
        myTransform = transform;
    }

    public virtual void OnReach(NPC npc)
    {
    }

    public virtual void OnReach(CarMovement car)
    {
    }

    public virtual void OnReach(MovingCar car)
    {
    }

    public virtual bool IsPlayerTarget()
    {
        return false;
    }
}
