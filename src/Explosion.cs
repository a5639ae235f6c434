/*
 * Each time it is enabled, plays a sound and applies a one-off blast to every rigidbody-backed
 * collider on layerMask within radius. NPCs on layers 11 and 28 take damage or die, breakables and
 * windows break, cars stop and break, and mines are set off. The player loses health, and other
 * bodies are pushed. The object then waits until its particles finish before destroying its root.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour{
    
    public float force = 2;
    public float radius = 30;
    public float lift = 1;
    public float maxPlayerDamage = 100;
    public bool grantPoints = true;
    public AudioClip explosionClip;
    public float zombieDamage;
    public LayerMask layerMask;
    
    private Transform myTransform;
    /// <summary>
    /// Rebuilt on each enable so a collider returned more than once by the query is handled once;
    /// only colliders with a rigidbody are recorded.
    /// </summary>
    private HashSet<int> colliderHashes;
    private ParticleSystem particles;
    private AudioSource audioSource;
    private bool destroy;

    private void Awake(){
        particles = GetComponent<ParticleSystem>();
    }

    private void OnEnable(){
        colliderHashes = new HashSet<int>();
        if(myTransform == null){
            myTransform = transform;
        }
        myTransform.rotation = Quaternion.identity;
        Vector3 position = myTransform.position;
        CollisionSoundManager.instance.PlaySound(explosionClip, position);
        // QueryTriggerInteraction.Collide includes trigger colliders in the query.
        foreach(Collider collider in Physics.OverlapSphere(position, radius, layerMask, QueryTriggerInteraction.Collide)){
            if (colliderHashes.Contains(collider.GetHashCode())){
                continue;
            }
            Rigidbody rigidbody = collider.attachedRigidbody;
            if(rigidbody == null){
                continue;
            }
            colliderHashes.Add(collider.GetHashCode());
            GameObject collObj = rigidbody.gameObject;
            bool addForce = true;
            float addedForce = force;
            int collObjLayer = collObj.layer;
                // Layer 11 bodies are pushed ten times harder. In arcade mode their NPC takes
                // zombieDamage at most once per explosion, tracked by previousExplosion; elsewhere
                // it dies outright.
                if(collObjLayer == 11){
                    addedForce *= 10;
                    NPC npc = rigidbody.GetComponent<RagdollPart>().myNPC;
                    if(ArcadeLevel.instance != null){
                        if(npc.previousExplosion != this){
                            npc.health -= zombieDamage;
                            if(npc.Health <= 0)
                                npc.Die(grantPoints);
                        }
                        npc.previousExplosion = this;
                    }else{
                        npc.Die(grantPoints);
                    }
                }else if(collObjLayer == 28){
                    // On layer 28, an NPC takes the once-per-explosion damage in every mode.
                    NPC npc = rigidbody.GetComponent<RagdollPart>().myNPC;
                    if(npc.previousExplosion != this){
                        npc.health -= zombieDamage;
                        if(npc.Health <= 0)
                            npc.Die(grantPoints);
                    }
                    npc.previousExplosion = this;
                }else if(collObjLayer == 26){ //breakable
                    // The push is applied here and addForce is cleared so the shared push below
                    // does not apply it a second time. Break runs only if the parent is not
                    // already broken.
                    rigidbody.AddExplosionForce(addedForce, position, radius, lift, ForceMode.Impulse);
                    addForce = false;
                    BreakableObject pointer = rigidbody.GetComponent<BreakableObject>();
                    if(pointer != null && !pointer.parent.broken){
                        pointer.parent.Break();
                    }
                }else if(collObjLayer == 24){ //window
                    // Windows break but are not pushed.
                    addForce = false;
                    BreakableObject pointer = rigidbody.GetComponent<BreakableObject>();
                    if(pointer != null && !pointer.parent.broken){
                        pointer.parent.Break();
                    }
                }else if(collObjLayer == 17){ //car
                    // With the default force 2, a car part gets an impulse of 200. The CarPart is
                    // looked up on the collider rather than on the rigidbody.
                    addedForce *= 100;
                    CarPart part = collider.GetComponent<CarPart>();
                    if(part != null){
                        part.MyCar.Stop();
                        part.Break();
                    }
                }else if(collObjLayer == 25){ //mine
                    addForce = false;
                    // The Mine sits two levels down under the collider's first child. Activating
                    // its explosion object sets it off, and the continue skips any push.
                    Mine pointer = collider.transform.GetChild(0).GetChild(0).GetComponent<Mine>();
                    if(pointer != null){
                        pointer.explosion.SetActive(true);
                        Destroy(pointer.osat);
                    }
                    continue;
                }else if(collObj.CompareTag("Player")){
                    // Nearer hits cost more: with radius 30 and maxPlayerDamage 100, a hit 3 units
                    // away costs 90, one 15 units away 50, and one 24 or more units away 20.
                    float distance = (1 - Vector3.Distance(position, Player.Transform.position) / radius) * maxPlayerDamage;
                    Player.Health -= Mathf.Max(distance, 20);
                    // The player is damaged but not pushed.
                    continue;
                }
            if(addForce){
                rigidbody.AddExplosionForce(addedForce, position, radius, lift, ForceMode.Impulse);
            }
        }
        // Update acts only after this point, so the root is destroyed once the particle system is
        // no longer alive.
        destroy = true;
    }

    private void Update(){
        if(destroy && !particles.IsAlive()){
            Destroy(transform.root.gameObject);
        }
    }
}
