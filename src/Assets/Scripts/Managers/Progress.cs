/*
 * Keeps campaign level progress, star counts per level, the arcade high score and achievement
 * flags, and writes them to a binary file in Application.persistentDataPath. Every setter that
 * raises a value calls SaveProgress right away, so the file follows each improvement. LoadProgress
 * copies the fields from a deserialized copy, and a binder rejects any type other than Progress
 * and int[]. A corrupt file is deleted, and when no level progress was loaded, defaults are set
 * and saved.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    [Serializable()]
    public class Progress
    {
        private int levelProgress = 0;
        /// <summary>
        /// Null until LoadProgress or ResetCampaignProgress creates the 30-slot array.
        /// </summary>
        private int[] levelStar = null;

        private int arcadePoints;
        /// <summary>
        /// Stored as one less than the wave reached, and -1 means no arcade run has been recorded.
        /// </summary>
        private int arcadeWaves;

        /// <summary>
        /// A bit field in which bit ID is set once achievement ID is unlocked.
        /// </summary>
        private int achievementProgress;

        public const string FILENAME = "progress.gp";

        /// <summary>
        /// Allows only Progress and int[] to be deserialized from the file; any other type name
        /// throws a SerializationException, which LoadProgress catches.
        /// </summary>
        private class ProgressBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Progress).FullName)
                    return typeof(Progress);
                if (typeName == typeof(int[]).FullName)
                    return typeof(int[]);

                throw new SerializationException("Unexpected type in progress file: " + typeName);
            }
        }

        public int LevelProgress
        {
            get { return levelProgress; }
            set
            {
                // Progress only goes up; a lower or equal value is ignored and nothing is saved.
                if (levelProgress < value)
                {
                    levelProgress = value;
                    SaveProgress();
                }
            }
        }

        public int StarAmount(int level)
        {
            // Levels are numbered from 1, so level 1 reads slot 0.
            return levelStar[level - 1];
        }

        public void SetStar(int level, int starAmount)
        {
            // Keeps the best result: a star count no higher than the stored one changes nothing.
            if (levelStar[level - 1] >= starAmount)
                return;

            levelStar[level - 1] = starAmount;
            SaveProgress();
        }

        public int[] ArcadeHighscore
        {
            // Returns the stored waves, which are one less than the wave reached, followed by the
            // points.
            get { return new int[] { arcadeWaves, arcadePoints }; }
            set
            {
                bool changed = false;

                // Index 0 is the wave reached and index 1 the points, and each part is updated on
                // its own. With a stored 3, a value of {5, 1200} stores 4, while {4, 0} leaves it
                // at 3.
                if (value[0] > 0 && value[0]-1 > arcadeWaves)
                {
                    arcadeWaves = value[0]-1;
                    changed = true;
                }
                if (value[1] > arcadePoints)
                {
                    arcadePoints = value[1];
                    changed = true;
                }

                if (changed)
                    SaveProgress();
            }
        }

        public void UnlockAchievement(int ID)
        {
            if (!IsAchievementUnlocked(ID))
            {
                AchievementManager.instance.UnlockAchievement(
                    LocalizationManager.instance.GetLocalizedValue("achievement_" + ID));

                // Sets bit ID; ID 3 sets the value-8 bit.
                achievementProgress = achievementProgress | (1 << ID);
                SaveProgress();
            }
        }

        public bool IsAchievementUnlocked(int ID)
        {
            return ((achievementProgress >> ID) & 1) == 1;
        }

        public bool AllAchievementsUnlocked()
        {
            // 255 is bits 0 through 7, so this is true only when exactly achievements 0 to 7 are
            // unlocked and no others.
            return achievementProgress == 255;
        }

        public void SaveProgress()
        {
            Debug.Log("Attempting to save progress...");

            BinaryFormatter formatter = new BinaryFormatter();

            try
            {
                // FileMode.Create truncates any earlier file, so each save replaces the whole
                // file.
                using (FileStream saveFile = new FileStream(Path.Combine(Application.persistentDataPath, FILENAME), FileMode.Create))
                {
                    formatter.Serialize(saveFile, this);
                }
            }
            catch (IOException e)
            {
                Debug.Log("Failed to save progress.");
                Debug.LogError(e.StackTrace);
            }
        }

        public void LoadProgress()
        {
            if (File.Exists(Path.Combine(Application.persistentDataPath, FILENAME)))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ProgressBinder();
                bool failed = false;

                using (FileStream saveFile = new FileStream(Path.Combine(Application.persistentDataPath, FILENAME), FileMode.Open))
                {
                    try
                    {
                        // Fields are copied one by one into this instance, so references other
                        // scripts hold to it stay valid.
                        Progress loaded = (Progress)formatter.Deserialize(saveFile);
                        levelProgress = loaded.levelProgress;
                        levelStar = loaded.levelStar;
                        arcadeWaves = loaded.arcadeWaves;
                        arcadePoints = loaded.arcadePoints;
                        achievementProgress = loaded.achievementProgress;

                        Debug.Log("Successfully loaded progress.");
                    }
                    catch (SerializationException e)
                    {
                        Debug.LogError(e.StackTrace);
                        Debug.Log("Failed to load progress. Deleting old progress file.");
                        failed = true;
                    }
                }

                // Deletes the file only after the stream has been closed by the using block.
                if (failed)
                    Reset();
            }

            // Applies when nothing was loaded or the load failed on a fresh instance: the campaign
            // starts at level 1 with 30 empty star slots and no arcade record.
            if (levelProgress == 0)
            {
                this.levelProgress = 1;
                this.levelStar = new int[30];
                arcadeWaves = -1;
                arcadePoints = 0;
                SaveProgress();
            }
        }

        public void ResetCampaignProgress()
        {
            this.levelProgress = 1;
            this.levelStar = new int[30];
            SaveProgress();
        }

        public void ResetArcadeHighscore()
        {
            arcadeWaves = -1;
            arcadePoints = 0;
            SaveProgress();
        }

        public void ResetAchievements()
        {
            this.achievementProgress = 0;
            SaveProgress();
        }

        public void Reset()
        {
            // Deletes only the file; the values in memory are left as they are.
            File.Delete(Path.Combine(Application.persistentDataPath, FILENAME));
        }
    }
}
