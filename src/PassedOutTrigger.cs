using UnityEngine;

/// <summary>
/// When a passed-out NPC's ragdoll part enters this trigger, plays a one-shot shout from that NPC's
/// audio source and removes the trigger. Nothing happens while the player is carrying an NPC.
/// </summary>
public class PassedOutTrigger : MonoBehaviour
{
    public AudioClip shoutClip;

    private void OnTriggerEnter(Collider col)
    {
        if (PickupManager.instance.carryingNPC)
            return;

        if (col.transform.tag == "PassedOut")
        {
            // The collider must have a RagdollPart; the as-cast yields null for NPCs that are not
            // PassedOutNPC, and those are ignored.
            var passed = col.GetComponent<RagdollPart>().myNPC as PassedOutNPC;
            if (passed != null)
            {
                // The audio source is expected on the first child of the NPC's first child.
                var audiosource = passed.transform.GetChild(0).GetChild(0).GetComponent<AudioSource>();
                audiosource.minDistance = 2f;
                audiosource.maxDistance = 30f;
                audiosource.loop = false;
                audiosource.clip = shoutClip;
                audiosource.Play();
                
                // Destroying the trigger makes the shout play only once.
                Destroy(gameObject);
            }
        }
    }
}
