// The game's scene 0, built in code: every GameObject and component the scripts expect, with the
// fields they read wired as the editor would have done. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Program registers Build as scene 0. Build creates every object and assigns GameManager's fields
/// in one pass, and some objects are handed to more than one script (center and point to Ball, the
/// prefabs to Row).
/// </summary>
public static class MainScene {
    public static void Build () {
        // The GameManager object comes first; it also carries the camera.
        var gmObject = new GameObject ("GameManager");
        var gm = gmObject.AddComponent<GameManager> ();
        gmObject.AddComponent<Camera> ();
        // Everything else sits in the z = 0 plane, so the camera stands 10 units in front of it.
        gmObject.transform.position = new Vector3 (0, 0, -10);
        new GameObject ("NativeShare").AddComponent<NativeShare> ();

        // World: rows are parented next to GamePlayBG, so World stays at the origin with scale 1.
        var world = Make ("World", null).transform;
        gm.GamePlayBG = Visual ("GamePlayBG", world);

        var env = Make ("GamePlayEnvironment", world).transform;
        gm.GamePlayEnvironment = env.gameObject;
        // The side walls are 1 wide at x ±4.1, so their inner faces are at ±3.6. That leaves room
        // for the seven slots, which Row.Spawn places at x = slot − 3, that is −3 to 3.
        Wall ("LeftWall", env, -4.1f, 0, 1, 20, "Boundary");
        Wall ("RightWall", env, 4.1f, 0, 1, 20, "Boundary");
        Wall ("TopWall", env, 0, 5.5f, 10, 1, "Boundary");
        // Only the bottom wall is tagged "Down" rather than "Boundary"; its top face is at −5.2 +
        // 0.5 = −4.7.
        gm.DownWall = Wall ("DownWall", env, 0, -5.2f, 10, 1, "Down");
        // This Animation component has no clips added here.
        gm.DownWall.AddComponent<Animation> ();

        // Balls live in a space scaled by 0.01; the idle swing circles around "center" at the
        // distance to "point", both given in that space. Ball counts every child of BallsParent
        // as a ball, so center and point sit outside it, at the origin's scale 1.
        gm.BallsParent = Make ("BallsParent", world, 0, -5.5f);
        // At scale 0.01, 100 local units of a ball equal one world unit.
        gm.BallsParent.transform.localScale = new Vector3 (0.01f, 0.01f, 1);
        // The swing radius is the distance from center to point: 200 − 100 = 100 units.
        var center = Make ("center", world, 0, 200).transform;
        var point = Make ("point", world, 0, 100).transform;

        gm.PickUpBallsParent = Make ("PickUpBallsParent", world);

        // Same 0.01 scale as the balls: the "xN" text is scaled by 20 and the "+N" popup rises
        // 100 local units.
        gm.NumberOfBallText = Make ("NumberOfBallText", world, 0, -5);
        gm.NumberOfBallText.transform.localScale = new Vector3 (0.01f, 0.01f, 1);

        gm.Arrow = Make ("Arrow", world);
        // Five dots are stacked up the arrow at y 0, 0.3, 0.6, 0.9 and 1.2, each shrunk to 0.2.
        gm.PathInArrow = new GameObject[5];
        for (int i = 0; i < gm.PathInArrow.Length; i++) {
            gm.PathInArrow[i] = Visual ("PathInArrow" + i, gm.Arrow.transform, 0, 0.3f * i);
            gm.PathInArrow[i].transform.localScale = Vector3.one * 0.2f;
        }

        // The button sits at x 5.5, beyond the right wall. Host.Touch sends OnMouseDown only to
        // objects with an enabled Collider2D, so this trigger box is what makes the button
        // touchable without balls bouncing off it.
        gm.FFButton = Visual ("FFButton", world, 5.5f, -4.5f);
        Box (gm.FFButton, 1, 1, true);
        gm.FFButton.AddComponent<FastForwardTouchAction> ();
        gm.FFLabel = Visual ("FFLabel", world, 5.5f, -3.8f);

        // Both start inactive and are shown only when the game turns them on.
        gm.FirstGamePlayHelp = Visual ("FirstGamePlayHelp", world, 0, -2, false);
        gm.AlertYouLoseObject = Visual ("AlertYouLoseObject", world, 0, -3.8f, false);

        // Row.CheckAndSetPosition indexes this array with currentYPositionNumber, so only the
        // indexes 0 to 7 are valid. Rows step down 1 unit from 4.2 to −1.8, and the last entry,
        // −6.5, lies below the bottom wall.
        gm.yPositions = new[] { 4.2f, 3.2f, 2.2f, 1.2f, 0.2f, -0.8f, -1.8f, -6.5f };
        // New rows start at y 5.6, above the first row position of 4.2.
        gm.InitialPosition = new Vector3 (0, 5.6f, 0);
        // The nine entries are left null here.
        gm.InstantiatedRowPrefabs = new GameObject[9];

        // Prefabs: children of an inactive root, so the originals never run; clones are active.
        var prefabs = Make ("Prefabs", null, 0, 0, false).transform;

        gm.NumberOfTextPrefab = Make ("NumberOfText", prefabs);
        gm.NumberOfTextPrefab.AddComponent<TextMesh> ();
        var newBallsText = Make ("NumberOfNewBallsText", prefabs);
        newBallsText.AddComponent<TextMesh> ();

        gm.BallPrefab = Visual ("Ball", prefabs);
        gm.BallPrefab.AddComponent<TrailRenderer> ();
        // Circle returns the collider so it can start disabled here.
        Circle (gm.BallPrefab, 0.15f, false).enabled = false;
        var rigid = gm.BallPrefab.AddComponent<Rigidbody2D> ();
        // With no gravity, balls move only by the velocity they are given.
        rigid.gravityScale = 0;
        var ball = gm.BallPrefab.AddComponent<Ball> ();
        ball.rigid = rigid;
        ball.maxSpeed = 800;
        ball.waitTime = 0.08f;
        ball.center = center;
        ball.point = point;
        // Each ball clone gets the inactive "+N" text prefab to copy.
        ball.NumberOfNewBallsText = newBallsText;

        // The block prefab carries a Row with no BlockPrefab; Row.Start returns early on that, so
        // a block never fills slots of its own.
        var block = Make ("Block", prefabs);
        var blockRow = block.AddComponent<Row> ();
        blockRow.SpriteColor = block.AddComponent<SpriteRenderer> ();
        // The solid 0.9 × 0.9 box makes balls bounce and triggers Row.OnCollisionEnter2D. It
        // leaves a 0.1 gap between neighbours one unit apart.
        Box (block, 0.9f, 0.9f, false);
        blockRow.ValueText = Make ("Number", block.transform).AddComponent<TextMesh> ();

        var ballPlus = Item ("BallPlus", prefabs);
        Visual ("Ring", ballPlus.transform);
        // The order matters. Row.Fill places index 0 (BallPlus) once per row and draws the rest
        // from Random.Range(1, 5), that is indexes 1 to 4, so BallPlus is never the random extra.
        var items = new[] {
            ballPlus,
            Item ("Coin", prefabs),
            Item ("VerticalBreak", prefabs, Break.BreakType.Vertical, 0.3f, 14),
            Item ("HorizontalBreak", prefabs, Break.BreakType.Horizontal, 8, 0.3f),
            Item ("SpreadBall", prefabs)
        };

        gm.RowPrefab = Make ("Row", prefabs);
        var row = gm.RowPrefab.AddComponent<Row> ();
        // Because BlockPrefab is set here, Row.Start treats clones of this prefab as rows and
        // fills or restores their slots.
        row.BlockPrefab = block;
        row.ItemPrefabs = items;

        // UI: every screen starts inactive; GameManager.Start / OpenMainMenu turn them on.
        var ui = Make ("UI", null).transform;

        var mainMenu = Make ("MainMenu", ui, 0, 0, false).transform;
        gm.MainMenu = mainMenu.gameObject;
        gm.MainMenuCoinsText = Label ("MainMenuCoinsText", mainMenu);
        gm.SoundButton = Make ("SoundButton", mainMenu).AddComponent<Image> ();
        gm.NoAdsIconInTitleScreen = Picture ("NoAdsIconInTitleScreen", mainMenu);
        gm.ShopIconInTitleScreen = Picture ("ShopIconInTitleScreen", mainMenu);
        // This Animator has no controller set here.
        gm.ShopIconInTitleScreen.AddComponent<Animator> ();

        var gamePlay = Make ("GamePlayScreen", ui, 0, 0, false).transform;
        gm.GamePlayScreen = gamePlay.gameObject;
        var scoreText = Make ("CurrentScoreText", gamePlay);
        scoreText.AddComponent<Animation> ();
        gm.currentScoreText = scoreText.AddComponent<Text> ();
        gm.HighScoreText = Label ("HighScoreText", gamePlay);
        gm.GamePlayCoinsText = Label ("GamePlayCoinsText", gamePlay);

        var pause = Make ("PauseScreen", ui, 0, 0, false).transform;
        gm.PauseScreen = pause.gameObject;
        gm.SoundButton1 = Make ("SoundButton1", pause).AddComponent<Image> ();
        gm.NoAdsInPauseScreen = Picture ("NoAdsInPauseScreen", pause);

        var gameOver = Make ("GameOverScreen", ui, 0, 0, false).transform;
        gm.GameOverScreen = gameOver.gameObject;
        gm.CurrentScoreTextInGameOver = Label ("CurrentScoreTextInGameOver", gameOver);
        gm.HighScoreTextInGameOver = Label ("HighScoreTextInGameOver", gameOver);
        gm.NoAdsInGameOver = Picture ("NoAdsInGameOver", gameOver);
        gm.GetOneMoreChance = Picture ("GetOneMoreChance", gameOver, false);
        gm.ContinuePlaying = Picture ("ContinuePlaying", gameOver, false);
        // Unlike its siblings, Icons has no Image; it is only a plain object.
        gm.Icons = Make ("Icons", gameOver);
        gm.VideoCoinObject = Picture ("VideoCoinObject", gameOver);
        gm.YouWon20CoinsObject = Picture ("YouWon20CoinsObject", gameOver);

        var shop = Make ("ShopScreen", ui, 0, 0, false).transform;
        gm.ShopScreen = shop.gameObject;
        gm.ShopScreenNumberOfCoinsText = Label ("ShopScreenNumberOfCoinsText", shop);
        gm.ShopSets = new GameObject[6];
        for (int i = 0; i < gm.ShopSets.Length; i++) {
            // Three sets per line: i % 3 gives x −1.5, 0 or 1.5, and i / 3 gives y 1 or −0.5. Set
            // 4, for example, lands at (0, −0.5).
            var setObject = Picture ("ShopSet" + i, shop, true, -1.5f + 1.5f * (i % 3), 1 - 1.5f * (i / 3));
            // A set's index in ShopSets is its colour's index in BallColors, so these six sets
            // cover the first six colours.
            var set = setObject.AddComponent<ShopSet> ();
            set.Selected = Make ("Selected", setObject.transform).AddComponent<Image> ();
            // The highlight stays off until ShopSet.Click enables it.
            set.Selected.enabled = false;
            set.Lock = Picture ("Lock", setObject.transform);
            gm.ShopSets[i] = setObject;
        }
        gm.SelectedInShare = new GameObject[3];
        gm.BallInShare = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // Each share slot's highlight and ball picture share one position, and both start
            // inactive.
            gm.SelectedInShare[i] = Picture ("SelectedInShare" + i, shop, false, -1.5f + 1.5f * i, -2.5f);
            gm.BallInShare[i] = Picture ("BallInShare" + i, shop, false, -1.5f + 1.5f * i, -2.5f);
        }

