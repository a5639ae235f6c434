using System.Collections;
using UnityEngine;

/// <summary>
/// Stops a helicopter's blade animation the first time a Big Object or Small Object hits it, and
/// plays a break sound and unlocks a Steam achievement.
/// </summary>
public class IdleHelicopter : MonoBehaviour
{
    public AudioClip breakClip;

    private AudioSource myAudioSource;
    private Animator myAnimator;
    /// <summary>
    /// Set on the first qualifying hit so later collisions are ignored.
    /// </summary>
    private bool hit;

    private void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        myAnimator = GetComponent<Animator>();
    }

    private void OnCollisionEnter(Collision col)
    {
        if(hit)
            return;

        string colTag = col.collider.tag;
        // Tags are compared as exact strings.
        if (colTag == "Big Object" || colTag == "Small Object")
        {
            hit = true;

            myAudioSource.clip = breakClip;
            // Looping is turned off so the break clip plays once instead of repeating.
            myAudioSource.loop = false;
            myAudioSource.Play();
            StartCoroutine(StopBlades());

            Steam.instance.UnlockAchievement(Steam.Achievement.ACH_HELICOPTER);
        }
    }

    /// <summary>
    /// Lowers the animator speed by one unit per second; from a speed of 1 the blades stop in about
    /// one second.
    /// </summary>
    private IEnumerator StopBlades()
    {
        while (myAnimator.speed > 0f)
        {
            myAnimator.speed -= Time.deltaTime;
            yield return null;
        }

        // The animator is disabled once the speed reaches zero or below, and the script removes
        // itself.
        myAnimator.enabled = false;
        Destroy(this);
    }
}
