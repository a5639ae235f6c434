/*
 * Plays the campaign level from LevelScene through winning, losing and pausing. The first test
 * kills the only target to reach the end score, checks points, stars and saved progress, then
 * retries into a loss and leaves through the Loading scene. The second test drives each way of
 * losing (falling, a walker escaping, running it over, blasts), and LevelLost waits out each
 * reload and returns the fade text. The third checks what Escape pauses and that an open PC stops
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : LevelScene
{
    /// <summary>
    /// Read on every use, because each reload brings a new GameMenuComponents instance.
    /// </summary>
    static GameMenuComponents Components => GameMenuComponents.instance;

    [Fact]
    public void LastTargetGoneShowsTheScoreAndSavesStars()
    {
        NPCTarget npc = null;
        OpenLevel(() => npc = Npc<NPCTarget>("Target", new Vector3(3, 0, 0)));
        Engine.Run(1);
        KillAndHide(npc);
        // With the last target gone, the end score opens, the target row hides, and the cursor is
        // freed as input is taken away.
        Assert.True(Components.endScore.activeSelf && !Components.targetImages.activeSelf);
        Assert.Equal((CursorLockMode.None, false), (Cursor.lockState, Player.UserInput));
        Engine.Run(1);

        // OnVisible is sent by hand; RunUntil then waits for the count to end on the victory
        // buttons.
        Components.endScore.SendMessage("OnVisible");
        Assert.True(Engine.RunUntil(() => Components.victoryButtons.activeSelf));
        // 50 from the target's rewardOnDeath plus 100 object points gives the total of 150.
        Assert.Equal(new[] { "50", "100", "150" }, new[] { Components.moralityPoints.text, Components.objectPoints.text, Components.total.text });
        Assert.True(Components.firstStar.enabled && Components.secondStar.enabled && Components.thirdStar.enabled);
        // Three stars are saved for level index 0 and two levels are now unlocked.
        Assert.Equal((3, 2), (Steam.instance.levelStars[0], Steam.instance.levelsUnlocked));

        // Skip jumps to the final values; too few points lose.
        Level first = Level.instance;
        // Retry reloads Level_1, and the handler added by OpenLevel is still subscribed, so the
        // scene is rebuilt and npc points to the new target.
        Components.GetComponent<GameMenu>().Retry();
        Assert.True(Engine.RunUntil(() => Level.instance != null && Level.instance != first));
        // With objectsLeft, objectLimit, the reward and health all at zero, the total ends at "0"
        // and the level is lost.
        Level.instance.objectsLeft = 0;
        Level.instance.objectLimit = 0;
        Engine.Step();
        npc.rewardOnDeath = 0;
        npc.Health = 0;
        npc.myTargetImage.SendMessage("Hide");
        Components.endScore.SendMessage("OnVisible");
        Engine.Run(1);
        Assert.True(Components.loseButtons.activeSelf);
        // The lose buttons are hidden by hand so that the next assert shows Skip itself brings
        // them back.
        Components.loseButtons.SetActive(false);
        Score.instance.Skip();
        Assert.Equal("0", Components.total.text);
        Assert.True(Components.loseButtons.activeSelf);

        // NextLevel passes through the Loading scene with Level_2 set as the level to load.
        Components.GetComponent<GameMenu>().NextLevel();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Loading"));
        Assert.Equal("Level_2", Loading.level);
        // Level_1 is loaded again and rebuilt by the same handler, so leaving for the menu can be
        // checked from a fresh level.
        SceneManager.LoadScene("Level_1");
        Engine.Step();
        Engine.Step();
        Components.GetComponent<GameMenu>().SelectLevel("Menu");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Loading"));
        Assert.True(Loading.toPrison);
    }

    /// <summary>Runs until the level has reloaded after its fade, and returns the text shown meanwhile.</summary>
    static string LevelLost()
    {
        // The lost Level is kept so the wait can tell when it is destroyed and a new one exists;
        // after 0.6 s the fade text is read, and the lost level must have the lose clip set.
        Level lost = Level.instance;
        Engine.Run(0.6f);
        string text = Components.fadeText.text;
        Assert.Equal(LoseSound, lost.GetComponent<AudioSource>().clip);
        Assert.True(Engine.RunUntil(() => lost == null && Level.instance != null, 300));
        return text;
    }

    [Fact]
    public void FallingEscapingRunningOverAndBlastsLoseTheLevel()
    {
        SolidObject chair = null;
        OpenLevel(() =>
        {
            // The RotationMachine goes in first; GameTest.Reset clears RotationMachine.machines
            // between tests.
            Child("Pilvituuli").AddComponent<RotationMachine>();
            Child("AirTrigger").AddComponent<AirTrigger>();
            chair = Body("Chair").AddComponent<SolidObject>();
            // The exit's reachKey and the fail script's loseTextKey are both "you_fell", so
            // escaping and running over show the same text as falling.
            EscapeWaypoint exit = Child("Exit").AddComponent<EscapeWaypoint>();
            exit.reachKey = "you_fell";
            NPCMovement walker = Npc<RunOverNPC>("Walker", new Vector3(0, 0, 4)).gameObject.AddComponent<NPCMovement>();
            walker.waypoints = new List<Waypoint> { exit };
            // A stopping distance of 0.5 and the "Move" animator tag let the walker head for its
            // single waypoint, the exit.
            walker.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>().stoppingDistance = 0.5f;
            walker.GetComponent<Animator>().stateTag = "Move";
            walker.GetComponent<NPC>().failScript = Child("Fail").AddComponent<Fail>();
            walker.GetComponent<NPC>().failScript.loseTextKey = "you_fell";
        });
        AirTrigger air = Object.FindObjectOfType<AirTrigger>();
        // A chair entering the air trigger costs one object: 10 becomes 9, and its threshold reads
        // 1.
        air.SendMessage("OnTriggerEnter", chair.GetComponent<Collider>());
        Assert.Equal((9, 1f), (Level.instance.objectsLeft, chair.threshold));
        // The player entering the trigger loses input and then the level.
        air.SendMessage("OnTriggerEnter", Player.instance.GetComponent<Collider>());
        Assert.False(Player.UserInput);
        Assert.Equal("You fell", LevelLost());

        // The walker reaches the exit.
        Assert.True(Engine.RunUntil(() => Components.endScore == null, 500));
        Assert.Equal("You fell", LevelLost());

        // The walker is found again after the reload; a layer-17 body hits its hips at 6 units per
        // second sideways.
        Hit(Hips(Object.FindObjectOfType<RunOverNPC>()), Body("Car", "Untagged", 17), new Vector3(6, 0, 0));
        Assert.Equal("You fell", LevelLost());

        // A blast 3 units away costs 90 health of 100; the second one kills.
        for (int i = 0; i < 2; i++)
            Engine.Build(() =>
            {
                GameObject blast = Child("Blast");
                blast.transform.position = new Vector3(0, 0, 3);
                blast.AddComponent<ParticleSystem>();
                // Mask 1 covers only layer 0, where the player body is.
                blast.AddComponent<Explosion>().layerMask = 1;
            });
        // Each blast 3 units away takes 100 × (1 − 3/30) = 90, so 100 − 90 − 90 = −80.
        Assert.Equal(-80, Player.Health, 1);
        // A death from blasts loses the level with an empty fade text.
        Assert.Equal("", LevelLost());
    }

    [Fact]
    public void EscapePausesUnlessThePcOrEndScoreIsOpen()
    {
        OpenLevel();
        // Escape opens the menu: time stops, the cursor is freed and shown, input is taken away
        // and the crosshair fades to 0.
        Press(KeyCode.Escape);
        Assert.True(Components.escapeMenu.activeSelf && !Components.endScore.activeSelf);
        CanvasGroup crosshair = Object.FindObjectOfType<CrosshairManager>().GetComponent<CanvasGroup>();
        Assert.Equal((0f, CursorLockMode.None, false, 0f, true), (Time.timeScale, Cursor.lockState, Player.UserInput, crosshair.alpha, Cursor.visible));
        // AskQuit and RefuseQuit swap the confirm buttons and the main buttons back and forth.
        GameMenu.instance.AskQuit();
        Assert.True(Components.escapeConfirmButtons.activeSelf && !Components.escapeMainButtons.activeSelf);
        GameMenu.instance.RefuseQuit();
        Assert.True(!Components.escapeConfirmButtons.activeSelf && Components.escapeMainButtons.activeSelf);
        // A second Escape undoes every part of the pause.
        Press(KeyCode.Escape);
        Assert.Equal((false, 1f, true, CursorLockMode.Locked, 1f, false), (Components.escapeMenu.activeSelf, Time.timeScale, Player.UserInput, Cursor.lockState, crosshair.alpha, Cursor.visible));

        // The step lets the open PC run before Escape is pressed, and with it open Escape shows no
        // menu.
        Engine.Build(() => Body("PC").AddComponent<PC>().open = true);
        Engine.Step();
        Press(KeyCode.Escape);
        Assert.False(Components.escapeMenu.activeSelf);
    }
}
