using UnityEngine;

/// <summary>
/// Keeps the level-selection progress: the stars won on each level and the levels unlocked, for
/// the level-selection screen to read.
/// </summary>
public class LevelManger : MonoBehaviour
{
    public static LevelManger ins;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Records the stars won on the level just played (LevelNumber) and unlocks the level after it.
    /// </summary>
    public void LevelCompleted(int stars)
    {
        int level = PlayerPrefs.GetInt("LevelNumber");
        PlayerPrefs.SetInt("LevelStars" + level, stars);
        PlayerPrefs.SetInt("LevelUnlocked" + (level + 1), 1);
    }
}
