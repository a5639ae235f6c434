using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registered by its object's name while it exists. machines is null when none is left.
/// </summary>
public class RotationMachine : MonoBehaviour
{
    public static Dictionary<string, RotationMachine> machines;

    [HideInInspector]
    public Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
        if (machines == null)
            machines = new Dictionary<string, RotationMachine>();
        machines[name] = this;
    }

    private void OnDestroy()
    {
        machines.Remove(name);
        if (machines.Count == 0)
            machines = null;
    }
}
