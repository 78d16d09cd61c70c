/*
 * Shows the Our Apps page. Its one button opens the store listing of another package, first
 * through the market scheme and then through the store website. The page view is tracked each time
 * the fragment resumes.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

namespace WallpaperStudio10
{
    public class SettingsFragment_OurApps : Fragment
    {
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var view = inflater.Inflate(Resource.Layout.Screen_Settings_OurApps, container, false);

			Button DownloadKeepInButton = view.FindViewById<Button> (Resource.Id.buttonDownloadKeepIn);
			DownloadKeepInButton.Click += DownloadKeepInButton_Click;
			return view;

        }
		public override void OnResume()
		{
			base.OnResume();
			GAService.GetGASInstance().Track_App_Page("Settings - Our Apps");// track pageview
		}
		void DownloadKeepInButton_Click (object sender, EventArgs e)
		{
			string KeepInPackage ="com.lorrania.intholidaycalendar";
			try {
				var rateIntent = new Intent (Intent.ActionView, Android.Net.Uri.Parse ("market://details?id=" + KeepInPackage));
				rateIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
				Android.App.Application.Context.StartActivity (rateIntent);
			} catch (Android.Content.ActivityNotFoundException) {
				var rateIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + KeepInPackage));
				rateIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
				Android.App.Application.Context.StartActivity(rateIntent);
			}
		}
    }
}
