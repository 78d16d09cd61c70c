/*
 * Builds the About page of the settings. SettingsFragment_About inflates its layout and nests a
 * MyPreferenceFragment in it. MyPreferenceFragment loads its entries from the preferences XML
 * resource and turns a tap on each entry into an outgoing Intent. These Intents open the web page,
 * the social pages, a prefilled feedback email, the store listing for rating, or the legal pages.
 * Both settings fragments record a page view each time they resume.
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
    public class SettingsFragment_About : Fragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var view = inflater.Inflate(Resource.Layout.Screen_Settings_About, container, false);

			// The child fragment manager puts the preference list inside this view's
			// settingsLayout container. Commit is asynchronous, so the list appears after
			// OnCreateView returns.
			ChildFragmentManager.BeginTransaction().Replace(Resource.Id.settingsLayout, new MyPreferenceFragment()).Commit();


			return view;
        }
		public override void OnResume()
		{
			base.OnResume();
			GAService.GetGASInstance().Track_App_Page("Settings - About");// track pageview
		}
	}

	public class MyPreferenceFragment : PreferenceFragment
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Load the preferences from an XML resource
			AddPreferencesFromResource (Resource.Xml.preferences);

		}

		/// <summary>
		/// The tapped entry is matched by its displayed Title, not its key. Renaming a title in the
		/// preferences XML silently moves it to the default branch.
		/// </summary>
		public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
		{
			string key = preference.Title;

			switch (key)
			{
			case "Web page":
				
				Android.Net.Uri uriWeb = Android.Net.Uri.Parse("http://lorrania.com");
				Intent intentWeb = new Intent(Intent.ActionView, uriWeb);
				StartActivity(intentWeb);
				break;
			case "Facebook":
				try{
					// GetPackageInfo throws when the Facebook app is not installed. Because the
					// catch takes any Exception, it also covers a failed StartActivity for the
					// app's own scheme. Either case falls back to the web address.
					var packageInfo = Android.App.Application.Context.PackageManager.GetPackageInfo("com.facebook.katana", Android.Content.PM.PackageInfoFlags.Activities); //Checks if FB is even installed.
					Intent intentFB = new Intent(Intent.ActionView, Android.Net.Uri.Parse("facebook://facebook.com/lorrania/")); //Trys to make intent with FB's URI
					StartActivity(intentFB);
					} catch (Exception ex) {
					Intent intentFB = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://facebook.com/lorrania/")); // catches and opens a url to the desired page
					StartActivity(intentFB);   
				}

				break;
			case "Twitter":
				try{
					// Same pattern as Facebook: if the app is missing or its scheme cannot be
					// opened, the web profile is opened instead.
					var packageInfo = Android.App.Application.Context.PackageManager.GetPackageInfo("com.twitter.android", Android.Content.PM.PackageInfoFlags.Activities); //Checks if Twitter is even installed.
					Intent intentFB = new Intent(Intent.ActionView, Android.Net.Uri.Parse("twitter://user?user_id=913313192"));
					StartActivity(intentFB);
				} catch (Exception ex) {
					Intent intentFB = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://twitter.com/lorrania")); // catches and opens a url to the desired page
					StartActivity(intentFB);   
				}

				break;
			case "E-mail":
				// The body starts with a newline and a separator line, so the user types above the
				// app and device details that follow.
				string message = "\n" + "___________________________________" + "\n";
				message += "Application name: Wallpaper Studio 10" + "\n";
				message += "Application version: " + Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName + "\n";
				message += "OS Type: Android" + "\n";
				message += "Android version: " + Android.OS.Build.VERSION.SdkInt + " (" + Android.OS.Build.VERSION.Release + ")" +"\n";
				message += "Device Manufacturer: " + Android.OS.Build.Manufacturer + "\n";
				message += "Device Model: " + Android.OS.Build.Model + "\n";

				Intent sendIntent = new Intent(Intent.ActionSend);
				sendIntent.PutExtra(Intent.ExtraEmail, new string[]
					{ "feedback@jalmemex.co" });
				sendIntent.PutExtra(Intent.ExtraSubject, "Wallpaper Studio 10 " + Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName + " Feedback");
				sendIntent.PutExtra(Intent.ExtraText, message);
				// The message/rfc822 type narrows the chooser to apps that handle email.
				sendIntent.SetType("message/rfc822");
				StartActivity(sendIntent);
				break;
			case "Rate us":
				var packageName = Application.Context.PackageName;
				try {
					var rateIntent = new Intent (Intent.ActionView, Android.Net.Uri.Parse ("market://details?id=" + packageName));
					// The activity is started from the application context rather than the
					// fragment, and Android requires NewTask for that. If no app handles the
					// market scheme, ActivityNotFoundException routes to the store's web page.
					rateIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
					Android.App.Application.Context.StartActivity (rateIntent);
				} catch (Android.Content.ActivityNotFoundException) {
					var rateIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageName));
					rateIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
					Android.App.Application.Context.StartActivity(rateIntent);
				}
				break;
			case "Privacy Policy":
				Android.Net.Uri uri = Android.Net.Uri.Parse("http://lorrania.com/ws10/privacypolicy.html");
				Intent intent = new Intent(Intent.ActionView, uri);
				StartActivity(intent);
				break;
			case "Terms and Conditions":
				Android.Net.Uri urit = Android.Net.Uri.Parse("http://lorrania.com/ws10/termsandconditions.html");
				Intent intentt = new Intent(Intent.ActionView, urit);
				StartActivity(intentt);
				break;	
			default:
				break;
			}	

			// Every case breaks out to this call, so the base handling still runs after the Intent
			// is started. An unmatched title gets only the base handling.
			return base.OnPreferenceTreeClick(preferenceScreen, preference);
		}
	}
}
