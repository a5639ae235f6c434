using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pushes rigidbodies inside a trigger with a constant force, adding torque for wind or switching
/// to a floating water behavior. Entering bodies are tracked in a list that Update walks each
/// frame, and leaving removes them. In water mode, entering breaks any BreakableObject, turns
/// gravity off, damps motion and gives a single push against the wind, while leaving restores
/// gravity.
/// </summary>
public class ObjectWind : MonoBehaviour
{
    public Vector3 windVector;
    public bool isWater;

    private List<Rigidbody> bodies;

    private void Start()
    {
        bodies = new List<Rigidbody>();
    }

    private void OnTriggerEnter(Collider col)
    {
        Rigidbody rb = col.GetComponent<Rigidbody>();
        if (rb != null)
        {
            if (isWater)
            {
                // In water mode every breakable object is broken as soon as it enters.
                BreakableObject bo = rb.GetComponent<BreakableObject>();
                if (bo != null)
                {
                    bo.OnForcedDestroy();
                }
            }

            if (rb != null)
            {
                if (isWater)
                {
                    rb.useGravity = false;
                    // Cuts the entry speed to a tenth; for example, 20 units/s becomes 2.
                    rb.velocity *= 0.1f;
                    rb.drag = 0.05f;

                    // An angular drag of exactly 1 is kept, and any other value is lowered to
                    // 0.15.
                    if (rb.angularDrag != 1f)
                    {
                        rb.angularDrag = 0.15f;
                    }

                    // A single push against the wind, scaled by mass so heavy and light bodies
                    // react alike.
                    rb.AddForce(-windVector * 10f * rb.mass);
                }

                // A body entering through two colliders is added twice and pushed twice per frame
                // until both exit.
                bodies.Add(rb);
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        Rigidbody rb = col.GetComponent<Rigidbody>();
        if (rb != null)
        {
            if (isWater)
            {
                // Exiting sets angular drag to 1, so on re-entry the body keeps 1 instead of
                // getting 0.15.
                rb.angularDrag = 1f;
                rb.useGravity = true;
            }

            bodies.Remove(rb);
        }
    }

    private void Update()
    {
        foreach (Rigidbody rb in bodies)
        {
            // Bodies destroyed while inside stay in the list as null and are skipped here.
            if (rb != null)
            {
                rb.AddForce(windVector);
                // Only wind mode adds torque; floating bodies are pushed but not spun.
                if (!isWater)
                    rb.AddTorque(windVector);
            }
        }
    }
}
