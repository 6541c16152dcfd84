using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's statics are shared: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the game from scene 0 as the example does, with its own preferences folder, and drives it
/// through the host: frames, taps, keys and buttons.
/// </summary>
public abstract class GameTest : IDisposable {
    readonly string data = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ());
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter ();
    protected static GameManager gm => GameManager.instance;

    protected GameTest () {
        if (Host.Scenes.Count == 0) Host.Scenes.Add (MainScene.Build);
        Console.SetOut (output);
        Launch ();
    }

    /// <summary>A new start of the program: the statics as a new process has them.</summary>
    protected void Launch () {
        GameManager.reloadGame = false;
        GameManager.OnlyOnceSplashScreen = false;
        GameManager.NumberOfTimesGamePlayedCountForInterstitialAD = 0;
        GameManager.NumberOfTimesGamePlayedCountForNorvaZoAD = 0;
        output.GetStringBuilder ().Clear ();
        Host.Start (data, 1);
        Host.Frame ();
    }

    protected void Restart () {
        Host.Quit ();
        Launch ();
    }

    /// <summary>Past the splash, then the main menu's play button.</summary>
    protected void Play () {
        Host.Run (2.5f);
        Host.Button ("GameManager", "StartGamePlay");
        // A resumed board holds isrowMoving for its first second.
        Host.Run (1.1f);
        WaitForShotEnd ();
    }

    /// <summary>
    /// A saved game, as the game saves it (bottom row first), and a new start: rows[i] stands at
    /// yPositions[i] (null: none); per slot '.' empty, a digit a block with that number, or an item:
    /// P BallPlus, C Coin, V VerticalBreak, H HorizontalBreak, S SpreadBall.
    /// </summary>
    protected void Save (int balls, params string[] rows) {
        int j = 0;
        for (int y = rows.Length - 1; y >= 0; y--) {
            if (rows[y] == null) continue;
            for (int k = 0; k < 7; k++) {
                char c = rows[y][k];
                int item = "PCVHS".IndexOf (c);
                PlayerPrefs.SetInt ("RowData" + j + "ObstaclesObject" + k, c == '.' ? Row.Empty : item < 0 ? Row.Block : Row.Item);
                PlayerPrefs.SetInt ("RowData" + j + "ObstaclesTypeOfObject" + k, Math.Max (item, 0));
                PlayerPrefs.SetInt ("RowData" + j + "IsObstacleActive" + k, c == '.' ? 0 : 1);
                PlayerPrefs.SetInt ("RowData" + j + "ValueOfObstacle" + k, item < 0 && c != '.' ? c - '0' : 0);
            }
            PlayerPrefs.SetInt ("RowData" + j + "currentYPositionNumber", y);
            PlayerPrefs.SetInt ("SavedNumberOfRows", j++);
        }
        PlayerPrefs.SetInt ("savedCurrentScore", 5);
        PlayerPrefs.SetInt ("savedNumberOfBalls", balls);
        PlayerPrefs.SetInt ("ShouldGamePlayBeRestored", 1);
        Restart ();
    }

    /// <summary>A saved game, played on.</summary>
    protected void Resume (int balls, params string[] rows) {
        Save (balls, rows);
        Play ();
    }

    /// <summary>A shot up the middle that leaves a block in the bottom row, which then reaches the last yPosition.</summary>
    protected void LoseAGame () {
        Resume (1, null, null, null, null, null, "6......", "1......");
        ShootStraight ();
        Until (() => gm.isDead);
    }

    /// <summary>The row standing at yPositions[y].</summary>
    protected static Row RowAt (int y) {
        foreach (GameObject row in gm.InstantiatedRowPrefabs)
            if (row != null && row.GetComponent<Row> ().currentYPositionNumber == y) return row.GetComponent<Row> ();
        return null;
    }

    /// <summary>Frames until the condition holds; fails after the given seconds of play.</summary>
    protected static void Until (Func<bool> condition, float seconds = 20) {
        for (int i = 0; !condition (); i++) {
            Assert.True (i < seconds * 60, "timed out");
            Host.Frame ();
        }
    }

    /// <summary>Taps while the swinging ball is straight below the swing's centre: it flies straight up the middle slot.</summary>
    protected static void ShootStraight () {
        Until (() => Math.Abs (gm.FirstBall.transform.localPosition.x) < 3);
        Host.Tap ();
    }

    protected static void WaitForShotEnd () {
        Until (() => gm.canDragAndRelease && gm.ballHome && !gm.isrowMoving && gm.shouldLowerRows);
    }

    public void Dispose () {
        Console.SetOut (console);
        Assert.Empty (Host.Errors);
        if (Directory.Exists (data)) Directory.Delete (data, true);
    }
}
