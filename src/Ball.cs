/*
 * Drives one ball of a drag-and-release volley, with all shared turn state kept on
 * GameManager.instance. While the mouse is held, the first ball aims an arrow from its own
 * position toward a fixed anchor, launches itself and has GameManager spawn the other balls. Each
 * ball that lands on a "Down" collider runs MoveTowardsNewXPosition. That coroutine gathers the
 * ball at the first lander's spot and, once every released ball is counted back, ends the turn and
 * promotes that first lander. A self-rescheduling one-second timer shows the fast-forward button
 * after four ticks, and a ball resting at home swings on an arc around center.
 */
using System.Collections;
using UnityEngine;

public class Ball : MonoBehaviour {
    private Vector3 beginPos;
    private int collectedNumberOfPickUpBalls;
    private Vector3 currentPos;
    public bool didReachBottom;
    private Vector3 diff;
    /// <summary>
    /// Starts true so the ball can swing and aim before its first launch; launch sets it false and
    /// landing on "Down" sets it true again.
    /// </summary>
    private bool isComeBack = true;
    public bool isFirstBall;
    private int lastCountOfnumberOfBalls;
    public float maxSpeed = 0.09f;
    private int numberOfBalls;
    public GameObject NumberOfNewBallsText;
    public int PositionInArray;
    public Rigidbody2D rigid;
    private Vector3 rotation;
    private Vector3 startPositionForBallPrefab;
    private int tempCount;
    private int tempNumberOfBalls;
    public float waitTime;
    private float maxValue = -2f;
    private bool isPreparation;
    private float alphaComponent = 1f;
    public bool timerIsRunning;

    public Transform center;
    public Transform point;

    /// <summary>
    /// Default only; Start replaces it with the distance from center to point.
    /// </summary>
    private float Radius = 0.1f;
    /// <summary>
    /// Radians on each side of π, the straight-below position, that the swing reaches before it
    /// turns back.
    /// </summary>
    public float angleMax = 0.5f;
    float _angle;
    public float RotateSpeed = 2f;

    /// <summary>
    /// Swing direction, +1 or -1; set from the landing velocity and flipped at the swing limits in
    /// Update.
    /// </summary>
    float way = 1f;
    Vector3 originPosition;

    public void ApplyForce (Vector2 dir) {
        // Zero gravity so the ball moves only under the applied force and its bounces; the
        // collider is re-enabled because landing and swinging turn it off.
        rigid.gravityScale = 0;

        this.gameObject.GetComponent<CircleCollider2D> ().enabled = true;
        rigid.AddForce (dir);
        // The trail stays off in flight; MoveTowardsNewXPosition turns it back on for the first
        // ball after the turn.
        this.gameObject.GetComponent<TrailRenderer> ().enabled = false;
    }

    public void DetachNumberText () {
        // Unparents the one shared count text so it stays where it is instead of flying off with
        // the launched ball.
        GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null;
    }

    private void GlowTextAnimation () {
        // Each call flips the label alpha between 1 and 0.4, so with the one-second reschedule the
        // label blinks 1, 0.4, 1 and so on.
        if (alphaComponent == 1) {
            alphaComponent = 0.4f;
        } else {
            alphaComponent = 1;
        }

        GameManager.instance.FFLabel.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, alphaComponent);

