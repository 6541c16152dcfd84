// The host's side of the engine stand-in (not Unity's): the scene list, frames, touches, keys and
// quitting, for the example and the tests to drive the game as a phone would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Host {
    public static List<Action> Scenes => Engine.scenes;
    public static IReadOnlyList<string> Errors => Debug.errors;
    public static bool HasQuit => Engine.quit;

    /// <summary>Starts the program afresh: the preferences kept under dataPath, scene 0 loaded.</summary>
    public static void Start (string dataPath, int seed = 0) {
        Engine.Reset ();
        Debug.errors.Clear ();
        Application.persistentDataPath = dataPath;
        PlayerPrefs.Reload ();
        UnityEngine.Random.InitState (seed);
        Engine.Load (0);
    }

    public static void Frame () => Engine.Frame ();

    /// <summary>Seconds of play, as frames of 1/60 s.</summary>
    public static void Run (float seconds) {
        for (int i = 0; i < Math.Round (seconds * 60); i++) Engine.Frame ();
    }

    /// <summary>Touches the screen: pressed for a frame, then released for a frame.</summary>
    public static void Tap () {
        Input.down = Input.held = true;
        Engine.Frame ();
        Input.held = false;
        Input.up = true;
        Engine.Frame ();
    }

    public static void Key (KeyCode key) {
        Input.keys.Add (key);
        Engine.Frame ();
    }

    public static GameObject Find (string name) => Engine.objects.Find (go => !go.destroyed && go.name == name);

    /// <summary>Touches an object: OnMouseDown when it is active and has an enabled collider.</summary>
    public static void Touch (string name) {
        Engine.StartDue ();
        GameObject go = Find (name);
        if (go != null && go.activeInHierarchy && go.GetComponent<Collider2D> () is Collider2D c && c.enabled) Engine.Send (go, "OnMouseDown");
    }

    /// <summary>A UI button: calls the public method of the object's script, with its argument.</summary>
    public static void Button (string name, string method, string arg = null) {
        Engine.StartDue ();
        GameObject go = Find (name) ?? throw new ArgumentException ("no object " + name);
        foreach (Component c in go.components) {
            MethodInfo m = c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public);
            if (m == null) continue;
            ParameterInfo[] p = m.GetParameters ();
            try {
                m.Invoke (c, p.Length == 0 ? null : new[] { Convert.ChangeType (arg, p[0].ParameterType) });
            } catch (TargetInvocationException e) {
                Debug.LogError (e.InnerException);
            }
            return;
        }
        throw new ArgumentException ("no method " + name + "." + method);
    }

    /// <summary>Leaves the program: OnApplicationQuit, and the preferences written to their file.</summary>
    public static void Quit () => Engine.Quit ();
}
