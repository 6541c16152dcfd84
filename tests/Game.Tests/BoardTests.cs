/*
 * Runs saved and fresh boards through shots and checks five things: how blocks lose value, how
 * items act, when play speeds up, how the game ends, and whether a saved game comes back. Each
 * test lays out rows with Resume or Save from the shared base and shoots up the middle slot. It
 * then steps frames until the shot ends or a given state holds, and asserts on the GameManager,
 * the rows RowAt finds, the saved preferences and the captured console output.
 */
using UnityEngine;
using Xunit;

/// <summary>Blocks, items, fast forward, game over, continue, save and resume.</summary>
public class BoardTests : GameTest {
    static int Value (Row row, int slot) => row.ValueOfObstacle[slot];

    [Fact]
    public void ABallTakesOneFromABlockBreaksItAtZeroAndAnEmptiedRowGoes () {
        // The row strings follow the ball count, so "C..1..." stands at yPositions[3] and
        // "...2..." at yPositions[5], both with a block in the middle slot.
        Resume (1, null, null, null, "C..1...", null, "...2...");
        Row low = RowAt (5), high = RowAt (3);
        GameObject block = low.InstantiatedObjectsInRow[3];

        // The first shot takes the 2 down to 1, and the block's own text shows the new value.
        ShootStraight ();
        WaitForShotEnd ();
        Assert.Equal (1, Value (low, 3));
        Assert.Equal ("1", block.GetComponent<Row> ().ValueText.text);

        ShootStraight ();
        // The second shot brings the block to zero, which marks its slot -1, hides it and sets the
        // explode clip. With nothing else in it, the row is destroyed, which Unity's == reports as
        // null.
        Until (() => low.IsObstacleActive[3] == -1);
        Assert.False (block.activeSelf);
        Assert.Same (gm.ExplodeSound, gm.BallHitAudioEffectSource.clip);
        Assert.True (low == null);
        WaitForShotEnd ();

        // The 1 in the upper row breaks too, but the coin in slot 0 keeps that row alive.
        ShootStraight ();
        Until (() => high.IsObstacleActive[3] == -1);
        WaitForShotEnd ();
        Assert.False (high == null);
    }

    [Fact]
    public void ItemsGiveABallACoinAndBeamsThatTakeOneFromTheirColumnAndRow () {
        // A straight shot passes, from the bottom, a BallPlus at y5, a Coin at y4, a
        // HorizontalBreak between two 9s at y3, a VerticalBreak at y2 and a 9 at y1.
        Resume (1, null, "...9...", "...V...", "9..H..9", "...C...", "...P...");
        Row top = RowAt (1), beams = RowAt (2), across = RowAt (3);

        ShootStraight ();
        WaitForShotEnd ();

        Assert.Equal (2, gm.numberOfBalls);
        Assert.Equal ("+1", gm.CollectedBallTextObject.GetComponent<TextMesh> ().text);
        Assert.Equal (1, PlayerPrefs.GetInt ("savedNumberOfCoins"));
        // Each side block drops from 9 to 7, one for each time the ball crosses the
        // HorizontalBreak, going up and coming back.
        Assert.Equal (7, Value (across, 0));
        Assert.Equal (7, Value (across, 6));
        // The ball turns at the block while still inside the VerticalBreak: one beam, one hit.
        Assert.Equal (7, Value (top, 3));
        // The row that held only the used VerticalBreak goes, while the used HorizontalBreak is
        // cleared from a row that stays.
        Until (() => beams == null && across.IsObstacleActive[3] == -1);
    }

    [Fact]
    public void ASpreadBallSendsTheBallOffAtRandomAndGoesAtTheShotsEnd () {
        Resume (1, "1111111", null, null, null, null, "...S...");
        Row spread = RowAt (5);

        ShootStraight ();
        // Half a unit past the SpreadBall, a sideways speed above 1 shows the ball was turned off
        // the straight line, and the item stays active until the shot ends.
        Until (() => gm.FirstBall.transform.position.y > spread.transform.position.y + 0.5f);
        Assert.True (System.Math.Abs (gm.FirstBall.GetComponent<Rigidbody2D> ().velocity.x) > 1);
        Assert.Equal (1, spread.IsObstacleActive[3]);

        WaitForShotEnd ();
        Until (() => spread == null);
    }

    [Fact]
    public void FastForwardShowsFourSecondsIntoAShotAndATouchSpeedsItUp () {
        Play ();
        // Thirty balls make the shot last long enough for the button to show within the 6-second
        // limit.
        gm.numberOfBalls = 30;

        ShootStraight ();
        Until (() => gm.FFButton.activeSelf, 6);
        Assert.True (gm.FFLabel.activeSelf);
        float alpha = gm.FFLabel.GetComponent<SpriteRenderer> ().color.a;
        Host.Run (1);
        Assert.NotEqual (alpha, gm.FFLabel.GetComponent<SpriteRenderer> ().color.a);

        // A touch sets four times speed and hides the button, and the shot's end puts time back to
        // 1. The next shot shows the button without its label.
        Host.Touch ("FFButton");
        Assert.Equal (4, Time.timeScale);
        Assert.False (gm.FFButton.activeSelf);
        WaitForShotEnd ();
        Assert.Equal (1, Time.timeScale);

        ShootStraight ();
        Until (() => gm.FFButton.activeSelf, 6);
        Assert.False (gm.FFLabel.activeSelf);
    }

    [Fact]
    public void MoreThanFiveBallsAndNoRowsLeftRunAtThirtyTimes () {
        // A single block of 1 leaves the board empty after the first hit, and with six balls time
        // reaches 30 within 3 seconds.
        Resume (6, null, null, null, null, null, "...1...");

        ShootStraight ();
        Until (() => Time.timeScale == 30, 3);
        WaitForShotEnd ();
        Assert.Equal (1, Time.timeScale);
    }