        gm.SplashScreenFake = Picture ("SplashScreenFake", ui, false);

        gm.SoundOn = Resources.Load<Sprite> ("SoundOn");
        gm.SoundOff = Resources.Load<Sprite> ("SoundOff");

        // Six buyable colours, then three slots that Start fills from ColorObtainedAfterSharing.
        gm.BallColors = new[] {
            Color.white, new Color (1, 0.35f, 0.35f), new Color (1, 0.8f, 0.2f), new Color (0.3f, 0.9f, 0.4f),
            new Color (0.3f, 0.6f, 1), new Color (0.75f, 0.4f, 1), Color.white, Color.white, Color.white
        };
        // There are three colours, one for each of the BallColors slots 6 to 8.
        gm.ColorObtainedAfterSharing = new[] { new Color (1, 0.5f, 0.8f), new Color (0.2f, 0.9f, 0.9f), new Color (1, 0.6f, 0.2f) };

        // Audio: one object per source; clips are placeholders named after their fields.
        var audio = Make ("Audio", null).transform;
        gm.AudioEffectSource = Source ("AudioEffectSource", audio);
        gm.BallHitAudioEffectSource = Source ("BallHitAudioEffectSource", audio);
        gm.CoinIncreaseCounter = Source ("CoinIncreaseCounter", audio);
        gm.LaserAudioEffectSource = Source ("LaserAudioEffectSource", audio);
        gm.NumberOfCoinsBallPlusAudioSource = Source ("NumberOfCoinsBallPlusAudioSource", audio);
        gm.SpreadBallAudioEffectSource = Source ("SpreadBallAudioEffectSource", audio);
        gm.TimerOneMoreChance = Source ("TimerOneMoreChance", audio);
        gm.ButtonClickSound = Clip ("ButtonClickSound");
        gm.BallObjectHitSound = Clip ("BallObjectHitSound");
        gm.BallPlusSound = Clip ("BallPlusSound");
        gm.CoinCollect = Clip ("CoinCollect");
        gm.ExplodeSound = Clip ("ExplodeSound");
        gm.GameOverSound = Clip ("GameOverSound");
        gm.Laser = Clip ("Laser");
        gm.LevelUpSound = Clip ("LevelUpSound");
        gm.SpreadBallHitSound = Clip ("SpreadBallHitSound");

