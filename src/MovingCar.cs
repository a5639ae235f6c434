/// <summary>
/// A car that hands itself to the waypoints as a MovingCar, so escape waypoints see it.
/// </summary>
public class MovingCar : CarMovement
{
    protected override void Reach(Waypoint waypoint)
    {
        waypoint.OnReach(this);
    }
}
