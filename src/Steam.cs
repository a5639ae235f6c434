using Assets.Scripts.Managers;
using UnityEngine;

/// <summary>
/// The game's front to its saved progress. Kept across scenes; the first instance wins. The public
/// figures follow Progress after every change.
/// </summary>
public class Steam : MonoBehaviour
{
    /// <summary>
    /// The value is the achievement's bit in Progress.
    /// </summary>
    public enum Achievement
    {
        ACH_DOUBLE = 0,
        ACH_TRIPLE = 1,
        ACH_HELICOPTER = 2,
        PigeonDeath = 3,
        BirdDeath = 4,
        ACH_SOFT = 7
    }

    public static Steam instance;

    [HideInInspector] public int levelsUnlocked;
    [HideInInspector] public int[] levelStars;
    [HideInInspector] public int arcadeWaves;
    [HideInInspector] public int arcadePoints;
    [HideInInspector] public bool allAchievementsUnlocked;

    private Progress progress;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        progress = new Progress();
        progress.LoadProgress();
        UpdateFigures();
    }

    private void UpdateFigures()
    {
        levelsUnlocked = progress.LevelProgress;
        levelStars = new int[30];
        for (int i = 0; i < levelStars.Length; i++)
            levelStars[i] = progress.StarAmount(i + 1);
        int[] arcade = progress.ArcadeHighscore;
        arcadeWaves = arcade[0];
        arcadePoints = arcade[1];
        allAchievementsUnlocked = progress.AllAchievementsUnlocked();
    }

    /// <summary>
    /// Saves the stars of a finished level and unlocks the next one.
    /// </summary>
    public void SetStar(int level, int stars)
    {
        progress.SetStar(level, stars);
        progress.LevelProgress = level + 1;
        UpdateFigures();
    }

    public void SetArcadeHighscore(int waves, int points)
    {
        progress.ArcadeHighscore = new int[] { waves, points };
        UpdateFigures();
    }

    public void UnlockAchievement(Achievement achievement)
    {
        progress.UnlockAchievement((int)achievement);
        UpdateFigures();
    }

    public bool IsAchievementUnlocked(int ID)
    {
        return progress.IsAchievementUnlocked(ID);
    }

    public void ResetCampaignProgress()
    {
        progress.ResetCampaignProgress();
        UpdateFigures();
    }

    public void ResetArcadeHighscore()
    {
        progress.ResetArcadeHighscore();
        UpdateFigures();
    }
}
