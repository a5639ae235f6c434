/*
 * Drives an enemy zombie that is reused across disable and enable cycles. Initialize caches
 * components once, OnDisable resets per-life state and OnEnable sets up a new life. A normal
 * zombie walks to a random climb point, climbs up at a fixed z, then walks to the level's zombie
 * target and hurts the player within reach; a spitted one starts with its agent paused and heads
 * straight for that target. A fall of over 2 units kills it, hard hits deal tag-based damage, and
 * persons hit by something that does no damage are stunned. Death ragdolls it, plays a die clip,
 * may grant money and starts molding.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zombie : NPCTarget
{
    #region Public

    public bool spitted;
    public bool pending;
    public float maxHealth = 20f;
    public float climbSpeed = 2f;
    public ZombieCatchFire catchFire;
    [HideInInspector]
    public float startedFallingAt;

    #region Public Properties

    public ZombieMolder MyMolder { get; protected set; }
    public bool climbing { get; private set; }
    public GameObject MyGameObject { get; set; }
    public NPCMovement MyMovement { get; protected set; }
    public SkinnedMeshRenderer MyRenderer { get; protected set; }

    #endregion

    public override void CheckCollision(Collision col)
    {
        if (Died)
            return;

		// startedFallingAt is the height where ragdolling began, or -1. For example, starting at y
		// 10 and landing at contact y 7.5 gives 2.5, which is over 2, so it dies.
		if (startedFallingAt != -1 && startedFallingAt - col.contacts[0].point.y > 2)
        {
            Die();
            startedFallingAt = -1;
            return;
        }

        GameObject hit = col.gameObject;
        int layer = hit.layer;
        if (layer == 24 || layer == 25)
            return;
        if(PickupManager.IsCarrying(hit))
            return;
        // Types 0 to 3 count as persons. Other types need twice the squared speed, which is about
        // 1.41 times killThreshold.
        bool isPerson = type <= 3;
        if (col.relativeVelocity.sqrMagnitude > (isPerson ? killThreshold * killThreshold : killThreshold * killThreshold * 2f ))
        {
            if (!isPerson)
            {
                // Each root object hits a non-person only once per life, and objectRoots is
                // cleared in OnDisable. The root is recorded before the tag and damage checks, so
                // even a hit that does no damage uses up that object.
                int hitHash = hit.transform.root.GetHashCode();
                if (objectRoots.Contains(hitHash))
                    return;
                objectRoots.Add(hitHash);
            }
            // "PassedOut" objects are ignored only while an NPC is being carried; the player is
            // always ignored.
            if ((PickupManager.instance.carryingNPC != null && hit.CompareTag("PassedOut")) || hit.CompareTag("Player"))
                return;
            int damage = TagDamage(hit);
            if (damage > 0)
            {
                if (!isPerson)
                {
                    // The damage clip replaces the walking loop, and restartAudioSource makes
                    // Update return to the walk loop once it ends.
                    AudioClip damageClip = ArcadeLevel.instance.GetZombieDamageClip(type);
                    if (myAudioSource.clip != damageClip)
                    {
                        myAudioSource.loop = false;
                        myAudioSource.clip = damageClip;
                        myAudioSource.Play();
                        restartAudioSource = true;
                    }
                }
                Health -= damage;
            }
            else if (isPerson)
            {
                // Stunned
                standUpAt = Time.time + 5f;
                this.Ragdoll();
            }
        }
    }

    #endregion

    #region Monobehaviour

    /// <summary>
    /// This empty override does not call the base Start; Initialize sets up the references instead.
    /// </summary>
    protected override void Start() { }

    bool fakeEnable;
    protected override void Update()
    {
        // Toggling enabled runs OnDisable and then OnEnable. fakeEnable makes both return
        // before their reset and setup.
        if (!spitted && myRagdoll.myAnimator.enabled)
        {
            if (Died || myRagdoll.Ragdolled)
            {
                fakeEnable = true;
                enabled = false;
                enabled = true;
                fakeEnable = false;
            }
        }

        // After the death clip has finished, the AudioSource is switched off.
        if (disableAudioSource && !myAudioSource.isPlaying)
        {
            myAudioSource.enabled = false;
            disableAudioSource = false;
        }

        // A dead zombie that is not yet ragdolled is ragdolled here. Once it is ragdolled, the
        // rest of Update is skipped.
        if (Died)
        {
            if (!myRagdoll.Ragdolled)
            {
                this.Ragdoll();
            }
            else
                return;
        }

        if (restartAudioSource && !myAudioSource.isPlaying)
        {
            myAudioSource.loop = true;
            myAudioSource.clip = ArcadeLevel.instance.GetZombieWalkSound(type);
            myAudioSource.Play();
            restartAudioSource = false;
        }

        if (resetFallingAt && !myRagdoll.Ragdolled)
        {
            startedFallingAt = -1;
            resetFallingAt = false;
        }

        // After FinishClimbing, this waits until the Animator has left both the Climbing and
        // RisingEdge states. It then re-enables the agent toward zombieTarget, unless the zombie
        // has died.
        if (waitForRisingEdge)
        {
            if (!MyMovement.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Climbing") &&
                !MyMovement.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("RisingEdge"))
            {
                MyMovement.waypoints.Clear();
                MyMovement.CurrentWaypoint = null;
                if(!Died)
                    MyMovement.waypoints.Add(ArcadeLevel.instance.zombieTarget);
                MyMovement.myAgent.enabled = true;
                MyMovement.pauseAgent = false;
                waitForRisingEdge = false;
            }
        }

        if (climbing)
        {
            // Rises at climbSpeed units per second with z pinned to the wall, facing negative z.
            Vector3 pos = myTransform.position + Vector3.up * climbSpeed * Time.deltaTime;
            pos.z = climbingZ;
            myTransform.position = pos;
            myTransform.LookAt(myTransform.position + Vector3.back);
        }
        else
            if (standUpAt != 0 && Time.time >= standUpAt && myRagdoll.onePart.myRigidbody.IsSleeping())
            {
                myRagdoll.Ragdolled = false;
                standUpAt = 0;
            }
    }

    #endregion

    protected bool disableAudioSource, restartAudioSource, resetFallingAt, waitForRisingEdge;
    protected HashSet<int> objectRoots;

    public virtual void Initialize()
    {
        // OnEnable and OnDisable use these references, so Initialize has to run before the first
        // enable or disable.
        objectRoots = new HashSet<int>();
        myAudioSource = GetComponent<AudioSource>();
        MyGameObject = gameObject;
        myTransform = transform;
        myRagdoll = GetComponent<Ragdoll>();
        items = GetComponent<NPCItems>();
        MyMovement = GetComponent<NPCMovement>();
        MyMolder = GetComponent<ZombieMolder>();
        // Only types below 5 have their "Torso" child renderer looked up.
        if(type < 5)
            MyRenderer = myTransform.Find("Torso").GetComponent<SkinnedMeshRenderer>();
        health = maxHealth;
    }

    public void OnDisable()
    {
        if (fakeEnable)
            return;

        previousExplosion = null;
        objectRoots.Clear();
        // Resets per-life state for the next enable, including moving onePart back to its local
        // origin.
        myRagdoll.onePart.transform.localPosition = Vector3.zero;
        spitted = false;
        Died = false;
        health = maxHealth;
        standUpAt = 0;
        disableAudioSource = false;
        restartAudioSource = false;
        waitForRisingEdge = false;
    }

    float climbingZ;
    public virtual void OnEnable()
    {
        if (fakeEnable)
            return;

        MyMovement.myAnimator.SetBool("Bigger", type == 4);

        MyMovement.waypoints.Clear();
        MyMovement.CurrentWaypoint = null;
        TargetImage targetImage;
        if (spitted)
        {
            // type - 3 is clamped at 0, so types 0 to 3 share image index 0 and type 4 uses index
            // 1.
            targetImage = ZombieTargetManager.instance.ShowNewWaveTarget(Mathf.Max(0, type - 3));
            targetImage.NPC = this;
            catchFire.grantPoints = false;
            // A spitted zombie heads straight for zombieTarget with its Animator off and its agent
            // disabled and paused.
            MyMovement.myAgent.stoppingDistance = 1.5f;
            MyMovement.waypoints.Add(ArcadeLevel.instance.zombieTarget);

            MyMovement.myAnimator.enabled = false;
            MyMovement.myAgent.enabled = false;
            MyMovement.enabled = true;
            MyMovement.pauseAgent = true;
        }
        else
        {
            targetImage = ZombieTargetManager.instance.GetAvailableTargetImage(Mathf.Max(0, type - 3), true);
            targetImage.NPC = this;
            if (catchFire != null)
                catchFire.grantPoints = true;
            MyMovement.myAgent.stoppingDistance = 0.1f;

            Transform cp = ArcadeLevel.instance.climbPoints;
            // The first waypoint is a random child of climbPoints.
            MyMovement.waypoints.Add(cp.GetChild(Random.Range(0, cp.childCount)).GetComponent<Waypoint>());

            myRagdoll.Ragdolled = false;

            MyMovement.myAnimator.enabled = true;
            MyMovement.myAgent.enabled = true;
            MyMovement.enabled = true;

            myRagdoll.Ragdolled = false;
        }
        Died = false;
        TargetManager.instance.Rearrange();
        startedFallingAt = -1;
        climbing = false;
        MyMovement.pauseAgent = false;
        MyMovement.animMoveInt = 0;
        myAudioSource.loop = true;
        myAudioSource.clip = ArcadeLevel.instance.GetZombieWalkSound(type);
        myAudioSource.enabled = true;
        myAudioSource.Play();
    }

    public void DamagePlayer()
    {
        myAudioSource.loop = false;
        myAudioSource.clip = ArcadeLevel.instance.GetZombieAttackClip(type);
        myAudioSource.Play();
        restartAudioSource = true;
        // Type 4 reaches 3.5 units and deals 100 damage; other types reach 2 units and deal 34.
        if(Vector3.Distance(myTransform.position,Player.Transform.position) < (type == 4 ? 3.5f : 2f))
            Player.Health -= (type == 4 ? 100 : 34f);
        MyMovement.pauseAgent = false;
    }

    public void StartClimbing(float climbingZ)
    {
        // A ragdolled zombie cannot start climbing.
        if (myRagdoll.Ragdolled)
            return;
        this.climbingZ = climbingZ;
        MyMovement.myAnimator.SetInteger("Idle", 2);
        MyMovement.pauseAgent = true;
        MyMovement.myAgent.enabled = false;
        climbing = true;
    }

    public void FinishClimbing()
    {
        MyMovement.myAgent.stoppingDistance = type == 4 ? 3f : 1.5f;
        MyMovement.myAnimator.SetInteger("Idle", 0);
        climbing = false;
        waitForRisingEdge = true;
    }

    protected override void Ragdoll()
    {
        if (!spitted)
            MyMovement.CurrentWaypoint = null;
        MyMovement.enabled = false;
        MyMovement.myAgent.enabled = false;
        myAudioSource.Pause();
        if (catchFire != null)
            catchFire.PutOut();
        // Records the height at ragdolling, which CheckCollision uses for the fall kill.
        startedFallingAt = myTransform.position.y;
        myRagdoll.Ragdolled = true;
        MyMovement.myAnimator.SetInteger("Idle", 0);
        MyMovement.myAgent.enabled = false;
        // The chained assignment clears both pauseAgent and climbing.
        MyMovement.pauseAgent = climbing = false;
    }

    public override bool Die(bool grantPoints = true)
    {
        if (Died)
            return false;

        // The Died guard above ensures this count drops only once per life.
        ZombieSpawner.instance.ZombiesEnabled--;
        MyMovement.myAnimator.enabled = false;
        MyMovement.myAgent.enabled = false;
        MyMovement.enabled = false;
        ZombiePullUp.instance.RemoveStoredZombie(GetHashCode());
        standUpAt = 0;
        restartAudioSource = false;
        resetFallingAt = false;
        Died = true;
        health = 0;
        Ragdoll();
        myAudioSource.loop = false;
        // The die clip plays only while the object is active. disableAudioSource then lets Update
        // switch the source off once the clip ends.
        if(MyGameObject.activeInHierarchy)
        {
            myAudioSource.clip = ArcadeLevel.instance.GetZombieDieClip(type);
            myAudioSource.Play();
        }
        disableAudioSource = true;
        // Spitted zombies never grant a reward.
        if (grantPoints && !spitted)
        {
                PointTextManager.instance.DispatchText(rewardOnDeath, PointTextManager.POINTS, false);
                ArcadeLevel.instance.Money += rewardOnDeath;
        }
        if (myTargetImage != null)
            myTargetImage.FadeOut();
        myTargetImage = null;
        StartCoroutine(MyMolder.Mold());
        return true;
    }

    /// <summary>
    /// Called by the Ragdoll setter when standing up. It resumes the movement and audio that
    /// Ragdoll paused and clears fall tracking.
    /// </summary>
    public override void OnStandUp()
    {
        MyMovement.enabled = true;
        MyMovement.myAgent.enabled = true;
        startedFallingAt = -1;
        myAudioSource.UnPause();
    }
}
