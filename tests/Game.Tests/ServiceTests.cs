/*
 * Checks the store, rewarded coins, sharing, links and the leaderboard. It presses GameManager
 * buttons and reads preferences, screen texts, a written file and what the host prints to the
 * captured console. A purchase changes nothing unless UnityPurchasing.PayNextPurchase is called
 * first, so unpaid and paid paths can both be tried.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Store, video coins, share, links, leaderboard.</summary>
public class ServiceTests : GameTest {
    [Fact]
    public void APaidCoinPackAddsItsCoinsAndAnUnpaidOneOrARestoreChangesNothing () {
        Host.Run (2.5f);

        // Neither an unpaid purchase nor a restore adds any coins.
        Host.Button ("GameManager", "Purchase", "coin200");
        Host.Button ("GameManager", "RestorePurchases");
        Host.Run (0.5f);
        Assert.Equal (0, PlayerPrefs.GetInt ("savedNumberOfCoins"));
        Assert.Equal ("0", gm.MainMenuCoinsText.text);

        UnityPurchasing.PayNextPurchase ();
        Host.Button ("GameManager", "Purchase", "coin200");
        // A paid pack saves its 200 coins at once, but the menu text catches up only between 0.5
        // and 1.5 seconds later.
        Assert.Equal (200, PlayerPrefs.GetInt ("savedNumberOfCoins"));
        Host.Run (0.5f);
        Assert.NotEqual ("200", gm.MainMenuCoinsText.text);
        Host.Run (1);
        Assert.Equal ("200", gm.MainMenuCoinsText.text);
    }

    [Fact]
    public void NoAdsRemovesTheBannerSwapsTheSpritesAndIsNotBoughtTwice () {
        Play ();

        UnityPurchasing.PayNextPurchase ();
        Host.Button ("GameManager", "Purchase", "noads");
        // Buying no ads destroys the banner, stores the flag and swaps the game over button's
        // sprite, and a second attempt prints no purchase.
        Assert.Contains ("banner destroyed", output.ToString ());
        Assert.Equal (1, PlayerPrefs.GetInt ("NoAdsInAppBought"));
        Assert.Equal ("NO_ADS_disabled", gm.NoAdsInGameOver.GetComponent<Image> ().sprite.name);

        output.GetStringBuilder ().Clear ();
        Host.Button ("GameManager", "Purchase", "noads");
        Assert.DoesNotContain ("purchase", output.ToString ());
    }

    [Fact]
    public void AWatchedVideoGivesFiftyCoins () {
        Host.Run (2.5f);

        // A watched rewarded video adds 50 to a saved total of 0.
        Host.Button ("GameManager", "GetCoinsByWatchingAVideo");

        Assert.Contains ("rewarded video shown", output.ToString ());
        Assert.Equal (50, PlayerPrefs.GetInt ("savedNumberOfCoins"));
    }

    [Fact]
    public void ShareSendsTheBestScoreAndTheImageShareWritesTheScreenshotAndSendsTheIntent () {
        PlayerPrefs.SetInt ("savedHighScore", 42);
        Restart ();
        Host.Run (2.5f);

        // The share text carries the best score saved before launch.
        Host.Button ("GameManager", "Share");
        Assert.Contains ("My best score is 42. Can you beat my score? Get SlidesBallz here http", output.ToString ());

        Host.Button ("GameManager", "OnShareTextWithImage");
        // One frame later, the image share has written screenshot.png, whose first four bytes are
        // compared, and has logged the intent.
        Host.Frame ();
        byte[] png = File.ReadAllBytes (Path.Combine (Application.persistentDataPath, "screenshot.png"));
        Assert.Equal (new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Contains ("startActivity: android.content.Intent", output.ToString ());
    }

    [Fact]
    public void TheScreenshotIsTakenAsARowLeavesTheSecondToLastPosition () {
        Play ();
        Texture2D placeholder = gm.tempTexture;
        // Shots go on until a row stands at the second-to-last position, with the placeholder
        // texture kept until then, and the next shot replaces it.
        while (RowAt (gm.yPositions.Length - 2) == null) {
            ShootStraight ();
            WaitForShotEnd ();
        }
        Assert.Same (placeholder, gm.tempTexture);

        ShootStraight ();
        Until (() => gm.tempTexture != placeholder);
    }

    [Fact]
    public void RateOpensTheStorePageAndThePageLinkFallsBackToTheWebAfterASecond () {
        Host.Run (2.5f);

        Host.Button ("GameManager", "Rate");
        Assert.Contains ("open url: amzn://apps/android?p=", output.ToString ());

        Host.Button ("GameManager", "OpenNorvaZoFacebookPage");
        Assert.Contains ("open url: fb://page/", output.ToString ());
        Assert.DoesNotContain ("https://www.facebook.com", output.ToString ());
        // The page link opens the app's address first and falls back to the web address only after
        // a second.
        Host.Run (1.1f);
        Assert.Contains ("open url: https://www.facebook.com/", output.ToString ());
    }

    [Fact]
    public void AfterAGameTheLeaderboardShowsItsBestScore () {
        PlayerPrefs.SetInt ("savedHighScore", 77);
        LoseAGame ();

        // The leaderboard reports the best score saved before the game.
        Host.Button ("GameManager", "LeaderBoard");

        Assert.Contains ("leaderboard " + GameManager.leaderboardID + ": best 77", output.ToString ());
    }
}
