/*
 * Drives the boss zombie. Fast hits deal tag-based damage once per root object. The lean state
 * parks the boss at its waypoint facing 180 degrees and loops an idle pose. SpitZombie launches a
 * pooled small zombie, and Die stops movement, grants money and starts sinking. Audio moves from
 * the looping walk clip to one-shot damage clips, which Update swaps back to the walk loop when
 * they end, and finally to a death clip, after which Update disables the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieBoss : Zombie
{
    public ParticleSystem spitSpot;

    private AudioSource spitAudio;
    private Transform spitTransform;
    /// <summary>
    /// Cached and reused by Idle on every 30-second wait.
    /// </summary>
    private WaitForSeconds THIRTY = new WaitForSeconds(30);
    /// <summary>
    /// Target position for the lean move; Vector3.zero means no move is in progress.
    /// </summary>
    private Vector3 faceWall;

    public override bool Died
    {
        get { return died; }
        set { died = value; }
    }

    protected override void Start()
    {
        spitAudio = spitSpot.GetComponent<AudioSource>();
        spitTransform = spitSpot.transform;
    }

    public override void CheckCollision(Collision col)
    {
        if (Died) return;
        GameObject obj = col.gameObject;
        int layer = obj.layer;
        if (layer == 24 || layer == 25) return; // Ignore zombie rag parts and NPC rag parts
        if (PickupManager.IsCarrying(obj)) return;

        // Keyed by the root transform, so several colliders of one object count as one hit. A root
        // stays in objectRoots until Initialize rebuilds the set, so it never damages the boss
        // twice.
        int hash = obj.transform.root.GetHashCode();

        if (objectRoots.Contains(hash)) return;

        if (col.relativeVelocity.sqrMagnitude > killThreshold * killThreshold)
        {
            // Recorded before the PassedOut and Player check, so those roots are also ignored on
            // every later hit.
            objectRoots.Add(hash);
            if (PickupManager.instance.carryingNPC != null && obj.CompareTag("PassedOut") || obj.CompareTag("Player")) return;

            int damage = NPC.TagDamage(obj);
            if (damage > 0)
            {
                AudioClip zombieSound = ArcadeLevel.instance.GetZombieDamageClip(type);
                // The damage clip starts only if it is not already the current clip.
                // restartAudioSource makes Update return to the walk loop once it ends.
                if (myAudioSource.clip != zombieSound)
                {
                    myAudioSource.loop = false;
                    myAudioSource.clip = zombieSound;
                    myAudioSource.Play();
                    restartAudioSource = true;
                }
                Health -= damage;
            }
        }
    }

    protected override void Update()
    {
        // Runs even after death so the death clip can finish before the source is switched off.
        if (disableAudioSource && !myAudioSource.isPlaying)
        {
            myAudioSource.enabled = false;
            disableAudioSource = false;
        }
        if (Died) return;
        if (restartAudioSource && !myAudioSource.isPlaying)
        {
            myAudioSource.loop = true;
            myAudioSource.clip = ArcadeLevel.instance.GetZombieWalkSound(type);
            myAudioSource.Play();
            restartAudioSource = false;
        }
        // Lerping with factor 2×deltaTime closes a share of the remaining gap each frame and never
        // quite arrives; the 0.01 snap ends the move.
        if (faceWall != Vector3.zero)
        {
            myTransform.position = Vector3.Lerp(myTransform.position, faceWall, Time.deltaTime * 2);
            myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(0, 180, 0), Time.deltaTime * 2);
            if (Vector3.Distance(faceWall, myTransform.position) < 0.01f)
            {
                myTransform.position = faceWall;
                myTransform.rotation = Quaternion.Euler(0, 180, 0);
                faceWall = Vector3.zero;
            }
        }
    }

    public override void Initialize()
    {
        objectRoots = new HashSet<int>();
        myAudioSource = GetComponent<AudioSource>();
        MyGameObject = gameObject;
        myTransform = transform;
        myRagdoll = GetComponent<Ragdoll>();
        MyMovement = GetComponent<NPCMovement>();
        MyMolder = GetComponent<ZombieMolder>();
        MyMovement.waypoints.Add(ArcadeLevel.instance.bossStandWaypoint);
        health = maxHealth;
    }

    public override void OnEnable()
    {
        health = maxHealth;
        // Claims a target image of kind 2 each time the boss is enabled; Die fades it out and
        // drops the reference.
        TargetImage t = ZombieTargetManager.instance.GetAvailableTargetImage(2, true);
        t.NPC = this;
        MyMovement.enabled = true;
        MyMovement.myAgent.stoppingDistance = 2;
        myRagdoll.Ragdolled = false;
        MyMovement.myAgent.enabled = true;
        MyMovement.pauseAgent = false;
        myAudioSource.loop = true;
        myAudioSource.clip = ArcadeLevel.instance.GetZombieWalkSound(type);
        myAudioSource.enabled = true;
        myAudioSource.Play();
        MyMovement.animMoveInt = 0;
    }

    public void StartLeaning()
    {
        if (Died) return;
        faceWall = MyMovement.CurrentWaypoint.myTransform.position;
        // Faces world -Z at once, before the lerp in Update settles the rotation at 180 degrees
        // yaw.
        myTransform.LookAt(myTransform.position - Vector3.forward);
        MyMovement.enabled = false;
        MyMovement.myAnimator.SetInteger("Idle", 3);
        MyMovement.myAnimator.SetInteger("Move", MyMovement.animMoveInt = 0);
        MyMovement.pauseAgent = true;
        MyMovement.myAgent.enabled = false;
        StartCoroutine(Idle());
    }

    internal IEnumerator Idle()
    {
        MyMovement.myAnimator.SetInteger("Idle", 4);
        yield return new WaitForSeconds(2);
        MyMovement.myAnimator.SetInteger("Idle", 3);
        while (!Died)
        {
            // After the first 2-second pose, idle value 4 is set for a single frame every 30
            // seconds. The loop ends on death or when Die stops all coroutines.
            yield return THIRTY;
            MyMovement.myAnimator.SetInteger("Idle", 4);
            yield return null;
            MyMovement.myAnimator.SetInteger("Idle", 3);
        }
    }

    public void SpitZombie()
    {
        spitSpot.Play();
        spitAudio.Play();
        // Counted before the zombie is fetched; the setter may call ZombieSpawner.EnableZombie
        // right away if the count is below the cap.
        ZombieSpawner.instance.ZombiesEnabled++;
        // Integer Random.Range excludes the upper bound, so the spat zombie is type 1, 2 or 3.
        Zombie z = ZombieSpawner.instance.GetAvailableZombie(Random.Range(1, 4));
        z.spitted = true;
        z.myTransform.position = spitTransform.position + Vector3.down;
        z.myTransform.rotation = Quaternion.Euler(0, 180, 0);
        z.MyRenderer.material = ZombieSpawner.instance.smallZombieMaterials[Random.Range(0, ZombieSpawner.instance.smallZombieMaterials.Length)];
        z.MyGameObject.SetActive(true);
        z.myAudioSource.Pause();
        z.myRagdoll.SetKinematic(false);
        z.myRagdoll.onePart.myRigidbody.AddForce(spitTransform.forward * 300f + Vector3.up * 500f, ForceMode.Acceleration);
        z.myRagdoll.onePart.myRigidbody.AddTorque(spitTransform.forward * 750f, ForceMode.Acceleration);
        z.standUpAt = Time.time + 2;
    }

    public override bool Die(bool grantPoints = true)
    {
        // Returns false when already dead, so death effects, points and the enabled-count
        // decrement happen only once.
        if (Died) return false;
        StopAllCoroutines();
        Died = true;
        health = 0;
        MyMovement.myAnimator.SetInteger("Idle", 5);
        myAudioSource.loop = false;
        myAudioSource.clip = ArcadeLevel.instance.GetZombieDieClip(type);
        myAudioSource.Play();
        disableAudioSource = true;
        if (grantPoints)
        {
            PointTextManager.instance.DispatchText(rewardOnDeath, PointTextManager.POINTS, false);
            ArcadeLevel.instance.Money += rewardOnDeath;
        }
        myTargetImage.FadeOut();
        myTargetImage = null;
        MyMovement.myAgent.enabled = false;
        MyMovement.enabled = false;
        // Lowering the count can let the spawner enable the next waiting zombie through the
        // ZombiesEnabled setter.
        ZombieSpawner.instance.ZombiesEnabled--;
        StartCoroutine(MyMolder.Mold());
        return true;
    }

    protected override void Ragdoll()
    {
        MyMovement.myAnimator.SetInteger("Idle", 0);
        MyMovement.myAgent.enabled = true;
        MyMovement.pauseAgent = false;
    }
}
