/*
 * Drives the whole game through Scene.Build and Engine.Frame and checks it with xUnit. Each test
 * gets a new GameTests instance. Its constructor sends console output to a StringWriter so that
 * what the ad, leaderboard and URL stubs print can be asserted, and points PlayerPrefs at a temp
 * file that Dispose deletes. It also seeds Random with 7, so every run lays the same path. Helpers
 * turn board directions into screen quarters, read the block under the cube and walk the path
 * until a wanted tile comes under it.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The stand-ins keep static state, so the tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the host's scene and drives it as the host does: button presses inside a
/// frame, taps held for a frame, and frames.
/// </summary>
public class GameTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// A new file name per test keeps one test's saved best out of another.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    GameProcess game;

    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.path = prefs;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose() => File.Delete(prefs);

    CubeMove Cube => game.player.GetComponent<CubeMove>();

    GenerateV3 Generator => Camera.main.GetComponent<GenerateV3>();

    void Launch()
    {
        game = Scene.Build();
        // This frame runs every script's Start, as at the host's launch.
        Engine.Frame();
    }

    /// <summary>Launches, passes the tutorial and lands the cube on the first block.</summary>
    void Play()
    {
        Launch();
        // Press 0 opens the tutorial and presses 1 to 6 pass its six steps, the last of them
        // starting the run. No frames pass between presses.
        for (int i = 0; i < 7; i++)
        {
            Engine.Frame(i == 0 ? game.StartNewGame : game.IncStep);
        }
        // The 80 frames let the newly shown cube drop onto Block0 and land.
        Frames(80);
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    static void Touch(float x, float y, int held = 1, int after = 20)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.held = true;
        Frames(held);
        Input.held = false;
        // The frames after release give the roll in progress time to finish before the caller
        // reads the position.
        Frames(after);
    }

    /// <summary>Quarters: 1 bottom-left, 2 bottom-right, 3 top-right, 4 top-left.</summary>
    static void Tap(int quarter, int after = 20) => Touch(quarter == 2 || quarter == 3 ? 600 : 200, quarter > 2 ? 450 : 150, 1, after);

    /// <summary>
    /// Maps a step on the board to the quarter that rolls that way: +x gives 2, -x gives 4, +z
    /// gives 3, and anything else, as -z, gives 1. For example, (0, 0, -1) gives 1.
    /// </summary>
    static int Quarter(Vector3 d) => d.x > 0.5f ? 2 : d.x < -0.5f ? 4 : d.z > 0.5f ? 3 : 1;

    /// <summary>
    /// Swaps 1 with 3 and 2 with 4: (1 + 1) % 4 + 1 = 3.
    /// </summary>
    static int Opposite(int quarter) => (quarter + 1) % 4 + 1;

    static Block Find(int id) => GameObject.Find("Block" + id).GetComponent<Block>();

    /// <summary>
    /// Traps are tagged Block but carry no Block component, so they are skipped. First throws when
    /// the cube is over no block, as after a fall.
    /// </summary>
    Block Under() => GameObject.FindGameObjectsWithTag("Block").Select(o => o.GetComponent<Block>())
        .First(b => b != null && Near(b.transform.position.x, game.player.transform.position.x) && Near(b.transform.position.z, game.player.transform.position.z));

    static bool Near(float a, float b) => Math.Abs(a - b) < 0.01f;

    static float Tiles(Vector3 a, Vector3 b) => Math.Abs(a.x - b.x) + Math.Abs(a.z - b.z);

    static bool Adjacent(Vector3 a, Vector3 b) => Near(Tiles(a, b), 1);

    static GameObject[] Traps() => GameObject.FindGameObjectsWithTag("Block").Where(o => o.name == "Trap").ToArray();

    /// <summary>Rolls toward the next block, the other way on a reverse tile.</summary>
    void StepOn(Block on)
    {
        // The next block is found by its name, Block followed by the id one higher.
        int quarter = Quarter(Find(on.id + 1).transform.position - on.transform.position);
        Tap(Cube.isinreverse ? Opposite(quarter) : quarter);
    }

    Block WalkUntil(Func<Block, bool> stop)
    {
        Play();
        for (int n = 0; n < 200; n++)
        {
            Block on = Under();
            if (stop(on)) return on;
            StepOn(on);
        }
        throw new Exception("the path never came to such a tile");
    }

    void AssertOn(Block block)
    {
        // Positions are compared as strings with two decimals, so any difference lost in rounding
        // passes. The cube rests one unit above the block's centre.
        Assert.Equal((block.transform.position + new Vector3(0, 1, 0)).ToString(), game.player.transform.position.ToString());
    }

    [Fact]
    public void LaunchCreatesBestShowsSavedBestSignsInAndStartsAds()
    {
        Launch();
        Assert.True(PlayerPrefs.HasKey("Best"));
        Assert.Equal("Best score: 0", game.best.text);
        Assert.True(Social.localUser.authenticated);
        // The stub names flags in bit order, so interstitial | banner prints as these two.
        Assert.Contains("Ads started: interstitial, banner", output.ToString());

        // The second Launch rereads this file, since Build's Engine.Clear drops the cached prefs.
        File.WriteAllText(prefs, "Best=7");
        Launch();
        Assert.Equal("Best score: 7", game.best.text);
    }

    [Fact]
    public void TutorialWalksSixStepsAndItsSixthPressStartsARun()
    {
        Launch();
        float cloud = game.clouds[0].transform.position.y;
        Engine.Frame(game.StartNewGame);
        Frames(30);
        Assert.False(game.invismain[0].activeSelf);
        Assert.Equal(1, game.learnsteps[0].GetComponent<CanvasGroup>().alpha);
        // During the tutorial the clouds sit 1000 higher, and starting the run puts them back, as
        // checked below.
        Assert.Equal(cloud + 1000, game.clouds[0].transform.position.y);
        for (int step = 1; step < 6; step++)
        {
            Engine.Frame(game.IncStep);
            Frames(30);
            Assert.False(game.learnsteps[step - 1].activeSelf);
            Assert.Equal(1, game.learnsteps[step].GetComponent<CanvasGroup>().alpha);
        }
        Assert.False(game.player.activeSelf);
        Engine.Frame(game.IncStep);
        // The sixth press ends the tutorial: the cube shows and generation starts in the same
        // frame.
        Assert.True(game.player.activeSelf && Generator.iswork);
        Assert.False(game.learn.activeSelf);
        Assert.Equal(cloud, game.clouds[0].transform.position.y);
    }

    [Fact]
    public void NewRunClearsOldBlocksAndLaysTheOpeningUnderTheCube()
    {
        Play();
        Frames(300);
        Engine.Frame(game.StartNewGame);
        // After 300 idle frames the run is lost. StartNewGame's frame removes every block and
        // trap, since its Destroys take effect at that frame's end.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Block"));
        Assert.Equal("(0.00, 6.00, -1.00)", game.player.transform.position.ToString());
        Assert.EndsWith("Ad hidden: banner", output.ToString().Trim());
        Engine.Frame();
        // One frame later the four opening blocks stand in a line from z = -1 to z = -4, named
        // Block0 to Block3.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(new Vector3(0, 0, -1 - i).ToString(), Find(i).transform.position.ToString());
        }
        Frames(80);
        AssertOn(Find(0));
        Assert.Equal(1, game.invisstart[0].GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void PathKeepsTheGeneratorsRules()
    {
        Play();
        // Play leaves Block0 to Block4, and each flagged frame lays one more, so Block0 to
        // Block104 exist after the loop.
        for (int i = 0; i < 100; i++)
        {
            Generator.generatenewblock = true;
            Engine.Frame();
        }
        Block[] path = Enumerable.Range(0, 105).Select(Find).ToArray();
        Vector3[] traps = Traps().Select(o => o.transform.position).ToArray();
        Vector3[] cells = path.Select(b => b.transform.position).Concat(traps).ToArray();
        // No cell holds two things: block and trap positions are all distinct.
        Assert.Equal(cells.Length, cells.Select(c => c.ToString()).Distinct().Count());
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, path.Select(b => b.blockid).Distinct().OrderBy(t => t));
        Assert.NotEmpty(traps);
        Assert.All(traps, t => Assert.Contains(path, b => Adjacent(b.transform.position, t)));
        for (int k = 1; k < path.Length; k++)
        {
            Block before = path[k - 1];
            Vector3 d = path[k].transform.position - before.transform.position;
            // A block laid after a jump is two tiles on, after a teleport three, and otherwise
            // one.
            int step = before.blockid == 2 ? 2 : before.blockid == 5 ? 3 : 1;
            Assert.Equal(step, Tiles(path[k].transform.position, before.transform.position), 0.01f);
            Assert.True(d.x == 0 || d.z == 0);
            if (step > 1)
            {
                // Across a gap the heading is the one that led onto the jump or teleport block.
                Assert.Equal(Quarter(before.transform.position - path[k - 2].transform.position), Quarter(d));
            }
            if (before.blockid != 1)
            {
                Assert.Equal(1, path[k].blockid);
            }
            if (k > 1)
            {
                // frames drops by one every ten blocks from 150, so Block25 gets 150 - 25 / 10 =
                // 148.
                Assert.Equal(150 - k / 10, path[k].frames);
            }
        }
    }

    [Theory]
    [InlineData(1, 0, -1)]
    [InlineData(2, 1, 0)]
    [InlineData(3, 0, 1)]
    [InlineData(4, -1, 0)]
    public void TapOnAQuarterRollsOneTileUpright(int quarter, int x, int z)
    {
        Play();
        Tap(quarter, 13);
        // Only x and z are compared, against Block0 at z = -1, so quarter 2 should leave the cube
        // at (1, 0, -1).
        Assert.Equal(new Vector3(x, 0, z - 1).ToString(), new Vector3(game.player.transform.position.x, 0, game.player.transform.position.z).ToString());
        Assert.Equal(new Vector3(0, 0, 0).ToString(), game.player.transform.rotation.eulerAngles.ToString());
    }

    [Fact]
    public void HoldingRepeatsTheRollAndAMidlineTapRepeatsTheLastDirection()
    {
        Play();
        // Holding for 28 frames carries the cube two tiles, to Block2. Then a tap at x = 400, the
        // middle of the 800-wide screen, rolls it on in the same direction.
        Touch(200, 150, 28, 10);
        AssertOn(Find(2));
        Touch(400, 150);
        AssertOn(Find(3));
    }

    [Fact]
    public void LandingScoresAndStartsTheBlocksCountdown()
    {
        Play();
        Assert.Equal("1", game.scoretext.text);
        Assert.True(Find(0).iswork && Cube.canmove);
        Tap(1);
        Assert.Equal("2", game.scoretext.text);
        // Landing on Block1 lays exactly one new block, Block5.
        Assert.NotNull(GameObject.Find("Block5"));
        Assert.Null(GameObject.Find("Block6"));
        Assert.True(Find(1).iswork);
    }

    [Fact]
    public void BlocksFallWhenLeftOrAfterTheirCountdownAndAreRemovedBelowMinus20()
    {
        Play();
        Tap(1);
        Assert.True(Find(0).isfall);
        Assert.False(Find(1).isfall);
        // After ten more steps Block0 has fallen far enough to be removed.
        for (int i = 0; i < 10; i++)
        {
            StepOn(Under());
        }
        Assert.Null(GameObject.Find("Block0"));
        Block on = Under();
        // Counting the 20 frames after the last tap, the block still stands about 130 frames after
        // landing and is falling about 40 frames later.
        Frames(110);
        Assert.False(on.isfall);
        Frames(40);
        Assert.True(on.isfall);
        Assert.True(on.transform.position.y < 0);
    }

    [Fact]
    public void JumpTileMakesTheNextRollClearTheGap()
    {
        Block on = WalkUntil(b => b.blockid == 2);
        StepOn(on);
        AssertOn(Find(on.id + 1));
        Assert.Equal(2, Tiles(Find(on.id + 1).transform.position, on.transform.position), 0.01f);
    }

    [Fact]
    public void OnAReverseTileATapRollsTheOppositeWay()
    {
        Block on = WalkUntil(b => b.blockid == 3);
        Tap(Opposite(Quarter(Find(on.id + 1).transform.position - on.transform.position)));
        AssertOn(Find(on.id + 1));
    }

    [Fact]
    public void SlowTileHalvesTheTimeScale()
    {
        WalkUntil(b => b.blockid == 4);
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void BlindTileSetsBlind()
    {
        WalkUntil(b => b.blockid == 6);
        Assert.True(Cube.blind);
    }

    [Fact]
    public void TeleportTilePutsTheCubeOnTheNextBlockUprightAndAtRest()
    {
        // The walk stops on the block before a teleport tile, and rolling onto that tile sends the
        // cube to the block after it, id + 2.
        Block on = WalkUntil(b => Find(b.id + 1).blockid == 5);
        StepOn(on);
        AssertOn(Find(on.id + 2));
        Assert.Equal(new Vector3(0, 0, 0).ToString(), game.player.transform.rotation.eulerAngles.ToString());
        Assert.Equal(0, game.player.GetComponent<Rigidbody>().velocity.y, 0.01f);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(7, 7)]
    public void LosingStopsTheRunAndSavesOnlyABeatenBest(int saved, int best)
    {
        File.WriteAllText(prefs, "Best=" + saved);
        Play();
        // With no tap in 300 frames, the run is lost.
        Frames(300);
        Assert.False(game.player.activeSelf || Generator.iswork || Cube.canmove);
        Assert.Equal(1, game.invislose[0].GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Best score: " + best, game.best.text);
        Assert.Equal("Best=" + best, File.ReadAllText(prefs).Trim());
        Assert.Contains("Ad shown: bottom banner", output.ToString());
    }

    [Fact]
    public void RollingOntoATrapEndsTheRun()
    {
        GameObject trap = null;
        // The lambda stores the trap it finds beside a plain block, so the tap below can aim at
        // it.
        Block on = WalkUntil(b => b.blockid == 1 && (trap = Traps().FirstOrDefault(t => Adjacent(t.transform.position, b.transform.position))) != null);
        Tap(Quarter(trap.transform.position - on.transform.position));
        Assert.False(game.player.activeSelf);
        Assert.True(game.invislose[0].activeSelf);
    }

    [Fact]
    public void EverySixthLossShowsAnInterstitial()
    {
        Launch();
        for (int loss = 1; loss <= 12; loss++)
        {
            Engine.Frame(game.Lose);
            // The interstitials counted so far are loss / 6: none until the sixth loss, one
            // through the eleventh, and two at the twelfth.
            Assert.Equal(loss / 6, output.ToString().Split('\n').Count(l => l.Contains("Ad shown: interstitial")));
        }
    }

    [Fact]
    public void CameraFollowsTheCube()
    {
        Play();
        Tap(1);
        Assert.Equal(game.player.transform.position.ToString(), GameObject.Find("Rig").transform.position.ToString());
    }

    [Fact]
    public void CloudDriftsAndWrapsBackTo21()
    {
        Launch();
        // The cloud is placed so that one frame's drift carries it past the wrap point.
        game.clouds[0].transform.localPosition = new Vector3(0, 0, -15.99f);
        Engine.Frame();
        Assert.Equal(21, game.clouds[0].transform.localPosition.z);
        Engine.Frame();
        Assert.True(game.clouds[0].transform.localPosition.z < 21);
    }

    [Fact]
    public void HomeFadesTheMenuInAndTheLoseAndStartPanelsOut()
    {
        Play();
        Frames(300);
        Engine.Frame(game.GoHome);
        Frames(30);
        Assert.Equal(1, game.invismain[0].GetComponent<CanvasGroup>().alpha);
        Assert.False(game.invislose[0].activeSelf || game.invisstart[0].activeSelf);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Launch();
        Engine.Frame(game.Rate);
        Assert.Contains("Open URL: https://play.google.com/store/", output.ToString());
    }

    [Fact]
    public void ScoreIsReportedAndLeaderboardShownOnlyWhenSignedIn()
    {
        Play();
        // The player is signed out for this first loss, so no score is reported and the
        // leaderboard button prints nothing.
        Social.localUser.authenticated = false;
        Frames(300);
        Engine.Frame(game.Leaderboard);
        Assert.DoesNotContain("Leaderboard", output.ToString());
        Social.localUser.authenticated = true;
        Engine.Frame(game.StartNewGame);
        Frames(400);
        Engine.Frame(game.Leaderboard);
        Assert.Contains("Leaderboard " + PlayGamesIds.leaderboard_top_scores + ": best 1", output.ToString());
        // Only one board was written, and it holds the score of 1 from the signed-in run.
        Assert.Single(PlayGamesPlatform.Instance.scores);
    }

    [Fact]
    public void SoundFlipsTheFlagAndSpriteAndShowsAnInterstitial()
    {
        Launch();
        Engine.Frame(game.ChangeSound);
        Assert.False(game.sound);
        Assert.Same(game.soundoff, game.soundbutton.image.sprite);
        Assert.Contains("Ad shown: interstitial", output.ToString());
        Engine.Frame(game.ChangeSound);
        Assert.Same(game.soundon, game.soundbutton.image.sprite);
    }
}
