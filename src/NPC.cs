using UnityEngine;

/// <summary>
/// Base of every character: health, death, ragdolling and standing up again.
/// </summary>
public abstract class NPC : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public Ragdoll myRagdoll;
    [HideInInspector] public AudioSource myAudioSource;
    [HideInInspector] public NPCItems items;
    public float health = 100;
    public float killThreshold = 5;
    [HideInInspector] public float standUpAt;
    public int rewardOnDeath;
    public Fail failScript;
    [HideInInspector] public Explosion previousExplosion;

    protected bool died;

    public virtual bool Died
    {
        get { return died; }
        set { died = value; }
    }

    /// <summary>
    /// Falling to 0 or below kills. Code that calls Die itself writes health directly.
    /// </summary>
    public float Health
    {
        get { return health; }
        set
        {
            health = value;
            if (health <= 0)
                Die();
        }
    }

    protected virtual void Start()
    {
        myTransform = transform;
        myRagdoll = GetComponent<Ragdoll>();
        myAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A knocked down NPC stands up once standUpAt has passed and its body has come to rest.
    /// </summary>
    protected virtual void Update()
    {
        if (standUpAt != 0 && Time.time >= standUpAt && myRagdoll.onePart.myRigidbody.IsSleeping())
        {
            myRagdoll.Ragdolled = false;
            standUpAt = 0;
        }
    }

    public abstract void CheckCollision(Collision col);

    protected virtual void Ragdoll()
    {
        myRagdoll.Ragdolled = true;
    }

    /// <summary>
    /// Returns false if already dead. Otherwise ragdolls, leaves its parent and the NPC layer, and
    /// grants its morality points.
    /// </summary>
    public virtual bool Die(bool grantPoints = true)
    {
        if (Died)
            return false;

        Died = true;

        Ragdoll();
        myTransform.parent = null;
        ResetLayer();

        if (grantPoints)
            PointTextManager.instance.DispatchText(rewardOnDeath, PointTextManager.MORALITY_POITNS);

        return true;
    }

    public virtual void OnStandUp()
    {
    }

    /// <summary>
    /// Moves the ragdoll parts from the NPC layer to the default one.
    /// </summary>
    public void ResetLayer()
    {
        foreach (RagdollPart part in myRagdoll.ragdollParts)
            part.myGameObject.layer = 0;
    }

    /// <summary>
    /// Damage an object deals by its tag: big objects, bodies and characters 20, small 10, tiny 5,
    /// anything else 0.
    /// </summary>
    public static int TagDamage(GameObject obj)
    {
        if (obj.CompareTag("Big Object") || obj.CompareTag("PassedOut") || obj.CompareTag("Hahmo"))
            return 20;
        if (obj.CompareTag("Small Object"))
            return 10;
        if (obj.CompareTag("Tiny Object"))
            return 5;
        return 0;
    }
}
