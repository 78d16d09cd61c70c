// Stand-in for Google Analytics (Android.Gms.Analytics): screen-view hits kept for the host to read.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics Instance = new GoogleAnalytics();

        // The screen name of every screen view sent, in order.
        public static List<string> Hits { get; } = new List<string>();

        public static GoogleAnalytics GetInstance(Context context) => Instance;

        public Tracker NewTracker(string trackingId) => new Tracker();
    }

    public class Tracker : Java.Lang.Object
    {
        string screenName;

        internal Tracker()
        {
        }

        public void SetScreenName(string screenName) => this.screenName = screenName;

        /// <summary>
        /// The real tracker sends hits to Google Analytics; this stub only records screen-view
        /// names in Hits.
        /// </summary>
        public void Send(IDictionary<string, string> hit)
        {
            if (hit.TryGetValue("&t", out var type) && type == "screenview")
                GoogleAnalytics.Hits.Add(screenName);
        }
    }

    public static class HitBuilders
    {
        public class ScreenViewBuilder : Java.Lang.Object
        {
            public IDictionary<string, string> Build() => new Dictionary<string, string> { ["&t"] = "screenview" };
        }
    }
}
