/*
 * Keeps the player's progress in static fields and mirrors it to PlayerPrefs under fixed keys.
 * LoadGame fills the fields from storage, and SaveGame writes all of them back and flushes.
 * CheckUnlockedLevel and the three tutorial setters change a field and then save at once, so
 * progress is stored the moment it changes. currentLevel is held in memory only and is never
 * saved.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BOX {
    public static class PersistenceUtil {

        public const string UNDOES_USED_KEY = "UNDOES_USED";
        public const string UNLOCKED_LEVEL_KEY = "UNLOCKED_LEVEL";

        public const string COLLECT_TUTORIAL_KEY = "COLLECT_TUTORIAL";
        public const string REWIND_TUTORIAL_KEY = "REWIND_TUTORIAL";
        public const string PORTAL_TUTORIAL_KEY = "PORTAL_TUTORIAL";

        /// <summary>
        /// Level indices. Both start at 0 until LoadGame runs.
        /// </summary>
        public static int unlockedLevel = 0;
        public static int undoesUsed = 0;

        public static bool collectTutorialComplete = false;
        public static bool rewindTutorialComplete = false;
        public static bool portalTutorialComplete = false;

        /// <summary>
        /// Set by the level-loading code elsewhere and read by CheckUnlockedLevel. It is not
        /// written by SaveGame.
        /// </summary>
        public static int currentLevel = 0;

        /// <summary>
        /// Any missing key reads as 0, so a first launch gives level 0 unlocked, no undoes and
        /// every tutorial pending. Tutorial flags are stored as 1 or 0.
        /// </summary>
        public static void LoadGame() {
            undoesUsed = PlayerPrefs.GetInt(UNDOES_USED_KEY, 0);
            unlockedLevel = PlayerPrefs.GetInt(UNLOCKED_LEVEL_KEY, 0);

            collectTutorialComplete = PlayerPrefs.GetInt(COLLECT_TUTORIAL_KEY, 0) == 1;
            rewindTutorialComplete  = PlayerPrefs.GetInt(REWIND_TUTORIAL_KEY,  0) == 1;
            portalTutorialComplete  = PlayerPrefs.GetInt(PORTAL_TUTORIAL_KEY,  0) == 1;
        }

        /// <summary>
        /// Raises unlockedLevel to currentLevel + 1 only when that is higher. For example, current
        /// 3 with unlocked 2 gives 4, saves and returns true. Current 3 with unlocked 4 changes
        /// nothing and returns false.
        /// </summary>
        public static bool CheckUnlockedLevel() {
            if (currentLevel + 1 > unlockedLevel) {
                unlockedLevel = currentLevel + 1;
                SaveGame(); 
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each tutorial setter writes the whole save, not just its own flag.
        /// </summary>
        public static void CollectTutorialComplete()
        {
            collectTutorialComplete = true;
            SaveGame();
        }

        public static void RewindTutorialComplete()
        {
            rewindTutorialComplete = true;
            SaveGame();
        }

        public static void PortalTutorialComplete()
        {
            portalTutorialComplete = true;
            SaveGame();
        }

        /// <summary>
        /// Writes all five keys together. PlayerPrefs.Save then flushes them to disk, so a crash
        /// afterwards keeps the values.
        /// </summary>
        public static void SaveGame() {

            PlayerPrefs.SetInt(UNDOES_USED_KEY, undoesUsed);
            PlayerPrefs.SetInt(UNLOCKED_LEVEL_KEY, unlockedLevel);

            PlayerPrefs.SetInt(COLLECT_TUTORIAL_KEY,  collectTutorialComplete ? 1 : 0);
            PlayerPrefs.SetInt(REWIND_TUTORIAL_KEY,   rewindTutorialComplete  ? 1 : 0);
            PlayerPrefs.SetInt(PORTAL_TUTORIAL_KEY,   portalTutorialComplete  ? 1 : 0);

            PlayerPrefs.Save(); 
        }
    }
}
