/*
 * Calls GameManager.FastForward when this object's collider is clicked.
 */
using UnityEngine;

public class FastForwardTouchAction : MonoBehaviour {
    private void OnMouseDown () {
        GameManager.instance.FastForward ();
    }
}
