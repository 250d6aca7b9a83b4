using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the level as the example does, in Russian; the first step runs Awake and Start.
/// </summary>
public abstract class LevelTest
{
    protected readonly FirstPersonMovement player;

    protected LevelTest()
    {
        GameManager.ChangeLanguage("RU");
        Scenes.Register();
        Host.Load("Level");
        player = Object.FindObjectOfType<FirstPersonMovement>();
    }

    protected static GameObject Named(string name) => Host.objects.First(g => g.name == name);

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static void Hold(int frames, params KeyCode[] keys)
    {
        Host.Hold(keys);
        Host.Step(frames);
    }

    /// <summary>Holds the keys for a frame and lets go for one, so the next press is new.</summary>
    protected static void Press(params KeyCode[] keys)
    {
        Hold(1, keys);
        Hold(1);
    }
}
