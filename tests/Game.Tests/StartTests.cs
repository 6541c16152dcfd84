/*
 * Checks a fresh launch and the first shots: the splash, the main menu with saved coins and sound,
 * and the services started at launch. It also covers the swinging first ball, the launch
 * direction, the end of a shot and replay. After Play, the ball count is set on the GameManager
 * directly so that a shot has several balls to follow and gather.
 */
using UnityEngine;
using Xunit;

/// <summary>Launch, play, shoot, end of shot, replay.</summary>
public class StartTests : GameTest {
    [Fact]
    public void LaunchShowsTheSplashThenTheMainMenuWithTheSavedCoinsAndSound () {
        // Coins and mute are stored before Restart so the new launch reads them.
        PlayerPrefs.SetInt ("savedNumberOfCoins", 37);
        PlayerPrefs.SetInt ("SoundOff", 1);
        Restart ();

        Assert.True (gm.SplashScreenFake.activeSelf);
        // The splash is gone by 2.1 seconds, and the main menu shows the saved coins with sound
        // muted.
        Host.Run (2.1f);
        Assert.False (gm.SplashScreenFake.activeSelf);
        Assert.True (gm.MainMenu.activeSelf);
        Assert.Equal ("37", gm.MainMenuCoinsText.text);
        Assert.Equal (0, AudioListener.volume);
        Assert.Same (gm.SoundOff, gm.SoundButton.sprite);
        // Ads, the promo request and sign-in each start during launch.
        Assert.Contains ("ads started", output.ToString ());
        Assert.Contains ("promo: RequestNorvaZoPromo", output.ToString ());
        Assert.Contains ("signed in as Player", output.ToString ());
    }

    [Fact]
    public void LaunchAsksForNoCrossPromoOnceNoAdsIsBought () {
        PlayerPrefs.SetInt ("NoAdsInAppBought", 1);
        Restart ();
        Host.Run (2.1f);

        // With no ads bought, the launch skips the promo request.
        Assert.DoesNotContain ("promo: RequestNorvaZoPromo", output.ToString ());
    }

    [Fact]
    public void PlayPutsTheFirstBallSwingingAtHomeAndBringsInTheFirstRow () {
        Play ();

        // The ball moves between two frames and sits 100 units from (0, 200, 0), to two decimals.
        Vector3 before = gm.FirstBall.transform.localPosition;
        Host.Frame ();
        Vector3 home = gm.FirstBall.transform.localPosition;
        Assert.NotEqual (before, home);
        Assert.Equal (100, Vector3.Distance (home, new Vector3 (0, 200, 0)), 2);
        Assert.Equal ("x1", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text);
        Assert.Equal ("1", gm.currentScoreText.text);
        Assert.Equal ("0", gm.HighScoreText.text);
        Assert.True (gm.FirstGamePlayHelp.activeSelf);
        Assert.Equal (gm.yPositions[0], RowAt (0).transform.localPosition.y);
    }

    [Fact]
    public void ATouchLaunchesTheBallTowardTheSwingsCentreAndTheOthersFollowFromTheSamePoint () {
        Play ();
        gm.numberOfBalls = 3;

        // The tap launches at once, and the ball's direction must match the unit vector from the
        // launch point toward (0, 300, 0) to three decimals.
        Host.Tap ();
        Until (() => gm.InstantiatedBallsInDragAndRelease[2] != null);
        Vector3 start = gm.InstantiatedBallsInDragAndRelease[2].transform.localPosition;
        Vector2 velocity = gm.FirstBall.GetComponent<Rigidbody2D> ().velocity;
        Vector3 toward = (new Vector3 (0, 300, 0) - start).normalized;
        Assert.Equal (toward.x, velocity.x / velocity.magnitude, 3);
        Assert.Equal (toward.y, velocity.y / velocity.magnitude, 3);
        // Each ball that leaves lowers the count shown, to x2 and then x1, and the next ball
        // starts from the same point.
        Assert.Equal ("x2", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text);

        Until (() => gm.InstantiatedBallsInDragAndRelease[1] != null);
        Assert.Equal (start, gm.InstantiatedBallsInDragAndRelease[1].transform.localPosition);
        Assert.Equal ("x1", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text);
    }

    [Fact]
    public void AtTheEndOfAShotTheBallsGatherTheScoreRisesTheRowsStepDownAndTheGameIsSaved () {
        Play ();
        gm.numberOfBalls = 3;
        Row first = RowAt (0);

        ShootStraight ();
        // The first ball to land becomes the next first ball and, at the shot's end, the only ball
        // left.
        Until (() => gm.NextFirstBall != null);
        GameObject firstDown = gm.NextFirstBall;
        WaitForShotEnd ();

        Assert.Same (firstDown, gm.FirstBall);
        Assert.Equal (1, gm.BallsParent.transform.childCount);
        // The score rises from 1 to 2 and is saved as both the best and the current score.
        Assert.Equal ("2", gm.currentScoreText.text);
        Assert.Equal (2, PlayerPrefs.GetInt ("savedHighScore"));
        // The old first row steps down one position, a new row takes the top, and the game is
        // flagged to be restored.
        Assert.Equal (gm.yPositions[1], first.transform.localPosition.y);
        Assert.NotSame (first, RowAt (0));
        Assert.Equal (gm.yPositions[0], RowAt (0).transform.localPosition.y);
        Assert.Equal (1, PlayerPrefs.GetInt ("ShouldGamePlayBeRestored"));
        Assert.Equal (2, PlayerPrefs.GetInt ("savedCurrentScore"));

        // The next shot locks dragging and sets the ball moving.
        ShootStraight ();
        Assert.False (gm.canDragAndRelease);
        Assert.NotEqual (0, gm.FirstBall.GetComponent<Rigidbody2D> ().velocity.magnitude);
    }

    [Fact]
    public void ReplayClearsTheSavedGameAndStartsANewOneAtOnce () {
        Play ();
        ShootStraight ();
        WaitForShotEnd ();
        GameManager old = gm;

        // Replay builds a new GameManager, starts at score 1 and saves that score at once.
        Host.Button ("GameManager", "ReloadGamePlay");
        Host.Run (0.5f);

        Assert.NotSame (old, gm);
        Assert.True (gm.GamePlayScreen.activeSelf);
        Assert.Equal ("1", gm.currentScoreText.text);
        Assert.Equal (1, PlayerPrefs.GetInt ("savedCurrentScore"));
        Assert.True (gm.FirstBall.GetComponent<Ball> ().isFirstBall);
    }
}
