/*
 * Catches falling objects. Ragdoll parts of NPCs deactivate their NPC, and anything not tagged
 * Hahmo is destroyed.
 */
using UnityEngine;

public class FallCatcher : MonoBehaviour{

	private void OnCollisionEnter(Collision collision){
		GameObject collideObj = collision.gameObject;
		if(collideObj.CompareTag("Hahmo")){
			RagdollPart ragdollPart = collideObj.GetComponent<RagdollPart>();
			if(ragdollPart != null){
				GameObject npcObject = ragdollPart.myNPC.gameObject;
				// The activeInHierarchy check means each NPC is handled once, and only a living
				// NPC lowers the zombie count.
				if(npcObject.activeInHierarchy){
					if(!ragdollPart.myNPC.Died){
						ZombieSpawner.instance.ZombiesEnabled--;
					}
					npcObject.SetActive(false);
				}
			}
		}else{
			Destroy(collideObj);
		}
	}

}
