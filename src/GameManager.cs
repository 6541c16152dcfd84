/*
 * Runs one game session as a scene-wide singleton. It spawns rows into a ring buffer, lowers them
 * one y slot at a time, launches ball volleys, and tracks score and coins. Game state is saved to
 * and restored from PlayerPrefs, and ads, store purchases and the Play Games leaderboard are wired
 * in here too. Start reads the saved state and then either resumes a game through StartGamePlay or
 * shows the main menu. During play, IncreaseScore leads to InstantiateAndLowerPrefabs, which
 * starts a MoveToNextYPosition coroutine for every ring slot. The last of those coroutines re-arms
 * row lowering and saves the game. Most members share the ring index, RowData and several
 * PlayerPrefs keys, so the order of calls between them matters.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Filled in by OnInitialized; Purchase calls InitiatePurchase on it, so purchases only work
	/// after the store has reported successful initialization.
	/// </summary>
	private IStoreController controller;
	private IExtensionProvider extensions;
	public GameObject AlertYouLoseObject;
	/// <summary>
	/// Static so each callback is built once and reused across scene reloads; each one is created
	/// lazily on first use.
	/// </summary>
	private static Action<bool> authAction;
	private static Action<bool> restoreAction;
	private static Action<bool> reportscoreAction;
	public bool allowIncreaseCoinsAnim;
	public GameObject Arrow;
	public AudioSource AudioEffectSource;
	public Color[] BallColors;
	public AudioSource BallHitAudioEffectSource;
	public GameObject[] BallInShare;
	public AudioClip BallObjectHitSound;
	public AudioClip BallPlusSound;
	public GameObject BallPrefab;
	public GameObject BallSelection;
	public GameObject BallsParent;
	public GameObject PickUpBallsParent;
	public string BannerAdAndroid;
	public string BannerAdIOS;
	public AudioClip ButtonClickSound;
	public bool canDeletePowerUpsNow;
	public bool canDragAndRelease;
	public bool canPlayLevelUpSound;

	/// <summary>
	/// Store product IDs; Awake registers them and updateForTransactionWithIdentifier matches
	/// purchases against them to grant coins or remove ads.
	/// </summary>
	public static string coins200Identifier = "com.norvazo.xzballz.200";
	public static string coins500Identifier = "com.norvazo.xzballz.500";
	public static string coins900Identifier = "com.norvazo.xzballz.900";

	public bool canShowPickUpBallTextValue;
	public AudioClip CoinCollect;
	public AudioSource CoinIncreaseCounter;
	public GameObject CollectedBallTextObject;
	public int collectedNumberOfPickUpBalls;
	public Color[] ColorObtainedAfterSharing;
	public GameObject ContinuePlaying;

	public int currentScore;
	public Text currentScoreText;
	public Text CurrentScoreTextInGameOver;
	public float CurrentXPositionForMonster;
	public float CurrentYPositionForMonster;
	public GameObject destroyThisObj;
	public bool didGetBanner;
	public bool didShowCrossPromo;
	public int DisableThisRowAfterRevive;
	public float elapsedTimeSinceBallFired;
	public AudioClip ExplodeSound;
	public GameObject FFButton;
	public GameObject FFLabel;
	public GameObject FirstBall;
	public GameObject FirstGamePlayHelp;

	public GameObject GameOverScreen;
	public Text GameOverScreenCoinsText;
	public AudioClip GameOverSound;
	public GameObject GamePlayBG;
	public Text GamePlayCoinsText;
	public GameObject GamePlayEnvironment;
	public GameObject GamePlayScreen;

	public static string leaderboardID = "com.norvazo.xzballz.highscore";
	public static string noAdsIdentifier = "com.norvazo.xzballz.noads";
	public GameObject GetOneMoreChance;
	public bool didStartGame;
	public float fillImageTimer = 5f;

	public int highScore;
	public Text HighScoreText;
	public Text HighScoreTextInGameOver;
	public ScrollRect HowToPlayScroll;
	public GameObject Icons;
	public Vector3 InitialPosition;
	public bool isComeFirstBall = true;
	public bool ballHome = true;
	/// <summary>
	/// Static handle to the live manager; Awake assigns it and Start assigns it again.
	/// </summary>
	public static GameManager instance;
	/// <summary>
	/// Slot 0 always holds the first ball, and the other slots hold the extra balls of the last
	/// volley. StartGamePlay allocates 1000 slots, and the launch coroutine grows the array
	/// whenever numberOfBalls exceeds its length.
	/// </summary>
	[HideInInspector] public GameObject[] InstantiatedBallsInDragAndRelease;

	/// <summary>
	/// Ring buffer of live rows. Its length also sizes RowData and each per-row array in Awake, and
	/// the row loops here index up to 7 obstacles, so it needs at least 7 entries.
	/// </summary>
	public GameObject[] InstantiatedRowPrefabs;
	public GameObject InstantiatedRowsParent;
	public GameObject[] InstantiateSavedRows;
	public string InterstitialAdAndroid;
	public string InterstitialAdIOS;
	public bool isCollectedBallCoroutineRunning;
	public bool isDead;
	public bool isrowMoving;


	public bool isAmazon;
	public AudioClip Laser;
	public AudioSource LaserAudioEffectSource;
	private bool leftApp;
	public AudioClip LevelUpSound;
	public GameObject MainMenu;
	public Text MainMenuCoinsText;
	public GameObject MonsterHoldingBall;
	public Image MusicOffLineObj;
	public Image MusicOffLineObj1;
	public GameObject NextFirstBall;
	public Sprite noAdsDisabledSprite;
	public GameObject NoAdsIconInTitleScreen;
	public GameObject NoAdsInGameOver;
	public GameObject NoAdsInPauseScreen;
	public bool nowPickUpBallMovesToMainBall;
	public int numberOfBalls;
	public int numberOfCoins;
	public AudioSource NumberOfCoinsBallPlusAudioSource;
	/// <summary>
	/// Next ring slot that receives a new row; it wraps to 0 at the array length, so the oldest
	/// slot is reused.
	/// </summary>
	int numberOfInstantiatedRowPrefabs;
	/// <summary>
	/// Number of non-null rows counted by LowerAllRowPrefabs; the move coroutine whose ring index
	/// equals this count minus one ends the lowering pass.
	/// </summary>
	public int numberOfRowsToWait;
	public GameObject NumberOfTextPrefab;
	/// <summary>
	/// Static, so these counts survive scene reloads and GameOver can space ads across several
	/// games.
	/// </summary>
	public static int NumberOfTimesGamePlayedCountForInterstitialAD;
	public static int NumberOfTimesGamePlayedCountForNorvaZoAD;

	public GameObject MainMenuCanvas;

	public Color[] NumberTextColors;
	public GameObject OnlyNumberOfTextUsed;
	/// <summary>
	/// Static flag that keeps the fake splash screen to once per app run, even across scene
	/// reloads.
	/// </summary>
	public static bool OnlyOnceSplashScreen;

	public GameObject ShopSetCanvas;
	public GameObject PlaySceneCanvas;
	public GameObject CoinGroup;

	public GameObject[] PathInArrow;
	public GameObject PauseScreen;
	public bool PickUpballActive;
	public int ReachedBackToDownAfterRelease;
	/// <summary>
	/// Static flag read by Start after a scene load: true goes straight into StartGamePlay, false
	/// opens the main menu.
	/// </summary>
	public static bool reloadGame;
	public bool ReloadingSavedRows;

	public GameObject ReplayButton;
	public bool rewardedVideoAdOnlyOnce;

	/// <summary>
	/// In-memory copy of the saved rows, indexed by compacted save order rather than by ring slot.
	/// </summary>
	public Game.Test[] RowData;

	public GameObject RowPrefab;

	/// <summary>
	/// Ring index of the row destroyed on revive, which SaveStateOfGamePlay skips once; -100 means
	/// no row is pending.
	/// </summary>
	public int rowToDeleteAfterContinue;
	public int SavedNumberOfRows;

	public int[] scoreSets;
	private byte[] screenshot;
	public GameObject RensaRixFacebookObject;
	public int selectedColor;
	public GameObject[] SelectedInShare;
	public GameObject ShopIconInTitleScreen;
	public GameObject ShopScreen;
	public Text ShopScreenNumberOfCoinsText;
	public ScrollRect ShopScroll;
	public GameObject[] ShopSets;
	/// <summary>
	/// 1 while a saved game is being rebuilt; MoveToNextYPosition uses it to snap rows into place
	/// at very high speed.
	/// </summary>
	public int ShouldGamePlayBeRestored;
	/// <summary>
	/// Toggle that makes InstantiateAndLowerPrefabs spawn and lower only when it is true; the end
	/// of each lowering pass sets it back to true.
	/// </summary>
	public bool shouldLowerRows;

	public GameObject SlideToLaunchObject;
	public Image SoundButton;
	public Image SoundButton1;
	public Sprite SoundOff;
	public Sprite SoundOn;
	public static GameObject SpawnPoolObject;

	public GameObject SpawnPoolPrefab;
	public Sprite splashImageSprite;
	public GameObject SplashScreenFake;
	public AudioSource SpreadBallAudioEffectSource;
	public AudioClip SpreadBallHitSound;
	public Color[] StartColors;
	public bool takeScreenshot;
	public AudioClip TapSound;
	public int tempLastReleasedNumberOfBalls;
	public int tempNumberOfBalls;
	private int tempNumberOfCoins;
	private int tempObjectCount;
	public Texture2D tempTexture;
	private int tempValue;

	private string textToShare;
	/// <summary>
	/// Row movement speed in units per second; restore mode raises it to 100000 and
	/// ResetTargetSpeed sets it to 6000.
	/// </summary>
	public float targetSpeed = 6f;
	private float targetVolume = 0.3f;
	public AudioSource TimerOneMoreChance;
	public GameObject VideoCoinObject;
	public GameObject YouWon20CoinsObject;

	/// <summary>
	/// Fixed vertical slots for rows; a row with currentYPositionNumber n moves toward yPositions[n
	/// + 1].
	/// </summary>
	public float[] yPositions;

	public GameObject NumberOfBallText;
	public GameObject DownWall;

	/// <summary>
	/// Awake builds an empty RowData entry for each ring slot and then initializes purchasing and
	/// Play Games. Each per-row array is sized by the ring length, not by 7.
	/// </summary>
	public void Awake()
	{
		var tempRowPrefabsLength = InstantiatedRowPrefabs.Length;
		RowData = new Game.Test[tempRowPrefabsLength];
		for (int i = 0; i < tempRowPrefabsLength; i++)
		{
			RowData[i] = new Game.Test();
			RowData[i].ObstaclesObject = new int[tempRowPrefabsLength];
			RowData[i].ObstaclesTypeOfObject = new int[tempRowPrefabsLength];
			RowData[i].IsObstacleActive = new int[tempRowPrefabsLength];
			RowData[i].ValueOfObstacle = new int[tempRowPrefabsLength];
		}

		instance = this;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(noAdsIdentifier, ProductType.NonConsumable);
		builder.AddProduct(coins200Identifier, ProductType.Consumable);
		builder.AddProduct(coins500Identifier, ProductType.Consumable);
		builder.AddProduct(coins900Identifier, ProductType.Consumable);

		// Initialization is asynchronous; the result arrives through OnInitialized or
		// OnInitializeFailed on this object.
		UnityPurchasing.Initialize(this, builder);

		// Play Games is configured with default settings and activated, so later Social.localUser
		// and Social.ReportScore calls go to it.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;

		PlayGamesPlatform.Activate();
		// Cached for Share; it stays null if the scene has no NativeShare component.
		nativeShare = FindObjectOfType<NativeShare>();
	}


	/// <summary>
	/// Polled every second by the InvokeRepeating that OpenShopScreen starts. It keeps destroying
	/// the banner while the shop is visible, and stops its own polling once the shop is hidden.
	/// </summary>
	public void CheckAndDestroyAd()
	{
		if (ShopScreen.activeInHierarchy)
		{
			HZBannerAd.Destroy();
		}
		else
		{
			CancelInvoke("CheckAndDestroyAd");
		}
	}

	/// <summary>
	/// Waits half a second, then stops if the row is gone or already moving. Otherwise it slides
	/// the row in world space toward the next slot. Unlike MoveToNextYPosition, it does not advance
	/// currentYPositionNumber.
	/// </summary>
	private IEnumerator CheckAndMoveToNextYPosition(GameObject rowObject)
	{
		yield return new WaitForSeconds(.5f);
		if (rowObject == null || rowObject.GetComponent<Row>().isMovingDownNow) yield break;
		yield return null;
		rowObject.GetComponent<Row>().isMovingDownNow = true;
		yield return new WaitForSeconds(.001f);

		var targetYpos = 0f;
		// A row already in the last slot has no next target, so it does not move.
		if (rowObject.GetComponent<Row>().currentYPositionNumber + 1 < yPositions.Length)
		{
			targetYpos = yPositions[rowObject.GetComponent<Row>().currentYPositionNumber + 1];

			// Exact float equality is enough to end the loop, because MoveTowards lands exactly on
			// the target once the remaining distance is within one step.
			while (rowObject.transform.position.y != targetYpos)
			{
				rowObject.GetComponent<Row>().isMovingDownNow = true;
				rowObject.transform.position = Vector3.MoveTowards(rowObject.transform.position, new Vector3(rowObject.transform.position.x, targetYpos, rowObject.transform.position.z),
					targetSpeed * Time.deltaTime);
				yield return null;
			}
		}

		yield return null;
	}

	/// <summary>
	/// The flag is cleared right after the coroutine starts; the coroutine's first step is a 0.5 s
	/// wait, so it only sees the flag set by others during that wait.
	/// </summary>
	public void CheckAndMoveToYPosition(GameObject obj)
	{
		if (obj != null)
		{
			StartCoroutine(CheckAndMoveToNextYPosition(obj));
			obj.GetComponent<Row>().isMovingDownNow = false;
		}
	}

	/// <summary>
	/// Only the restore flag is reset; old row keys stay in PlayerPrefs but are ignored, because
	/// RetrieveStateOfGamePlay reads them only when this flag is 1.
	/// </summary>
	public void ClearSavedGameState()
	{
		PlayerPrefs.SetInt("ShouldGamePlayBeRestored", 0);
	}

	/// <summary>
	/// The banner poll is cancelled so CheckAndDestroyAd does not remove the banner shown again
	/// here.
	/// </summary>
	public void CloseShopScreen()
	{
		ShopScreen.SetActive(false);
		OpenMainMenu();
		CancelInvoke("CheckAndDestroyAd");


		if (!IsNoAdsInAppPurchased())
		{
			HZBannerAd.ShowWithOptions(new HZBannerShowOptions
			{
				Position = HZBannerShowOptions.POSITION_BOTTOM
			});
		}
	}

	/// <summary>
	/// Floats the pickup text upward at 100 local units per second while fading its alpha at 1 per
	/// second, until it passes y = 100. Starting at y = 0, that takes about one second and ends
	/// near alpha 0. It then clears PickUpballActive and destroys the text.
	/// </summary>
	public IEnumerator CollectedBallsText(GameObject tempText)
	{
		yield return new WaitForSeconds(0.001f);
		isCollectedBallCoroutineRunning = true;
		if (tempText != null && isCollectedBallCoroutineRunning)
		{
			yield return new WaitForSeconds(0.001f);

			while (tempText.transform.localPosition.y < 100)
			{
				var alpha = Mathf.MoveTowards(tempText.GetComponent<TextMesh>().color.a, 0, 1f * Time.deltaTime);
				tempText.GetComponent<TextMesh>().color = new Color(tempText.GetComponent<TextMesh>().color.r, tempText.GetComponent<TextMesh>().color.g, tempText.GetComponent<TextMesh>().color.b, alpha);
				tempText.transform.localPosition += Vector3.up * 100 * Time.deltaTime;
				yield return null;
			}

			yield return null;
		}

		GameManager.instance.PickUpballActive = false;
		isCollectedBallCoroutineRunning = false;
		if (tempText != null) Destroy(tempText);
	}


	/// <summary>
	/// Revive after death. It destroys every ball, recreates the first ball in slot 0, and
	/// re-attaches the ball-count text. It then destroys the row that MoveToNextYPosition recorded
	/// in DisableThisRowAfterRevive, so the board has room again.
	/// </summary>
	public void ContinueGamePlayAfterDeath()
	{
		NorvazoPromo.RemoveNorvaZoSquare();

		FFButton.SetActive(false);
		FFLabel.SetActive(false);
		GameOverScreen.SetActive(false);
		isDead = false;
		var tempPos = Vector3.zero;
		if (InstantiatedBallsInDragAndRelease[0] != null) tempPos = new Vector3(InstantiatedBallsInDragAndRelease[0].transform.localPosition.x, -7.2f, InstantiatedBallsInDragAndRelease[0].transform.localPosition.z);
		canDragAndRelease = true;
		isrowMoving = false;
		PickUpballActive = false;

		if (CollectedBallTextObject != null)
		{
			isCollectedBallCoroutineRunning = false;
			Destroy(CollectedBallTextObject);
		}


		// Marks the continue offer as used, so ShowContinueGameOverScreen does not offer it again
		// in this game.
		PlayerPrefs.SetInt("rewardedVideoAdOnlyOnce", 1);

		for (int i = 0; i < InstantiatedBallsInDragAndRelease.Length; i++)
			if (InstantiatedBallsInDragAndRelease[i] != null)
				Destroy(InstantiatedBallsInDragAndRelease[i]);

		isDead = false;
		canDeletePowerUpsNow = false;
		InstantiatedBallsInDragAndRelease[0] = Instantiate(BallPrefab, tempPos, Quaternion.identity);
		InstantiatedBallsInDragAndRelease[0].transform.parent = BallsParent.transform;

		FirstBall = InstantiatedBallsInDragAndRelease[0].gameObject;
		FirstBall.GetComponent<Ball>().isFirstBall = true;
		InstantiatedBallsInDragAndRelease[0] = FirstBall;
		if (OnlyNumberOfTextUsed == null) OnlyNumberOfTextUsed = Instantiate(NumberOfTextPrefab, Vector3.zero, Quaternion.identity);
		OnlyNumberOfTextUsed.transform.parent = NumberOfBallText.transform;
		OnlyNumberOfTextUsed.transform.localPosition = Vector3.zero;
		rewardedVideoAdOnlyOnce = true;
		InstantiatedBallsInDragAndRelease[0].transform.localPosition = new Vector3(InstantiatedBallsInDragAndRelease[0].transform.localPosition.x, -7.2f, InstantiatedBallsInDragAndRelease[0].transform.localPosition.z);
		tempNumberOfBalls = numberOfBalls;
		OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + tempNumberOfBalls;
		OnlyNumberOfTextUsed.transform.localScale = new Vector3(20, 20, 20);
		FirstBall.transform.parent = BallsParent.transform;
		FirstBall.transform.localPosition = Vector3.zero;
		FirstBall.transform.localScale = new Vector3(100, 100, 1);

		// rowToDeleteAfterContinue makes the following save skip this ring slot, because the
		// destroyed row still counts as non-null until the end of the frame.
		if (InstantiatedRowPrefabs[DisableThisRowAfterRevive] != null)
		{
			rowToDeleteAfterContinue = DisableThisRowAfterRevive;
			Destroy(InstantiatedRowPrefabs[DisableThisRowAfterRevive]);
			SaveStateOfGamePlay();
		}
	}

	/// <summary>
	/// Run 0.2 s after each lowering pass. It clears the pickup flag only if the first ball is home
	/// and dragging is allowed.
	/// </summary>
	private void delayedPickupUpdate()
	{
		if (instance.FirstBall.GetComponent<Ball>().isFirstBall && instance.canDragAndRelease && instance.PickUpballActive) instance.PickUpballActive = false;
	}


	/// <summary>
	/// Destroy only takes effect at the end of the frame, so childCount stays stable while this
	/// loop runs.
	/// </summary>
	public void DeleteAllInstantiatedRows()
	{
		if (InstantiatedRowsParent != null)
			for (int i = 0; i < InstantiatedRowsParent.transform.childCount; i++)
				if (InstantiatedRowsParent.transform.GetChild(i).transform.gameObject != null)
					Destroy(InstantiatedRowsParent.transform.GetChild(i).transform.gameObject);
	}

	public void DestroyNow()
	{
		if (destroyThisObj != null) Destroy(destroyThisObj);
	}

	/// <summary>
	/// Only one pending target is kept: a second call before the timer fires replaces
	/// destroyThisObj, and both Invokes then act on the newer object.
	/// </summary>
	public void DestroyThis(GameObject obj, float time)
	{
		destroyThisObj = obj;
		Invoke("DestroyNow", time);
	}

	public void DisableAlertYouLoseObject()
	{
		AlertYouLoseObject.SetActive(false);
	}

	public void DisableHideRows()
	{
		MainMenu.SetActive(false);
		GamePlayScreen.SetActive(true);
		GamePlayBG.SetActive(true);
		GamePlayEnvironment.SetActive(true);
	}

	/// <summary>
	/// Invoked two seconds after Start on the first scene load of an app run.
	/// </summary>
	public void DisableSplashScreen()
	{
		SplashScreenFake.SetActive(false);
		OnlyOnceSplashScreen = true;
	}

	public void DisableThis(GameObject obj)
	{
		obj.SetActive(false);
	}

	/// <summary>
	/// Records the share as done and selects the third share-reward color (offset 2 from the first
	/// share color).
	/// </summary>
	public void DoThisForRensaRixFacebook()
	{
		ResetSelectedInShopScreen();
		PlayerPrefs.SetInt("isRensaRixFBShared", 1);
		SetSelectedColorAfterShare(2);
	}

	/// <summary>
	/// Runs one second after NorvaZoTwitter opens the page; it records the share and selects share
	/// color offset 1.
	/// </summary>
	public void DoThisForNorvaZoTwitter()
	{
		ResetSelectedInShopScreen();
		PlayerPrefs.SetInt("isNorvaZoTwitterShared", 1);
		SetSelectedColorAfterShare(1);
	}

	public void EnableThis(GameObject obj)
	{
		obj.SetActive(true);
	}

	/// <summary>
	/// Only prepares textToShare for a later share call, using the saved best score.
	/// </summary>
	public void FacebookShare()
	{
		highScore = PlayerPrefs.GetInt("savedHighScore");
		textToShare = "Playing SlidesBallz. It is interesting. My best score is " + highScore + ". Can you beat my score?";
	}

	/// <summary>
	/// Speeds up time in tiers by ball count: below 100 gives 4x, 100 to 299 gives 6x, 300 to 499
	/// gives 8x, and 500 or more gives 10x. For example, 250 balls gives 6x. The preference records
	/// that the fast-forward hint has been used.
	/// </summary>
	public void FastForward()
	{
		if (numberOfBalls < 100)
			Time.timeScale = 4;
		else if (numberOfBalls >= 100 && numberOfBalls < 300)
			Time.timeScale = 6;
		else if (numberOfBalls >= 300 && numberOfBalls < 500)
			Time.timeScale = 8;
		else
			Time.timeScale = 10;
		FFButton.SetActive(false);
		FFLabel.SetActive(false);
		PlayerPrefs.SetInt("DidShowFastForwardMessage", 1);
	}

	/// <summary>
	/// Drains the fill by 1/fillImageTimer per scaled second, so with the default of 5 the image
	/// empties in about five seconds. The timer argument only decides when the loop stops. At the
	/// end it hides the countdown and shows the icon row.
	/// </summary>
	private IEnumerator FillImageTimer(Image image, float timer)
	{
		while (timer >= 0)
		{
			timer -= Time.deltaTime;
			image.fillAmount -= (1f / fillImageTimer) * Time.deltaTime;
			yield return null;
		}

		image.gameObject.SetActive(false);
		Icons.SetActive(true);
	}


	/// <summary>
	/// Ends a run. It clears the restore flag, so the next launch starts fresh. It then counts
	/// games for ad spacing and decides between an interstitial and the continue offer.
	/// </summary>
	public void GameOver()
	{
		PlayerPrefs.SetInt("ShouldGamePlayBeRestored", 0);
		ContinuePlaying.SetActive(false);
		GetOneMoreChance.SetActive(false);
		Icons.SetActive(false);
		SetNoAdsButtons();

		NumberOfTimesGamePlayedCountForInterstitialAD++;
		NumberOfTimesGamePlayedCountForNorvaZoAD++;

		reportScoreImmediately();

		if (PlayerPrefs.GetInt("ShouldFetchCrossPromo") == 1)
		{
			NorvazoPromo.FetchNorvaZoSquare();
			PlayerPrefs.SetInt("ShouldFetchCrossPromo", 0);
		}

		// Every third game over shows the promo square, unless no-ads has been bought, and
		// requests a fresh fetch at the next game over.
		if (NumberOfTimesGamePlayedCountForNorvaZoAD != 0 && NumberOfTimesGamePlayedCountForNorvaZoAD % 3 == 0)
		{
			if (!IsNoAdsInAppPurchased())
			{
				NorvazoPromo.ShowNorvaZoSquare(20, 60);
			}

			PlayerPrefs.SetInt("ShouldFetchCrossPromo", 1);
		}

		// Every second game over shows an interstitial instead of the continue offer. For example,
		// game overs 1 and 3 get the offer and game over 2 gets the ad.
		if (NumberOfTimesGamePlayedCountForInterstitialAD != 0 && NumberOfTimesGamePlayedCountForInterstitialAD % 2 == 0)
		{
			Icons.SetActive(true);
			ShowHeyzapInterstitialAD();

			VideoCoinObject.SetActive(true);
		}
		else
		{
			ShowContinueGameOverScreen();
			VideoCoinObject.SetActive(false);

			AudioEffectSource.PlayOneShot(GameOverSound, 1f);
		}

		isDead = true;
		GameOverScreen.SetActive(true);
		// Reloaded from PlayerPrefs because coin pickups and rewards write the stored total
		// directly.
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		FirstBall.transform.position = new Vector3(FirstBall.transform.position.x, -7.2f, FirstBall.transform.position.z);
	}

	/// <summary>
	/// SetDisplayListener replaces any earlier incentivized listener. Whichever of this method or
	/// OneMoreChanceRewardedVideo set it last decides whether a finished video gives 50 coins or a
	/// revive.
	/// </summary>
	public void GetCoinsByWatchingAVideo()
	{
		HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
		{
			if (adState.Equals("incentivized_result_complete"))
				// The user has watched the entire video and is rewarded.
				IncreaseCoins(50);
			else if (adState.Equals("incentivized_result_incomplete"))
				// The user did not watch the complete video and is not rewarded.
				return;
		};

		HZIncentivizedAd.SetDisplayListener(listener);
		if (HZIncentivizedAd.IsAvailable()) HZIncentivizedAd.Show();
	}

	/// <summary>
	/// Shows the bottom banner unless no-ads has been bought; the listener reacts to no state.
	/// </summary>
	public void HeyzapAd()
	{
		if (!IsNoAdsInAppPurchased())
			HZBannerAd.ShowWithOptions(new HZBannerShowOptions
			{
				Position = HZBannerShowOptions.POSITION_BOTTOM
			});

		HZBannerAd.AdDisplayListener listener = delegate(string adState, string adTag)
		{
			if (adState == "loaded")
			{
			}

			if (adState == "error")
			{
			}

			if (adState == "click")
			{
			}
		};
		HZBannerAd.SetDisplayListener(listener);
	}

	/// <summary>
	/// Reached through updateForTransactionWithIdentifier after a completed 200-coin purchase, as
	/// are the 500 and 900 variants below.
	/// </summary>
	public void Inapp200()
	{
		IncreaseCoins(200);
	}

	public void Inapp500()
	{
		IncreaseCoins(500);
	}

	public void Inapp900()
	{
		IncreaseCoins(900);
	}

	/// <summary>
	/// Counts a collected pickup ball; numberOfBalls is what sets the size of the next volley.
	/// </summary>
	public void IncreaseBallCount()
	{
		numberOfBalls++;
		collectedNumberOfPickUpBalls++;
		PlayThisAudio(BallPlusSound, NumberOfCoinsBallPlusAudioSource, 1);
	}

	/// <summary>
	/// Saves the new total first and then animates the display up from the old total. For example,
	/// 100 coins plus 200 saves 300, then counts 101, 102 and so on. The first 20 steps are 0.05 s
	/// apart, and the rest finish in the same frame.
	/// </summary>
	public void IncreaseCoins(int increaseBynumberOfCoins)
	{
		instance.CoinIncreaseCounter.Play();
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		tempNumberOfCoins = numberOfCoins;
		PlayerPrefs.SetInt("savedNumberOfCoins", numberOfCoins + increaseBynumberOfCoins);
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		allowIncreaseCoinsAnim = true;
		instance.StartCoroutine(IncreaseCoinsAnim(increaseBynumberOfCoins));
	}

	/// <summary>
	/// tempValue is a field that is reset only at the end. A second call while one animation is
	/// running shares the same counter with the first.
	/// </summary>
	public IEnumerator IncreaseCoinsAnim(int value)
	{
		while (tempValue != value && allowIncreaseCoinsAnim)
		{
			tempValue++;
			var text = string.Empty + (tempNumberOfCoins + tempValue);
			ShopScreenNumberOfCoinsText.text = text;
			MainMenuCoinsText.text = text;
			GamePlayCoinsText.text = text;

			if (tempValue <= 20) yield return new WaitForSeconds(.05f);
		}

		// After counting, every label is set to the stored total, so the display ends correct even
		// if the count stopped early.
		yield return null;
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		var temp = string.Empty + numberOfCoins;
		ShopScreenNumberOfCoinsText.text = temp;
		MainMenuCoinsText.text = temp;
		GamePlayCoinsText.text = temp;
		tempValue = 0;
		allowIncreaseCoinsAnim = false;
	}

	/// <summary>
	/// One coin picked up in play; it is saved at once, so a crash loses no coins.
	/// </summary>
	public void IncreaseNumberOfCoins()
	{
		numberOfCoins++;
		PlayerPrefs.SetInt("savedNumberOfCoins", numberOfCoins);
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		PlayThisAudio(CoinCollect, NumberOfCoinsBallPlusAudioSource, .25f);
		GamePlayCoinsText.text = string.Empty + numberOfCoins;
	}

	/// <summary>
	/// Each point updates both high-score keys once the current score reaches the best score. Equal
	/// scores rewrite the same value.
	/// </summary>
	public void IncreaseScore()
	{
		currentScore++;
		var CurrentScoreText = string.Empty + currentScore;
		currentScoreText.text = CurrentScoreText;
		CurrentScoreTextInGameOver.text = CurrentScoreText;
		currentScoreText.gameObject.GetComponent<Animation>().Play();

		if (currentScore >= highScore)
		{
			highScore = currentScore;
			PlayerPrefs.SetInt("highScore", highScore);
			PlayerPrefs.SetInt("savedHighScore", highScore);
			HighScoreText.text = "" + highScore;
			HighScoreTextInGameOver.text = "BEST " + highScore;
		}


		// Because of the shouldLowerRows toggle, this spawns a new row only if the previous
		// lowering pass has finished.
		InstantiateAndLowerPrefabs();
	}


	/// <summary>
	/// Rebuilds saved rows into ring slots 0 to SavedNumberOfRows. Each row's slot number is stored
	/// one lower than saved, because LowerAllRowPrefabs moves every row one slot down and
	/// increments it. For example, a saved slot of 3 is set to 2 and lands on yPositions[3].
	/// </summary>
	public void InstantiateAccordingly()
	{
		var didMovePerfectly = false;
		for (int i = 0; i <= SavedNumberOfRows; i++)
			if (!isDead)
			{
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs] = Instantiate(RowPrefab, InitialPosition, Quaternion.identity);
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.SetParent(InstantiatedRowsParent.transform);
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.localPosition = InitialPosition;
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.localScale = Vector3.one;
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].name += " : " + numberOfInstantiatedRowPrefabs;


				for (int j = 0; j < 7; j++)
				{
					InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().TypeOfObjectInRow[j].Object = RowData[numberOfInstantiatedRowPrefabs].ObstaclesObject[j];
					InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().TypeOfObjectInRow[j].TypeOfObject =
						RowData[numberOfInstantiatedRowPrefabs].ObstaclesTypeOfObject[j];
					InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().IsObstacleActive[j] = RowData[numberOfInstantiatedRowPrefabs].IsObstacleActive[j];
					InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().ValueOfObstacle[j] = RowData[numberOfInstantiatedRowPrefabs].ValueOfObstacle[j];
				}


				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().currentYPositionNumber = RowData[numberOfInstantiatedRowPrefabs].currentYPositionNumber - 1;
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().shouldRestoreData = true;
				InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].SetActive(true);


				// A saved slot of -1 becomes -2 here, which marks rows that were still at the
				// spawn line when saved.
				if (InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].GetComponent<Row>().currentYPositionNumber == -2) didMovePerfectly = true;

				numberOfInstantiatedRowPrefabs++;
				if (numberOfInstantiatedRowPrefabs == InstantiatedRowPrefabs.Length) numberOfInstantiatedRowPrefabs = 0;
			}

		// Walks the rows from last to first and bumps any row whose slot equals the one just
		// checked. For example, slots -2, -2 become -1, -2, so no two rows share a slot.
		if (didMovePerfectly)
		{
			int previousYPositionNumber = -2;
			int rowIndex = SavedNumberOfRows;
			for (int k = 0; k <= SavedNumberOfRows; k++)
			{
				if (InstantiatedRowPrefabs[rowIndex].GetComponent<Row>().currentYPositionNumber == previousYPositionNumber) InstantiatedRowPrefabs[rowIndex].GetComponent<Row>().currentYPositionNumber++;
				previousYPositionNumber = InstantiatedRowPrefabs[rowIndex].GetComponent<Row>().currentYPositionNumber;
				rowIndex--;
			}
		}

		ReloadingSavedRows = true;
		LowerAllRowPrefabs();
		// Restore mode moves rows at speed 100000. After one second, normal speed and state come
		// back.
		Invoke("ResetTargetSpeed", 1);
	}


	/// <summary>
	/// Fires the extra balls of a volley, one per waitTime, into slots numberOfBalls-1 down to 1.
	/// Slot 0 stays the first ball. For example, 4 balls spawns slots 3, 2 and 1 while the label
	/// shows x3, x2 and x1, then clears it.
	/// </summary>
	public IEnumerator InstantiateAndGiveforceInDirection(Vector2 dir, float waitTime, Vector3 startPositionForBallPrefab)
	{
		instance.canShowPickUpBallTextValue = false;
		FirstGamePlayHelp.SetActive(false);
		tempNumberOfBalls = instance.numberOfBalls - 1;
		// The array only grows, so ball references from a larger earlier volley stay in the higher
		// slots.
		if (instance.InstantiatedBallsInDragAndRelease.Length < instance.numberOfBalls)
			Array.Resize(ref instance.InstantiatedBallsInDragAndRelease, instance.numberOfBalls);
		instance.InstantiatedBallsInDragAndRelease[0] = instance.FirstBall;

		while (tempNumberOfBalls > 0)
		{
			yield return new WaitForSeconds(waitTime);

			instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + tempNumberOfBalls;

			if (instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls] != null && instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().isFirstBall == false)
			{
				// The shared count label may be parented to the old ball. It is detached first so
				// it is not destroyed along with that ball.
				if (instance.OnlyNumberOfTextUsed.transform.parent != instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].transform)
				{
					Destroy(instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls]);
				}
				else
				{
					instance.OnlyNumberOfTextUsed.transform.parent = null;
					Destroy(instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls]);
				}
			}

			// The position is forced to z = 0 and then applied as a local position under
			// BallsParent, so callers pass coordinates local to that parent.
			startPositionForBallPrefab.z = 0;
			var temp = Instantiate(instance.BallPrefab, startPositionForBallPrefab, Quaternion.identity);
			temp.transform.parent = BallsParent.transform;
			temp.transform.localScale = new Vector3(100f, 100f, 1f);
			temp.transform.localPosition = startPositionForBallPrefab;
			temp.name += " " + tempNumberOfBalls;
			instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls] = temp.gameObject;

			instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().ApplyForce(dir);
			instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().PositionInArray = tempNumberOfBalls;
			tempNumberOfBalls--;
		}

		yield return null;

		instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = string.Empty;
		instance.OnlyNumberOfTextUsed.transform.parent = instance.NumberOfBallText.transform;
		instance.OnlyNumberOfTextUsed.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Alternates between two states: when lowering is armed it spawns and lowers; otherwise it
	/// only arms lowering for the next call.
	/// </summary>
	public void InstantiateAndLowerPrefabs()
	{
		if (!isDead)
		{
			if (shouldLowerRows)
			{
				shouldLowerRows = false;
				InstantiateAtInitialPosition();
				LowerAllRowPrefabs();
			}
			else
			{
				shouldLowerRows = true;
			}
		}
	}

	/// <summary>
	/// Spawns a row at the spawn line into the current ring slot and advances the index, wrapping
	/// to 0.
	/// </summary>
	public void InstantiateAtInitialPosition()
	{
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs] = Instantiate(RowPrefab, InitialPosition, Quaternion.identity);
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.SetParent(InstantiatedRowsParent.transform);
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.localScale = Vector3.one;
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].transform.localPosition = InitialPosition;
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].name += " : " + numberOfInstantiatedRowPrefabs;
		InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].SetActive(true);
		numberOfInstantiatedRowPrefabs++;
		if (numberOfInstantiatedRowPrefabs == InstantiatedRowPrefabs.Length) numberOfInstantiatedRowPrefabs = 0;
	}

	/// <summary>
	/// A missing key reads as 0, so no-ads counts as bought only when the stored value is non-zero.
	/// The same holds for the unlock-all check below.
	/// </summary>
	public bool IsNoAdsInAppPurchased()
	{
		if (PlayerPrefs.GetInt("NoAdsInAppBought") == 0) return false;
		return true;
	}

	public bool IsUnlockAllInAppPurchased()
	{
		if (PlayerPrefs.GetInt("UnlockAllInAppBought") == 0) return false;
		return true;
	}

	public void NorvaZoTwitter()
	{
		Invoke("DoThisForNorvaZoTwitter", 1f);
		StartCoroutine(OpenTwitterPage());
	}

	public void LeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Joins the ToString of each argument with tabs and returns the string without printing it. A
	/// null argument throws on ToString.
	/// </summary>
	public static string Log(params object[] data)
	{
		var text = new StringBuilder();
		for (var i = 0; i < data.Length; i++)
		{
			text.Append(data[i].ToString());
			text.Append("\t");
		}

		return text.ToString();
	}

	/// <summary>
	/// Starts a move coroutine for every ring slot, null or not. Null slots still run the
	/// end-of-pass check in MoveToNextYPosition.
	/// </summary>
	public void LowerAllRowPrefabs()
	{
		takeScreenshot = false;
		isrowMoving = false;
		numberOfRowsToWait = 0;
		for (int i = 0; i < InstantiatedRowPrefabs.Length; i++)
		{
			if (InstantiatedRowPrefabs[i] != null)
			{
				// A row in the second-to-last slot means danger is close. A screenshot is then
				// taken 0.6 s later, after the rows have moved.
				if (InstantiatedRowPrefabs[i].activeInHierarchy && InstantiatedRowPrefabs[i].GetComponent<Row>().currentYPositionNumber == yPositions.Length - 2) takeScreenshot = true;

				// Only live rows are counted, but ring indices cover all slots. For example, with
				// 3 live rows the coroutine for ring index 2 closes the pass, whatever row it
				// holds.
				numberOfRowsToWait++;
			}

			isrowMoving = true;
			StartCoroutine(MoveToNextYPosition(InstantiatedRowPrefabs[i], i));
		}

		if (takeScreenshot) Invoke("ScreenshotWithDelay", .6f);

		// canPlayLevelUpSound is false for the first pass after StartGamePlay, so the level-up
		// sound starts from the second lowering.
		if (currentScore > 1)
		{
			if (canPlayLevelUpSound)
			{
				PlayThisAudio(LevelUpSound, NumberOfCoinsBallPlusAudioSource, 0.7f);
			}
		}

		canPlayLevelUpSound = true;
		ReloadingSavedRows = false;
		instance.canShowPickUpBallTextValue = true;
		instance.nowPickUpBallMovesToMainBall = true;
		instance.canDragAndRelease = true;
		instance.PickUpballActive = false;
		instance.nowPickUpBallMovesToMainBall = true;

		CancelInvoke("delayedPickupUpdate");
		Invoke("delayedPickupUpdate", .2f);
	}

	/// <summary>
	/// Moves one row to its next slot, then updates its slot number. A row reaching the last slot
	/// can end the game or be removed. The coroutine whose index matches numberOfRowsToWait - 1
	/// re-arms lowering and saves.
	/// </summary>
	private IEnumerator MoveToNextYPosition(GameObject rowObject, int row)
	{
		// When restoring, rows skip the 0.25 s delay and move almost instantly.
		if (ShouldGamePlayBeRestored == 1) targetSpeed = 100000;
		else yield return new WaitForSeconds(0.25f);

		isrowMoving = true;
		if (rowObject != null)
			if (isrowMoving)
			{
				rowObject.GetComponent<Row>().isMovingDownNow = true;
				yield return new WaitForSeconds(0.001f);

				if (rowObject != null)
				{
					var targetYpos = 0f;
					if (rowObject.GetComponent<Row>().currentYPositionNumber + 1 < yPositions.Length)
					{
						targetYpos = yPositions[rowObject.GetComponent<Row>().currentYPositionNumber + 1];

						if (rowObject != null)
							while (rowObject.transform.localPosition.y != targetYpos)
							{
								rowObject.GetComponent<Row>().isMovingDownNow = true;
								var temp = new Vector3(rowObject.transform.localPosition.x, targetYpos, rowObject.transform.localPosition.z);
								rowObject.transform.localPosition = Vector3.MoveTowards(rowObject.transform.localPosition, temp, targetSpeed * Time.deltaTime);
								yield return null;
							}
					}

					yield return null;
				}
			}

		if (rowObject != null)
		{
			rowObject.GetComponent<Row>().currentYPositionNumber++;

			// A row in the last slot that still has a visible untagged object ends the game.
			if (rowObject.GetComponent<Row>().currentYPositionNumber == yPositions.Length - 1)
			{
				tempObjectCount = 0;
				for (int j = 0; j < rowObject.GetComponent<Row>().InstantiatedObjectsInRow.Length; j++)
					if (rowObject.GetComponent<Row>().InstantiatedObjectsInRow[j] != null)
						if (rowObject.GetComponent<Row>().InstantiatedObjectsInRow[j].tag == "Untagged")
							if (rowObject.GetComponent<Row>().InstantiatedObjectsInRow[j].GetComponent<Row>().SpriteColor.gameObject.activeInHierarchy) tempObjectCount++;

				if (tempObjectCount > 0) GameOver();

				// Rows that have gone below -6 are destroyed. The next ring slot is remembered as
				// the row that a revive will remove.
				if (rowObject.transform.localPosition.y < -6)
				{
					int nextRowIndex = 0;
					for (int i = 0; i < InstantiatedRowPrefabs.Length; i++)
						if (rowObject == InstantiatedRowPrefabs[i])
						{
							nextRowIndex = i;
							break;
						}

					nextRowIndex++;
					if (nextRowIndex > InstantiatedRowPrefabs.Length - 1) nextRowIndex = 0;
					DisableThisRowAfterRevive = nextRowIndex;
					Destroy(rowObject);
				}
			}

			if (rowObject != null)
			{
				float targetYpos = yPositions[rowObject.GetComponent<Row>().currentYPositionNumber];
				if (rowObject.transform.localPosition.y == targetYpos) isrowMoving = false;
			}

			rowObject.GetComponent<Row>().isMovingDownNow = false;
			rowObject.GetComponent<Row>().CheckAndSetPosition();
		}

		// The camera on this object is turned off by OpenMainMenu and turned back on once rows
		// move.
		GetComponent<Camera>().enabled = true;

		ShouldGamePlayBeRestored = 0;
		if (row == numberOfRowsToWait - 1)
		{
			shouldLowerRows = true;
			SaveStateOfGamePlay();
		}
	}

	/// <summary>
	/// Called from a completed purchase. The flag is saved first, so IsNoAdsInAppPurchased blocks
	/// every later banner and interstitial.
	/// </summary>
	public void NoAds()
	{
		PlayerPrefs.SetInt("NoAdsInAppBought", 1);
		HZBannerAd.Destroy();

		SetNoAdsButtons();
	}

	/// <summary>
	/// DeepLink coroutines check this flag: if the app paused after a deep link opened, they skip
	/// the web fallback.
	/// </summary>
	void OnApplicationPause()
	{
		leftApp = true;
	}

	private void OnApplicationQuit()
	{
		DeleteAllInstantiatedRows();
	}


	/// <summary>
	/// Revive through a rewarded video. Four audio sources are muted while the ad plays. The
	/// listener puts them back to volume 1 on every ad callback, whatever its state. With no-ads
	/// bought the revive happens at once. If no video is available, nothing happens.
	/// </summary>
	public void OneMoreChanceRewardedVideo()
	{
		float currVol = 1;
		if (!IsNoAdsInAppPurchased())
		{
			HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
			{
				if (adState.Equals("incentivized_result_complete"))
				{
					ContinueGamePlayAfterDeath();
				}

				if (adState.Equals("incentivized_result_incomplete"))
				{
				}

				CoinIncreaseCounter.volume = currVol;
				TimerOneMoreChance.volume = currVol;
				NumberOfCoinsBallPlusAudioSource.volume = currVol;
				AudioEffectSource.volume = currVol;
			};
			HZIncentivizedAd.SetDisplayListener(listener);


			if (HZIncentivizedAd.IsAvailable())
			{
				var tempvol = 0f;

				{
					CoinIncreaseCounter.volume = tempvol;
					TimerOneMoreChance.volume = tempvol;
					NumberOfCoinsBallPlusAudioSource.volume = tempvol;
					AudioEffectSource.volume = tempvol;
				}

				HZIncentivizedAd.Show();
			}
		}

		else
		{
			ContinueGamePlayAfterDeath();
		}
	}

	public void OnHideUnity()
	{
	}

	/// <summary>
	/// Stores the controller and extensions for Purchase and RestorePurchases. The metadata string
	/// built for each available product is discarded.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;

		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				Log(item.metadata.localizedTitle, item.metadata.localizedDescription, item.metadata.isoCurrencyCode, item.metadata.localizedPrice.ToString(), item.metadata.localizedPriceString);
			}
		}
	}

	/// <summary>
	/// Only AppNotKnown is logged; the other failure reasons pass silently.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		switch (error)
		{
			case InitializationFailureReason.PurchasingUnavailable:
				// IAP is disabled in device settings.
				break;
			case InitializationFailureReason.NoProductsAvailable:
				// No products are available for purchase.
				break;
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
		}
	}

	private void OnPlayerConnected()
	{
	}

	private void OnPlayerDisconnected()
	{
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
	}

	/// <summary>
	/// Needs a screenshot in tempTexture from Takescreenshot. The PNG is written to persistent
	/// storage and then passed through an Android send intent as a file URI along with the share
	/// text. The intent is skipped in the editor.
	/// </summary>
	public void OnShareTextWithImage()
	{
		var bytes = tempTexture.EncodeToPNG();
		var filePath = Application.persistentDataPath + "/screenshot.png";
		File.WriteAllBytes(filePath, bytes);

		var path = "screenshot.png";
		StartCoroutine(ScreenshotHandler.Save(path, textToShare, true));

		if (!Application.isEditor)
		{
			//Intent call with image
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

			//File media
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject fileObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);

			//Image attachment
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), fileObject);

			//Text
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textToShare);

			intentObject.Call<AndroidJavaObject>("setType", "image/png");
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			unity.GetStatic<AndroidJavaObject>("currentActivity").Call("startActivity", intentObject);
		}
	}

	/// <summary>
	/// Tries the app deep link first and waits one second. If the app never paused, it opens the
	/// web page instead; otherwise it resets leftApp for next time.
	/// </summary>
	private IEnumerator OpenFacebookPage()
	{
		Application.OpenURL("fb://page/000000000000000");
		yield return new WaitForSeconds(1f);

		if (!leftApp) Application.OpenURL("https://www.facebook.com/example-studio/");
		else leftApp = false;
	}

	public void OpenNorvaZoFacebookPage()
	{
		StartCoroutine(OpenFacebookPage());
	}

	/// <summary>
	/// Returns to the title screen. StopAllCoroutines halts every coroutine on this component,
	/// including row moves and the coin animation.
	/// </summary>
	public void OpenMainMenu()
	{
		NorvazoPromo.RemoveNorvaZoSquare();

		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");

		ShopIconInTitleScreen.GetComponent<Animator>().enabled = false;
		ShopIconInTitleScreen.SetActive(true);

		// The shop icon animates only when the player has at least 200 coins and has not bought
		// unlock-all.
		if (numberOfCoins >= 200 && !IsUnlockAllInAppPurchased()) ShopIconInTitleScreen.GetComponent<Animator>().enabled = true;

		ShopIconInTitleScreen.SetActive(true);
		ShopIconInTitleScreen.transform.eulerAngles = Vector3.zero;
		ShopIconInTitleScreen.transform.localScale = Vector3.one;
		ShopScreen.SetActive(false);
		PauseScreen.SetActive(false);
		MainMenuCoinsText.text = string.Empty + numberOfCoins;
		Time.timeScale = 1;
		SetNoAdsButtons();

		if (OnlyOnceSplashScreen)
		{
			PlayThisAudio(ButtonClickSound, AudioEffectSource, 0.3f);
		}

		GamePlayBG.SetActive(false);
		GamePlayEnvironment.SetActive(false);
		MainMenu.SetActive(true);

		changeCoinGroupScene(SceneIDS.MAINMENU);

		StopAllCoroutines();
		GetComponent<Camera>().enabled = false;
		GameOverScreen.SetActive(false);

		GamePlayScreen.SetActive(false);
	}

	/// <summary>
	/// Opens the shop and removes the banner. CheckAndDestroyAd then runs every second while the
	/// shop stays open.
	/// </summary>
	public void OpenShopScreen()
	{
		HZBannerAd.Destroy();
		NorvazoPromo.RequestNorvaZoPromo();
		FFButton.SetActive(false);
		FFLabel.SetActive(false);
		for (var i = 0; i < ShopSets.Length; i++) ShopSets[i].GetComponent<ShopSet>().Start();

		ResetSelectedInShopScreen();

		selectedColor = PlayerPrefs.GetInt("selectedColor");
		if (selectedColor < ShopSets.Length)
			ShopSets[selectedColor].GetComponent<ShopSet>().Selected.enabled = true;
		// Share-reward colors are the last entries of BallColors. With 12 colors of which 2 are
		// share rewards, index 10 is share color 0 and index 11 is share color 1.
		if (selectedColor == BallColors.Length - ColorObtainedAfterSharing.Length)
		{
			SetSelectedColorAfterShare(0);
			SelectedInShare[0].SetActive(true);
			BallInShare[0].SetActive(true);
		}
		if (selectedColor == BallColors.Length - ColorObtainedAfterSharing.Length + 1)
		{
			SetSelectedColorAfterShare(1);
			SelectedInShare[1].SetActive(true);
			BallInShare[1].SetActive(true);
		}

		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		ShopScreen.SetActive(true);
		PlayThisAudio(ButtonClickSound, AudioEffectSource, 0.3f);
		var temp = string.Empty + numberOfCoins;
		ShopScreenNumberOfCoinsText.text = temp;
		MainMenuCoinsText.text = temp;

		MainMenu.SetActive(false);

		InvokeRepeating("CheckAndDestroyAd", 1f, 1f);
	}

	private IEnumerator OpenTwitterPage()
	{
		Application.OpenURL("twitter://user?user_id=000000000000000000");
		yield return new WaitForSeconds(1f);

		if (!leftApp) Application.OpenURL("https://twitter.com/example_studio");
		else leftApp = false;
	}

	public void OpenNorvaZoTwitterPage()
	{
		StartCoroutine(OpenTwitterPage());
	}

	/// <summary>
	/// Replaces the clip on the source, which cuts off anything that source was playing.
	/// </summary>
	public void PlayThisAudio(AudioClip audio, AudioSource source, float value = .3f)
	{
		source.clip = audio;
		source.volume = value;
		source.Play();
	}

	/// <summary>
	/// Grants the product and returns Complete at once, so the store treats the purchase as
	/// finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		updateForTransactionWithIdentifier(e.purchasedProduct.definition.id);
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Maps short button codes to store IDs. A "noads" request is ignored if it is already owned,
	/// and unknown codes do nothing.
	/// </summary>
	public void Purchase(string CONSUMABLE_PRODUCT_ID)
	{
		if (CONSUMABLE_PRODUCT_ID == "noads" && PlayerPrefs.GetInt("NoAdsInAppBought") != 0)
		{
		}

		else if (CONSUMABLE_PRODUCT_ID == "noads")
		{
			controller.InitiatePurchase(noAdsIdentifier);
		}

		else if (CONSUMABLE_PRODUCT_ID == "coin200")
		{
			controller.InitiatePurchase(coins200Identifier);
		}

		else if (CONSUMABLE_PRODUCT_ID == "coin500")
		{
			controller.InitiatePurchase(coins500Identifier);
		}

		else if (CONSUMABLE_PRODUCT_ID == "coin900")
		{
			controller.InitiatePurchase(coins900Identifier);
		}
	}

	/// <summary>
	/// Opens one of two store links, chosen by isAmazon.
	/// </summary>
	public void Rate()
	{
		if (isAmazon)
		{
			Application.OpenURL("market://details?id=com.norvazo.xzballz");
		}
		else
		{
			Application.OpenURL("amzn://apps/android?p=com.norvazo.xzballz");
		}
		
	}

	/// <summary>
	/// Starts a new game: the saved state is dropped and the scene reloads with reloadGame set, so
	/// Start goes directly into StartGamePlay.
	/// </summary>
	public void ReloadGamePlay()
	{
		NorvazoPromo.RemoveNorvaZoSquare();
		reloadGame = true;
		ClearSavedGameState();
		DeleteAllInstantiatedRows();
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Reloads into gameplay without clearing the saved state, so a saved game is rebuilt.
	/// </summary>
	public void LoadGamePlay()
	{
		reloadGame = true;
		SceneManager.LoadScene(0);
	}


	/// <summary>
	/// Reloads to the main menu, saving first if the player is alive and clearing the save if not.
	/// </summary>
	public void ReloadLevel()
	{
		reloadGame = false;
		if (!isDead)
			SaveStateOfGamePlay();
		else
			ClearSavedGameState();

		SceneManager.LoadScene(0);
	}

	public void ResetSelectedInShopScreen()
	{
		for (int i = 0; i < ShopSets.Length; i++) ShopSets[i].GetComponent<ShopSet>().Selected.enabled = false;
	}

	/// <summary>
	/// Invoked one second after InstantiateAccordingly to leave restore mode.
	/// </summary>
	public void ResetTargetSpeed()
	{
		ShouldGamePlayBeRestored = 0;
		isrowMoving = false;
		targetSpeed = 6000;
	}

	/// <summary>
	/// Restore through the Apple extension; the callback result is ignored.
	/// </summary>
	public void RestorePurchases()
	{
		if (restoreAction == null)
			restoreAction = delegate(bool result)
			{
			};

		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(restoreAction);
	}

	/// <summary>
	/// Loads the saved scalars and, if a game is pending with fewer than 7 rows, the row data. Keys
	/// follow "RowData{row}{field}{column}"; missing keys read as 0. The loop index and j advance
	/// together, so row i is loaded into RowData[i].
	/// </summary>
	public void RetrieveStateOfGamePlay()
	{
		currentScore = PlayerPrefs.GetInt("savedCurrentScore");
		highScore = PlayerPrefs.GetInt("savedHighScore");
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		numberOfBalls = PlayerPrefs.GetInt("savedNumberOfBalls");
		ShouldGamePlayBeRestored = PlayerPrefs.GetInt("ShouldGamePlayBeRestored");
		SavedNumberOfRows = PlayerPrefs.GetInt("SavedNumberOfRows");
		if (ShouldGamePlayBeRestored == 1 && SavedNumberOfRows < 7)
		{
			int j = 0;
			for (int i = 0; i <= SavedNumberOfRows; i++)
			{
				if (InstantiatedRowPrefabs[i] == null)
				{
					for (int k = 0; k < 7; k++)
					{
						RowData[j].ObstaclesObject[k] = PlayerPrefs.GetInt("RowData" + j + "ObstaclesObject" + k);

						RowData[j].ObstaclesTypeOfObject[k] = PlayerPrefs.GetInt("RowData" + j + "ObstaclesTypeOfObject" + k);

						RowData[j].IsObstacleActive[k] = PlayerPrefs.GetInt("RowData" + j + "IsObstacleActive" + k);

						RowData[j].ValueOfObstacle[k] = PlayerPrefs.GetInt("RowData" + j + "ValueOfObstacle" + k);
					}

					RowData[j].currentYPositionNumber = PlayerPrefs.GetInt("RowData" + j + "currentYPositionNumber");
				}

				j++;
			}
		}
	}

	private IEnumerator SaveAndShare()
	{
		yield return null;
	}

	/// <summary>
	/// Saves only at a calm moment: player alive, balls home, not restoring, rows still, and time
	/// scale 1. Otherwise it retries every 0.2 s until those conditions hold, and CancelInvoke
	/// keeps retries from stacking.
	/// </summary>
	public void SaveStateOfGamePlay()
	{
		if (!isDead && canDragAndRelease && ShouldGamePlayBeRestored == 0 && !isrowMoving && Time.timeScale == 1)
		{
			CancelInvoke("SaveStateOfGamePlay");
			PlayerPrefs.SetInt("savedCurrentScore", currentScore);
			PlayerPrefs.SetInt("savedHighScore", highScore);
			PlayerPrefs.SetInt("savedNumberOfCoins", numberOfCoins);
			PlayerPrefs.SetInt("savedNumberOfBalls", numberOfBalls);
			PlayerPrefs.SetInt("ShouldGamePlayBeRestored", 1);
			if (InstantiatedBallsInDragAndRelease[0] != null)
			{
				PlayerPrefs.SetFloat("BallPosX", InstantiatedBallsInDragAndRelease[0].transform.localPosition.x);
				PlayerPrefs.SetFloat("BallPosY", InstantiatedBallsInDragAndRelease[0].transform.localPosition.y);
				PlayerPrefs.SetFloat("BallPosZ", InstantiatedBallsInDragAndRelease[0].transform.localPosition.z);
			}

			// Active rows are packed into consecutive save indices. For example, live rows in ring
			// slots 0, 2 and 5 are saved as 0, 1 and 2, with SavedNumberOfRows 2. If no row is
			// active, the stored count is left unchanged.
			var j = 0;

			for (int i = 0; i < InstantiatedRowPrefabs.Length; i++)
			{
				if (InstantiatedRowPrefabs[i] != null)
				{
					if (i == rowToDeleteAfterContinue)
					{
						rowToDeleteAfterContinue = -100;
					}
					else if (InstantiatedRowPrefabs[i].activeInHierarchy)
					{
						for (int k = 0; k < 7; k++)
						{
							PlayerPrefs.SetInt("RowData" + j + "ObstaclesObject" + k, InstantiatedRowPrefabs[i].GetComponent<Row>().TypeOfObjectInRow[k].Object);
							PlayerPrefs.SetInt("RowData" + j + "ObstaclesTypeOfObject" + k, InstantiatedRowPrefabs[i].GetComponent<Row>().TypeOfObjectInRow[k].TypeOfObject);
							RowData[j].ObstaclesObject[k] = InstantiatedRowPrefabs[i].GetComponent<Row>().TypeOfObjectInRow[k].Object;
							RowData[j].ObstaclesTypeOfObject[k] = InstantiatedRowPrefabs[i].GetComponent<Row>().TypeOfObjectInRow[k].TypeOfObject;

							PlayerPrefs.SetInt("RowData" + j + "IsObstacleActive" + k, InstantiatedRowPrefabs[i].GetComponent<Row>().IsObstacleActive[k]);
							PlayerPrefs.SetInt("RowData" + j + "ValueOfObstacle" + k, InstantiatedRowPrefabs[i].GetComponent<Row>().ValueOfObstacle[k]);

							RowData[j].IsObstacleActive[k] = InstantiatedRowPrefabs[i].GetComponent<Row>().IsObstacleActive[k];
							RowData[j].ValueOfObstacle[k] = InstantiatedRowPrefabs[i].GetComponent<Row>().ValueOfObstacle[k];
						}

						PlayerPrefs.SetInt("RowData" + j + "currentYPositionNumber", InstantiatedRowPrefabs[i].GetComponent<Row>().currentYPositionNumber);
						RowData[j].currentYPositionNumber = InstantiatedRowPrefabs[i].GetComponent<Row>().currentYPositionNumber;

						PlayerPrefs.SetInt("SavedNumberOfRows", j);
						j++;
					}
				}
			}
		}
		else
		{
			CancelInvoke("SaveStateOfGamePlay");
			Invoke("SaveStateOfGamePlay", 0.2f);
		}
	}

	/// <summary>
	/// Invoked by LowerAllRowPrefabs after the rows have had time to move.
	/// </summary>
	public void ScreenshotWithDelay()
	{
		StartCoroutine(Takescreenshot());
	}

	/// <summary>
	/// When no-ads has been bought, the buttons stay visible but switch to the disabled sprite
	/// loaded from Resources.
	/// </summary>
	public void SetNoAdsButtons()
	{
		if (PlayerPrefs.GetInt("NoAdsInAppBought") == 0)
		{
			NoAdsIconInTitleScreen.SetActive(true);
			NoAdsInGameOver.SetActive(true);
			NoAdsInPauseScreen.SetActive(true);
		}
		else
		{
			noAdsDisabledSprite = Resources.Load<Sprite>("NO_ADS_disabled");
			NoAdsIconInTitleScreen.GetComponent<Image>().sprite = noAdsDisabledSprite;
			NoAdsInGameOver.GetComponent<Image>().sprite = noAdsDisabledSprite;
			NoAdsInPauseScreen.GetComponent<Image>().sprite = noAdsDisabledSprite;
		}
	}

	/// <summary>
	/// Spreads the aim dots out by drag amount: value / 500, clamped to 0 to 0.6. For example, a
	/// drag of 200 gives 0.4 units between dots. Each dot's scale becomes 0.5 plus its current
	/// scale times that value, so scale builds on the previous call. This does nothing while paused
	/// or fast-forwarding.
	/// </summary>
	public void SetPathInArrow(float value)
	{
		if (Time.timeScale == 1)
		{
			value = value / 500;

			value = Mathf.Clamp(value, 0, 0.6f);
			for (int i = 1; i < PathInArrow.Length; i++)
				PathInArrow[i].transform.localPosition = new Vector3(
					PathInArrow[i - 1].transform.localPosition.x - value,
					PathInArrow[i].transform.localPosition.y,
					PathInArrow[i].transform.localPosition.z
				);
			for (int i = 0; i < PathInArrow.Length; i++) PathInArrow[i].transform.localScale = Vector3.one * .5f + PathInArrow[i].transform.localScale * value;
		}
	}

	/// <summary>
	/// Stores the absolute BallColors index of share color num.
	/// </summary>
	public void SetSelectedColorAfterShare(int num)
	{
		ResetSelectedInShopScreen();
		PlayerPrefs.SetInt("selectedColor", BallColors.Length - ColorObtainedAfterSharing.Length + num);
	}

	/// <summary>
	/// Builds the brag text with a store link and shares it with a screenshot through NativeShare.
	/// </summary>
	public void Share()
	{
		highScore = PlayerPrefs.GetInt("savedHighScore");

		var appUrl = string.Empty;
		if (isAmazon)
		{
			appUrl = "https://play.google.com/store/apps/details?id=com.norvazo.xzballz";
		}
		else
		{
			appUrl = "http://www.amazon.com/gp/mas/dl/android?p=com.norvazo.xzballz";
		}

		textToShare = "Playing SlidesBallz. It is interesting. My best score is " + highScore + ". Can you beat my score? Get SlidesBallz here " + appUrl;
		nativeShare.ShareScreenshotWithText(textToShare, "SlidesBallZ.png");
	}

	private IEnumerator ShareScreenshotOnFB()
	{
		yield return null;

		var wwwForm = new WWWForm();
		screenshot = tempTexture.EncodeToPNG();

		wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
		wwwForm.AddField("message", textToShare);
	}

	/// <summary>
	/// The continue offer appears once per game, while the stored flag is 0. Random.Range(0, 10)
	/// returns 0 to 9, so values 6 to 9 (40%) show one panel and 0 to 5 (60%) show the other, each
	/// with a countdown.
	/// </summary>
	public void ShowContinueGameOverScreen()
	{
		if (PlayerPrefs.GetInt("rewardedVideoAdOnlyOnce") == 0)
		{
			Log("rewardedVideoAdOnlyOnce == 0");
			TimerOneMoreChance.PlayDelayed(0.5f);
			if (UnityEngine.Random.Range(0, 10) > 5)
			{
				GetOneMoreChance.SetActive(true);
				Icons.SetActive(false);
				GetOneMoreChance.GetComponent<Image>().fillAmount = 1;
				StartCoroutine(FillImageTimer(GetOneMoreChance.GetComponent<Image>(), fillImageTimer));
			}
			else
			{
				ContinuePlaying.SetActive(true);
				ContinuePlaying.GetComponent<Image>().fillAmount = 1;
				StartCoroutine(FillImageTimer(ContinuePlaying.GetComponent<Image>(), fillImageTimer));
			}
			PlayerPrefs.SetInt("rewardedVideoAdOnlyOnce", 1);
		}
		else
		{
			Icons.SetActive(true);
			Log(" showing interstitial add case rewardedVideoAdOnlyOnce != 0");
		}
	}

	public void showCrossPromo()
	{
		NorvazoPromo.RequestNorvaZoPromo();
	}

	public void testu3dShowToast()
	{
		NorvazoPromo.RequestNorvaZoPromo();
	}


	/// <summary>
	/// Shows an interstitial unless no-ads has been bought; the listener reacts to no state.
	/// </summary>
	public void ShowHeyzapInterstitialAD()
	{
		if (!IsNoAdsInAppPurchased())
		{
			Log("no ads not purchased, showing interstitial");
			HZInterstitialAd.AdDisplayListener adListener = delegate(string adState, string adTag)
			{
				if (adState.Equals("show"))
				{
				}

				if (adState.Equals("hide"))
				{
				}

				if (adState.Equals("click"))
				{
				}

				if (adState.Equals("failed"))
				{
				}

				if (adState.Equals("available"))
				{
				}

				if (adState.Equals("fetch_failed"))
				{
				}

				if (adState.Equals("audio_starting"))
				{
				}

				if (adState.Equals("audio_finished"))
				{
				}
			};


			HZInterstitialAd.SetDisplayListener(adListener);
			HZInterstitialAd.Show();
		}
	}

	public void ShowSuite()
	{
	}

	/// <summary>
	/// Sets up the scene. It authenticates the user, creates a fresh rows parent, and copies share
	/// colors into BallColors. RetrieveStateOfGamePlay has to run before StartGamePlay, because
	/// StartGamePlay reads the restore flag and the row count it loads.
	/// </summary>
	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (authAction == null)
			authAction = delegate(bool success)
			{
				if (success)
				{
					var message = "xzz " +
					           " Username: " + Social.localUser.userName +
					           "\nUser ID: " + Social.localUser.id +
					           "\nIsUnderage: " + Social.localUser.underage;
					print(message);
				}
			};
		Social.localUser.Authenticate(authAction);


		InstantiatedRowsParent = new GameObject();
		InstantiatedRowsParent.name = "InstantiatedRowsParent";
		InstantiatedRowsParent.gameObject.transform.parent = GamePlayBG.transform.parent;
		InstantiatedRowsParent.gameObject.transform.localScale = Vector3.one;
		InstantiatedRowsParent.gameObject.transform.localPosition = Vector3.zero;
		rowToDeleteAfterContinue = -100;
		// Overwrites the tail of BallColors with the share-reward colors. For example, with 12
		// colors and 2 rewards, indices 10 and 11 are replaced.
		for (var i = 0; i < ColorObtainedAfterSharing.Length; i++) BallColors[BallColors.Length - 1 - i] = ColorObtainedAfterSharing[ColorObtainedAfterSharing.Length - 1 - i];

		if (!OnlyOnceSplashScreen)
		{
			SplashScreenFake.SetActive(true);
			Invoke("DisableSplashScreen", 2);
		}
		else
		{
			SplashScreenFake.SetActive(false);
		}

		StartHeyzapAd();

		if (!IsNoAdsInAppPurchased() && !didShowCrossPromo)
		{
			didShowCrossPromo = true;
			showCrossPromo();
		}

		DeleteAllInstantiatedRows();
		VideoCoinObject.SetActive(false);
		YouWon20CoinsObject.SetActive(false);
		Application.targetFrameRate = 60;
		numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
		var temp = string.Empty + numberOfCoins;
		MainMenuCoinsText.text = temp;
		GamePlayCoinsText.text = temp;
		canDeletePowerUpsNow = false;
		PauseScreen.SetActive(false);
		GameOverScreen.SetActive(false);
		MainMenu.SetActive(false);
		ShopScreen.SetActive(false);
		instance = this;
		Time.timeScale = 1;
		FFButton.SetActive(false);
		FFLabel.SetActive(false);
		shouldLowerRows = true;
		RetrieveStateOfGamePlay();
		// The saved sound setting drives the global listener volume, and the button icons then
		// follow that volume.
		if (PlayerPrefs.GetInt("SoundOff") == 0)
			AudioListener.volume = 1;
		else if (PlayerPrefs.GetInt("SoundOff") == 1) AudioListener.volume = 0;

		if (AudioListener.volume == 0)
		{
			SoundButton.sprite = SoundOff;
			SoundButton1.sprite = SoundOff;
			SoundButton.color = Color.grey;
			SoundButton1.color = Color.grey;
		}
		else if (AudioListener.volume == 1)
		{
			SoundButton.sprite = SoundOn;
			SoundButton1.sprite = SoundOn;
			SoundButton.color = Color.white;
			SoundButton1.color = Color.white;
		}

		if (reloadGame) StartGamePlay();
		else OpenMainMenu();

		// A game saved at score 1 counts as unstarted, so the continue offer becomes available
		// again.
		if (currentScore == 1) PlayerPrefs.SetInt("rewardedVideoAdOnlyOnce", 0);
	}


	/// <summary>
	/// Reports the best score, not the current one, to the configured leaderboard.
	/// </summary>
	public void reportScoreImmediately()
	{
		if (reportscoreAction == null)
			reportscoreAction = success =>
			{
				if (success)
				{
					Log("Score saved");
				}
			};
		Social.ReportScore(highScore, leaderboardID, reportscoreAction);
	}


	/// <summary>
	/// Runs once until TogglePauseAndPlay clears didStartGame. It creates the first ball and the
	/// count label, then either rebuilds a saved game or starts fresh at score 1 with one ball.
	/// </summary>
	public void StartGamePlay()
	{
		if (!didStartGame)
		{
			didStartGame = true;
			if (!didGetBanner)
			{
				HeyzapAd();
			}

			NorvazoPromo.RemoveNorvaZoSquare();
			NorvazoPromo.FetchNorvaZoSquare();
			FFButton.SetActive(false);
			FFLabel.SetActive(false);
			elapsedTimeSinceBallFired = 0;

			selectedColor = PlayerPrefs.GetInt("selectedColor");
			Arrow.SetActive(false);
			PauseScreen.SetActive(false);
			GameOverScreen.SetActive(false);
			isDead = false;
			canDeletePowerUpsNow = false;

			FirstBall = Instantiate(BallPrefab, Vector3.up * -7.2f, Quaternion.identity);
			FirstBall.GetComponent<Ball>().isFirstBall = true;

			InstantiatedBallsInDragAndRelease = new GameObject[1000];
			InstantiatedBallsInDragAndRelease[0] = FirstBall;
			OnlyNumberOfTextUsed = Instantiate(NumberOfTextPrefab, Vector3.zero, Quaternion.identity);
			OnlyNumberOfTextUsed.transform.parent = NumberOfBallText.transform;
			OnlyNumberOfTextUsed.transform.position = Vector3.zero;
			OnlyNumberOfTextUsed.transform.localPosition = Vector3.zero;
			OnlyNumberOfTextUsed.transform.localScale = new Vector3(20, 20, 20);
			FirstBall.transform.parent = BallsParent.transform;
			FirstBall.transform.localPosition = Vector3.zero;
			FirstBall.transform.localScale = new Vector3(100, 100, 1);
			isrowMoving = false;
			shouldLowerRows = true;
			FirstBall.GetComponent<Ball>().SetText();
			FirstBall.GetComponent<Ball>().isFirstBall = true;
			numberOfInstantiatedRowPrefabs = 0;
			canPlayLevelUpSound = false;
			PlayThisAudio(ButtonClickSound, AudioEffectSource, 0.3f);

			if (ShouldGamePlayBeRestored == 1)
			{
				// A saved row count of 6 (seven rows) is handled as an immediate game over instead
				// of being rebuilt.
				if (SavedNumberOfRows == 6)
				{
					isDead = true;
					SavedNumberOfRows = 0;
					PlayerPrefs.SetInt("SavedNumberOfRows", 0);
					PlayerPrefs.SetInt("ShouldGamePlayBeRestored", 0);
					GameOver();
				}
				else
				{
					InstantiateAccordingly();
					instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + numberOfBalls;
					reportScoreImmediately();
				}
			}
			else
			{
				PlayerPrefs.SetInt("savedCurrentScore", 1);
				currentScore = 1;
				numberOfBalls = 1;
				// The first row appears after 0.1 s through the armed InstantiateAndLowerPrefabs.
				Invoke("InstantiateAndLowerPrefabs", .1f);
				instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + 1;
				PlayerPrefs.SetInt("rewardedVideoAdOnlyOnce", 0);
			}

			if (currentScore == 1)
				FirstGamePlayHelp.SetActive(true);
			else
				FirstGamePlayHelp.SetActive(false);
			highScore = PlayerPrefs.GetInt("savedHighScore");
			HighScoreText.text = "" + highScore;
			HighScoreTextInGameOver.text = "BEST " + highScore;
			var CurrentScoreText = string.Empty + currentScore;
			currentScoreText.text = CurrentScoreText;
			CurrentScoreTextInGameOver.text = CurrentScoreText;
			numberOfCoins = PlayerPrefs.GetInt("savedNumberOfCoins");
			GamePlayCoinsText.text = string.Empty + numberOfCoins;

			changeCoinGroupScene(SceneIDS.PLAYSCENE);
			// The gameplay screens are shown after 0.05 s, once the first rows have been set up.
			Invoke("DisableHideRows", .05f);
		}
	}

	public void changeCoinGroupScene(SceneIDS sceneId)
	{
	}

	public enum SceneIDS
	{
		MAINMENU,
		PLAYSCENE,
		SHOPSET
	}

	/// <summary>
	/// Starts the ad SDK and prefetches a rewarded video, so IsAvailable can succeed later.
	/// </summary>
	public void StartHeyzapAd()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		HZIncentivizedAd.Fetch();
		didGetBanner = false;
	}

	/// <summary>
	/// ReadPixels has to run after the frame is rendered, so it waits for the end of the frame. The
	/// previous texture is destroyed to free its memory.
	/// </summary>
	private IEnumerator Takescreenshot()
	{
		yield return new WaitForEndOfFrame();
		if (!isDead)
		{
			var width = Screen.width;
			var height = Screen.height;
			var temptex = new Texture2D(width, height, TextureFormat.RGB24, false);

			temptex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

			temptex.Apply();

			if (tempTexture != null) Destroy(tempTexture);
			tempTexture = temptex;
			takeScreenshot = false;
		}
	}

	/// <summary>
	/// Pausing sets time scale to 0 and resuming sets it to 1. At any other scale, such as
	/// fast-forward, neither branch runs. Clearing didStartGame lets StartGamePlay run again.
	/// </summary>
	public void TogglePauseAndPlay()
	{
		didStartGame = false;
		PlayThisAudio(ButtonClickSound, AudioEffectSource, 0.3f);
		if (Time.timeScale == 1)
		{
			PauseScreen.SetActive(true);
			SetNoAdsButtons();
			Time.timeScale = 0;
		}
		else if (Time.timeScale == 0)
		{
			Time.timeScale = 1;
			PauseScreen.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles the global volume between 0 and 1 and saves the choice that Start reads.
	/// </summary>
	public void ToggleSound()
	{
		PlayThisAudio(ButtonClickSound, AudioEffectSource, 0.3f);
		if (AudioListener.volume == 0)
		{
			AudioListener.volume = 1;
			SoundButton.sprite = SoundOn;
			SoundButton1.sprite = SoundOn;
			SoundButton.color = Color.white;
			SoundButton1.color = Color.white;
			PlayerPrefs.SetInt("SoundOff", 0);
		}
		else if (AudioListener.volume == 1)
		{
			AudioListener.volume = 0;
			SoundButton.sprite = SoundOff;
			SoundButton1.sprite = SoundOff;
			SoundButton.color = Color.grey;
			SoundButton1.color = Color.grey;
			PlayerPrefs.SetInt("SoundOff", 1);
		}
	}

	public void TwitterShare()
	{
		highScore = PlayerPrefs.GetInt("savedHighScore");
		textToShare = "Playing SlidesBallz. It is interesting. My best score is " + highScore + ". Can you beat my score?";
	}


	/// <summary>
	/// Grants unlock-all and then reopens the shop, so each set redraws as unlocked.
	/// </summary>
	public void UnlockAllInAppPurchase()
	{
		UnlockAllInAppSuccessful();
		OpenShopScreen();
	}

	/// <summary>
	/// Unlocks every set, resets the chosen color to 0, and saves the purchase flag.
	/// </summary>
	public void UnlockAllInAppSuccessful()
	{
		for (var i = 0; i < ShopSets.Length; i++) ShopSets[i].GetComponent<ShopSet>().Unlock();

		PlayerPrefs.SetInt("selectedColor", 0);
		PlayerPrefs.SetInt("UnlockAllInAppBought", 1);
	}


	private NativeShare nativeShare;

	/// <summary>
	/// With more than 5 balls in flight and no rows left, time jumps to 30x, unless paused or
	/// fast-forward is on offer. Escape closes the shop, quits from the menu, or reloads from play;
	/// holding R reloads every frame.
	/// </summary>
	void Update()
	{
		if (numberOfBalls > 5 && canDragAndRelease == false && Time.timeScale != 30 && InstantiatedRowsParent.transform.childCount == 0 && GamePlayScreen.activeInHierarchy && !PauseScreen.activeInHierarchy && !FFButton.activeInHierarchy) {
			Time.timeScale = 30;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (ShopScreen.activeInHierarchy)
				CloseShopScreen();
			else if (MainMenu.activeInHierarchy)
				Application.Quit();
			else if (ShouldGamePlayBeRestored == 0) ReloadLevel();
		}

		if (Input.GetKey(KeyCode.R)) ReloadLevel();
	}


	/// <summary>
	/// Maps a purchased product ID to its reward; unknown IDs grant nothing.
	/// </summary>
	public void updateForTransactionWithIdentifier(string productIdentifier)
	{
		if (productIdentifier == noAdsIdentifier)
			NoAds();
		else if (productIdentifier == coins200Identifier)
			Inapp200();
		else if (productIdentifier == coins500Identifier)
			Inapp500();
		else if (productIdentifier == coins900Identifier) Inapp900();
	}
}
