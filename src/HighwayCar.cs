/*
 * Keeps a MovingCar disabled behavior off until its HighwayTrigger fires, then enables the car and
 * removes itself.
 */
using UnityEngine;

public class HighwayCar : MonoBehaviour
{
    public HighwayTrigger trigger;

    private MovingCar myCar;

    private void Start()
    {
        myCar = GetComponent<MovingCar>();
    }

    private void Update()
    {
        // Polled each frame, because the trigger exposes only a flag.
        if (trigger.Started)
        {
            myCar.enabled = true;
            // Destroying this script stops the polling once the car is running.
            Destroy(this);
        }
    }
}
