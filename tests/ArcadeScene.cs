/*
 * Builds the arcade level for tests on top of the shared level setup: OpenArcade gives Open a
 * callback that runs BuildArcade and then an optional extra step. BuildArcade wires ArcadeLevel to
 * its texts, animators, waypoints and helicopter, fills the ZombieSpawner with prefabs from
 * ZombiePrefab, and adds the shop PC and the object pooler. Item looks that PC up, so it works
 * only after BuildArcade has run, which is why tests call it from the extra step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builds what the arcade scene holds: the level's parts with ArcadeLevel, the zombie spawner and
/// its pools, the pull-up trigger, the shop PC, the supply helicopter and the object pooler.
/// </summary>
public abstract class ArcadeScene : LevelScene
{
    /// <summary>
    /// Ten distinct clips handed to ArcadeLevel; tests compare a zombie's sound with an entry here,
    /// as the big zombie's hit sound with ZombieClips[5].
    /// </summary>
    protected static readonly AudioClip[] ZombieClips = Enumerable.Range(0, 10).Select(i => new AudioClip("zombie" + i, 1)).ToArray();

    /// <summary>An inactive zombie prefab of the type; its walking animation state is tagged Move.</summary>
    protected static GameObject ZombiePrefab(int type)
    {
        // Movement comes before the zombie, whose OnEnable uses it.
        System.Action<GameObject> movement = go =>
        {
            go.GetComponent<Animator>().stateTag = "Move";
            go.AddComponent<NavMeshAgent>().speed = 10;
            go.AddComponent<NPCMovement>();
        };
        // Type 5 alone becomes a ZombieBoss; BuildArcade asks for types 1 to 5, so the last
        // spawner prefab is the boss and the first four are ordinary zombies.
        Zombie zombie = type == 5 ? Npc<ZombieBoss>("Boss", Vector3.zero, "Hahmo", movement) : Npc<Zombie>("Zombie" + type, Vector3.zero, "Hahmo", movement);
        zombie.gameObject.AddComponent<ZombieMolder>();
        zombie.gameObject.AddComponent<NPCItems>();
        Add<SkinnedMeshRenderer>("Torso", zombie.gameObject);
        if (zombie is ZombieBoss boss)
        {
            boss.gameObject.layer = 28;
            boss.spitSpot = Add<ParticleSystem>("SpitSpot", boss.gameObject);
            boss.spitSpot.gameObject.AddComponent<AudioSource>();
        }
        ZombieCatchFire fire = Add<ZombieCatchFire>("Fire", zombie.gameObject);
        (fire.myZombie, fire.myGameObject, fire.particles) = (zombie, fire.gameObject, fire.gameObject.AddComponent<ParticleSystem>());
        fire.particles.loop = true;
        // The fire starts hidden; a zombie burns only once catchFire's object is activated, as the
        // arcade tests do by hand.
        fire.gameObject.SetActive(false);
        (zombie.catchFire, zombie.rewardOnDeath, zombie.material) = (fire, 10, new Material());
        zombie.gameObject.SetActive(false);
        return Prefab(zombie.gameObject);
    }

    protected static T Item<T>(string name, int price, GameObject prefab) where T : PCItem
    {
        // FindObjectOfType must find the PC built by BuildArcade; called before that it gets null
        // and reading content throws.
        T item = Add<T>(name, Object.FindObjectOfType<PC>().content.gameObject);
        // Starts disabled; the shop test finds it enabled for a plain item but not for one with
        // level 5 or one needing achievements.
        item.gameObject.AddComponent<Button>().interactable = false;
        (item.price, item.itemPrefab, item.image) = (price, prefab, item.gameObject.AddComponent<Image>());
        item.atlas = new SpriteAtlas { name = "Items" };
        Add<Text>("Hinta", Add<Image>("Alaosa", item.gameObject).gameObject);
        return item;
    }

    protected static void BuildArcade()
    {
        // The GameMenu looked up next must already exist at this point, or FindObjectOfType gives
        // null and setting arcade throws.
        BuildCommon();
        GameMenu.FindObjectOfType<GameMenu>().arcade = true;
        ArcadeLevel level = Add<ArcadeLevel>("ArcadeLevel");
        level.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        (level.newWaveClip, level.loseSound, level.zombieClips) = (new AudioClip("wave", 1), LoseSound, ZombieClips);
        level.waveText = Add<Text>("Wave");
        level.waveSlideAnimator = Add<Animator>("WaveSlide");
        level.scoreAnimator = Add<Animator>("ScoreAnimator");
        // Kept off until the run ends; the death test expects it enabled on the end screen.
        level.scoreAnimator.enabled = false;
        level.arcadePoints = Add<Text>("ArcadePoints").gameObject.AddComponent<ArcadePoints>();
        level.climbPoints = Child("ClimbPoints").transform;
        // The one climb waypoint sits at z 10 and the spawn points below at z 30, so the wave test
        // expects live zombies between those depths.
        Add<ClimbWaypoint>("Climb", level.climbPoints.gameObject).transform.position = new Vector3(0, 0, 10);
        level.bossStandWaypoint = Add<BossWaypoint>("BossStand");
        level.bossStandWaypoint.transform.position = new Vector3(0, 0, 20);
        level.zombieTarget = Add<ZombieAttackWaypoint>("AttackPlayer");

        ZombieSpawner spawner = Add<ZombieSpawner>("ZombieSpawner");
        spawner.zombieParent = spawner.transform;
        spawner.zombiePrefabs = Enumerable.Range(1, 5).Select(ZombiePrefab).ToArray();
        spawner.smallZombieMaterials = spawner.biggerZombieMaterials = new[] { new Material() };
        // Two points, sized 3 and 5; the wave test expects only types up to 3 waiting at the first
        // and the boss among those waiting at the second.
        spawner.spawnPoints = new[] { 3, 5 }.Select(size => Add<ZombieSpawnPoint>("Spawn" + size)).ToArray();
        (spawner.spawnPoints[0].size, spawner.spawnPoints[1].size) = (3, 5);
        foreach (ZombieSpawnPoint point in spawner.spawnPoints)
            point.transform.position = new Vector3(0, 0, 30);
        Add<BoxCollider>("PullUp").gameObject.AddComponent<ZombiePullUp>();

        GameObject helicopter = Child("AirStrike");
        helicopter.AddComponent<Animator>().enabled = false;
        // The supply crate the helicopter drops appears at this position in the shop test.
        Child("DropSpot", Child("Helikopteri", helicopter)).transform.position = new Vector3(0, 10, 5);
        level.helicopter = helicopter.AddComponent<AirStrike>();

        PC pc = Body("PC").AddComponent<PC>();
        pc.transform.position = new Vector3(0, 0.7f, 1.6f);
        pc.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        (pc.doorClip, pc.supplyClip, pc.errorClip) = (new AudioClip("door", 1), new AudioClip("supply", 1), new AudioClip("error", 1));
        pc.moneyText = Add<Text>("Money", pc.gameObject);
        pc.content = Child("Content", pc.gameObject).transform;
        pc.supplyDrops = new SupplyPCItem[0];
        Child("Pooler").AddComponent<ArcadeObjectPooler>();
    }

    /// <summary>
    /// The extra step runs after BuildArcade inside the same callback, so it can already find the
    /// PC, the level and the spawner.
    /// </summary>
    protected static void OpenArcade(System.Action extra = null) => Open("Arcade", () =>
    {
        BuildArcade();
        extra?.Invoke();
    });
}
