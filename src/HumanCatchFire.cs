using System.Collections;
using UnityEngine;

/// <summary>
/// Burns an NPC: enabling plays the fire particles and, five seconds later, kills the NPC, stops
/// emitting, waits for the last particles and hides the fire object.
/// </summary>
public class HumanCatchFire : MonoBehaviour
{
    public ParticleSystem particles;
    public GameObject myGameObject;
    public NPC myNPC;

    private void OnEnable()
    {
        particles.Play();
        // The five-second delay is scheduled again on every enable.
        Invoke("KillHuman", 5f);
    }

    public IEnumerator PutOut()
    {
        myNPC.Die(true);
        // StopEmitting lets live particles finish instead of clearing them.
        particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);

        // Waits frame by frame until no particles remain, so the fire fades out before the object
        // is deactivated.
        while (particles.IsAlive())
        {
            yield return null;
        }

        myGameObject.SetActive(false);
    }

    private void KillHuman()
    {
        StartCoroutine(PutOut());
    }
}
