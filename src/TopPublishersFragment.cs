/*
 * Inflates the top publishers layout without attaching it, since the host attaches the returned
 * view, and logs a "Top Publishers" page view each time the fragment resumes.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Support.V4.View;


namespace WallpaperStudio10
{
    public class TopPublishersFragment : Android.App.Fragment {

		public TopPublishersFragment () { } // must have empty constructor

		public static Android.App.Fragment NewInstance(){
			var frag = new TopPublishersFragment();
			return frag;
		}

        #region On Create View

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.Layout_TopPublishersFragment, container, false);
            return v;
        }

        #endregion

        #region On Resume Event

        public override void OnResume()
        {
            base.OnResume();
            GAService.GetGASInstance().Track_App_Page("Top Publishers");
        }

        #endregion
    }
}
