/*
 * A waypoint that applies a brake amount to an arriving car and, when time is positive, releases
 * it after that many seconds.
 */
using System.Collections;
using UnityEngine;

public class BrakeWaypoint : Waypoint
{
    public float amount;
    public float time;

    public override void OnReach(CarMovement car)
    {
        car.Brake(amount);

        // With a time of zero or less the brake is never released from here.
        if (time > 0f)
            StartCoroutine(StopBraking(car));
    }

    /// <summary>
    /// Runs on this waypoint, so the release happens only while the waypoint's coroutines keep
    /// running.
    /// </summary>
    private IEnumerator StopBraking(CarMovement car)
    {
        yield return new WaitForSeconds(time);
        car.Brake(0f);
    }

    public override void OnReach(MovingCar car)
    {
        car.Brake(amount);

        if (time > 0f)
            StartCoroutine(StopBraking(car));
    }

    private IEnumerator StopBraking(MovingCar car)
    {
        yield return new WaitForSeconds(time);
        car.Brake(0f);
    }
}
