using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scene from cleared PlayerPrefs and catches the console lines.
public abstract class SceneTest
{
    protected readonly StringWriter console = new StringWriter();

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(console);
    }

    // Builds the scene with the example's builder, changed by tweak before Awake, and loads it.
    protected static LevelManager Load(Action<LevelManager> tweak = null)
    {
        Engine.scenes[0] = () =>
        {
            Scene.Build();
            tweak?.Invoke(Object.FindObjectOfType<LevelManager>());
        };
        Engine.Load(0);
        return Object.FindObjectOfType<LevelManager>();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(Program.Do(command));
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static void Segment(LevelManager lm, int negative, int positive)
    {
        lm.segments = new List<SegmentInfo> { new SegmentInfo { minNegative = negative, maxNegative = negative, minPositive = positive, maxPositive = positive, levelRatio = 1.1f } };
    }

    protected static List<StairObject> Stairs(LevelManager lm)
    {
        return Enumerable.Range(0, lm.levelParent.childCount).Select(i => lm.levelParent.GetChild(i).GetComponent<StairObject>()).ToList();
    }

    protected static int Row(LevelManager lm, StairObject s)
    {
        return Mathf.RoundToInt(s.transform.localPosition.z / lm.blockZSeparation);
    }

    // The stair of a row in the player's column, where it hops when not steered.
    protected static StairObject InPath(LevelManager lm, int row)
    {
        return Stairs(lm).First(s => Row(lm, s) == row && Math.Abs(s.transform.localPosition.x - 0.8f) < 0.01f);
    }

    // Swaps a stair with the one in the player's column of its row.
    protected static void IntoPath(LevelManager lm, StairObject s)
    {
        StairObject there = InPath(lm, Row(lm, s));
        Vector3 at = s.transform.localPosition;
        s.transform.localPosition = there.transform.localPosition;
        there.transform.localPosition = at;
    }
}
