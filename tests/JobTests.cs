/*
 * Drives the game through scene loads and the host's text commands, one job a test, and checks
 * what the player would see: labels, panels, positions, colours, saved PlayerPrefs and the lines
 * written to the console. Each test starts from cleared PlayerPrefs. Load builds a fresh scene,
 * and Do runs commands such as play, wait, drag, key or a button name in order and asserts that
 * each one is accepted. Several tests load the scene more than once, so they fetch components
 * again with Find after each reload instead of keeping the old references.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, driven as the example host drives the game.
public class JobTests : SceneTest
{
    [Fact]
    public void LevelSetUpReadsTheSavedLevelAndBuildsItsRows()
    {
        PlayerPrefs.SetInt(PrefsKeys.current_level, 3);
        LevelManager lm = Load();

        Assert.Equal("LEVEL 3", lm.levelDisplay.text);
        Assert.Equal("3", lm.currLevel.text);
        Assert.Equal("4", lm.nxtLevel.text);
        Assert.StartsWith("Target Score: ", lm.targetScoreText.text);
        // Level 3 has 44 rows, two more than level 1's 40 as the rows table in the rule tests
        // shows. Each row holds one stair per x point, so 44 × 4 stairs sit under levelParent, and
        // the finish line lies one separation past the last row, which is row 43.
        Assert.Equal(44 * 4, lm.levelParent.childCount);
        Assert.Equal(44 * lm.blockZSeparation, lm.finishLine.position.z, 3);
        // A negative stair already wears the theme's decremental colour when the level is built.
        StairObject negative = Stairs(lm).First(s => s.stairType == StairType.Decremental);
        Assert.Equal(lm.currentColorTheme.decrementalColor, negative.meshRenderer.material.color);
        Assert.Contains("progression Start", console.ToString());
    }

    [Fact]
    public void PlayHidesTheStartPanelAndStartsTheRun()
    {
        LevelManager lm = Load();
        // Before play only the start panel is up, and the input panel appears later together with
        // the in-game panel.
        Assert.True(Find<UIManager>().startPanel.activeSelf);
        Assert.False(Find<UIManager>().inputPanel.activeSelf);

        Do("play");

        UIManager ui = Find<UIManager>();
        Assert.False(ui.startPanel.activeSelf);
        Assert.True(ui.igPanel.activeSelf && ui.inputPanel.activeSelf);
        Assert.Equal("0", lm.scoreDisplay.text);
        // The play command alone already moves the player past playerStartZ.
        Assert.True(lm.player.transform.position.z > lm.playerStartZ);
    }

    [Fact]
    public void PlayerHopsUpRowByRowAndTheCameraFollows()
    {
        LevelManager lm = Load();
        float cameraZ = Find<CameraController>().transform.position.z;

        Do("play", "wait 1");

        Vector3 pos = lm.player.transform.position;
        // The expected z counts 61 frames of 1/60 s at moveSpeed and is checked to 2 decimals.
        Assert.Equal(lm.playerStartZ + lm.moveSpeed * 61 / 60f, pos.z, 2);
        // rowsPassed is the last row reached. The height must lie between that row's level plus
        // minY and the next row's level plus the highest jump, which holds at any point of a hop.
        int rowsPassed = (int)(pos.z / lm.blockZSeparation);
        Assert.InRange(pos.y, rowsPassed * lm.incrementY + lm.player.minY, (rowsPassed + 1) * lm.incrementY + lm.player.maxJumpY);
        Assert.True(Find<CameraController>().transform.position.z > cameraZ + 10f);
    }

    [Fact]
    public void DragSteersThePlayerWithinMaxX()
    {
        LevelManager lm = Load();
        // Before play, a drag leaves the player in its own column at x 0.8. The same drag after
        // play moves it to 2.4, and a far drag of 2000 stops it at maxX.
        Do("drag 242", "wait 0.2");
        Assert.Equal(0.8f, lm.player.transform.position.x, 3);

        Do("play", "drag 242", "wait 0.5");
        Assert.Equal(2.4f, lm.player.transform.position.x, 1);

        Do("drag 2000", "wait 0.5");
        Assert.Equal(lm.maxX, lm.player.transform.position.x, 3);
    }

    [Fact]
    public void LandingOnAStairAddsItsScore()
    {
        // One segment with no negatives and four positives. The first row's stair in the player's
        // column gives the score expected after the first landing.
        LevelManager lm = Load(l => Segment(l, 0, 4));
        int score = InPath(lm, 0).scoreValue;

        Do("play", "wait 0.1");

        Assert.Equal(score.ToString(), lm.scoreDisplay.text);
        Assert.Equal("+" + score, lm.scoreStatus.text);
        // A positive landing shows +score in green, plays the Squeeze state and writes the splash
        // sound line.
        Assert.Equal(lm.greenCol, lm.scoreStatus.color);
        Assert.Equal("Squeeze", lm.player.animator.state);
        Assert.Contains("Sound: splash", console.ToString());
    }

    [Fact]
    public void FivePerfectsTurnTheNegativeStairsAheadPositiveForAWhile()
    {
        // This uses one negative per segment, a short delay between perfects and a fever period of
        // 2. Every stair with an active perfect point is moved into the player's column so that
        // the path runs over all of them.
        LevelManager lm = Load(l => { Segment(l, 1, 0); l.consecutiveDelay = 0.05f; l.feverTimePeriod = 2; });
        foreach (StairObject s in Stairs(lm).Where(s => s.perfectPoint != null && s.perfectPoint.activeSelf))
            IntoPath(lm, s);

        // After 0.37 s five perfects have landed, which shows x5 and starts the camera's fever
        // state.
        Do("play", "wait 0.37");
        Assert.Equal("Perfect \n x5", lm.perfText.text);
        Assert.Equal("camFever", lm.camAnim.state);

        Do("wait 1");
        // By now row 10 lies ahead of the player. Its negative stair counts +1 and wears the
        // incremental colour.
        StairObject ahead = Stairs(lm).First(s => Row(lm, s) == 10 && s.stairType == StairType.Decremental);
        Assert.True(ahead.isFeverAffected);
        Assert.Equal("+1", ahead.dispScoreImage.sprite.name);
        Assert.Equal(lm.currentColorTheme.incrementalColor, ahead.meshRenderer.material.color);

        // After 3.5 s more, well past the fever period, the stair takes back its negative score
        // and colour.
        Do("wait 3.5");
        Assert.False(ahead.isFeverAffected);
        Assert.Equal("-" + ahead.scoreValue, ahead.dispScoreImage.sprite.name);
        Assert.Equal(lm.currentColorTheme.decrementalColor, ahead.meshRenderer.material.color);
    }

    // Level 10 with one hazard kind left; its first stair is moved into the path. The wait outlasts
    // the level, as the first may lie in the last rows.
    static StairObject StepOn(StairType kind)
    {
        PlayerPrefs.SetInt(PrefsKeys.current_level, 10);
        LevelManager lm = Load(l =>
        {
            // Setting both the min and the max ratio of a kind to zero removes that kind, so only
            // the chosen hazard stays.
            if (kind != StairType.Empty) l.minEmptyBlockRatio = l.maxEmptyBlockRatio = 0;
            if (kind != StairType.Spike) l.minSpikeBlockRatio = l.maxSpikeBlockRatio = 0;
            if (kind != StairType.Cracked) l.minCrackBlockRatio = l.maxCrackBlockRatio = 0;
        });
        // The lowest row that holds the chosen kind is the one the player reaches first.
        StairObject stair = Stairs(lm).Where(s => s.stairType == kind).OrderBy(s => Row(lm, s)).First();
        IntoPath(lm, stair);
        Do("play", "wait 5");
        // Whatever the hazard, the run ends with wsPanel showing the target text and the camera no
        // longer following.
        Assert.True(lm.wsPanel.activeSelf);
        Assert.Equal(lm.targetScoreText.text, lm.wsTs.text);
        Assert.False(lm.cameraController.enableFollow);
        return stair;
    }

    [Fact]
    public void HazardsEndTheRun()
    {
        StepOn(StairType.Empty);
        // Each StepOn reloads the scene, so the controller is found again after every call.
        PlayerController pc = Find<PlayerController>();
        // Dropping through an empty stair stops forward motion and hands the player to gravity at
        // -5 on y.
        Assert.False(pc.startMoving);
        Assert.True(pc.rbody.useGravity);
        Assert.Equal(-5f, pc.rbody.velocity.y);
        Assert.Contains("progression Fail", console.ToString());

        StepOn(StairType.Spike);
        pc = Find<PlayerController>();
        // A spike hides the player's mesh and disables the controller.
        Assert.False(pc.pMesh.activeSelf);
        Assert.False(pc.enabled);

        StairObject cracked = StepOn(StairType.Cracked);
        pc = Find<PlayerController>();
        // A cracked stair is hidden and the fracture part is shown in its place, with every piece
        // in the theme's incremental colour.
        Assert.False(cracked.gameObject.activeSelf);
        Assert.True(pc.crackPart.activeSelf);
        Color theme = Find<LevelManager>().currentColorTheme.incrementalColor;
        Assert.All(pc.crackPart.GetComponent<FracturedStair>().GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(theme, r.material.color));
        Assert.False(pc.startMoving);
    }

    [Fact]
    public void FinishPassesToTheNextLevelOrFails()
    {
        // With a target of 0 and only positive stairs, reaching the finish passes. It shows
        // confetti and saves level 2, and 3.5 s later the scene reloads at level 2.
        LevelManager lm = Load(l => { Segment(l, 0, 4); l.startTargetScore = 0; });
        Do("play", "wait 4");
        Assert.True(lm.confettiPart.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.current_level));
        Assert.Contains("progression Complete", console.ToString());
        Do("wait 3.5");
        Assert.Equal("LEVEL 2", Find<LevelManager>().levelDisplay.text);

        // Cleared prefs put the game back at level 1. All-negative stairs leave the score below
        // the target of 0, so the finish opens the fail panel with the score copied into num.
        PlayerPrefs.DeleteAll();
        lm = Load(l => Segment(l, 4, 0));
        Do("play", "wait 4");
        Assert.True(lm.goPanel.activeSelf);
        Assert.Equal("Level 1 Failed", lm.goLf.text);
        Assert.Equal(lm.scoreDisplay.text, lm.num.text);
        Assert.True(lm.currentScore < 0);
        Assert.Equal("Target Score: 0", lm.goTs.text);
        Assert.Contains("progression Fail", console.ToString());
    }

    [Fact]
    public void RetryReloadsTheSameLevel()
    {
        PlayerPrefs.SetInt(PrefsKeys.current_level, 4);
        LevelManager old = Load();
        // Retry after a second of play builds a new LevelManager at the same saved level, with the
        // start panel up and the player back at its start.
        Do("play", "wait 1", "retry");

        LevelManager lm = Find<LevelManager>();
        Assert.NotSame(old, lm);
        Assert.Equal("LEVEL 4", lm.levelDisplay.text);
        Assert.True(Find<UIManager>().startPanel.activeSelf);
        Assert.Equal(lm.playerStartZ, lm.player.transform.position.z);
    }

    [Fact]
    public void SoundAndVibrationSwitchesAreSavedAndObeyed()
    {
        Load(l => { Segment(l, 0, 4); l.startTargetScore = 0; });
        // Pressing each switch once stores 2, the off value, for both. A run after that writes no
        // sound or vibration lines.
        Do("sound", "vibration");
        Assert.Equal(2, PlayerPrefs.GetInt("SoundStatus"));
        Assert.Equal(2, PlayerPrefs.GetInt("VibrationStatus"));
        Assert.Equal("tOff", Find<GameSettigns>().sndAnim.state);
        Do("play", "wait 4");
        Assert.DoesNotContain("Sound:", console.ToString());
        Assert.DoesNotContain("Vibrate", console.ToString());

        // Pressing both switches again stores 1, and the sounds and the vibration come back.
        Do("sound", "vibration", "retry", "play", "wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundStatus"));
        Assert.Equal("tOn", Find<GameSettigns>().vibAnim.state);
        Assert.Contains("Sound: splash", console.ToString());
        Assert.Contains("Sound: confetti", console.ToString());
        Assert.Contains("Vibrate", console.ToString());
    }

    [Fact]
    public void NightIsSavedAndColoursTheScreen()
    {
        Load();
        // The reload by key R shows that night is read back from the saved dn value.
        Do("night", "key R");

        DayNight dn = Find<DayNight>();
        Assert.Equal(1, PlayerPrefs.GetInt("dn"));
        Assert.Equal(dn.camNig, dn.mainCam.backgroundColor);
        Assert.Equal(dn.scoreNight, dn.Score.color);
        Assert.True(dn.imgDay.activeSelf && !dn.imgNig.activeSelf);

        // Day stores 0 and puts back the day colours.
        Do("day");
        Assert.Equal(0, PlayerPrefs.GetInt("dn"));
        Assert.Equal(dn.camDay, dn.mainCam.backgroundColor);
        Assert.Equal(dn.levelDay, dn.Level.color);
    }

    [Fact]
    public void SettingsAndFeedbackPanelsOpenAndClose()
    {
        // The feedback panel stays hidden for the first five loads and appears on the sixth, when
        // the launch count in LC reaches 5.
        for (int load = 1; load <= 5; load++)
            Assert.False(Load().feedPanel.activeSelf);
        LevelManager lm = Load();
        Assert.True(lm.feedPanel.activeSelf);

        Do("settings");
        Assert.True(Find<DayNight>().spPanel.activeSelf);
        Assert.Equal("tOn", Find<GameSettigns>().sndAnim.state);
        // Don't show followed by done plays the Done state. The panels close only after a short
        // wait, and ShowFeed stores the choice as 1.
        Do("dontshow", "done");
        Assert.Equal("Done", Find<DayNight>().spAnim.state);
        Assert.True(lm.feedPanel.activeSelf);
        Do("wait 0.15");
        Assert.False(lm.feedPanel.activeSelf || Find<DayNight>().spPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowFeed"));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Load();
        Do("rate");
        Assert.Contains("Open URL: itms-apps:", console.ToString());
    }

    [Fact]
    public void LoseTextShowsALoseLine()
    {
        Load();
        Quote quote = Find<Quote>();
        // Whichever line was picked, the lose text must be one of looseLines.
        Assert.Contains(quote.looseText.text, quote.looseLines);
    }

    [Fact]
    public void SdksStartOnTheFirstLaunch()
    {
        Load();
        Assert.Contains("FB initialised", console.ToString());
        Assert.Contains("GameAnalytics initialised", console.ToString());
        // The first launch starts both SDKs and stores 2 under InitSdk, and the rule tests show
        // that a later load does not start them again.
        Assert.Equal(2, PlayerPrefs.GetInt("InitSdk"));
    }

    [Fact]
    public void DebugKeysReloadAndDeleteTheSave()
    {
        PlayerPrefs.SetInt(PrefsKeys.current_level, 5);
        LevelManager old = Load();
        // Key R reloads at the saved level 5. Key X deletes every saved key, ShowFeed included,
        // and reloads at level 1.
        Do("key R");
        Assert.NotSame(old, Find<LevelManager>());
        Assert.Equal("LEVEL 5", Find<LevelManager>().levelDisplay.text);

        PlayerPrefs.SetInt("ShowFeed", 1);
        Do("key X");
        Assert.Equal("LEVEL 1", Find<LevelManager>().levelDisplay.text);
        Assert.False(PlayerPrefs.HasKey("ShowFeed"));
    }

    [Fact]
    public void EditorGameViewHasTheScreenSize()
    {
        Vector2 size = EditorHelper.GetMainGameViewSize();
        Assert.Equal(1080f, size.x);
        Assert.Equal(1920f, size.y);
    }
}
