// Stand-in for the GooglePlayGames sign-in plugin: there are no game services here.
namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration ();
        }
    }
}

namespace GooglePlayGames {
    public static class PlayGamesPlatform {
        public static bool DebugLogEnabled;
        public static void InitializeInstance (BasicApi.PlayGamesClientConfiguration configuration) { }
        public static void Activate () => UnityEngine.Debug.Log ("play games activated");
    }
}