    [Fact]
    public void ABlockReachingTheBottomEndsTheGameWithAOneMoreChanceOffer () {
        // LoseAGame's blocks sit in slot 0, which the straight shot misses, so they step down
        // until the game ends.
        LoseAGame ();

        Assert.True (gm.GameOverScreen.activeSelf);
        Assert.True (gm.GetOneMoreChance.activeSelf || gm.ContinuePlaying.activeSelf);
        Assert.False (gm.VideoCoinObject.activeSelf);
        // Losing clears the restore flag, so a later launch starts fresh, and the first game over
        // shows no interstitial.
        Assert.Equal (0, PlayerPrefs.GetInt ("ShouldGamePlayBeRestored"));
        Assert.DoesNotContain ("interstitial shown", output.ToString ());
    }

    [Fact]
    public void EverySecondGameOverShowsTheInterstitialAndEveryThirdThePromoSquare () {
        LoseAGame ();
        // With both counts at 1, this call is the second game over for both, which brings the
        // interstitial and the video coin offer but not the promo square. The next call is the
        // third and brings it.
        GameManager.NumberOfTimesGamePlayedCountForInterstitialAD = 1;
        GameManager.NumberOfTimesGamePlayedCountForNorvaZoAD = 1;
        gm.GameOver ();
        Assert.Contains ("interstitial shown", output.ToString ());
        Assert.True (gm.VideoCoinObject.activeSelf);
        Assert.DoesNotContain ("ShowNorvaZoSquare", output.ToString ());

        gm.GameOver ();
        Assert.Contains ("promo: ShowNorvaZoSquare 20 60", output.ToString ());
        Assert.True (gm.Icons.activeSelf);
    }

    [Fact]
    public void TheRewardedVideoContinuesTheGameWithoutTheBottomRow () {
        LoseAGame ();
        Host.Run (0.5f);
        Assert.NotNull (RowAt (6));

        // The rewarded video removes the bottom row, which is still standing half a second after
        // the loss. It also hides the game over screen, and once a first ball is ready, the next
        // shot locks dragging again.
        Host.Button ("GameManager", "OneMoreChanceRewardedVideo");
        Host.Frame ();

        Assert.Contains ("rewarded video shown", output.ToString ());
        Assert.False (gm.GameOverScreen.activeSelf);
        Assert.Null (RowAt (6));
        Until (() => gm.FirstBall.GetComponent<Ball> ().isFirstBall && gm.canDragAndRelease);
        ShootStraight ();
        Assert.False (gm.canDragAndRelease);
    }

    [Fact]
    public void WithNoAdsBoughtTheGameContinuesWithoutAVideo () {
        // With no ads bought, the same button revives the game without a video.
        PlayerPrefs.SetInt ("NoAdsInAppBought", 1);
        LoseAGame ();

        Host.Button ("GameManager", "OneMoreChanceRewardedVideo");

        Assert.DoesNotContain ("rewarded video shown", output.ToString ());
        Assert.False (gm.isDead);
    }

    /// <summary>
    /// Writes each standing row's slot states, objects, types and values, then the score, ball
    /// count and coin text, into one string. Two boards compare equal only if every slot matches,
    /// and rows that are absent are skipped.
    /// </summary>
    static string Board () {
        var rows = new System.Text.StringBuilder ();
        for (int y = 0; y < 7; y++) {
            Row row = RowAt (y);
            if (row == null) continue;
            rows.Append (y + ":");
            for (int k = 0; k < 7; k++)
                rows.Append (row.IsObstacleActive[k] + "/" + row.TypeOfObjectInRow[k].Object + "/" + row.TypeOfObjectInRow[k].TypeOfObject + "/" + row.ValueOfObstacle[k] + " ");
        }
        return rows + " score " + gm.currentScore + " balls " + gm.numberOfBalls + " coins " + gm.GamePlayCoinsText.text;
    }

    [Fact]
    public void AGameLeftAndStartedAgainComesBackTheSame () {
        // The game saves at the shot's end, and a new launch followed by Play restores it, down to
        // the ball count text.
        Resume (2, null, null, null, "1..C..P", "V..2..3", "...1...");
        ShootStraight ();
        WaitForShotEnd ();
        string board = Board ();

        Restart ();
        Play ();

        Assert.Equal (board, Board ());
        Assert.Equal ("x" + gm.numberOfBalls, gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text);
    }

    [Fact]
    public void EscapeInPlayReloadsTheLevelAndLoadGamePlayResumes () {
        Play ();
        ShootStraight ();
        WaitForShotEnd ();
        string board = Board ();

        // Escape returns to the main menu, and LoadGamePlay brings back the board as it was at the
        // shot's end.
        Host.Key (KeyCode.Escape);
        Host.Frame ();
        Assert.True (gm.MainMenu.activeSelf);
        Host.Button ("GameManager", "LoadGamePlay");
        Host.Run (0.5f);

        Assert.Equal (board, Board ());
    }

    [Fact]
    public void ASavedBoardOfSevenRowsIsGameOverAtOnce () {
        // Seven rows fill every position, so starting play ends the game at once and clears the
        // restore flag.
        Save (1, "1......", "1......", "1......", "1......", "1......", "1......", "1......");
        Host.Run (2.5f);
        Host.Button ("GameManager", "StartGamePlay");

        Assert.True (gm.isDead);
        Assert.True (gm.GameOverScreen.activeSelf);
        Assert.Equal (0, PlayerPrefs.GetInt ("ShouldGamePlayBeRestored"));
    }
}