        // Blinking stops once this ball reached bottom or the next aim is allowed; otherwise
        // cancelling before rescheduling keeps a single pending call.
        if (didReachBottom || GameManager.instance.canDragAndRelease) {
            CancelInvoke ("GlowTextAnimation");
        } else {
            CancelInvoke ("GlowTextAnimation");
            Invoke ("GlowTextAnimation", 1f);
        }
    }

    /// <summary>
    /// Counts whole seconds since launch by rescheduling itself with Invoke; launch calls it
    /// directly, so elapsed reads 1 at launch, then 2, 3 and 4 one second apart.
    /// </summary>
    private void IncreaseTimer () {
        timerIsRunning = true;
        GameManager.instance.elapsedTimeSinceBallFired = GameManager.instance.elapsedTimeSinceBallFired + 1;

        // Turn already over: hide the button and label and stop both timers.
        if (GameManager.instance.canDragAndRelease) {
            GameManager.instance.FFButton.SetActive (false);
            GameManager.instance.FFLabel.SetActive (false);

            timerIsRunning = false;
            CancelInvoke ("GlowTextAnimation");
            CancelInvoke ("IncreaseTimer");

        } else if (GameManager.instance.FFButton.activeSelf) {
            // Button already shown: stop counting, and an elapsed value under 4 hides it again.
            CancelInvoke ("IncreaseTimer");
            timerIsRunning = false;

            if (GameManager.instance.elapsedTimeSinceBallFired < 4) {
                GameManager.instance.FFButton.SetActive (false);
                GameManager.instance.FFLabel.SetActive (false);
            }
        } else {
            // The fourth tick (elapsed 4) is the first to get here; earlier ticks only reschedule
            // in the else branch.
            if (GameManager.instance.elapsedTimeSinceBallFired > 3) {
                //Turn On FastForward Button
                if (didReachBottom) {
                    GameManager.instance.FFButton.SetActive (false);
                    GameManager.instance.FFLabel.SetActive (false);

                    CancelInvoke ("GlowTextAnimation");
                    CancelInvoke ("IncreaseTimer");
                    timerIsRunning = false;
                } else {
                    GameManager.instance.FFButton.SetActive (true);

                    // The label appears only until the PlayerPrefs key DidShowFastForwardMessage
                    // holds 1.
                    if (PlayerPrefs.GetInt ("DidShowFastForwardMessage") != 1) {
                        GameManager.instance.FFLabel.SetActive (true);
                    }
                    // After this reschedule, the next tick finds the button active and stops the
                    // timer.
                    CancelInvoke ("IncreaseTimer");
                    Invoke ("IncreaseTimer", 1f);
                }
                timerIsRunning = false;
            } else {
                CancelInvoke ("IncreaseTimer");
                Invoke ("IncreaseTimer", 1f);
            }
        }
    }

    /// <summary>
    /// Runs once for each landed ball. It relies on ReachedBackToDownAfterRelease being 0 at
    /// launch, so that the first lander sets the gathering spot.
    /// </summary>
    private IEnumerator MoveTowardsNewXPosition (GameObject obj) {
        // Collider off and velocity zero so the ball stops bouncing while it is moved directly.
        gameObject.GetComponent<CircleCollider2D> ().enabled = false;
        rigid.velocity = Vector2.zero;

        // Only the first ball back this turn becomes NextFirstBall and fixes the gathering point;
        // later landers move to that point.
        if (GameManager.instance.ReachedBackToDownAfterRelease == 0) {
            GameManager.instance.NextFirstBall = obj;
            GameManager.instance.CurrentXPositionForMonster = obj.transform.localPosition.x;
            GameManager.instance.CurrentYPositionForMonster = obj.transform.localPosition.y;
        }

        // MoveTowards lands exactly on the target, so the exact equality test ends; at 5000 units
        // per second a 250-unit gap closes in 0.05 s.
        while (obj.transform.localPosition.x != GameManager.instance.CurrentXPositionForMonster || obj.transform.localPosition.y != GameManager.instance.CurrentYPositionForMonster) {
            obj.transform.localPosition = Vector3.MoveTowards (obj.transform.localPosition, new Vector3 (GameManager.instance.CurrentXPositionForMonster, GameManager.instance.CurrentYPositionForMonster, 0f), 5000f * Time.deltaTime);
            yield return null;
        }

        //According to the obj's Down reached monsters
        if (GameManager.instance.tempLastReleasedNumberOfBalls != GameManager.instance.ReachedBackToDownAfterRelease) {
            // Recounts returned balls as children of BallsParent below local y 300, the anchor
            // height used in Update, replacing the counter rather than adding to it.
            int tempVarForReachedBalls = 0;
            for (int i = 0; i < GameManager.instance.BallsParent.transform.childCount; i++) {
                if (GameManager.instance.BallsParent.transform.GetChild (i).transform.localPosition.y < 300) {
                    tempVarForReachedBalls = tempVarForReachedBalls + 1;
                }
            }
            GameManager.instance.ReachedBackToDownAfterRelease = tempVarForReachedBalls;
        }

        // Balls other than the next first ball are hidden at the gathering point and destroyed
        // further down.
        if (GameManager.instance.NextFirstBall != obj) {
            obj.GetComponent<SpriteRenderer> ().enabled = false;
        }

        // Waits until every ball released this turn is counted back; the loop also ends if aiming
        // is allowed again.
        while (GameManager.instance.ReachedBackToDownAfterRelease != GameManager.instance.tempLastReleasedNumberOfBalls) {
            if (GameManager.instance.canDragAndRelease) {
                break;
            }

            yield return null;
        }

        // One more frame before the end-of-turn check.
        yield return null;

        // End of turn, reached only when the count equals the number released at launch.
        if (GameManager.instance.tempLastReleasedNumberOfBalls == GameManager.instance.ReachedBackToDownAfterRelease) {
            isPreparation = false;
            GameManager.instance.ballHome = true;

            // Clears isFirstBall on every ball so only the ball promoted below carries it.
            for (int i = 0; i < GameManager.instance.BallsParent.transform.childCount; i++) {
                GameManager.instance.BallsParent.transform.GetChild (i).GetComponent<Ball> ().isFirstBall = false;
            }

            didReachBottom = true;

            CancelInvoke ("IncreaseTimer");
            CancelInvoke ("GlowTextAnimation");
            timerIsRunning = false;
            GameManager.instance.elapsedTimeSinceBallFired = 0;

            // Leaves fast-forward by restoring normal time.
            Time.timeScale = 1;

            GameManager.instance.FFButton.SetActive (false);
            GameManager.instance.FFLabel.SetActive (false);

            // Promotes the first lander and puts it in slot 0 of
            // InstantiatedBallsInDragAndRelease, the slot that launch and input code compare
            // against.
            GameManager.instance.FirstBall = GameManager.instance.NextFirstBall;

            GameManager.instance.FirstBall.GetComponent<Ball> ().PositionInArray = 0;
            GameManager.instance.InstantiatedBallsInDragAndRelease[0] = GameManager.instance.FirstBall;

            GameManager.instance.FirstBall.GetComponent<Ball> ().isFirstBall = true;

            GameManager.instance.canDeletePowerUpsNow = true;

            // Zeroing lets the next turn's first lander set a new gathering point.
            GameManager.instance.ReachedBackToDownAfterRelease = 0;

            GameManager.instance.IncreaseScore ();
        }

        // Runs at the end of every ball's coroutine, not only at the end of the turn, refreshing
        // the count text and trail on the current FirstBall.
        GameManager.instance.FirstBall.GetComponent<Ball> ().SetText ();

        GameManager.instance.FirstBall.gameObject.GetComponent<TrailRenderer> ().enabled = true;

        // A ball that is not FirstBall is destroyed; if the shared count text is its child, the
        // text is unparented first so it survives.
        if (obj != GameManager.instance.FirstBall) {
            if (GameManager.instance.OnlyNumberOfTextUsed.transform.parent != obj.transform) {
                Destroy (obj);
            } else {
                GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null;
                Destroy (obj);
            }
        }

        // Destroys every entry from slot 1 up that is not the slot-0 ball.
        for (int i = 1; i < GameManager.instance.InstantiatedBallsInDragAndRelease.Length; i++) {
            if (GameManager.instance.InstantiatedBallsInDragAndRelease[i] != null && GameManager.instance.InstantiatedBallsInDragAndRelease[i] != GameManager.instance.InstantiatedBallsInDragAndRelease[0]) {
                Destroy (GameManager.instance.InstantiatedBallsInDragAndRelease[i]);
            }
        }
    }

    /// <summary>
    /// Called for every contact; only contacts with "Down" start the return.
    /// </summary>
    private void OnCollisionEnter2D (Collision2D col) {
        if (col.gameObject.tag == "Down") {
            isComeBack = true;

            // This reads GameManager's tempNumberOfBalls, not this ball's field; when it is zero
            // the shared text snaps to its parent's origin.
            if (GameManager.instance.tempNumberOfBalls == 0) {
                GameManager.instance.OnlyNumberOfTextUsed.transform.localPosition = Vector3.zero;
            }

            // Read before the coroutine, which zeroes the velocity at once.
            Vector2 landingVelocity = rigid.velocity;
            // StartCoroutine runs the coroutine up to its first yield, so the collider is already
            // off and one MoveTowards step is taken before the position below is read.
            StartCoroutine (MoveTowardsNewXPosition (gameObject));

            // Converts the ball's offset from center into the swing angle used in Update, where
            // the offset is (sin a, cos a) times Radius.
            Vector2 direction = transform.localPosition - center.localPosition;

            // E.g. ball directly below center: direction (0,-1), atan2 gives -90, (-90-90+360)%360
            // = 180, 360-180 = 180 degrees = π, and (sin π, cos π) = (0,-1) again; a ball to the
            // right gives 0, then 270, then 90 degrees and offset (1,0).
            float angle = (Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90 + 360) % 360;
            angle = 360 - angle;

            // Landing with rightward velocity starts the swing toward smaller angles, otherwise
            // toward larger ones.
            if (landingVelocity.x > 0) {
                way = -1f;
            } else {
                way = 1f;
            }

            _angle = (Mathf.Deg2Rad * angle);
        } else if (col.gameObject.tag != "Boundary") {
            // The hit sound plays for any contact other than "Down" and "Boundary".
            GameManager.instance.PlayThisAudio (GameManager.instance.BallObjectHitSound, GameManager.instance.AudioEffectSource, 0.45f);
        }

        // Set on every collision, "Down" or not.
        GameManager.instance.isComeFirstBall = true;
    }

    private void OnTriggerEnter2D (Collider2D col) {
        // Dispatches by tag to the Break component on the touched item, so each of these tags
        // needs a Break component.
        if (col.gameObject.tag == "BallPlus") {
            col.gameObject.GetComponent<Break> ().DisableThisItem ();
            GameManager.instance.IncreaseBallCount ();
        } else if (col.gameObject.tag == "VerticalBreak") {
            col.gameObject.GetComponent<Break> ().VerticalBreak ();
        } else if (col.gameObject.tag == "HorizontalBreak") {
            col.gameObject.GetComponent<Break> ().HorizontalBreak ();
        } else if (col.gameObject.tag == "Coin") {
            col.gameObject.GetComponent<Break> ().DisableThisItem ();
            GameManager.instance.IncreaseNumberOfCoins ();
        } else if (col.gameObject.tag == "SpreadBall") {
            col.gameObject.GetComponent<Break> ().CheckForDeleting ();
            // A SpreadBall item also sends this ball off in a random direction.
            RandomizeDirectionSpeed ();

            GameManager.instance.PlayThisAudio (GameManager.instance.SpreadBallHitSound, GameManager.instance.SpreadBallAudioEffectSource, 0.285f);
        }
    }

    public void RandomizeDirectionSpeed () {
        // Velocity is zeroed first so the new heading does not mix with the old one.
        rigid.velocity = Vector2.zero;

        // y is fixed at 1 and x lies in -2.5..2.5, so the heading always points upward, at most
        // about 68 degrees from straight up (atan 2.5); normalizing makes the force magnitude
        // always maxSpeed.
        diff = new Vector3 (Random.Range (-2.5f, 2.5f), 1, 0);
        Vector2 dir = (diff.normalized * maxSpeed);
        rigid.AddForce (dir);
    }

    public void SetText () {
        // E.g. numberOfBalls 12 shows "x12".
        numberOfBalls = GameManager.instance.numberOfBalls;

        if (GameManager.instance.OnlyNumberOfTextUsed != null) {
            GameManager.instance.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text = "x" + numberOfBalls;
            SetTextAsCollectedPickUpBalls ();
        }
    }

    public void SetTextAsCollectedPickUpBalls () {
        collectedNumberOfPickUpBalls = GameManager.instance.collectedNumberOfPickUpBalls;

        // Needs a count above zero and the canShowPickUpBallTextValue flag.
        if (GameManager.instance.OnlyNumberOfTextUsed != null && collectedNumberOfPickUpBalls > 0 && GameManager.instance.canShowPickUpBallTextValue) {
            Vector3 numberOfBallTextPosition = GameManager.instance.OnlyNumberOfTextUsed.transform.position;

            // Only one "+N" popup exists at a time; a new one is made only after the previous one
            // is cleared.
            if (GameManager.instance.CollectedBallTextObject == null) {
                GameManager.instance.CollectedBallTextObject = Instantiate (NumberOfNewBallsText, numberOfBallTextPosition + Vector3.up * 0.5f, Quaternion.identity);
                GameManager.instance.CollectedBallTextObject.GetComponent<TextMesh> ().text = "+" + collectedNumberOfPickUpBalls;
                GameManager.instance.CollectedBallTextObject.transform.parent = GameManager.instance.NumberOfBallText.transform;
                // Once parented, the popup sits at NumberOfBallText's origin at unit scale.
                GameManager.instance.CollectedBallTextObject.transform.localPosition = Vector3.zero;
                GameManager.instance.CollectedBallTextObject.transform.localScale = Vector3.one;
                // The coroutine runs on this ball, so it stops if this ball is destroyed or
                // disabled.
                StartCoroutine (GameManager.instance.CollectedBallsText (GameManager.instance.CollectedBallTextObject));

            }
        }
    }

    private void Start () {

        // Sprite and trail take the selected palette color, and the trail fades to white.
        gameObject.GetComponent<SpriteRenderer> ().color = GameManager.instance.BallColors[GameManager.instance.selectedColor];

        gameObject.GetComponent<TrailRenderer> ().materials[0].SetColor ("_TintColor", GameManager.instance.BallColors[GameManager.instance.selectedColor]);
        gameObject.GetComponent<TrailRenderer> ().startColor = GameManager.instance.BallColors[GameManager.instance.selectedColor];
        gameObject.GetComponent<TrailRenderer> ().endColor = Color.white;

        gameObject.GetComponent<SpriteRenderer> ().enabled = true;

        // Only the FirstBall enables aiming and shows the count text.
        if (GameManager.instance.FirstBall == gameObject) {
            GameManager.instance.canDragAndRelease = true;
            GameManager.instance.OnlyNumberOfTextUsed.gameObject.SetActive (true);
        }
        originPosition = this.transform.localPosition;

        // The swing radius is the distance from center to point.
        Radius = Vector3.Distance (center.localPosition, point.localPosition);

        // π is straight below center, because the swing offset is (sin, cos) times Radius.
        _angle = Mathf.PI;
    }

    public void StartInstantiating (Vector2 dir) {
        // Only the first ball, and only while slot 1 is empty, starts spawning the rest of the
        // volley.
        if (isFirstBall) {
            if (GameManager.instance.InstantiatedBallsInDragAndRelease[1] == null) {
                GameManager.instance.nowPickUpBallMovesToMainBall = false;

                // Blocks a second launch while spawning runs.
                GameManager.instance.canDragAndRelease = false;

                StopCoroutine (GameManager.instance.InstantiateAndGiveforceInDirection (dir, waitTime, startPositionForBallPrefab));

                // Runs GameManager's spawn coroutine on this ball with the position saved at
                // launch, so it stops if this ball goes away.
                StartCoroutine (GameManager.instance.InstantiateAndGiveforceInDirection (dir, waitTime, startPositionForBallPrefab));
            }
        }
    }

    private void Update () {
        if (GameManager.instance.isDead) {
            // At game over every ball deactivates itself.
            this.gameObject.SetActive (false);
        }

        if (isComeBack) {

            // Swings only while at home and while the next aim is allowed; the collider stays off
            // during the swing.
            if (GameManager.instance.canDragAndRelease && GameManager.instance.isComeFirstBall && GameManager.instance.ballHome) {
                gameObject.GetComponent<CircleCollider2D> ().enabled = false;

                _angle += RotateSpeed * Time.deltaTime * way;

                // Reversal is checked after the step, so the angle can pass π ± angleMax by one
                // frame's step; with RotateSpeed 2 and angleMax 0.5, π to π+0.5 takes 0.25 s.
                if (_angle > (angleMax + Mathf.PI)) {
                    way = -1f;
                } else if (_angle < (-angleMax + Mathf.PI)) {
                    way = 1f;
                }

                //設定軌道
                Vector3 offset = new Vector3 (Mathf.Sin (_angle), Mathf.Cos (_angle), 0) * Radius;

                transform.localPosition = center.localPosition + offset;
            }
        }
        // Input is read only by the first ball and not during fast-forward (timeScale other than
        // 1).
        if (isFirstBall && Time.timeScale == 1) {
            if (Input.GetMouseButtonDown (0)) {
                if (GameManager.instance.canDragAndRelease) {
                    GameManager.instance.canDeletePowerUpsNow = false;
                    GameManager.instance.Arrow.transform.position = GameManager.instance.FirstBall.transform.position;
                }
            }

            // A slot 1 that equals slot 0 is cleared, because launch requires slot 1 to be empty.
            if (Input.GetMouseButton (0))
                if (GameManager.instance.InstantiatedBallsInDragAndRelease[1] == GameManager.instance.InstantiatedBallsInDragAndRelease[0]) {
                    GameManager.instance.InstantiatedBallsInDragAndRelease[1] = null;
                }

            if (Input.GetMouseButton (0)) {
                if (GameManager.instance.canDragAndRelease && !GameManager.instance.PickUpballActive) {
                    //第一球的位置
                    beginPos = new Vector3 (0, 300, 0);
                    // Aim comes from the ball's own swing position, not from the mouse; diff runs
                    // from the anchor to the ball.
                    currentPos = GameManager.instance.FirstBall.transform.localPosition;
                    diff = currentPos - beginPos;

                    //設定箭頭
                    GameManager.instance.Arrow.transform.position = GameManager.instance.FirstBall.transform.position;

                    // The arrow path length is the distance from the anchor to the ball.
                    GameManager.instance.SetPathInArrow (diff.magnitude);

                    if (isComeBack) {
                        // E.g. ball at (100,0): atan2(-300,100) is about -71.6 degrees, negated to
                        // 71.6, so the z rotation is 18.4; a ball at (0,0) gives 90 and a z
                        // rotation of 0.
                        float angle = Mathf.Atan2 (currentPos.y - beginPos.y, currentPos.x - beginPos.x) * -Mathf.Rad2Deg;
                        rotation.z = -(angle - 90);
                        GameManager.instance.Arrow.transform.eulerAngles = rotation;
                    } else {
                        GameManager.instance.Arrow.SetActive (false);
                    }
                }
            }

            // Releasing only hides the arrow; the launch happens while the button is held.
            if (Input.GetMouseButtonUp (0)) {
                GameManager.instance.Arrow.SetActive (false);
            }

            if (Input.GetMouseButton (0)) {
                if (GameManager.instance.canDragAndRelease) {
                    if (GameManager.instance.InstantiatedBallsInDragAndRelease[1] == null) {
                        if (!GameManager.instance.isrowMoving) {
                            if (!GameManager.instance.PickUpballActive) {
                                if (!GameManager.instance.isDead) {
                                    if (!GameManager.instance.isDead) {
                                        // Launch fires on the first held frame in which the ball
                                        // is more than 20 units below the anchor (local y under
                                        // 280) and all the checks above pass.
                                        if (diff.y < -20f) {
                                            GameManager.instance.DownWall.gameObject.GetComponent<Animation> ().Play ();
                                            GameManager.instance.isComeFirstBall = false;
                                            isPreparation = true;
                                            GameManager.instance.ballHome = false;
                                            isComeBack = false;
                                            rigid.gravityScale = 0f;

                                            // Clears leftover balls from slot 1 up, unparenting
                                            // the shared count text first so it is not destroyed.
                                            for (int i = 1; i < GameManager.instance.InstantiatedBallsInDragAndRelease.Length; i++) {
                                                if (GameManager.instance.InstantiatedBallsInDragAndRelease[i] != null && GameManager.instance.InstantiatedBallsInDragAndRelease[i] != GameManager.instance.FirstBall) {
                                                    if (GameManager.instance.OnlyNumberOfTextUsed.transform.parent != GameManager.instance.InstantiatedBallsInDragAndRelease[i].transform) {
                                                        Destroy (GameManager.instance.InstantiatedBallsInDragAndRelease[i]);
                                                    } else {
                                                        GameManager.instance.OnlyNumberOfTextUsed.transform.parent = null;
                                                        Destroy (GameManager.instance.InstantiatedBallsInDragAndRelease[i]);
                                                    }
                                                }
                                            }

                                            tempNumberOfBalls = GameManager.instance.numberOfBalls;

                                            GameManager.instance.canDragAndRelease = false;
                                            GameManager.instance.canDeletePowerUpsNow = false;
                                            // MoveTowardsNewXPosition waits until this many balls
                                            // are counted back.
                                            GameManager.instance.tempLastReleasedNumberOfBalls = tempNumberOfBalls;
                                            GameManager.instance.collectedNumberOfPickUpBalls = collectedNumberOfPickUpBalls = 0;

                                            // The force points from the ball toward the anchor at
                                            // (0,300), with magnitude maxSpeed.
                                            Vector2 dir = (-diff.normalized * maxSpeed);

                                            ApplyForce (dir);

                                            // Reset so the first lander of this volley sets the
                                            // gathering point.
                                            GameManager.instance.ReachedBackToDownAfterRelease = 0;

                                            if (isFirstBall) {
                                                DetachNumberText ();
                                            }

                                            // Stored before StartInstantiating, which passes it to
                                            // the spawn coroutine.
                                            startPositionForBallPrefab = transform.localPosition;

                                            GameManager.instance.SaveStateOfGamePlay ();

                                            didReachBottom = false;

                                            GameManager.instance.elapsedTimeSinceBallFired = 0;
                                            // Starts the one-second timer and the label blink only
                                            // if neither is already running.
                                            if (!GameManager.instance.FFButton.activeSelf && !timerIsRunning) {
                                                CancelInvoke ("IncreaseTimer");
                                                IncreaseTimer ();
                                                CancelInvoke ("GlowTextAnimation");
                                                GlowTextAnimation ();
                                            }

                                            // Spawning comes last, after canDragAndRelease is
                                            // false and the start position is stored.
                                            StartInstantiating (dir);

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
