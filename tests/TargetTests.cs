/*
 * Checks how NPC targets take damage, die, ragdoll and stand up, and what point texts, target
 * images and achievements those deaths produce, along with the timed idle, ambient sound, shout
 * trigger and fire behaviours of bystanders. Hits are applied to an NPC's hips with a tagged body
 * and a relative velocity, so outcomes depend on both the tag and the speed. Time is advanced with
 * Engine.Run and Engine.RunUntil before results are read, since point texts, stand-ups and idle
 * switches only appear after delays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TargetTests : LevelScene
{
    /// <summary>
    /// Steam looks achievements up by integer id, so the enum is cast.
    /// </summary>
    static bool Unlocked(Steam.Achievement achievement) => Steam.instance.IsAchievementUnlocked((int)achievement);

    static string[] PointTexts() => Object.FindObjectsOfType<PointText>().Select(t => t.text).ToArray();

    [Fact]
    public void NpcHealthAndDeathRules()
    {
        NPCTarget npc = null;
        OpenLevel(() => npc = Npc<NPCTarget>("Target", new Vector3(3, 0, 0)));
        // 30 − 20 leaves 10 and the NPC lives; the next 10 brings health to 0, which kills and
        // ragdolls it.
        npc.health = 30;
        npc.Health -= 20;
        Assert.False(npc.Died);
        npc.Health -= 10;
        Assert.True(npc.Died && npc.myRagdoll.Ragdolled);
        // Calling Die on an NPC that is already dead returns false.
        Assert.False(npc.Die());
        // After death the hips are moved to layer 0.
        Assert.Equal(0, Hips(npc).layer);
        Engine.Run(1);
        Assert.Equal(new[] { "+50 morality points" }, PointTexts());
        SettingsManager.instance.pointSounds = false;
        // With point sounds off, a dispatched text appears without playing its audio source.
        PointTextManager.instance.DispatchText(5, 1);
        Assert.True(Engine.RunUntil(() => PointTexts().Length == 2));
        Assert.DoesNotContain(Object.FindObjectsOfType<PointText>(), t => t.myAudioSource.isPlaying);

        string[] tags = { "Big Object", "PassedOut", "Hahmo", "Small Object", "Tiny Object", "Soft Object", "Untagged" };
        // Damage per tag: 20 for Big Object, PassedOut and Hahmo, 10 for Small Object, 5 for Tiny
        // Object, and 0 for Soft Object or Untagged.
        Assert.Equal(new[] { 20, 20, 20, 10, 5, 0, 0 }, tags.Select(tag => NPC.TagDamage(Body(tag, tag))));
    }

    [Fact]
    public void TargetsDieFromTaggedHitsAndStandUpFromSoftOnes()
    {
        NPCTarget[] npcs = null;
        OpenLevel(() => npcs = Enumerable.Range(0, 4).Select(i => Npc<NPCTarget>("Target" + i, new Vector3(3 * i, 0, 5))).ToArray());
        Engine.Step();
        // Four images spaced 75 apart and centred on 0: (i − 1.5) × 75 gives −112.5, −37.5, 37.5
        // and 112.5.
        Assert.Equal(new[] { -112.5f, -37.5f, 37.5f, 112.5f }, TargetManager.instance.targetImages.Select(t => t.targetX));

        // The car body is Untagged, which TagDamage scores as 0, yet its hit below still kills
        // npcs[2].
        GameObject sofa = Body("Sofa", "Big Object"), pillow = Body("Pillow", "Soft Object"), car = Body("Car", "Untagged", 17);
        // A sofa hit at speed 4 leaves the NPC alive, while the next one at 6 kills it.
        Hit(Hips(npcs[0]), sofa, new Vector3(4, 0, 0));
        Assert.False(npcs[0].Died);
        Hit(Hips(npcs[0]), sofa, new Vector3(6, 0, 0));
        // A pillow hit knocks the NPC into ragdoll without killing it, and only the sofa kill
        // earns a point text.
        Hit(Hips(npcs[1]), pillow, new Vector3(6, 0, 0));
        Assert.True(npcs[0].Died && npcs[0].myTargetImage.myAnimator.enabled);
        Assert.True(!npcs[1].Died && npcs[1].myRagdoll.Ragdolled);
        Engine.Run(1);
        Assert.Equal(new[] { "+50 morality points" }, PointTexts());
        // Five seconds later the knocked-over NPC has stood back up.
        Engine.Run(5);
        Assert.False(npcs[1].myRagdoll.Ragdolled);
        // A single death on its own does not count as a double kill.
        Assert.False(Unlocked(Steam.Achievement.ACH_DOUBLE));

        // Knocked over by a soft object and then killed: soft kill; two deaths at once: double kill.
        Hit(Hips(npcs[2]), pillow, new Vector3(6, 0, 0));
        Hit(Hips(npcs[2]), car, new Vector3(6, 0, 0));
        Hit(Hips(npcs[3]), sofa, new Vector3(6, 0, 0));
        Engine.Run(1);
        Assert.True(Unlocked(Steam.Achievement.ACH_SOFT) && Unlocked(Steam.Achievement.ACH_DOUBLE));
        // Two deaths give the double kill but not the triple.
        Assert.False(Unlocked(Steam.Achievement.ACH_TRIPLE));

        NPCTarget[] more = null;
        // Engine.Build adds three more NPCs to the running level, and one step runs before they
        // are hit one after another with no run in between.
        Engine.Build(() => more = Enumerable.Range(0, 3).Select(i => Npc<NPCTarget>("More" + i, new Vector3(3 * i, 0, 9))).ToArray());
        Engine.Step();
        foreach (NPCTarget npc in more)
            Hit(Hips(npc), sofa, new Vector3(6, 0, 0));
        Engine.Run(1);
        Assert.True(Unlocked(Steam.Achievement.ACH_TRIPLE));
    }

    [Fact]
    public void BystandersIdleShoutAndBurn()
    {
        PassedOutNPC drunk = null, sleeper = null;
        PassedOutTrigger shout = null;
        StartAnimation idle = null;
        EntitySounds sounds = null;
        HumanCatchFire fire = null;
        AudioClip first = new AudioClip("first", 1), second = new AudioClip("second", 1);
        OpenLevel(() =>
        {
            drunk = Npc<PassedOutNPC>("Drunk", new Vector3(0, 0, 6), "PassedOut");
            sleeper = Npc<PassedOutNPC>("Sleeper", new Vector3(-4, 0, 6), "PassedOut");
            shout = Child("ShoutTrigger").AddComponent<PassedOutTrigger>();
            shout.shoutClip = first;
            NPCTarget target = Npc<NPCTarget>("Dancer", new Vector3(4, 0, 6));
            target.GetComponent<Animator>().enabled = false;
            // Idle begins after 1 s with primary idle 1 and its clip for 2 s, then secondary idle
            // 2 with the other clip for 3 s.
            idle = target.gameObject.AddComponent<StartAnimation>();
            (idle.startAfterSeconds, idle.primaryIdle, idle.secondaryIdle, idle.primaryTime, idle.secondaryTime) = (1, 1, 2, 2, 3);
            (idle.primaryAudio, idle.secondaryAudio, idle.pitch) = (first, second, 1);
            GameObject bird = Child("Seagull");
            bird.AddComponent<Animator>().enabled = false;
            bird.AddComponent<AudioSource>().playOnAwake = false;
            sounds = bird.AddComponent<EntitySounds>();
            (sounds.startAfterSeconds, sounds.primaryAudio, sounds.primaryTime, sounds.secondaryTime, sounds.pitch) = (1, second, 1, 1, 1);
            // The fire's references are wired by hand and its object is left inactive, so the burn
            // begins only when it is switched on later.
            fire = Child("Fire", target.gameObject).AddComponent<HumanCatchFire>();
            (fire.myGameObject, fire.myNPC, fire.particles) = (fire.gameObject, target, fire.gameObject.AddComponent<ParticleSystem>());
            fire.gameObject.SetActive(false);
        });

        Collider drunkBody = Hips(drunk).GetComponent<Collider>();
        // The drunk's hips enter the trigger; the shout then plays on the hips' first child audio
        // source, and the trigger is gone one step later.
        shout.SendMessage("OnTriggerEnter", drunkBody);
        AudioSource voice = Hips(drunk).transform.GetChild(0).GetComponent<AudioSource>();
        Assert.True(voice.isPlaying && voice.clip == first);
        Engine.Step();
        Assert.True(shout == null);
        // A Small Object at speed 4 does not kill a passed-out NPC, while a Hahmo-tagged body
        // kills it even at zero speed and detaches it from its parent.
        Hit(Hips(drunk), Body("Stool", "Small Object"), new Vector3(4, 0, 0));
        Assert.False(drunk.Died);
        Hit(Hips(drunk), Body("Man", "Hahmo"), Vector3.zero);
        Assert.True(drunk.Died && drunk.transform.parent == null);
        // A ground box collider hitting at upward speed 6 is enough to kill the sleeper.
        Hit(Hips(sleeper), Add<BoxCollider>("Ground").gameObject, new Vector3(0, 6, 0));
        Assert.True(sleeper.Died);

        Animator animator = idle.GetComponent<Animator>();
        // At 1.1 s the delayed starts of both the dancer and the seagull have fired.
        Engine.Run(1.1f);
        Assert.Equal((true, 1, first), (animator.enabled, animator.GetInteger("Idle"), idle.GetComponent<AudioSource>().clip));
        Assert.True(sounds.GetComponent<Animator>().enabled && sounds.GetComponent<AudioSource>().isPlaying);
        // Two seconds later the primary time has run out and idle 2 with the second clip is
        // playing; three more seconds bring back idle 1.
        Engine.Run(2);
        Assert.Equal((2, second), (animator.GetInteger("Idle"), idle.GetComponent<AudioSource>().clip));
        Engine.Run(3);
        Assert.Equal(1, animator.GetInteger("Idle"));
        Engine.Run(1);
        Assert.True(sounds.GetComponent<AudioSource>().isPlaying);

        fire.gameObject.SetActive(true);
        // The fire kills its NPC between 4.9 and 5.1 seconds after being switched on, and about a
        // second after that deactivates its own object.
        Engine.Run(4.9f);
        Assert.False(fire.myNPC.Died);
        Engine.Run(0.2f);
        Assert.True(fire.myNPC.Died);
        Engine.Run(1.1f);
        Assert.False(fire.gameObject.activeSelf);
        // Five seconds after the dancer has died, the idle value still reads 1.
        Engine.Run(5);
        Assert.Equal(1, animator.GetInteger("Idle"));
    }
}
