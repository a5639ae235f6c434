/*
 * Exercises the arcade mode end to end: each test opens a fresh arcade through ArcadeScene,
 * advances simulated time with Engine.Run, Step or RunUntil, and checks the level, spawner,
 * zombies, shop, pooler and player. Zombies are driven partly by time and partly by calling their
 * handlers directly with SendMessage or trigger methods. Active and Icons read live state each
 * time they are used, so their results change as waves progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests : ArcadeScene
{
    /// <summary>
    /// Dead zombies stay findable until they are deactivated, so the Died check keeps them out of
    /// the count.
    /// </summary>
    static Zombie[] Active => Object.FindObjectsOfType<Zombie>().Where(z => !z.Died).ToArray();

    /// <summary>
    /// Counts target icons of one type; the tests read type 0 as small zombies, 1 as big ones and 2
    /// as the boss.
    /// </summary>
    static int Icons(int type) => ZombieTargetManager.instance.targetImages.Count(i => i.ImageType == type);

    [Fact]
    public void WavesSpawnTheirZombiesAndFollowOneAnother()
    {
        OpenArcade();
        ArcadeLevel level = ArcadeLevel.instance;
        // The two runs bracket the start of wave 1 between 0.9 and 1.1 seconds after opening.
        Engine.Run(0.9f);
        Assert.Equal(0, level.CurrentWave);
        Engine.Run(0.2f);
        Assert.Equal(1, level.CurrentWave);
        Assert.Equal((level.newWaveClip, true), (level.GetComponent<AudioSource>().clip, level.GetComponent<AudioSource>().isPlaying));
        // Wave 1 has two small zombies, counted as targets and shown as two type-0 icons.
        Assert.Equal((2, 2), (ZombieTargetManager.instance.targetsLeft, Icons(0)));
        Engine.Run(1.5f);
        Assert.Equal("1", level.waveText.text);
        Assert.Equal(2, Active.Length);
        Assert.All(Active, z => Assert.InRange(z.transform.position.z, 10, 30));
        Assert.All(Active, z => Assert.Same(z, z.myTargetImage.NPC));

        // Killing both wave-1 zombies ends the wave; the next starts within 1.1 s with five
        // targets.
        foreach (Zombie zombie in Active)
            KillAndHide(zombie);
        Engine.Run(1.1f);
        Assert.Equal(2, level.CurrentWave);
        Assert.Equal(5, ZombieTargetManager.instance.targetsLeft);
        // Each spawn point lets one zombie out every 1.5 s.
        Assert.InRange(Active.Length, 0, 2);
        // After 10 s the two points have let all five out, and the spawner's own count agrees.
        Engine.Run(10);
        Assert.Equal((5, 5), (Active.Length, ZombieSpawner.instance.ZombiesEnabled));

        // Amounts per wave: small zombies, big ones (type 4) and the boss, as the spawner's comment says.
        int[] small = { 6, 9, 0, 12, 13, 16, 17, 19, 21, 24, 26, 28, 30, 33, 35, 37, 39, 0, 34, 36 };
        int[] big = { 0, 0, 1, 1, 1, 1, 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 0, 5, 5 };
        // Starts each wave directly and compares the icons it added; wave 3 reads index 0, so it
        // expects 6 small and no big, wave 20 (index 17) only the boss, and wave 22 36 small and 5
        // big.
        for (int wave = 3; wave <= 22; wave++)
        {
            int[] before = { Icons(0), Icons(1), Icons(2) };
            ZombieSpawner.instance.OnStartWave(wave);
            Assert.Equal(new[] { small[wave - 3], big[wave - 3], wave == 20 ? 1 : 0 }, new[] { Icons(0) - before[0], Icons(1) - before[1], Icons(2) - before[2] });
        }
        // Only small zombies wait at the small spawn point; the pools grew for the rest.
        Assert.All(ZombieSpawner.instance.spawnPoints[0].awaitingZombies, z => Assert.True(z.type <= 3));
        Assert.Contains(ZombieSpawner.instance.spawnPoints[1].awaitingZombies, z => z is ZombieBoss);
        Assert.True(ZombieSpawner.instance.GetComponentsInChildren<Zombie>(true).Length > 17);
    }

    /// <summary>The arcade after its first wave has started, with the first zombie out.</summary>
    static Zombie FirstZombie()
    {
        OpenArcade();
        // 1.1 s is just past the start of wave 1, as the wave test brackets it.
        Engine.Run(1.1f);
        return Active[0];
    }

    [Fact]
    public void ZombiesClimbAttackAndDieInTheirWays()
    {
        Zombie zombie = FirstZombie();
        GameObject hips = Hips(zombie);
        // Each RunUntil result is asserted, so a condition not met within the given limit fails
        // the test.
        Assert.True(Engine.RunUntil(() => zombie.climbing, 300));
        float bottom = zombie.transform.position.y;
        Engine.Run(1);
        Assert.InRange(zombie.transform.position.y - bottom, 1.9f, 2.2f);
        // Touching the pull-up trigger with the hips ends the climb at once; the zombie then walks
        // to attack about one unit below the player.
        ZombiePullUp.instance.OnTriggerEnter(hips.GetComponent<Collider>());
        Assert.False(zombie.climbing);
        Assert.True(Engine.RunUntil(() => zombie.MyMovement.myAnimator.GetInteger("Attack") == 1, 300));
        Assert.True(Vector3.Distance(zombie.transform.position, Player.Transform.position + Vector3.down) < 1.5f);

        zombie.SendMessage("DamagePlayer");
        // From the 100 the player starts with, one hit leaves 66, a loss of 34; moved 5 units
        // away, the player takes nothing from the same attack.
        Assert.Equal(66, Player.Health);
        Player.Transform.position = new Vector3(0, 0, -5);
        zombie.SendMessage("DamagePlayer");
        Assert.Equal(66, Player.Health);

        // A fast untagged hit stuns a small zombie; it stands up again. A fall of over 2 units kills.
        Hit(hips, Body("Cup", "Tiny Object"), new Vector3(0, 0, 10));
        Hit(hips, Body("Pole"), new Vector3(0, 0, 10));
        Assert.True(zombie.myRagdoll.Ragdolled && !zombie.Died);
        Engine.Run(5.7f);
        Assert.Equal((false, 15f), (zombie.myRagdoll.Ragdolled, zombie.health));
        zombie.transform.position = new Vector3(0, 3, 0);
        Hit(hips, Body("Pole"), new Vector3(0, 0, 10));
        // Raised to y 3, ragdolled and dropped 2.5 units, the zombie falls more than the 2-unit
        // limit, so the ground hit kills it.
        zombie.transform.position += Vector3.down * 2.5f;
        Hit(hips, Body("Ground"), Vector3.one);
        Assert.True(zombie.Died);
        // The kill pays the prefab's reward of 10 into both money and points.
        Assert.Equal((10, 10), (ArcadeLevel.instance.Money, ArcadeLevel.instance.points));
        Assert.True(Engine.RunUntil(() => !zombie.gameObject.activeSelf, 1500));
        // After dying it goes inactive but stays under the spawner for reuse.
        Assert.Contains(zombie, ZombieSpawner.instance.GetComponentsInChildren<Zombie>(true));

        // A big zombie loses health to tagged hits, burns, and leaves through the fall catcher.
        Zombie big = ZombieSpawner.instance.GetAvailableZombie(4);
        big.health = 50;
        big.MyGameObject.SetActive(true);
        // The hips reach the pull-up trigger right after climbing starts, yet climbing ends only
        // between 0.9 and 1.1 s later.
        big.StartClimbing(5);
        ZombiePullUp.instance.OnTriggerEnter(Hips(big).GetComponent<Collider>());
        Engine.Run(0.9f);
        Assert.True(big.climbing);
        Engine.Run(0.2f);
        Assert.False(big.climbing);
        GameObject sofa = Body("Sofa", "Big Object");
        // The slow sofa hit and the fast one together take 20 of the 50 health and play
        // ZombieClips[5].
        Hit(Hips(big), sofa, new Vector3(0, 0, 1));
        Hit(Hips(big), sofa, new Vector3(0, 0, 10));
        Assert.Equal((30f, ZombieClips[5]), (big.health, big.myAudioSource.clip));
        big.health = 15;
        // Burning from 15 health leaves 7 to 7.5 after 1 s, and 1.1 s later the zombie is dead
        // with its fire hidden.
        big.catchFire.gameObject.SetActive(true);
        Engine.Run(1);
        Assert.InRange(big.health, 7, 7.5f);
        Engine.Run(1.1f);
        Assert.True(big.Died && !big.catchFire.gameObject.activeSelf);

        Zombie fallen = ZombieSpawner.instance.GetAvailableZombie(1);
        fallen.MyGameObject.SetActive(true);
        FallCatcher catcher = Child("FallCatcher").AddComponent<FallCatcher>();
        GameObject crate = Body("Crate");
        foreach (GameObject fell in new[] { Hips(fallen), crate })
            catcher.SendMessage("OnCollisionEnter", new Collision(fell.GetComponent<Collider>(), Vector3.one, Vector3.zero));
        Engine.Step();
        Assert.True(!fallen.MyGameObject.activeSelf && crate == null);
    }

    [Fact]
    public void TheBossLeansSpitsZombiesAndSinks()
    {
        OpenArcade();
        Engine.Run(1.1f);
        // Wave 20 is the boss wave in the wave test's table.
        ZombieSpawner.instance.OnStartWave(20);
        Assert.True(Engine.RunUntil(() => Active.Any(z => z is ZombieBoss), 200));
        ZombieBoss boss = Active.OfType<ZombieBoss>().Single();
        Assert.Equal(2, boss.myTargetImage.ImageType);
        // The boss's Idle integer goes to 4, then to 3 after 2.1 s, and the boss ends at
        // BossStand's (0, 0, 20).
        Assert.True(Engine.RunUntil(() => boss.MyMovement.myAnimator.GetInteger("Idle") == 4, 300));
        Engine.Run(2.1f);
        Assert.Equal(3, boss.MyMovement.myAnimator.GetInteger("Idle"));
        Assert.True(Engine.RunUntil(() => boss.transform.position == new Vector3(0, 0, 20), 100));

        int icons = ZombieTargetManager.instance.targetsLeft;
        boss.SendMessage("SpitZombie");
        Zombie spat = Active.Single(z => z.spitted);
        // A spat zombie adds one target and gets its own icon.
        Assert.Equal((icons + 1, spat), (ZombieTargetManager.instance.targetsLeft, spat.myTargetImage.NPC));
        Assert.True(spat.myRagdoll.onePart.myRigidbody.velocity.y > 0);

        boss.health = 30;
        GameObject sofa = Body("Sofa", "Big Object");
        // As with the big zombie, the two sofa hits take 20, here from 30 to 10; the table hit
        // then kills.
        Hit(Hips(boss), sofa, new Vector3(0, 0, 1));
        Hit(Hips(boss), sofa, new Vector3(0, 0, 10));
        Assert.Equal(10, boss.health);
        Hit(Hips(boss), Body("Table", "Big Object"), new Vector3(0, 0, 10));
        Assert.True(boss.Died);
        Assert.Equal(5, boss.MyMovement.myAnimator.GetInteger("Idle"));
        // Dead, the boss sinks below the floor within 10.1 s and is hidden at about y -4.
        Engine.Run(10.1f);
        Assert.True(boss.transform.position.y < 0);
        Assert.True(Engine.RunUntil(() => !boss.gameObject.activeSelf, 1100));
        Assert.Equal(-4, boss.transform.position.y, 1);
    }

    [Fact]
    public void TheShopSellsLockedItemsAndSuppliesTakeTheHelicopter()
    {
        PCItem chair = null, late = null, trophy = null;
        FreePCItem free = null;
        SupplyPCItem supply = null;
        GameObject crate = Prefab(Child("Crate"));
        // Items are made in the extra step because Item looks up the PC, which exists only after
        // BuildArcade.
        OpenArcade(() =>
        {
            chair = Item<PCItem>("Chair", 50, crate);
            late = Item<PCItem>("Late", 10, crate);
            late.level = 5;
            trophy = Item<PCItem>("Trophy", 10, crate);
            trophy.requiresAchievements = true;
            free = Item<FreePCItem>("Free", 0, Prefab(Breakable("Vase", 26, Vector3.zero).gameObject));
            supply = Item<SupplyPCItem>("Supply", 40, crate);
            supply.cooldown = 30;
            PC pc = Object.FindObjectOfType<PC>();
            pc.supplyDrops = new SupplyPCItem[] { supply };
        });
        PC shop = PC.instance;
        AudioSource speaker = shop.GetComponent<AudioSource>();
        Engine.Step();
        // Clicking opens the shop, unlocks and shows the cursor and takes input from the player;
        // Escape closes it and gives input back without opening the escape menu.
        Press(KeyCode.Mouse0);
        Assert.True(shop.open);
        Assert.Equal((CursorLockMode.None, true, false), (Cursor.lockState, Cursor.visible, Player.UserInput));
        Press(KeyCode.Escape);
        Assert.Equal((false, true, false), (shop.open, Player.UserInput, GameMenuComponents.instance.escapeMenu.activeSelf));

        Assert.Equal(new[] { true, false, false }, new[] { chair, late, trophy }.Select(i => i.GetComponent<UnityEngine.UI.Button>().interactable));
        // With 40 money the 50 chair fails with the error clip and costs nothing; with 100 it
        // plays the door clip, leaves 50 and spawns one crate.
        ArcadeLevel.instance.Money = 40;
        chair.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal((shop.errorClip, 40), (speaker.clip, ArcadeLevel.instance.Money));
        ArcadeLevel.instance.Money = 100;
        chair.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal((shop.doorClip, 50, 100, "50 €"), (speaker.clip, ArcadeLevel.instance.Money, ArcadeLevel.instance.points, shop.moneyText.text));
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Crate(Clone)");

        free.Buy();
        BreakableObjectParent vaseCopy = free.currentFreeItem;
        // A second free item is refused while the first vase exists; once that vase breaks and
        // 15.3 s pass, buying works again and two breakables are found.
        free.Buy();
        Assert.Equal(shop.errorClip, speaker.clip);
        Assert.Single(Object.FindObjectsOfType<BreakableObjectParent>());
        Engine.Step();
        vaseCopy.Break();
        Engine.Run(15.3f);
        free.Buy();
        Assert.Equal((shop.doorClip, 2), (speaker.clip, Object.FindObjectsOfType<BreakableObjectParent>().Length));

        // The 40 supply takes money from 50 to 10 and sends the helicopter; bought again at once,
        // it plays the error clip and keeps the 100.
        supply.Buy();
        Assert.Equal((shop.supplyClip, 10, true), (speaker.clip, ArcadeLevel.instance.Money, AirStrike.instance.gameObject.activeSelf));
        ArcadeLevel.instance.Money = 100;
        supply.Buy();
        Assert.Equal((shop.errorClip, 100), (speaker.clip, ArcadeLevel.instance.Money));
        // Eject then Finish hides the helicopter and leaves the crate at the drop spot; after the
        // 30 s cooldown a purchase takes 100 to 60.
        AirStrike.instance.SendMessage("Eject");
        AirStrike.instance.SendMessage("Finish");
        Assert.False(AirStrike.instance.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 10, 5), Object.FindObjectsOfType<Transform>().Last(t => t.name == "Crate(Clone)").position);
        Engine.Run(30);
        supply.Buy();
        Assert.Equal((shop.supplyClip, 60), (speaker.clip, ArcadeLevel.instance.Money));
    }

    [Fact]
    public void ArcadeObjectsArePooledAndSinkAway()
    {
        Arcade1Object lamp = null;
        Arcade2Object pair = null;
        BreakableObjectParent vase = null, urn = null;
        SolidObject table = null;
        EntityCollision shelf = null;
        OpenArcade(() =>
        {
            lamp = Child("Lamp").AddComponent<Arcade1Object>();
            pair = Child("Pair").AddComponent<Arcade2Object>();
            Child("First", pair.gameObject);
            Child("Second", pair.gameObject);
            vase = Breakable("Vase", 26, new Vector3(5, 0, 5));
            urn = Breakable("Urn", 26, new Vector3(-5, 0, 5));
            urn.GetComponentInChildren<BreakableObject>().continueVelocities = false;
            table = Body("Table").AddComponent<SolidObject>();
            shelf = Body("Shelf").AddComponent<EntityCollision>();
            (shelf.threshold, shelf.tagMultipliers) = (0.01f, new CollisionTag[0]);
            shelf.gameObject.AddComponent<CarryableItem>();
        });
        var pooled = ArcadeObjectPooler.instance.objects;
        // Both objects are pooled on open; an Arcade2Object counts as an Arcade1Object, and its
        // two transforms are its First and Second children.
        Assert.Equal(new Arcade1Object[] { lamp, pair }, pooled.Values);
        Assert.Equal(("First", "Second"), (pair.firstTransform.name, pair.secondTransform.name));
        lamp.gameObject.SetActive(false);
        Engine.Run(100);
        // Reactivating the lamp between two 100 s spans keeps it pooled; 81 s later it is gone and
        // destroyed, as are the broken vase and urn and the table.
        lamp.gameObject.SetActive(true);
        lamp.gameObject.SetActive(false);
        Engine.Run(100);
        Assert.True(pooled.ContainsKey(lamp.GetInstanceID()));

        vase.Break();
        urn.Break();
        GameObject zombieArm = Body("Arm", "Hahmo", 11);
        // Molding the table needs a zombie arm hit faster than 0.5; 4 is enough.
        Hit(table.gameObject, zombieArm, new Vector3(0, 0, 0.5f));
        Assert.False(table.MoldAt > 0);
        Hit(table.gameObject, zombieArm, new Vector3(0, 0, 4));
        Assert.True(table.MoldAt > 0);
        // With a threshold of 0.01 any arm hit counts: after a step the shelf has lost
        // CarryableItem, gained ObjectMolder and has drag 0.2.
        Hit(shelf.gameObject, zombieArm, Vector3.one);
        Engine.Step();
        Assert.True(shelf.GetComponent<CarryableItem>() == null && shelf.GetComponent<ObjectMolder>() != null);
        Assert.Equal(0.2f, shelf.GetComponent<Rigidbody>().drag);

        Engine.Run(81);
        Assert.False(pooled.ContainsKey(lamp.GetInstanceID()));
        Assert.True(lamp == null && vase == null && urn == null && table == null);
        // The molded shelf outlasts the rest and is gone only 20 s later.
        Engine.Run(20);
        Assert.True(shelf == null);
    }

    [Fact]
    public void DeathEndsTheRunAndSavesTheBest()
    {
        Zombie zombie = FirstZombie();
        Player.Transform.position = new Vector3(0, 0, 3);
        Engine.Build(() => Child("AirTrigger").AddComponent<AirTrigger>());
        Engine.Step();
        // The air trigger puts the player back at the origin.
        Object.FindObjectOfType<AirTrigger>().SendMessage("OnTriggerEnter", Player.instance.GetComponent<Collider>());
        Assert.Equal(Vector3.zero, Player.Transform.position);

        ArcadeLevel.instance.Money = 120;
        zombie.transform.position = new Vector3(0, 0, 1);
        // Three hits from 100 give 66, 32, then -2, which ends the run, turns off input and shows
        // the end score.
        for (int i = 0; i < 3; i++)
            zombie.SendMessage("DamagePlayer");
        Assert.True(Player.Health < 0 && !Player.UserInput);
        Assert.True(GameMenuComponents.instance.endScore.activeSelf && ArcadeLevel.instance.scoreAnimator.enabled);
        Assert.Equal("You survived 0 waves and scored 120 points", ArcadeLevel.instance.arcadePoints.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal((0, 120), (Steam.instance.arcadeWaves, Steam.instance.arcadePoints));

        ArcadeLevel first = ArcadeLevel.instance;
        // Retry and GameLost each bring in a new ArcadeLevel; after Retry health is back at 100.
        GameMenu.instance.Retry();
        Assert.True(Engine.RunUntil(() => ArcadeLevel.instance != null && ArcadeLevel.instance != first, 200));
        Assert.Equal(100, Player.Health);
        first = ArcadeLevel.instance;
        first.GameLost("x");
        Assert.True(Engine.RunUntil(() => first == null && ArcadeLevel.instance != null, 300));
        // Lower money and zero health afterwards leave the stored 0 waves and 120 points
        // unchanged.
        ArcadeLevel.instance.Money = 50;
        Player.Health = 0;
        Assert.Equal((0, 120), (Steam.instance.arcadeWaves, Steam.instance.arcadePoints));
    }
}
