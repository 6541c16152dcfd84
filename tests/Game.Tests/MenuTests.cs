/*
 * Checks pause, sound, the shop's coin display, buying and unlocking sets, and the colour gained
 * by sharing. It presses menu buttons through the host and reads preferences, texts and the first
 * ball's colour. Coins and the selected colour are stored before a restart so that the new launch
 * reads them.
 */
using UnityEngine;
using Xunit;

/// <summary>Pause, sound, menus, shop.</summary>
public class MenuTests : GameTest {
    static ShopSet Set (int index) => gm.ShopSets[index].GetComponent<ShopSet> ();

    /// <summary>
    /// Stores the coins before Restart so the launch loads them, then passes the 2.5-second splash
    /// before opening the shop.
    /// </summary>
    void OpenShop (int coins) {
        PlayerPrefs.SetInt ("savedNumberOfCoins", coins);
        Restart ();
        Host.Run (2.5f);
        Host.Button ("GameManager", "OpenShopScreen");
    }

    /// <summary>
    /// Closes the shop and starts play, and one frame later the first ball's colour is read.
    /// </summary>
    void PlayAndLookAtTheBall () {
        Host.Button ("GameManager", "CloseShopScreen");
        Host.Button ("GameManager", "StartGamePlay");
        Host.Frame ();
    }

    [Fact]
    public void PauseStopsTimeAndShowsTheNoAdsButtonsAndAgainGoesOn () {
        Play ();

        Host.Button ("GameManager", "TogglePauseAndPlay");
        Assert.True (gm.PauseScreen.activeSelf);
        Assert.True (gm.NoAdsInPauseScreen.activeSelf);
        // Pausing sets the time scale to 0, so half a second of host time leaves the swinging ball
        // in place.
        Assert.Equal (0, Time.timeScale);
        Vector3 at = gm.FirstBall.transform.localPosition;
        Host.Run (0.5f);
        Assert.Equal (at, gm.FirstBall.transform.localPosition);

        Host.Button ("GameManager", "TogglePauseAndPlay");
        Assert.False (gm.PauseScreen.activeSelf);
        Assert.Equal (1, Time.timeScale);
    }

    [Fact]
    public void ToggleSoundMutesAndUnmutesAndKeepsIt () {
        Host.Run (2.5f);

        Host.Button ("GameManager", "ToggleSound");
        // Muting sets the volume to 0, swaps both button sprites, greys the button and stores 1
        // under SoundOff. The second toggle reverses each of these.
        Assert.Equal (0, AudioListener.volume);
        Assert.Same (gm.SoundOff, gm.SoundButton.sprite);
        Assert.Same (gm.SoundOff, gm.SoundButton1.sprite);
        Assert.Equal (Color.grey, gm.SoundButton.color);
        Assert.Equal (1, PlayerPrefs.GetInt ("SoundOff"));

        Host.Button ("GameManager", "ToggleSound");
        Assert.Equal (1, AudioListener.volume);
        Assert.Same (gm.SoundOn, gm.SoundButton1.sprite);
        Assert.Equal (Color.white, gm.SoundButton.color);
        Assert.Equal (0, PlayerPrefs.GetInt ("SoundOff"));
    }

    [Fact]
    public void TheShopShowsTheCoinsAndTheSelectedColourAndEscapeClosesItThenQuits () {
        // Colour 2 is stored before the shop opens, so its set is the one marked selected.
        PlayerPrefs.SetInt ("selectedColor", 2);
        OpenShop (120);

        Assert.True (gm.ShopScreen.activeSelf);
        Assert.False (gm.MainMenu.activeSelf);
        Assert.Equal ("120", gm.ShopScreenNumberOfCoinsText.text);
        Assert.True (Set (2).Selected.enabled);
        Assert.False (Set (0).Selected.enabled);

        // The first Escape closes the shop back to the main menu, and the second quits.
        Host.Key (KeyCode.Escape);
        Assert.False (gm.ShopScreen.activeSelf);
        Assert.True (gm.MainMenu.activeSelf);
        Host.Key (KeyCode.Escape);
        Assert.True (Host.HasQuit);
    }

    [Fact]
    public void ALockedSetIsBoughtForTwoHundredCoinsAndTheNextBallsTakeItsColour () {
        // 250 coins pay for set 3 at 200, leaving 50, which the shop text shows at once.
        OpenShop (250);
        Assert.True (Set (3).Lock.activeSelf);

        Host.Button ("ShopSet3", "Click");

        Assert.False (Set (3).Lock.activeSelf);
        Assert.True (Set (3).Selected.enabled);
        Assert.Equal (50, PlayerPrefs.GetInt ("savedNumberOfCoins"));
        Assert.Equal ("50", gm.ShopScreenNumberOfCoinsText.text);
        PlayAndLookAtTheBall ();
        Assert.Equal (gm.BallColors[3], gm.FirstBall.GetComponent<SpriteRenderer> ().color);
    }

    [Fact]
    public void WithTooFewCoinsALockedSetStaysLocked () {
        // 199 is one short of the price, so the set stays locked and unselected, the coins stay at
        // 199 and the colour stays at 0.
        OpenShop (199);

        Host.Button ("ShopSet4", "Click");

        Assert.True (Set (4).Lock.activeSelf);
        Assert.False (Set (4).Selected.enabled);
        Assert.Equal (199, PlayerPrefs.GetInt ("savedNumberOfCoins"));
        Assert.Equal (0, PlayerPrefs.GetInt ("selectedColor"));
    }

    [Fact]
    public void UnlockAllUnlocksEverySetAndAnUnlockedSetIsSelectedForNothing () {
        OpenShop (0);

        // After unlocking everything, set 5 is selected without spending a coin.
        Host.Button ("GameManager", "UnlockAllInAppPurchase");
        Assert.All (gm.ShopSets, s => Assert.False (s.GetComponent<ShopSet> ().Lock.activeSelf));
        Host.Button ("ShopSet5", "Click");

        Assert.Equal (5, PlayerPrefs.GetInt ("selectedColor"));
        Assert.True (Set (5).Selected.enabled);
        Assert.Equal (0, PlayerPrefs.GetInt ("savedNumberOfCoins"));
    }

    [Fact]
    public void TheTwitterShareSelectsItsColourWhichTheShopMarksAndTheBallsTake () {
        OpenShop (0);

        Host.Button ("GameManager", "NorvaZoTwitter");
        // The share preference is written after a delay, so 1.1 seconds pass before it is read.
        Host.Run (1.1f);
        Assert.Contains ("open url: twitter://", output.ToString ());
        Assert.Equal (1, PlayerPrefs.GetInt ("isNorvaZoTwitterShared"));
        // Sharing colours fill the end of BallColors, so this share's colour, index 1 among them,
        // is stored as BallColors.Length - ColorObtainedAfterSharing.Length + 1. With 10 colours,
        // 3 of them from sharing, that is 8.
        Assert.Equal (gm.BallColors.Length - gm.ColorObtainedAfterSharing.Length + 1, PlayerPrefs.GetInt ("selectedColor"));

        Host.Button ("GameManager", "OpenShopScreen");
        Assert.True (gm.SelectedInShare[1].activeSelf);
        Assert.True (gm.BallInShare[1].activeSelf);
        PlayAndLookAtTheBall ();
        Assert.Equal (gm.ColorObtainedAfterSharing[1], gm.FirstBall.GetComponent<SpriteRenderer> ().color);
    }
}
