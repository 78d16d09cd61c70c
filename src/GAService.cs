/*
 * Sends page views to Google Analytics. One shared instance is made on first use; Initialize
 * creates its tracker, and Track_App_Page sends one screen view per call.
 */
using Android.Content;
using Android.Gms.Analytics;

namespace WallpaperStudio10
{
    public class GAService
    {
        public const string TrackingId = "UA-00000000-0";

        private static GAService thisRef;

        private Tracker GATracker;

        private GAService()
        {
        }

        public static GAService GetGASInstance()
        {
            if (thisRef == null)
            {
                thisRef = new GAService();
            }

            return thisRef;
        }

        public void Initialize(Context context)
        {
            GoogleAnalytics analytics = GoogleAnalytics.GetInstance(context);
            GATracker = analytics.NewTracker(TrackingId);
        }

        public void Track_App_Page(string PageName)
        {
            GATracker.SetScreenName(PageName);
            GATracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }
    }
}
