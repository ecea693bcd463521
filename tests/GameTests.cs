// Each test builds the example's scene and plays it through the stand-in engine's frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// All tests share static state (objects, Input, Time, prefs), so they run one at a time. xUnit
/// makes a new instance for each test, so the constructor resets everything.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // The prefs file is redirected and deleted before the scene is built, so bests saved by an
        // earlier test or by a real run cannot carry over.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests", "PlayerPrefs.txt");
        PlayerPrefs.DeleteAll();
        Program.BuildScene();
    }

    static T Get<T>(string name) where T : Component
    {
        // Find only returns active objects; after that, the component is looked up by the type's
        // simple name.
        return GameObject.Find(name).GetComponent(typeof(T).Name) as T;
    }

    static void Aim(GameObject target)
    {
        // Sets the pointer without running a frame, so a test can step Engine.Frame itself and
        // check the state between the down frame and the up frame.
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
    }

    static string Tap(GameObject target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        // Run parses whole numbers, so the screen point is rounded first.
        return Program.Run("tap " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
    }

    // Taps the prompt and waits until the first row is in view.
    static void StartRound()
    {
        Program.Run("wait 1");
        Tap(GameObject.Find("StartPrompt"));
        // At a deltaTime of 1/60, 90 frames is 1.5 seconds.
        Program.Run("wait 90");
    }

    // Long enough for the lowest unmarked row to pass -5.5 and the camera to reach the panel.
    static void WaitForPanel()
    {
        // 520 frames is about 8.7 seconds.
        Program.Run("wait 520");
    }

    static void TapBig()
    {
        Tap(Box(LowestRow(), "Big"));
    }

    static GameObject LowestRow()
    {
        // Rows whose travel is marked are skipped; if no unmarked row is left, First throws.
        return GameObject.FindGameObjectsWithTag("Boxes").Where(r => !Travel(r).marked).OrderBy(r => r.transform.position.y).First();
    }

    static BoxesTravel Travel(GameObject row)
    {
        return row.GetComponent("BoxesTravel") as BoxesTravel;
    }

    static GameObject[] Boxes(GameObject row)
    {
        // This relies on each row having exactly four children in the order they were built, so
        // index 0 is the box at x -1.5.
        return Enumerable.Range(0, 4).Select(i => row.transform.GetChild(i).gameObject).ToArray();
    }

    static GameObject Box(GameObject row, string tag)
    {
        return Boxes(row).First(b => b.tag == tag);
    }

    // Taps the Big box of each row that falls below the middle, until done.
    static void PlayUntil(Func<bool> done)
    {
        // Each pass runs one or two frames. The cap of 3000 passes ends a stuck game, and the
        // assertion below then fails instead of the loop hanging.
        for (int frame = 0; frame < 3000 && !done(); frame++)
        {
            GameObject row = LowestRow();
            // The camera starts at y 0, so this waits until the row is below the middle of the
            // screen before tapping.
            if (row.transform.position.y < 0)
                Tap(Box(row, "Big"));
            else
                Program.Run("wait 1");
        }
        Assert.True(done());
    }

    [Fact]
    public void TapOnPromptStartsRound()
    {
        Assert.Contains("text \"Tap to start\"", Program.Run("wait 1"));
        // The titles are set to the "new best" texts first, so the test can see the tap put them
        // back to "Score" and "Speed".
        Get<TextMesh>("ScoreTitle").text = "New Personal Best!";
        Get<TextMesh>("SpeedTitle").text = "New High Speed!";
        GameObject prompt = GameObject.Find("StartPrompt");
        Aim(prompt);
        Input.buttonDown = true;
        Engine.Frame();
        Assert.False(Get<StartByTap>("StartPrompt").keepLooping);
        // After the down frame alone, the prompt has stopped looping but the boxes are not yet on;
        // they only turn on after the up frame.
        Assert.False(Get<BoxesInstantiate>("BoxManager").on);

        Input.buttonUp = true;
        Engine.Frame();
        Assert.True(Get<BoxesInstantiate>("BoxManager").on);
        Assert.Equal("Score", Get<TextMesh>("ScoreTitle").text);
        Assert.Equal("Speed", Get<TextMesh>("SpeedTitle").text);
        Program.Run("wait 60");
        // Sixty frames later the prompt has moved past y 11, toward its hidePos at y 12.
        Assert.True(prompt.transform.position.y > 11);
    }

    [Fact]
    public void RowsHaveOneBigBoxEachInAnotherColumnThanTheLast()
    {
        StartRound();
        GameObject[] rows = GameObject.FindGameObjectsWithTag("Boxes").OrderBy(r => r.transform.position.y).ToArray();
        Assert.Equal(9, rows.Length);
        // Starting at -1 lets the first row's column pass the check.
        int previous = -1;
        foreach (GameObject row in rows)
        {
            GameObject big = Assert.Single(Boxes(row), b => b.tag == "Big");
            Assert.Equal("kiss", (big.renderer as SpriteRenderer).sprite.name);
            int column = Array.IndexOf(Boxes(row), big);
            Assert.NotEqual(previous, column);
            previous = column;
        }
    }

    [Fact]
    public void FallSpeedRisesAfterDifficultyTimerPlusOneRows()
    {
        BoxesInstantiate manager = Get<BoxesInstantiate>("BoxManager");
        StartRound();
        PlayUntil(() => manager.counter == 10);
        Assert.Equal(0.3f, manager.fallSpeed);
        PlayUntil(() => manager.counter == 0);
        Assert.Equal(0.3f + 0.05f, manager.fallSpeed);
        Assert.All(GameObject.FindGameObjectsWithTag("Boxes"), r => Assert.Equal(manager.fallSpeed, Travel(r).speed));
    }

    [Fact]
    public void TapOnBigBoxScores()
    {
        StartRound();
        GameObject big = Box(LowestRow(), "Big");
        Tap(big);
        Assert.True(big.renderer.material.color == Get<SelectBox>("Main Camera").rightColor);
        Scoring scoring = Get<Scoring>("ScoreManager");
        Assert.Equal(1, scoring.currentScore);
        Assert.Equal("New Personal Best!", Get<TextMesh>("ScoreTitle").text);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        Assert.True(float.Parse(Get<TextMesh>("SpeedMeter").text) > 0);
        // NewScene emptied the list, so this one tap accounts for its only entry.
        Assert.Equal(new[] { "right" }, AudioSource.played);

        GameObject plusOne = GameObject.Find("PlusOne");
        Assert.Equal("1", (plusOne.GetComponent("TextMesh") as TextMesh).text);
        float y = plusOne.transform.position.y;
        Program.Run("wait 5");
        Assert.True(plusOne.transform.position.y > y);
        Program.Run("wait 60");
        // By this point the object is no longer active or no longer in the scene, so Find returns
        // null.
        Assert.Null(GameObject.Find("PlusOne"));

        // A second tap on the same box must add no score and play no sound.
        Tap(big);
        Assert.Equal(1, scoring.currentScore);
        Assert.Single(AudioSource.played);
    }

    [Fact]
    public void TapOnSmallBoxEndsRound()
    {
        StartRound();
        TapBig();
        // The 80 frames bring the next unmarked row down into reach.
        Program.Run("wait 80");
        GameObject row = LowestRow();
        GameObject small = Box(row, "Small");
        Tap(small);
        Assert.True(small.renderer.material.color == Get<SelectBox>("Main Camera").wrongColor);
        Assert.All(GameObject.FindGameObjectsWithTag("Boxes"), r => Assert.Equal(0, Travel(r).speed));
        Assert.False(Get<BoxesInstantiate>("BoxManager").on);
        Assert.Equal("end", AudioSource.played.Last());

        Program.Run("wait 60");
        Assert.True(Get<Show>("Main Camera").gameOver);
        // The positions are rounded because the camera eases toward the row rather than landing on
        // it exactly.
        Assert.Equal(Mathf.RoundToInt(row.transform.position.y), Mathf.RoundToInt(Camera.main.transform.position.y));
        Scoring scoring = Get<Scoring>("ScoreManager");
        Assert.Equal(Get<SpeedDisplay>("SpeedMeter").speed, scoring.currentSpeed);
        Assert.True(scoring.currentSpeed > 0);
        Assert.Equal("New High Speed!", Get<TextMesh>("SpeedTitle").text);
        Assert.Equal(scoring.currentSpeed, PlayerPrefs.GetFloat("HighSpeed"));
    }

    [Fact]
    public void MissedRowEndsRoundOnce()
    {
        StartRound();
        GameObject row = LowestRow();
        WaitForPanel();
        // The assertions expect one miss sound, grey on every box of the missed row, and every row
        // stopped.
        Assert.All(Boxes(row), b => Assert.True(b.renderer.material.color == Travel(row).missColor));
        Assert.All(GameObject.FindGameObjectsWithTag("Boxes"), r => Assert.Equal(0, Travel(r).speed));
        Assert.Equal(new[] { "miss" }, AudioSource.played);
        Assert.True(Get<Show>("Main Camera").gameOver);
    }

    [Fact]
    public void RestartAfterMissStartsNewRound()
    {
        StartRound();
        WaitForPanel();
        Tap(GameObject.Find("Restart"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Boxes"));
        Assert.Equal(0, Get<Scoring>("ScoreManager").currentScore);
        Assert.Equal(0, Get<SpeedDisplay>("SpeedMeter").speed);
        Program.Run("wait 90");
        // The final argument is the number of decimal places compared, so 0.04 still counts as 0.
        Assert.Equal(0, Camera.main.transform.position.x, 1);
        Assert.Equal(0, Camera.main.transform.position.y, 1);
        Assert.Equal(1, GameObject.Find("StartPrompt").transform.position.y, 1);

        StartRound();
        TapBig();
        Assert.Equal(1, Get<Scoring>("ScoreManager").currentScore);
    }

    [Fact]
    public void LeaderboardReceivesSavedBest()
    {
        StartRound();
        TapBig();
        WaitForPanel();
        Tap(GameObject.Find("Leaders"));
        Assert.Equal(1, Get<GooglePlayGames>("Google").best);
    }

    [Fact]
    public void BestsSurviveNewRunAndKeyDClearsThem()
    {
        StartRound();
        TapBig();
        WaitForPanel();
        float highSpeed = Get<Scoring>("ScoreManager").highSpeed;
        Assert.True(highSpeed > 0);

        // NewScene leaves the prefs file alone, so after one frame the new Scoring shows the saved
        // bests.
        Program.BuildScene();
        Program.Run("wait 1");
        Scoring scoring = Get<Scoring>("ScoreManager");
        Assert.Equal(1, scoring.highScore);
        Assert.Equal(highSpeed, scoring.highSpeed);

        Program.Run("key d");
        Assert.Equal(0, scoring.highScore);
        Assert.Equal(0, scoring.highSpeed);
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(0, PlayerPrefs.GetFloat("HighSpeed"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Program.Run("key escape");
        Assert.False(Application.isPlaying);
        float time = Time.time;
        Program.Run("wait 5");
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void TitlesStayPlainBelowTheBests()
    {
        // The bests are saved before the first frame, so the score of 1 and the measured speed
        // both stay below them.
        PlayerPrefs.SetInt("HighScore", 5);
        PlayerPrefs.SetFloat("HighSpeed", 100);
        StartRound();
        Get<TextMesh>("ScoreTitle").text = "New Personal Best!";
        Get<TextMesh>("SpeedTitle").text = "New High Speed!";
        TapBig();
        Assert.Equal("Score", Get<TextMesh>("ScoreTitle").text);
        WaitForPanel();
        Assert.Equal("Speed", Get<TextMesh>("SpeedTitle").text);
        Assert.Equal(100, PlayerPrefs.GetFloat("HighSpeed"));
    }

    [Fact]
    public void SpeedIsScaleOverSecondsBetweenBigTaps()
    {
        StartRound();
        TapBig();
        // A tap takes two frames, so the second tap goes down 1 + 80 + 1 = 82 frames after the
        // first. With scale 1, that gives a speed of 1 / (82 / 60).
        Program.Run("wait 80");
        TapBig();
        // The two taps went down 82 frames apart.
        Assert.Equal(60f / 82, Get<SpeedDisplay>("SpeedMeter").speed, 3);
    }

    [Fact]
    public void ButtonTakesPressedColourWhileHeld()
    {
        Program.Run("wait 1");
        TextButtonClick button = Get<TextButtonClick>("Facebook");
        Aim(button.gameObject);
        Input.buttonDown = true;
        Engine.Frame();
        // The colour is checked between the down frame and the up frame.
        Assert.True(button.mesh.color == button.pressedColor);
        Input.buttonUp = true;
        Engine.Frame();
        Assert.True(button.mesh.color == button.unpressedColor);
    }
}
