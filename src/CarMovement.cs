using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a car through its waypoints in turn, keeping the speed its body has. Waypoints set that
/// speed, brake it or stop the car.
/// </summary>
public class CarMovement : MonoBehaviour
{
    public List<Waypoint> waypoints;
    public float reachDistance = 1f;

    [HideInInspector] public Rigidbody myRigidbody;
    [HideInInspector] public Transform myTransform;

    private int index;
    private float brake;
    private bool stopped;

    private void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myTransform = transform;
    }

    private void FixedUpdate()
    {
        if (stopped || index >= waypoints.Count)
            return;

        Waypoint waypoint = waypoints[index];
        Vector3 toWaypoint = waypoint.transform.position - myTransform.position;
        if (toWaypoint.magnitude < reachDistance)
        {
            index++;
            Reach(waypoint);
            return;
        }

        // Braking takes amount units/s off the speed every second.
        float speed = Mathf.Max(0, myRigidbody.velocity.magnitude - brake * Time.deltaTime);
        myTransform.rotation = Quaternion.LookRotation(toWaypoint);
        myRigidbody.velocity = toWaypoint.normalized * speed;
    }

    protected virtual void Reach(Waypoint waypoint)
    {
        waypoint.OnReach(this);
    }

    /// <summary>
    /// Slows the car by amount per second until Brake(0).
    /// </summary>
    public void Brake(float amount)
    {
        brake = amount;
    }

    /// <summary>
    /// Halts the car for good.
    /// </summary>
    public void Stop()
    {
        stopped = true;
        myRigidbody.velocity = Vector3.zero;
    }
}