        // Blank stand-in for the screenshot that sharing encodes.
        gm.tempTexture = new Texture2D (Screen.width, Screen.height);
    }

    /// <summary>
    /// Creates an object under parent at a local position with local scale 1 (parenting keeps
    /// world values, so the local ones are set afterwards).
    /// </summary>
    static GameObject Make (string name, Transform parent, float x = 0, float y = 0, bool active = true) {
        var go = new GameObject (name);
        // With no parent the object stays at the scene root.
        if (parent != null) {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3 (x, y, 0);
        go.transform.localScale = Vector3.one;
        // Deactivation comes last, after position and scale are set. Objects made under an
        // inactive parent (the prefabs) are inactive in the hierarchy either way.
        if (!active) {
            go.SetActive (false);
        }
        return go;
    }

    static GameObject Visual (string name, Transform parent, float x = 0, float y = 0, bool active = true) {
        var go = Make (name, parent, x, y, active);
        // Visual objects are world sprites, while Picture (below) makes UI Images.
        go.AddComponent<SpriteRenderer> ();
        return go;
    }

    /// <summary>
    /// Unlike Make and Visual, Picture takes active before x and y, so its calls pass the flag
    /// third.
    /// </summary>
    static GameObject Picture (string name, Transform parent, bool active = true, float x = 0, float y = 0) {
        var go = Make (name, parent, x, y, active);
        go.AddComponent<Image> ();
        return go;
    }

    static Text Label (string name, Transform parent) {
        return Make (name, parent).AddComponent<Text> ();
    }

    static GameObject Wall (string name, Transform parent, float x, float y, float w, float h, string tag) {
        var go = Make (name, parent, x, y);
        go.tag = tag;
        Box (go, w, h, false);
        return go;
    }

    /// <summary>
    /// The size is in local units, so the parent's scale also scales the collider.
    /// </summary>
    static void Box (GameObject go, float w, float h, bool trigger) {
        var box = go.AddComponent<BoxCollider2D> ();
        box.size = new Vector2 (w, h);
        box.isTrigger = trigger;
    }

    static CircleCollider2D Circle (GameObject go, float radius, bool trigger) {
        var circle = go.AddComponent<CircleCollider2D> ();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    /// <summary>
    /// A pick-up item prefab tagged with its name. Break items get an inactive "ObjectBreak" beam
    /// of the given size.
    /// </summary>
    static GameObject Item (string name, Transform parent, Break.BreakType type = Break.BreakType.None, float w = 0, float h = 0) {
        var go = Visual (name, parent);
        // The tag is the prefab's name, which Program.Show prints for item slots, such as "Coin".
        go.tag = name;
        // A trigger circle lets balls pass through items instead of bouncing off them.
        Circle (go, 0.3f, true);
        var item = go.AddComponent<Break> ();
        item.breaktype = type;
        // Only break items pass a width; every other item keeps the defaults, type None and no
        // beam.
        if (w > 0) {
            var beam = Visual ("ObjectBreak", go.transform, 0, 0, false);
            Box (beam, w, h, true);
            // Unity sends trigger messages only when one of the two bodies has a Rigidbody2D; zero
            // gravity keeps the beam from falling.
            beam.AddComponent<Rigidbody2D> ().gravityScale = 0;
            item.ObjectBreak = beam;
        }
        return go;
    }

    static AudioSource Source (string name, Transform parent) {
        return Make (name, parent).AddComponent<AudioSource> ();
    }

    static AudioClip Clip (string name) {
        return Resources.Load<AudioClip> (name);
    }
}
