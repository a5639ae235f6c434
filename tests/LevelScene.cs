/*
 * Assembles a level scene in code for tests that derive from it. BuildCommon creates the game menu
 * with every GameMenuComponents field wired to a child, the crosshair, a player with camera on a
 * floor, the pickup and event system, and pooled collision sounds. BuildLevel adds a Level with
 * fixed object and star limits, and OpenLevel hands both to GameTest.Open, so they run inside the
 * Level_1 scene-loaded callback on each load of that scene. Whether targets get
 * ZombieTargetManager depends on the active scene's name, so BuildCommon must run once a scene is
 * loaded. Npc, Breakable and KillAndHide build or drive single level objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what a level's scene holds: the player with camera and hand, the pickup, crosshair, game
/// menu, end score, target row, point texts and collision sounds, and the campaign's Level or the
/// arcade's parts.
/// </summary>
public abstract class LevelScene : GameTest
{
    /// <summary>
    /// Static shared clips, so a test can compare a Level's AudioSource clip against them by
    /// reference, as LevelLost does.
    /// </summary>
    protected static readonly AudioClip LoseSound = new AudioClip("lose", 1), VictorySound = new AudioClip("victory", 1);

    protected static GameObject Prefab(GameObject go) => Engine.Prefab(go);

    /// <summary>
    /// Every panel gets a CanvasGroup; the lose, victory, escape and confirm panels start hidden,
    /// and the tests assert when they appear.
    /// </summary>
    protected static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        GameObject panel = Child(name, parent);
        panel.AddComponent<CanvasGroup>();
        panel.SetActive(active);
        return panel;
    }

    /// <summary>The parts that every level has. The player stands at the origin on a floor.</summary>
    protected static void BuildCommon()
    {
        // The menu holds GameMenuComponents, and the children built below are assigned to its
        // fields one by one.
        GameObject menu = Child("GameMenu");
        menu.AddComponent<AudioSource>().playOnAwake = false;
        GameMenuComponents c = menu.AddComponent<GameMenuComponents>();
        menu.AddComponent<GameMenu>();

        c.targetImages = Child("TargetImages", menu);
        // The target icon is built apart from the menu and becomes the prefab TargetManager uses.
        GameObject icon = Child("TargetImage");
        icon.AddComponent<Animator>().enabled = false;
        icon.AddComponent<CanvasGroup>();
        Add<Image>("Icon", icon);
        icon.AddComponent<TargetImage>();

        c.killTexts = Child("KillTexts", menu);
        GameObject pointText = Child("PointText");
        pointText.AddComponent<CanvasGroup>();
        pointText.AddComponent<AudioSource>().clip = new AudioClip("point", 0.5f);
        PointTextManager points = c.killTexts.AddComponent<PointTextManager>();
        points.killTextPrefab = pointText.AddComponent<PointText>();
        // pointText is made a prefab only after PointText is on it, so the prefab carries the
        // component the manager is given.
        Prefab(pointText);

        c.endScore = Panel("EndScore", menu);
        c.endScore.AddComponent<Animator>().enabled = false;
        c.endScore.AddComponent<AudioSource>().playOnAwake = false;
        c.endScore.AddComponent<Button>();
        Score score = c.endScore.AddComponent<Score>();
        (score.scores, score.speed, score.skip, score.victorySound, score.loseSound) = (new int[3], 5, 3, VictorySound, LoseSound);
        // Star1 to Star3, each with a transparent Icon image, become firstStar, secondStar and
        // thirdStar in that order.
        Animator[] stars = Enumerable.Range(1, 3).Select(i => Add<Animator>("Star" + i, c.endScore)).ToArray();
        foreach (Animator star in stars)
        {
            star.enabled = false;
            Add<Image>("Icon", star.gameObject).color = new Color(1, 1, 1, 0);
        }
        (c.firstStar, c.secondStar, c.thirdStar) = (stars[0], stars[1], stars[2]);
        // The three point texts start at "0"; LevelTests reads them back once the score has
        // counted up.
        Text[] texts = new[] { "Morality", "Objects", "Total" }.Select(n => Add<Text>(n, c.endScore)).ToArray();
        foreach (Text text in texts)
            text.text = "0";
        (c.moralityPoints, c.objectPoints, c.total) = (texts[0], texts[1], texts[2]);
        c.loseButtons = Panel("LoseButtons", c.endScore, false);
        c.victoryButtons = Panel("VictoryButtons", c.endScore, false);
        c.fade = Add<Image>("Fade", menu);
        c.fadeText = Add<Text>("FadeText", menu);
        c.escapeMenu = Panel("EscapeMenu", menu, false);
        c.escapeMainButtons = Child("MainButtons", c.escapeMenu);
        c.escapeConfirmButtons = Panel("ConfirmButtons", c.escapeMenu, false);
        c.healthVignet = Add<Image>("HealthVignet", menu);
        // Scenes whose names start with "A" get ZombieTargetManager and all others get
        // TargetManager.
        TargetManager targets = ArcadeScene ? c.targetImages.AddComponent<ZombieTargetManager>() : c.targetImages.AddComponent<TargetManager>();
        targets.prefab = Prefab(icon);

        GameObject crosshair = Child("Crosshair");
        crosshair.AddComponent<Image>();
        crosshair.AddComponent<CanvasGroup>();
        crosshair.AddComponent<CrosshairManager>();

        // The player body is tagged Player, sits at the origin on layer 0 and has a 1×2×1 box; the
        // explosion distances are measured from this point.
        GameObject player = Body("Pelaaja", "Player");
        player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        player.AddComponent<AudioSource>().playOnAwake = false;
        player.AddComponent<Player>();
        player.AddComponent<PlayerMovement>();
        GameObject camera = Child("Camera", player);
        camera.transform.localPosition = new Vector3(0, 0.7f, 0);
        camera.AddComponent<GameCamera>();
        camera.AddComponent<PlayerHand>();
        // A kinematic 100×100 floor centred at y −1.5 and 1 thick has its top at y −1, which is
        // where the player box (2 high, centred at 0) ends.
        GameObject floor = Body("Floor");
        floor.transform.position = new Vector3(0, -1.5f, 0);
        floor.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        floor.GetComponent<Rigidbody>().isKinematic = true;

        Child("PickupManager").AddComponent<PickupManager>();
        Child("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        GameObject sound = Child("CollisionSound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<CollisionSound>();
        // The collision sounds are pooled from the prefab with 2 reserved.
        CollisionSoundManager sounds = Add<CollisionSoundManager>("CollisionSounds");
        (sounds.collisionSoundPrefab, sounds.amountReserved) = (Prefab(sound), 2);
    }

    /// <summary>
    /// A level of 10 objects with an objectLimit of 2 and stars at 40, 80 and 120 points; a single
    /// target worth 50 plus 100 object points gives 150, enough for all three stars.
    /// </summary>
    protected static Level BuildLevel()
    {
        BuildCommon();
        Level level = Add<Level>("Level");
        level.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        (level.initialObjectAmount, level.objectLimit, level.firstStarReq, level.secondStarReq, level.thirdStarReq) = (10, 2, 40, 80, 120);
        return level;
    }

    /// <summary>Opens Level_1 with the level's parts and what extra adds.</summary>
    protected static void OpenLevel(System.Action extra = null) => Open("Level_1", () =>
    {
        // extra runs after BuildLevel in the same scene-loaded callback, so its objects join a
        // scene that already holds the level's parts.
        BuildLevel();
        extra?.Invoke();
    });

    /// <summary>A character with a ragdoll: its body part "Hips" (tagged Hahmo, layer 11) holds the bones.</summary>
    protected static T Npc<T>(string name, Vector3 at, string tag = "Hahmo", System.Action<GameObject> before = null) where T : NPC
    {
        // The root carries Animator, AudioSource, Ragdoll and the NPC; Hips is a Body on layer 11
        // with the given tag, and Head, LeftFoot and RightFoot are its children.
        GameObject npc = Child(name);
        npc.transform.position = at;
        npc.AddComponent<Animator>();
        npc.AddComponent<AudioSource>().playOnAwake = false;
        GameObject hips = Body("Hips", tag, 11, npc);
        foreach (string bone in new[] { "Head", "LeftFoot", "RightFoot" })
            Child(bone, hips);
        // Only child 0, Head, gets an AudioSource.
        hips.transform.GetChild(0).gameObject.AddComponent<AudioSource>().playOnAwake = false;
        // before runs while the root still has no Ragdoll or NPC, so callers can add components to
        // the character first.
        before?.Invoke(npc);
        npc.AddComponent<Ragdoll>();
        T character = npc.AddComponent<T>();
        // NPCTarget gets a material and a death reward of 50, which the level test sees as 50
        // morality points.
        if (character is NPCTarget target)
            (target.material, target.rewardOnDeath) = (new Material(), 50);
        return character;
    }

    /// <summary>Intact child 0 and broken child 1 with one piece, as a breakable object's parent holds them.</summary>
    protected static BreakableObjectParent Breakable(string name, int layer, Vector3 at)
    {
        // Intact (child 0) is tagged Small Object with hardness 3 on the given layer; Broken
        // (child 1) is inactive and holds one Piece raised 0.2; the parent component goes on last,
        // once both children exist.
        GameObject parent = Child(name);
        parent.transform.position = at;
        Body("Intact", "Small Object", layer, parent).AddComponent<BreakableObject>().hardness = 3;
        GameObject broken = Child("Broken", parent);
        broken.AddComponent<BrokenObject>();
        Body("Piece", "Untagged", 0, broken).transform.localPosition = new Vector3(0, 0.2f, 0);
        broken.SetActive(false);
        return parent.AddComponent<BreakableObjectParent>();
    }

    /// <summary>Kills a target and sends its icon the Hide event that ends its fade.</summary>
    protected static void KillAndHide(NPCTarget npc)
    {
        // The icon is read from the target before the kill; Die must return true, and the Hide
        // message then ends the icon's fade.
        TargetImage icon = npc.myTargetImage;
        Xunit.Assert.True(npc.Die());
        icon.SendMessage("Hide");
    }

    protected static GameObject Hips(NPC npc) => npc.transform.Find("Hips").gameObject;

    /// <summary>
    /// The name of the active scene decides arcade or campaign: any name starting with "A" counts
    /// as arcade.
    /// </summary>
    static bool ArcadeScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.StartsWith("A");
}
