// Stand-in for the NativeShare plugin: there is no share sheet here; it saves a blank screenshot and prints the text.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour {
    public void ShareScreenshotWithText (string text, string fileName) {
        string path = Path.Combine (Application.persistentDataPath, fileName);
        Directory.CreateDirectory (Application.persistentDataPath);
        File.WriteAllBytes (path, new Texture2D (Screen.width, Screen.height).EncodeToPNG ());
        Debug.Log ("share: " + text + " (" + path + ")");
    }
}
