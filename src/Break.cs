/*
 * Handles the items a ball touches in a row: ball pickups, coins, spread items and laser breaks,
 * with Ball calling these methods from its triggers. A laser break moves the ObjectBreak beam
 * through the item, shows it for disableTime, then reattaches and hides it. CheckForDeleting
 * pulses the item and polls every 0.2 s until GameManager allows deleting. It then shrinks the
 * item to zero, which calls DisableThisItem to mark the Row slot -1 and deactivate the item.
 */
using System.Collections;
using UnityEngine;

public class Break : MonoBehaviour {
    public BreakType breaktype;
    public int disableCount;
    private float disableTime;
    public int myIndexInParent;
    public GameObject ObjectBreak;
    public GameObject Parent;
    public GameObject PickUpBall;
    public GameObject Ring;
    private Vector3 startScale;
    public int targetDisableCount;
    private float targetScaleValue;
    private float maxScale = 0.8f;
    private float minScale = 0.65f;

    public void CheckForDeleting () {
        // Pulses up to 1.2, and ScaleObject then brings it back to 1; cancelling first keeps a
        // single polling loop when the item is hit again.
        Scale (1.2f);
        CancelInvoke ("Disable");
        InvokeRepeating ("Disable", 1, 0.2f);
    }

    public void Disable () {
        // canDeletePowerUpsNow is set when all balls are back, so items shrink away only after the
        // turn.
        if (GameManager.instance.canDeletePowerUpsNow) {
            Scale (0);
            CancelInvoke ("Disable");
        }
    }

    public void DisableObjectBreak () {
        if (ObjectBreak != null) {
            // Reattaches the beam so it follows the item, restores the scale captured in Start and
            // hides it.
            ObjectBreak.transform.parent = gameObject.transform;
            ObjectBreak.transform.localScale = startScale;
            ObjectBreak.SetActive (false);
        }
    }

    public void DisableThisItem () {
        // With a PickUpBall prefab, a pickup is spawned at the item under PickUpBallsParent.
        if (PickUpBall != null) {
            GameObject go = Instantiate (PickUpBall, transform.position, Quaternion.identity);
            go.transform.parent = GameManager.instance.PickUpBallsParent.transform;
        } else {
            GameManager.instance.isComeFirstBall = true;
        }
        // -1 marks this item's slot in the Row as gone before the Row checks itself.
        Parent.GetComponent<Row> ().IsObstacleActive[myIndexInParent] = -1;
        Parent.GetComponent<Row> ().CheckAndDestroy ();

        gameObject.SetActive (false);
    }

    public void HorizontalBreak () {
        // Detach, place at x 0 on the item's height and reattach; detaching again below keeps the
        // beam fixed in the world while shown.
        ObjectBreak.transform.parent = null;
        ObjectBreak.transform.position = new Vector3 (0, gameObject.transform.position.y, 0);
        ObjectBreak.transform.parent = gameObject.transform;

        GameManager.instance.PlayThisAudio (GameManager.instance.Laser, GameManager.instance.LaserAudioEffectSource, 0.125f);

        disableCount++;

        ObjectBreak.transform.parent = null;
        CheckForDeleting ();
        ObjectBreak.SetActive (true);
        // disableTime is 0.05 s after Start, so the beam flashes briefly.
        Invoke ("DisableObjectBreak", disableTime);
    }

    private IEnumerator RingAnimation () {
        while (gameObject != null) {
            // Each half of the pulse between 0.65 and 0.8 at 2 units per second takes 0.075 s.
            while (Ring.transform.localScale != Vector3.one * minScale) {
                Ring.transform.localScale = Vector3.MoveTowards (Ring.transform.localScale, Vector3.one * minScale, 2f * Time.deltaTime);
                yield return null;
            }

            while (Ring.transform.localScale != Vector3.one * maxScale) {
                Ring.transform.localScale = Vector3.MoveTowards (Ring.transform.localScale, Vector3.one * maxScale, 2f * Time.deltaTime);
                yield return null;
            }

            yield return null;
        }
    }

    public void Scale (float value) {
        targetScaleValue = value;
        // StopAllCoroutines also ends RingAnimation on this item.
        StopAllCoroutines ();
        StartCoroutine (ScaleObject ());
    }

    private IEnumerator ScaleObject () {
        // Only x is compared; at 8 units per second, 1 to 1.2 takes 0.025 s and 1 to 0 takes 0.125
        // s.
        while (transform.localScale.x != targetScaleValue) {
            transform.localScale = Vector3.MoveTowards (transform.localScale, Vector3.one * targetScaleValue, 8f * Time.deltaTime);
            yield return null;
        }

        yield return null;

        // Reaching zero removes the item; any other target sends it back to 1.
        if (transform.localScale.x == 0) {
            DisableThisItem ();
        } else {
            Scale (1);
        }
    }

    private void Start () {

        // Items not tagged BallPlus or Coin deactivate here, yet the rest of Start still runs.
        if (!(this.gameObject.tag == "BallPlus" || this.gameObject.tag == "Coin")) {
            this.gameObject.SetActive (false);
        }

        disableTime = 0.05f;
        disableCount = 0;

        if (this.gameObject.tag == "BallPlus") {
            Ring = transform.GetChild (0).gameObject;
            StartCoroutine (RingAnimation ());
        }

        if (this.gameObject.tag == "Coin") {
            this.transform.localScale = Vector3.one * 0.6f;

        }

        if (ObjectBreak != null) {
            // Captured before DisableObjectBreak runs so the restored scale is the original.
            startScale = ObjectBreak.transform.localScale;
        }

        DisableObjectBreak ();
        targetDisableCount = GameManager.instance.currentScore;
    }

    private void Update () { }

    public void VerticalBreak () {
        ObjectBreak.transform.parent = null;
        // The vertical beam sits at the item's x and y 0, then moves one unit up.
        ObjectBreak.transform.position = new Vector3 (gameObject.transform.position.x, 0, 0);
        ObjectBreak.transform.parent = gameObject.transform;
        ObjectBreak.transform.position += Vector3.up;

        GameManager.instance.PlayThisAudio (GameManager.instance.Laser, GameManager.instance.LaserAudioEffectSource, 0.125f);

        disableCount++;

        ObjectBreak.transform.parent = null;
        CheckForDeleting ();
        ObjectBreak.SetActive (true);

        Invoke ("DisableObjectBreak", disableTime);
    }

    public enum BreakType {
        None,
        Horizontal,
        Vertical
    }
}
