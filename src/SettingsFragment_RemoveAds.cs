/*
 * Both overrides defer to the base Fragment, whose default OnCreateView returns null, so this
 * fragment shows no layout of its own.
 */
using Android.App;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace WallpaperStudio10
{
	public class SettingsFragment_RemoveAds : Fragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return base.OnCreateView(inflater, container, savedInstanceState);
		}		
	}
}
