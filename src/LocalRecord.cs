/*
 * Stores level records in PlayerPrefs under keys such as "levelstart7" for level 7. Unlocking
 * writes 0 only if no record exists. Saving keeps the highest score. Reading returns -1 for a
 * level that has no record.
 */
using UnityEngine;

public class LocalRecord
{
    private const string LevelPrefix = "levelstart{0}";
    public static void Level_Unlock(uint lv)
    {
        string key = string.Format(LevelPrefix, lv);
        if (PlayerPrefs.HasKey(key)) { return; }
        PlayerPrefs.SetInt(key, 0);
    }

    public static void Level_SaveScore(uint lv, int score)
    {
        string key = string.Format(LevelPrefix, lv);
        // A missing key reads as 0 here, so on a level with no record only a score above 0 is
        // written.
        if (score > PlayerPrefs.GetInt(key))
            PlayerPrefs.SetInt(string.Format(LevelPrefix, lv), score);
    }

    public static int Level_GetScore(uint lv)
    {
        string key = string.Format(LevelPrefix, lv);
        if (PlayerPrefs.HasKey(key)) { return PlayerPrefs.GetInt(key); }
        else return -1;
    }
}
