// Stand-in for UnityEngine.Social: one local player and local leaderboards, no game services.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Social {
        private static readonly Dictionary<string, long> best = new Dictionary<string, long> ();

        public static LocalUser localUser { get; } = new LocalUser ();

        public static void ReportScore (long score, string board, Action<bool> callback) {
            if (!best.TryGetValue (board, out long old) || score > old) best[board] = score;
            callback?.Invoke (true);
        }

        public static void ShowLeaderboardUI () {
            if (best.Count == 0) Debug.Log ("leaderboard: no scores");
            foreach (var pair in best) Debug.Log ("leaderboard " + pair.Key + ": best " + pair.Value);
        }

        public class LocalUser {
            public readonly string userName = "Player", id = "local";
            public readonly bool underage = false;
            public bool authenticated { get; private set; }

            public void Authenticate (Action<bool> callback) {
                authenticated = true;
                Debug.Log ("signed in as " + userName);
                callback?.Invoke (true);
            }
        }
    }
}
