/// <summary>
/// A waypoint that sets an arriving car's velocity to its forward direction times velocity,
/// replacing its current speed and direction.
/// </summary>
public class VelocityWaypoint : Waypoint
{
    public float velocity;

    public override void OnReach(CarMovement car)
    {
        car.myRigidbody.velocity = car.myTransform.forward * velocity;
    }

    public override void OnReach(MovingCar car)
    {
        car.myRigidbody.velocity = car.myTransform.forward * velocity;
    }
}
