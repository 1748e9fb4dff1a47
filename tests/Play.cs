using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene and plays it as a player does; the engine's state is static, so tests
/// run one at a time.
/// </summary>
public static class Play
{
    public static StringWriter Output;

    public static void Start(int seed = 3, int width = 750, int height = 1334)
    {
        Output = new StringWriter();
        Console.SetOut(Output);
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(seed);
        Screen.width = width;
        Screen.height = height;
        GameScene.Load();
        GameScene.Wait(1);
    }

    public static Transform Ball => Player._Instance.transform;

    public static int Score => GameController._Instance.Score;

    /// <summary>
    /// The rings still in the tower, top first.
    /// </summary>
    public static OneCircleItem[] Rings => UnityEngine.Object.FindObjectsOfType<OneCircleItem>()
        .Where(r => r.transform.parent != null).OrderByDescending(r => r.transform.position.y).ToArray();

    /// <summary>
    /// An angle seen from the ball, from -180 to 180; the ball stands at 0.
    /// </summary>
    public static float FromBall(float angle) => ((angle - 180) % 360 + 540) % 360 - 180;

    public static float[] Gaps(OneCircleItem ring) => Children(ring, "yuan").Where(t => !t.gameObject.activeSelf).Select(GameScene.Angle).ToArray();

    public static float[] Spikes(OneCircleItem ring) => Children(ring, "ci").Where(t => t.gameObject.activeInHierarchy).Select(GameScene.Angle).ToArray();

    private static Transform[] Children(OneCircleItem ring, string tag)
    {
        var all = new System.Collections.Generic.List<Transform>();
        ring.GetComponentsInChildren(true, all);
        return all.Where(t => t.tag == tag).ToArray();
    }

    /// <summary>
    /// Drags the tower so that this angle comes under the ball, while the ball is in the air.
    /// </summary>
    public static void TurnTo(float angle)
    {
        Until(() => Player._Instance.rigBody.velocity.y > 0.5f, 2);
        GameScene.Drag(FromBall(angle));
    }

    /// <summary>
    /// Runs frames until the condition holds, or the seconds run out.
    /// </summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += GameScene.FrameTime)
        {
            GameScene.Wait(GameScene.FrameTime);
        }
        return condition();
    }

    private static bool Holds(float[] angles, float angle) => angles.Any(a => Math.Abs(FromBall(a - angle + 180)) < 1);

    /// <summary>
    /// Drops the ball through a gap of the top ring above no spike of the next one, onto a tile of
    /// it where there is one.
    /// </summary>
    public static void PassRing()
    {
        var rings = Rings;
        int score = Score;
        TurnTo(Gaps(rings[0]).OrderBy(gap => Holds(Gaps(rings[1]), gap)).First(gap => !Holds(Spikes(rings[1]), gap)));
        Assert.True(Until(() => Score > score, 2));
    }

    /// <summary>
    /// Passes rings until the top one has a spike, then drops the ball on it.
    /// </summary>
    public static void DieOnSpike()
    {
        GameScene.Click("startBtn");
        while (Spikes(Rings[0]).Length == 0)
        {
            PassRing();
        }
        TurnTo(Spikes(Rings[0])[0]);
        Assert.True(Until(() => GameController._Instance.GameState == GameState.GameOver, 2));
    }
}
