// Stand-in for the ScreenshotHandler plugin: there is no photo album here; it prints where the shot is saved.
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotHandler {
    public static IEnumerator Save (string fileName, string albumName, bool callEndOfFrame) {
        if (callEndOfFrame) yield return new WaitForEndOfFrame ();
        Debug.Log ("screenshot saved: " + Path.Combine (Application.persistentDataPath, fileName));
    }
}
