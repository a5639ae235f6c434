using UnityEngine;

/// <summary>
/// On the camera. Casts the hand ray each frame while input is on and tells the RaycastAble it
/// points at when the ray enters, stays on and exits it.
/// </summary>
public class PlayerHand : MonoBehaviour
{
    public static Vector3 position;
    public static Ray ray;

    private Transform myTransform;
    private RaycastAble pointed;

    private void Start()
    {
        myTransform = transform;
    }

    private void Update()
    {
        if (!Player.UserInput)
            return;

        ray = new Ray(myTransform.position, myTransform.forward);
        RaycastAble target = null;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, SettingsManager.HAND_REACH_DISTANCE))
        {
            position = hit.point;
            target = hit.collider.GetComponentInParent<RaycastAble>();
        }
        else
        {
            position = ray.GetPoint(SettingsManager.HAND_REACH_DISTANCE);
        }

        if (target != pointed)
        {
            if (pointed != null)
                pointed.OnExit();
            pointed = target;
            if (pointed != null)
                pointed.OnEnter();
        }

        if (pointed != null)
            pointed.OnStay();
    }
}
