/*
 * Checks the single rules that the job tests rest on: how a level's rows, hazards and target are
 * sized, how Interpolate bounds a step, how input follows pointers, how scores colour the display
 * and keep the perfect streak, and how odd saved values and repeated launches are handled. Most
 * tests load the scene once and then call the game's own methods directly instead of going through
 * host commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : SceneTest
{
    static int Target(LevelManager lm)
    {
        // Reads the target from the last word of targetScoreText, for example 12 from "Target
        // Score: 12".
        return int.Parse(lm.targetScoreText.text.Split(' ').Last());
    }

    static int MaxPayout(LevelManager lm)
    {
        // The most a run can earn: the best incremental stair of each row, summed. Rows with no
        // incremental stair add nothing.
        return Stairs(lm).Where(s => s.stairType == StairType.Incremental).GroupBy(s => Row(lm, s)).Sum(g => g.Max(s => s.scoreValue));
    }

    [Fact]
    public void GenerateWorldSizesRowsHazardsAndTarget()
    {
        // Each case gives a level with its expected rows and its empty and spike counts, and
        // cracked stairs must match the spike count. Rows grow by two a level, 40 at level 1 and
        // 62 at level 12, but level 40 has 70.
        var levels = new (int level, int rows, int empty, int spike)[] { (1, 40, 0, 0), (5, 48, 0, 0), (9, 56, 3, 0), (12, 62, 5, 3), (40, 70, 10, 10) };
        foreach (var c in levels)
        {
            PlayerPrefs.SetInt(PrefsKeys.current_level, c.level);
            LevelManager lm = Load();
            List<StairObject> stairs = Stairs(lm);
            var rows = stairs.GroupBy(s => Row(lm, s)).ToList();
            Assert.Equal(c.rows, rows.Count);
            Assert.All(rows, r => Assert.Equal(lm.xPoints, r.Select(s => s.transform.localPosition.x).OrderBy(x => x)));
            Assert.Equal(c.empty, stairs.Count(s => s.stairType == StairType.Empty));
            Assert.Equal(c.spike, stairs.Count(s => s.stairType == StairType.Spike));
            Assert.Equal(c.spike, stairs.Count(s => s.stairType == StairType.Cracked));
            Assert.Equal(lm.startTargetScore + lm.targetScoreIncrement * (c.level - 1), Target(lm));
        }

        PlayerPrefs.SetInt(PrefsKeys.current_level, 1);
        // A target of 1000 cannot be reached, so it drops to the payout rounded down to a multiple
        // of 10. For example, a payout of 437 gives 430, which is within 9 below the payout and a
        // multiple of 10 below 1000.
        LevelManager unpayable = Load(l => l.startTargetScore = 1000);
        int target = Target(unpayable), payout = MaxPayout(unpayable);
        Assert.InRange(target, payout - 9, payout);
        Assert.Equal(0, (1000 - target) % 10);
    }

    [Fact]
    public void InterpolateForcesTheStepIntoItsRangeWithoutOvershoot()
    {
        PlayerController pc = Load().player;
        // The step is the distance times the third argument, 0.8 × 0.16 = 0.128, clamped to the
        // min and max. A distance of 10 gives 0.5, -10 gives -0.5 with its sign kept, 0.001 is
        // raised to 0.01, but never past the remaining 0.005. A sixth argument of 0.5 gives 0.253.
        Assert.Equal(0.128f, pc.Interpolate(0f, 0.8f, 0.16f, 0.001f, 0.5f), 4);
        Assert.Equal(0.5f, pc.Interpolate(0f, 10f, 1f, 0.001f, 0.5f), 4);
        Assert.Equal(-0.5f, pc.Interpolate(0f, -10f, 1f, 0.001f, 0.5f), 4);
        Assert.Equal(0.01f, pc.Interpolate(0f, 1f, 0.001f, 0.01f, 0.5f), 4);
        Assert.Equal(0.005f, pc.Interpolate(0f, 0.005f, 0.0001f, 0.01f, 0.5f), 4);
        Assert.Equal(0.253f, pc.Interpolate(0f, 0.8f, 0.16f, 0.001f, 0.5f, 0.5f), 3);
    }

    [Fact]
    public void InputFollowsOnlyTheFirstPointer()
    {
        Load();
        Do("play");
        PlayerInput input = Find<PlayerInput>();
        // Pointer 0 drags 378 pixels to the right, which gives a ratio of 1.
        input.OnPointerDown(new PointerEventData { position = new Vector2(540f, 960f), pointerId = 0 });
        input.OnDrag(new PointerEventData { position = new Vector2(918f, 960f), pointerId = 0 });
        Assert.Equal(1f, input.GetRatioX(), 3);

        // A second pointer is ignored while the first is down. The ratio is worked out again from
        // the stored drag on each call, so setting screenDragRatio to 0.35 turns it into 2.
        input.OnPointerDown(new PointerEventData { position = new Vector2(0f, 960f), pointerId = 1 });
        input.OnDrag(new PointerEventData { position = new Vector2(0f, 960f), pointerId = 1 });
        Assert.Equal(1f, input.GetRatioX(), 3);
        input.screenDragRatio = 0.35f;
        Assert.Equal(2f, input.GetRatioX(), 3);

        // Once pointer 0 lifts, a new press by pointer 1 starts a fresh drag at ratio 0.
        input.OnPointerUp(new PointerEventData { position = new Vector2(918f, 960f), pointerId = 0 });
        input.OnPointerDown(new PointerEventData { position = new Vector2(918f, 960f), pointerId = 1 });
        Assert.Equal(0f, input.GetRatioX(), 3);
    }

    [Fact]
    public void ScoreColoursAndThePerfectStreak()
    {
        LevelManager lm = Load();
        Do("play");
        // A negative score turns both the display and the status red. After adding 5, the total of
        // 2 is under the target and uses the day colour. Adding target - 2 brings it exactly to
        // the target, which turns it green.
        lm.OnStairJumped(-3, StairType.Decremental);
        Assert.Equal("-3", lm.scoreDisplay.text);
        Assert.Equal(lm.redCol, lm.scoreDisplay.color);
        Assert.Equal(lm.redCol, lm.scoreStatus.color);
        lm.OnStairJumped(5, StairType.Incremental);
        Assert.Equal(Find<DayNight>().scoreDay, lm.scoreDisplay.color);
        lm.OnStairJumped(Target(lm) - 2, StairType.Incremental);
        Assert.Equal(lm.greenCol, lm.scoreDisplay.color);

        // Landing on a normal stair keeps the perfect streak, which gives x2. An incremental
        // landing resets it, so the pitch goes back to 1 and the next perfect shows x1.
        lm.OnNormalStairPerfect();
        lm.OnStairJumped(0, StairType.Normal);
        lm.OnNormalStairPerfect();
        Assert.Equal("Perfect \n x2", lm.perfText.text);
        lm.OnStairJumped(1, StairType.Incremental);
        Assert.Equal(1f, lm.perfSource.pitch);
        lm.OnNormalStairPerfect();
        Assert.Equal("Perfect \n x1", lm.perfText.text);
    }

    [Fact]
    public void StoredSwitchValuesOtherThanOneOrTwoChangeNothing()
    {
        LevelManager lm = Load();
        // 3 and 0 are neither 1 (on) nor 2 (off), so sound and vibration stay on, and pressing the
        // switches leaves the stored 3 as it was.
        PlayerPrefs.SetInt("SoundStatus", 3);
        PlayerPrefs.SetInt("VibrationStatus", 0);
        Do("settings");
        Assert.True(lm.canSound && lm.player.canSound && lm.canVib);

        Do("sound", "vibration");
        Assert.True(lm.canSound && lm.canVib);
        Assert.Equal(3, PlayerPrefs.GetInt("SoundStatus"));
    }

    [Fact]
    public void FeedbackCountAndDontShowAndSdksOnlyOnce()
    {
        // A launch count of 5 shows the panel and resets LC to 0. With ShowFeed set, the panel
        // stays hidden and LC stays at 5.
        PlayerPrefs.SetInt("LC", 5);
        Assert.True(Load().feedPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("LC"));

        PlayerPrefs.SetInt("LC", 5);
        PlayerPrefs.SetInt("ShowFeed", 1);
        Assert.False(Load().feedPanel.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("LC"));

        // Two loads in one test start the SDKs only once, since the first load stores InitSdk.
        Assert.Single(Regex.Matches(console.ToString(), "FB initialised"));
    }
}
