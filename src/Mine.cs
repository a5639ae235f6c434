using UnityEngine;

/// <summary>
/// An explosion sets off the mine's own explosion and removes its casing (osat).
/// </summary>
public class Mine : MonoBehaviour
{
    public GameObject explosion;
    public GameObject osat;
}
