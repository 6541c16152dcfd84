// The game's start on this machine: loads scene 0 and plays it from typed commands, one a line
// (see README.md). End of input quits and keeps the preferences.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program {
    static void Main () {
        // The preferences folder is GAME_DATA when that is set; otherwise it is a "ballgame"
        // folder under the local application data folder.
        string data = Environment.GetEnvironmentVariable ("GAME_DATA")
            ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "ballgame");
        Host.Scenes.Add (MainScene.Build);
        // Host.Start seeds UnityEngine.Random with the tick count, so the random row layouts
        // differ from run to run.
        Host.Start (data, Environment.TickCount);
        string line;
        // HasQuit is tested before each read, so a command that quits the game ends the loop
        // without waiting for another line.
        while (!Host.HasQuit && (line = Console.ReadLine ()) != null) {
            // Dropping empty entries lets repeated spaces separate words; a blank line gives zero
            // words and is skipped.
            string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // A failing command is printed and the loop goes on. Failures include a missing
            // argument, a bad number, an unknown key name or an unknown object.
            try {
                Run (w);
            } catch (Exception e) {
                Console.WriteLine ("error: " + e.Message);
            }
        }
        // Quit writes the preferences. It is skipped when the game has already quit, so it never
        // runs twice.
        if (!Host.HasQuit) Host.Quit ();
    }

    static void Run (string[] w) {
        switch (w[0]) {
        case "tap": Host.Tap (); break;
        // The invariant culture makes "0.5" parse the same in every locale; "wait 0.5" runs
        // Math.Round(30) = 30 frames.
        case "wait": Host.Run (float.Parse (w[1], CultureInfo.InvariantCulture)); break;
        // The name must match a KeyCode member exactly, case included, such as "Escape".
        case "key": Host.Key (Enum.Parse<KeyCode> (w[1])); break;
        case "click":
            // "click FFButton" touches an object. "click ShopSet0.Click" calls a button method,
            // with an optional third word as its argument; any dot parts after the second are
            // ignored.
            string[] target = w[1].Split ('.');
            if (target.Length == 1) Host.Touch (target[0]);
            else Host.Button (target[0], target[1], w.Length > 2 ? w[2] : null);
            // One more frame lets the game react to the click before the next command.
            Host.Frame ();
            break;
        case "show": Show (); break;
        default: Console.WriteLine ("commands: tap | wait S | key Escape | key R | click NAME | click NAME.Method [arg] | show"); break;
        }
    }

    static void Show () {
        GameManager gm = GameManager.instance;
        // Only the screens that are active in the hierarchy are printed, by object name.
        GameObject[] screens = { gm.SplashScreenFake, gm.MainMenu, gm.ShopScreen, gm.GamePlayScreen, gm.PauseScreen, gm.GameOverScreen,
            gm.GetOneMoreChance, gm.ContinuePlaying, gm.Icons, gm.VideoCoinObject, gm.FirstGamePlayHelp };
        Console.WriteLine ("screens: " + string.Join (" ", screens.Where (s => s.activeInHierarchy).Select (s => s.name)));
        // The coin count is read from whichever screen is showing: the shop first, then the main
        // menu, else the gameplay text.
        UnityEngine.UI.Text coins = gm.ShopScreen.activeInHierarchy ? gm.ShopScreenNumberOfCoinsText
            : gm.MainMenu.activeInHierarchy ? gm.MainMenuCoinsText : gm.GamePlayCoinsText;
        Console.WriteLine ("score " + gm.currentScoreText.text + "  best " + gm.HighScoreText.text + "  coins " + coins.text
            + "  balls " + (gm.OnlyNumberOfTextUsed != null ? gm.OnlyNumberOfTextUsed.GetComponent<TextMesh> ().text : ""));
        if (gm.InstantiatedRowsParent != null)
            for (int i = 0; i < gm.InstantiatedRowsParent.transform.childCount; i++) {
                Row row = gm.InstantiatedRowsParent.transform.GetChild (i).GetComponent<Row> ();
                // Each of the seven slots shows "." unless it is 1, so empty (0) and broken (-1)
                // slots both print ".". Otherwise it shows the block's number, the item object's
                // tag, or "?" when no object is recorded.
                var slots = Enumerable.Range (0, 7).Select (s => row.IsObstacleActive[s] != 1 ? "."
                    : row.TypeOfObjectInRow[s].Object == Row.Block ? "" + row.ValueOfObstacle[s] : row.InstantiatedObjectsInRow[s]?.tag ?? "?");
                // The y value is right-aligned in 5 characters with one decimal, and each slot is
                // padded to 5 characters, so the rows line up.
                Console.WriteLine ($"row y {row.transform.localPosition.y,5:0.0}: " + string.Join (" ", slots.Select (s => s.PadRight (5))));
            }
        Console.WriteLine ("FF button " + (gm.FFButton.activeSelf ? "on" : "off") + ", label " + (gm.FFLabel.activeSelf ? "on" : "off")
            + ", time scale " + Time.timeScale);
    }
}
