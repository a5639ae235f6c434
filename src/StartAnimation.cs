/*
 * Starts an NPC's Animator after startAfterSeconds on the primary idle, with an optional clip. If
 * a distinct secondaryIdle is set, it alternates primary and secondary idles through chained
 * Invoke timers. Each switch plays that idle's clip at a pitch randomised within ±deviation, and
 * the chain stops once the NPC has died.
 */
using UnityEngine;
using System.Collections;

public class StartAnimation : MonoBehaviour
{
    public float startAfterSeconds;
    NPC myNPC;
    /// <summary>
    /// -1 means there is no secondary idle, so no alternation is scheduled.
    /// </summary>
    public int secondaryIdle = -1;

    [Space]
    public float pitch;
    public float deviation;

    [Space]
    public AudioClip primaryAudio;
    public int primaryIdle;
    public float primaryTime;

    [Space]
    public AudioClip secondaryAudio;
    public float secondaryTime;


    [Space]
	Animator myAnimator;
    AudioSource myAudioSource;

    void Start()
    {
        myNPC = GetComponent<NPC>();
        myAnimator = GetComponent<Animator>();
        myAudioSource = GetComponent<AudioSource>();
        StartCoroutine(EnableAnimator());
    }

    IEnumerator EnableAnimator()
    {
        yield return new WaitForSeconds(startAfterSeconds);
        myAnimator.SetInteger("Idle", primaryIdle);
        myAnimator.enabled = true;
        if (primaryAudio != null)
        {
            myAudioSource.clip = primaryAudio;
            // For example, pitch 1 and deviation 0.1 give a random pitch from 0.9 to 1.1.
            myAudioSource.pitch = Random.Range(pitch - deviation, pitch + deviation);
            myAudioSource.Play();
        }
        if (secondaryIdle != -1 && primaryIdle != secondaryIdle)
            Invoke("SwitchToSecondary", primaryTime);
    }

    void SwitchToPrimary()
    {
        // Returning before the next Invoke is scheduled ends the alternation for good.
        if (myNPC.Died)
            return;
        // primaryTime is how long the primary idle lasts before switching to the secondary.
        Invoke("SwitchToSecondary", primaryTime);
        myAnimator.SetInteger("Idle", primaryIdle);
        if (primaryAudio != null)
        {
            myAudioSource.clip = primaryAudio;
            myAudioSource.pitch = Random.Range(pitch - deviation, pitch + deviation);
            myAudioSource.Play();
        }
    }

    void SwitchToSecondary()
    {
        if (myNPC.Died)
            return;
        Invoke("SwitchToPrimary", secondaryTime);
        myAnimator.SetInteger("Idle", secondaryIdle);
        if (secondaryAudio != null)
        {
            myAudioSource.clip = secondaryAudio;
            myAudioSource.pitch = Random.Range(pitch - deviation, pitch + deviation);
            myAudioSource.Play();
        }
    }
}
