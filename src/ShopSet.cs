using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ball colour of the shop. Its place in GameManager.ShopSets is its colour's index in
/// BallColors; the first set is the default colour and always unlocked.
/// </summary>
public class ShopSet : MonoBehaviour {
    public GameObject Lock;
    public Image Selected;

    /// <summary>
    /// The set's button: an unlocked set is selected; a locked one is bought for 200 coins when the
    /// saved coins reach that, and then selected; with fewer coins nothing changes.
    /// </summary>
    public void Click () {
        if (!IsUnlocked ()) {
            int coins = PlayerPrefs.GetInt ("savedNumberOfCoins");
            if (coins < 200) {
                return;
            }

            PlayerPrefs.SetInt ("savedNumberOfCoins", coins - 200);
            GameManager.instance.numberOfCoins = coins - 200;
            GameManager.instance.ShopScreenNumberOfCoinsText.text = "" + (coins - 200);
            GameManager.instance.MainMenuCoinsText.text = "" + (coins - 200);
            Unlock ();
            Start ();
        }

        GameManager.instance.ResetSelectedInShopScreen ();
        PlayerPrefs.SetInt ("selectedColor", Index ());
        Selected.enabled = true;
    }

    private int Index () {
        return System.Array.IndexOf (GameManager.instance.ShopSets, gameObject);
    }

    private bool IsUnlocked () {
        return Index () == 0 || PlayerPrefs.GetInt ("ShopSetUnlocked" + Index ()) == 1 || GameManager.instance.IsUnlockAllInAppPurchased ();
    }

    /// <summary>
    /// Shows whether the set is unlocked.
    /// </summary>
    public void Start () {
        Lock.SetActive (!IsUnlocked ());
    }

    public void Unlock () {
        PlayerPrefs.SetInt ("ShopSetUnlocked" + Index (), 1);
    }
}
