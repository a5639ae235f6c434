using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BreakingTests : LevelScene
{
    static readonly AudioClip Knock = new AudioClip("knock", 0.3f), Crash = new AudioClip("crash", 0.5f);

    static IEnumerable<AudioClip> Playing() =>
        Object.FindObjectsOfType<CollisionSound>().Where(s => s.myAudioSource.isPlaying).Select(s => s.myAudioSource.clip);

    /// <summary>Intact child 0 and broken child 1 with one piece, as a breakable object's parent holds them.</summary>
    static BreakableObjectParent Breakable(Vector3 at)
    {
        GameObject parent = Child("Vase");
        parent.transform.position = at;
        BreakableObject intact = Body("Intact", "Small Object", 26, parent).AddComponent<BreakableObject>();
        (intact.hardness, intact.breakClip, intact.collisionClip) = (3, Crash, Knock);
        GameObject broken = Child("Broken", parent);
        broken.AddComponent<BrokenObject>();
        Body("Piece", "Untagged", 0, broken).transform.localPosition = new Vector3(0, 0.2f, 0);
        broken.SetActive(false);
        return parent.AddComponent<BreakableObjectParent>();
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
        body.velocity = new Vector3(0, 0, 1);
        body.angularVelocity = new Vector3(0, 4, 0);
        Engine.Step();

        Hit(intact, Body("Pebble", "Tiny Object"), new Vector3(20, 0, 0));
        Hit(intact, Body("Cup", "Small Object"), new Vector3(14, 0, 0));
        Assert.False(vase.broken);
        Assert.Equal(new[] { Knock, Knock }, Playing());
        Assert.Equal(10, Level.instance.objectsLeft);

        // A character counts 50 times: 2.2 units/s is enough.
        Hit(intact, Body("Man", "Hahmo"), new Vector3(0, 2.2f, 0));
        Assert.True(vase.broken);
        Assert.Equal(9, Level.instance.objectsLeft);
        Transform broken = vase.transform.GetChild(1);
        Rigidbody piece = broken.GetComponentInChildren<Rigidbody>();
        Assert.Equal((true, false), (broken.gameObject.activeSelf, intact.activeSelf));
        Assert.Equal(intact.transform.position, broken.position);
        Assert.Equal((body.velocity, body.angularVelocity), (piece.velocity, piece.angularVelocity));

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
        Hit(entity.gameObject, box, new Vector3(4, 0, 0));
        Assert.Equal(new[] { Knock }, Playing());
        Hit(entity.gameObject, Body("Pillow", "Soft Object"), new Vector3(30, 0, 0));
        Hit(entity.gameObject, box, new Vector3(9, 0, 0));
        Engine.Run(1);

        Assert.True(enabled.activeSelf);
        Assert.True(destroyed == null);
        Assert.Single(GameObject.FindObjectsOfType<Transform>(), t => t.name == "Shards(Clone)");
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
}
