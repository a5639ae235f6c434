using UnityEngine;

/// <summary>
/// A part of a car that can break off as a free body.
/// </summary>
public class CarPart : MonoBehaviour
{
    public CarMovement MyCar { get; private set; }

    private void Start()
    {
        MyCar = GetComponentInParent<CarMovement>();
    }

    public void Break()
    {
        transform.parent = null;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body == null)
            body = gameObject.AddComponent<Rigidbody>();
        body.isKinematic = false;
    }
}
