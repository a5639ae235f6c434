/*
 * Tests breakables and scenery in an ordinary level: each test builds its objects inside
 * OpenLevel, then fakes impacts with Hit or calls trigger handlers through SendMessage and checks
 * the outcome. Playing reads which clips the collision sounds are playing, so tests can tell a
 * knock from a crash. Destroyed objects are checked after Engine.Step, since a Unity object
 * compares equal to null only once its destruction has taken effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BreakingTests : LevelScene
{
    /// <summary>
    /// Two distinct clips, so Playing's results tell a bump from a break.
    /// </summary>
    static readonly AudioClip Knock = new AudioClip("knock", 0.3f), Crash = new AudioClip("crash", 0.5f);

    static IEnumerable<AudioClip> Playing() =>
        Object.FindObjectsOfType<CollisionSound>().Where(s => s.myAudioSource.isPlaying).Select(s => s.myAudioSource.clip);

    /// <summary>
    /// The shared Breakable helper, with its intact part's clips set to Knock for bumps and Crash
    /// for breaking.
    /// </summary>
    static BreakableObjectParent Breakable(Vector3 at)
    {
        BreakableObjectParent vase = Breakable("Vase", 26, at);
        BreakableObject intact = vase.GetComponentInChildren<BreakableObject>();
        (intact.breakClip, intact.collisionClip) = (Crash, Knock);
        return vase;
    }

    [Fact]
    public void BreakablesBreakByImpactAndTag()
    {
        BreakableObjectParent vase = null;
        BreakableStaticObject statue = null;
        OpenLevel(() =>
        {
            vase = Breakable(new Vector3(5, 0, 5));
            statue = Body("Statue").AddComponent<BreakableStaticObject>();
            (statue.hardness, statue.breakClip) = (2, Crash);
            statue.transform.position = new Vector3(-5, 0, 0);
            statue.brokenObject = Prefab(Child("Broken statue"));
        });
        GameObject intact = vase.transform.GetChild(0).gameObject;
        Rigidbody body = intact.GetComponent<Rigidbody>();
        // Motion set before the break and checked later on the broken piece.
        body.velocity = new Vector3(0, 0, 1);
        body.angularVelocity = new Vector3(0, 4, 0);
        Engine.Step();

        // A pebble at 20 and a cup at 14 only knock, one Knock each, and the level still counts 10
        // objects left.
        Hit(intact, Body("Pebble", "Tiny Object"), new Vector3(20, 0, 0));
        Hit(intact, Body("Cup", "Small Object"), new Vector3(14, 0, 0));
        Assert.False(vase.broken);
        Assert.Equal(new[] { Knock, Knock }, Playing());
        Assert.Equal(10, Level.instance.objectsLeft);

        // A character counts 50 times: 2.2 units/s is enough.
        Hit(intact, Body("Man", "Hahmo"), new Vector3(0, 2.2f, 0));
        Assert.True(vase.broken);
        Assert.Equal(9, Level.instance.objectsLeft);
        // The broken version is the vase's second child: it replaces the hidden intact one at the
        // same place and takes over its velocities.
        Transform broken = vase.transform.GetChild(1);
        Rigidbody piece = broken.GetComponentInChildren<Rigidbody>();
        Assert.Equal((true, false), (broken.gameObject.activeSelf, intact.activeSelf));
        Assert.Equal(intact.transform.position, broken.position);
        Assert.Equal((body.velocity, body.angularVelocity), (piece.velocity, piece.angularVelocity));

        // The statue, hardness 2, is gone after the chair and sofa hits, and a step later its
        // broken copy stands where it was.
        Hit(statue.gameObject, Body("Chair", "Small Object"), new Vector3(30, 0, 0));
        Hit(statue.gameObject, Body("Sofa", "Big Object"), new Vector3(15, 0, 0));
        Engine.Step();
        Assert.True(statue == null);
        Assert.Equal(new Vector3(-5, 0, 0), GameObject.FindObjectsOfType<Transform>().Single(t => t.name == "Broken statue(Clone)").position);
    }

    [Fact]
    public void EntityCollisionBreaksItsListsAndSoundsPlayFromThePool()
    {
        EntityCollision entity = null;
        GameObject enabled = null, destroyed = null;
        OpenLevel(() =>
        {
            entity = Body("Shelf").AddComponent<EntityCollision>();
            // Big Object hits count three times on this shelf.
            entity.tagMultipliers = new[] { new CollisionTag { tag = "Big Object", multiplier = 3 } };
            entity.myClip = Knock;
            Break part = Child("Glass", entity.gameObject).AddComponent<Break>();
            (part.destroyedVersion, part.points, part.continueVelocities) = (Prefab(Child("Shards")), 10, false);
            enabled = Child("Hidden");
            enabled.SetActive(false);
            Enable enable = Child("Enable", entity.gameObject).AddComponent<Enable>();
            (enable.toEnable, enable.points) = (enabled, 5);
            destroyed = Child("Sign");
            (entity.toBreak, entity.toEnable, entity.toDestroy) = (new[] { part }, new[] { enable }, new[] { destroyed });
        });
        GameObject box = Body("Box", "Big Object");
        // A box at 4 only knocks; after a soft pillow at 30 and the box at 9, within 1 s the glass
        // shatters into one Shards copy, the hidden object appears and the sign is destroyed.
        Hit(entity.gameObject, box, new Vector3(4, 0, 0));
        Assert.Equal(new[] { Knock }, Playing());
        Hit(entity.gameObject, Body("Pillow", "Soft Object"), new Vector3(30, 0, 0));
        Hit(entity.gameObject, box, new Vector3(9, 0, 0));
        Engine.Run(1);

        Assert.True(enabled.activeSelf);
        Assert.True(destroyed == null);
        Assert.Single(GameObject.FindObjectsOfType<Transform>(), t => t.name == "Shards(Clone)");
        // The points add up: 10 for the broken glass and 5 for the enabled object give +15.
        Assert.Contains(Object.FindObjectsOfType<PointText>(), t => t.text == "+15 morality points");

        // Two sounds are reserved; without growth a third is dropped, with it the pool grows.
        CollisionSoundManager.instance.PlaySound(Crash, Vector3.zero);
        CollisionSoundManager.instance.PlaySound(Crash, Vector3.zero);
        CollisionSoundManager.instance.PlaySound(Crash, Vector3.zero);
        Assert.Equal(2, Playing().Count());
        CollisionSoundManager.instance.allowGrowth = true;
        CollisionSoundManager.instance.PlaySound(Crash, Vector3.zero);
        Assert.Equal(3, Playing().Count());
    }

    [Fact]
    public void SceneryReactsToHitsAndTriggers()
    {
        Window window = null;
        Crane crane = null;
        SnowRoof roof = null;
        Umbrella umbrella = null;
        BasketBall ball = null;
        BasicLight light = null;
        TagChanger tagChanger = null;
        RandomChooser chooser = null;
        RunoverStarter starter = null;
        HighwayCar highwayCar = null;
        OpenLevel(() =>
        {
            window = Body("Window").AddComponent<Window>();
            window.myAnimator = window.gameObject.AddComponent<Animator>();
            window.myAnimator.enabled = false;
            crane = Body("Crane").AddComponent<Crane>();
            crane.theRigidbody = crane.GetComponent<Rigidbody>();
            crane.theRigidbody.isKinematic = true;
            crane.otherCraneScript = Child("Hook").AddComponent<Crane>();
            roof = Body("Roof").AddComponent<SnowRoof>();
            roof.GetComponent<Rigidbody>().isKinematic = true;
            roof.alsoTriggers = new List<Rigidbody> { Body("Snow").GetComponent<Rigidbody>() };
            roof.alsoTriggers[0].isKinematic = true;
            roof.threshold = 5;
            NPCTarget walker = Npc<NPCTarget>("Walker", new Vector3(10, 0, 0));
            walker.material = new Material();
            umbrella = Body("Umbrella", "Untagged", 0, walker.gameObject).AddComponent<Umbrella>();
            (umbrella.myNPC, umbrella.threshold) = (walker, 3);
            umbrella.GetComponent<Rigidbody>().isKinematic = true;
            ball = Body("Ball").AddComponent<BasketBall>();
            ball.npc = walker;
            light = Child("Lamp").AddComponent<Light>().gameObject.AddComponent<BasicLight>();
            tagChanger = Body("Thrown", "Big Object").AddComponent<TagChanger>();
            tagChanger.rigidbodyToo = true;
            tagChanger.GetComponent<Rigidbody>().velocity = Vector3.one;
            chooser = Child("Chooser").AddComponent<RandomChooser>();
            chooser.objects = Enumerable.Range(0, 3).Select(i => Child("Choice" + i)).ToList();
            starter = Child("RunoverStart").AddComponent<RunoverStarter>();
            starter.objs = new[] { Child("Runner") };
            HighwayTrigger trigger = Child("HighwayTrigger").AddComponent<HighwayTrigger>();
            trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            highwayCar = Body("Car").AddComponent<HighwayCar>();
            highwayCar.trigger = trigger;
            highwayCar.gameObject.AddComponent<MovingCar>().enabled = false;
            highwayCar.GetComponent<MovingCar>().waypoints = new List<Waypoint>();
        });
        GameObject box = Body("Box", "Big Object");

        // The window's animator starts only with the box at 3.2; a tiny cup at 9 and the box at 3
        // leave it off.
        Hit(window.gameObject, Body("Cup", "Tiny Object"), new Vector3(9, 0, 0));
        Hit(window.gameObject, box, new Vector3(3, 0, 0));
        Assert.False(window.myAnimator.enabled);
        Hit(window.gameObject, box, new Vector3(3.2f, 0, 0));
        Assert.True(window.myAnimator.enabled);

        Hit(crane.gameObject, box, new Vector3(6, 0, 0));
        // With a threshold of 5, the box at 4 leaves roof and snow kinematic; at 6 both are freed.
        Hit(roof.gameObject, box, new Vector3(4, 0, 0));
        Assert.True(roof.alsoTriggers[0].isKinematic);
        Hit(roof.gameObject, box, new Vector3(6, 0, 0));
        Assert.False(roof.GetComponent<Rigidbody>().isKinematic || roof.alsoTriggers[0].isKinematic);

        // Hitting that body launches the ball upward at 4.5.
        Hit(ball.gameObject, Body("Koripallo Alusta"), Vector3.one);
        Assert.Equal(4.5f, ball.GetComponent<Rigidbody>().velocity.y);
        // Above the umbrella's threshold of 3, the hit kills and ragdolls its walker, sets Walk to
        // 1 and frees the umbrella from it.
        Hit(umbrella.gameObject, box, new Vector3(4, 0, 0));
        Assert.True(umbrella.myNPC.Died && umbrella.myNPC.myRagdoll.Ragdolled);
        Assert.Equal(1, umbrella.myNPC.GetComponent<Animator>().GetInteger("Walk"));
        Assert.True(umbrella.transform.parent == null && !umbrella.GetComponent<Rigidbody>().isKinematic);

        // Each Switched call flips the light.
        light.Switched();
        Assert.False(light.GetComponent<Light>().enabled);
        light.Switched();
        Assert.True(light.GetComponent<Light>().enabled);

        Assert.False(starter.objs[0].activeSelf);
        // The runner appears, and the starter is destroyed, once the player leaves its trigger.
        starter.SendMessage("OnTriggerExit", Object.FindObjectOfType<Player>().GetComponent<Collider>());
        Engine.Step();
        Assert.True(starter.objs[0].activeSelf && starter == null);

        // Stopping the thrown body lets its TagChanger act; two steps later the tag is Untagged
        // and both the changer and the rigidbody are gone.
        tagChanger.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Assert.False(highwayCar.GetComponent<MovingCar>().enabled);
        highwayCar.trigger.SendMessage("OnTriggerEnter", box.GetComponent<Collider>());
        Engine.Step();
        Engine.Step();
        // The crane and its hook are destroyed, yet the earlier hit at 6 left the crane's body
        // turning at about -1 around x and no longer kinematic.
        Assert.True(crane == null && crane.otherCraneScript == null);
        Assert.Equal(-1, crane.theRigidbody.angularVelocity.x, 1);
        Assert.False(crane.theRigidbody.isKinematic);
        Assert.Equal("Untagged", tagChanger.tag);
        Assert.True(tagChanger == null && tagChanger.GetComponent<Rigidbody>() == null);
        // The chooser keeps one of its three objects and destroys the other two.
        Assert.Equal(2, chooser.objects.Count(o => o == null));
        Assert.Single(Enumerable.Range(0, 3), i => GameObject.FindObjectsOfType<Transform>().Any(t => t.name == "Choice" + i));
        // A body entering the highway trigger, here the box, enables the car's MovingCar, destroys
        // its HighwayCar and removes the trigger's collider.
        Assert.True(highwayCar.GetComponent<MovingCar>().enabled && highwayCar == null);
        Assert.Null(highwayCar.trigger.GetComponent<BoxCollider>());
    }

    [Fact]
    public void WindWaterAndMoldingMoveBodies()
    {
        ObjectWind wind = null, water = null;
        OpenLevel(() =>
        {
            wind = Child("Wind").AddComponent<ObjectWind>();
            wind.windVector = new Vector3(0, 0, 50);
            water = Child("Water").AddComponent<ObjectWind>();
            (water.windVector, water.isWater) = (new Vector3(0, 0, 1), true);
        });
        GameObject leaf = Body("Leaf");
        // A 50-unit wind gives the leaf a forward speed of 1 and a spin in one step; leaving keeps
        // the speed.
        wind.SendMessage("OnTriggerEnter", leaf.GetComponent<Collider>());
        Engine.Step();
        Rigidbody body = leaf.GetComponent<Rigidbody>();
        Assert.Equal(1, body.velocity.z, 3);
        Assert.True(body.angularVelocity.z > 0);
        wind.SendMessage("OnTriggerExit", leaf.GetComponent<Collider>());
        Engine.Step();
        Assert.Equal(1, body.velocity.z, 3);

        BreakableObjectParent vase = Breakable(new Vector3(3, 0, 0));
        Engine.Step();
        body.velocity = new Vector3(0, -10, 0);
        // Water breaks the vase; the leaf loses gravity, gets drag 0.05 and angular drag 0.15, and
        // its fall slows from 10 to 1.
        foreach (GameObject floating in new[] { leaf, vase.transform.GetChild(0).gameObject })
            water.SendMessage("OnTriggerEnter", floating.GetComponent<Collider>());
        Assert.True(vase.broken);
        Assert.Equal((false, 0.05f, 0.15f), (body.useGravity, body.drag, body.angularDrag));
        Assert.Equal(-1, body.velocity.y, 3);
        // Leaving water turns gravity back on and sets angular drag to 1.
        water.SendMessage("OnTriggerExit", leaf.GetComponent<Collider>());
        Assert.Equal((true, 1f), (body.useGravity, body.angularDrag));

        // ObjectMolder: once the body rests 5 s it sinks 3 units and goes with its grandparent.
        GameObject shelf = Child("Shelf");
        GameObject rock = Body("Rock", "Untagged", 0, Child("Board", shelf));
        ObjectMolder molder = rock.AddComponent<ObjectMolder>();
        Engine.Run(6);
        // 6 s covers the 5 s rest; 31 s more lets the rock sink and be destroyed.
        Assert.True(rock.GetComponent<Rigidbody>().isKinematic && !rock.GetComponent<Collider>().enabled);
        Engine.Run(31);
        Assert.True(molder == null && shelf == null);
    }

    [Fact]
    public void BirdsAndTheHelicopterUnlockAchievements()
    {
        Bird bird = null, pigeon = null;
        IdleHelicopter helicopter = null;
        OpenLevel(() =>
        {
            // The swap leaves bird with ID 4 and pigeon with 3: after the first pass bird is null
            // and pigeon the 4, after the second bird takes the 4 and pigeon the new 3.
            foreach (int id in new[] { 4, 3 })
            {
                Bird b = Body("Bird", "Untagged", 0, Child("Tree")).AddComponent<Bird>();
                b.GetComponent<Rigidbody>().isKinematic = true;
                b.gameObject.AddComponent<Animator>();
                b.achievementID = id;
                (bird, pigeon) = (pigeon, b);
            }
            helicopter = Body("Helicopter").AddComponent<IdleHelicopter>();
            helicopter.gameObject.AddComponent<Animator>();
            helicopter.gameObject.AddComponent<AudioSource>().loop = true;
            helicopter.breakClip = Crash;
        });
        // Small objects kill both birds; a soft sock does not unlock the helicopter achievement, a
        // big table does.
        Hit(bird.gameObject, Body("Stone", "Small Object"), Vector3.one);
        Hit(pigeon.gameObject, Body("Shoe", "Small Object"), Vector3.one);
        Hit(helicopter.gameObject, Body("Sock", "Soft Object"), Vector3.one);
        Assert.False(Steam.instance.IsAchievementUnlocked((int)Steam.Achievement.ACH_HELICOPTER));
        Hit(helicopter.gameObject, Body("Table", "Big Object"), Vector3.one);

        Assert.True(Steam.instance.IsAchievementUnlocked((int)Steam.Achievement.BirdDeath));
        Assert.True(Steam.instance.IsAchievementUnlocked((int)Steam.Achievement.PigeonDeath));
        Assert.True(Steam.instance.IsAchievementUnlocked((int)Steam.Achievement.ACH_HELICOPTER));
        // A hit bird leaves its tree, falls freely and stops animating.
        Assert.True(bird.transform.parent == null && !bird.GetComponent<Rigidbody>().isKinematic && !bird.GetComponent<Animator>().enabled);
        AudioSource rotor = helicopter.GetComponent<AudioSource>();
        // The rotor stops looping and plays the crash; 1.2 s later the helicopter is destroyed
        // with its animator off.
        Assert.Equal((Crash, false), (rotor.clip, rotor.loop));
        Engine.Run(1.2f);
        Assert.True(helicopter == null && !helicopter.GetComponent<Animator>().enabled);
    }
}
