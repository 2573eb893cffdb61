using System;
using UnityEngine;
using Xunit;

// The stand-in's scene and PlayerPrefs are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    /// <summary>
    /// Clears the stand-in, sets the PlayerPrefs that the level-selection screen and earlier
    /// levels would leave, builds the example's scene and runs its first frame.
    /// </summary>
    public static T Open<T>(Func<T> build, int levelNumber = 1, int totalScore = 0)
    {
        Host.Reset();
        PlayerPrefs.SetInt("LevelNumber", levelNumber);
        PlayerPrefs.SetInt("TotalScore", totalScore);
        var scene = build();
        Host.Frame(0.02f);
        return scene;
    }
}
