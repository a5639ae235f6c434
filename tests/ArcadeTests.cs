using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests : ArcadeScene
{
    static Zombie[] Active => Object.FindObjectsOfType<Zombie>().Where(z => !z.Died).ToArray();

    static int Icons(int type) => ZombieTargetManager.instance.targetImages.Count(i => i.ImageType == type);

    static void Kill(Zombie zombie)
    {
        TargetImage icon = zombie.myTargetImage;
        Assert.True(zombie.Die());
        icon.SendMessage("Hide");
    }

    [Fact]
    public void WavesSpawnTheirZombiesAndFollowOneAnother()
    {
        OpenArcade();
        ArcadeLevel level = ArcadeLevel.instance;
        Engine.Run(0.9f);
        Assert.Equal(0, level.CurrentWave);
        Engine.Run(0.2f);
        Assert.Equal(1, level.CurrentWave);
        Assert.Equal((level.newWaveClip, true), (level.GetComponent<AudioSource>().clip, level.GetComponent<AudioSource>().isPlaying));
        Assert.Equal((2, 2), (ZombieTargetManager.instance.targetsLeft, Icons(0)));
        Engine.Run(1.5f);
        Assert.Equal("1", level.waveText.text);
        Assert.Equal(2, Active.Length);
        Assert.All(Active, z => Assert.InRange(z.transform.position.z, 10, 30));
        Assert.All(Active, z => Assert.Same(z, z.myTargetImage.NPC));

        foreach (Zombie zombie in Active)
            Kill(zombie);
        Engine.Run(1.1f);
        Assert.Equal(2, level.CurrentWave);
        Assert.Equal(5, ZombieTargetManager.instance.targetsLeft);
        // Each spawn point lets one zombie out every 1.5 s.
        Assert.InRange(Active.Length, 1, 2);
        Engine.Run(10);
        Assert.Equal((5, 5), (Active.Length, ZombieSpawner.instance.ZombiesEnabled));

        // Amounts per wave: small zombies, big ones (type 4) and the boss, as the spawner's comment says.
        int[] small = { 6, 9, 0, 12, 13, 16, 17, 19, 21, 24, 26, 28, 30, 33, 35, 37, 39, 0, 34, 36 };
        int[] big = { 0, 0, 1, 1, 1, 1, 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 0, 5, 5 };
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
}
