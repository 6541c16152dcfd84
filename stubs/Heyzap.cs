// Stand-in for the Heyzap ads SDK: there are no ads here; each ad "plays" at once and is printed.
namespace Heyzap {
    public static class HeyzapAds {
        public static void Start (string publisherId, int options) => UnityEngine.Debug.Log ("ads started");
    }

    public class HZBannerShowOptions {
        public const string POSITION_TOP = "top", POSITION_BOTTOM = "bottom";
        public string Position = POSITION_BOTTOM;
    }

    public static class HZBannerAd {
        public delegate void AdDisplayListener (string adState, string adTag);
        private static bool shown;

        public static void ShowWithOptions (HZBannerShowOptions options) {
            shown = true;
            UnityEngine.Debug.Log ("banner shown at " + options.Position);
        }

        public static void Destroy () {
            if (shown) UnityEngine.Debug.Log ("banner destroyed");
            shown = false;
        }

        public static void SetDisplayListener (AdDisplayListener listener) { }
    }

    public static class HZInterstitialAd {
        public delegate void AdDisplayListener (string adState, string adTag);
        private static AdDisplayListener listener = delegate { };

        public static void SetDisplayListener (AdDisplayListener adListener) { listener = adListener ?? delegate { }; }

        public static void Show () {
            UnityEngine.Debug.Log ("interstitial shown");
            listener ("show", "");
            listener ("hide", "");
        }
    }

    public static class HZIncentivizedAd {
        public delegate void AdDisplayListener (string adState, string adTag);
        private static AdDisplayListener listener = delegate { };
        private static bool available;

        /// <summary>
        /// Fetch makes an ad available at once, unlike the real SDK, which loads one over the
        /// network.
        /// </summary>
        public static void Fetch () { available = true; }
        public static bool IsAvailable () => available;
        public static void SetDisplayListener (AdDisplayListener adListener) { listener = adListener ?? delegate { }; }

        public static void Show () {
            UnityEngine.Debug.Log ("rewarded video shown");
            listener ("show", "");
            // The reward is always reported as earned, with an empty tag.
            listener ("incentivized_result_complete", "");
            listener ("hide", "");
        }
    }
}
