/*
 * Shows one switch that turns push notifications on or off, backed by the shared preference
 * "IsPushOnBool", which defaults to true. Flipping the switch saves the new value and then
 * registers the device for push or unregisters it, based on the value just saved. The page view is
 * tracked on each resume.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace WallpaperStudio10
{
    public class SettingsFragment_Settings : Fragment
	{
		Switch IsPushOnSwitch;
		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var view = inflater.Inflate(Resource.Layout.Screen_Settings_Settings, container, false);

			IsPushOnSwitch = view.FindViewById<Switch>(Resource.Id.switchIsPushOn);
			// If the layout has no switch, the view is returned without reading preferences or
			// attaching the handler.
			if (IsPushOnSwitch == null)
				return view;
			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
			bool IsPushOn = prefs.GetBoolean("IsPushOnBool", true);
			// The initial state is set before the handler is attached below, so loading the saved
			// value does not fire CheckedChange and trigger a registration.
			if (IsPushOn)
				IsPushOnSwitch.Checked = true;
			else
				IsPushOnSwitch.Checked = false;
			IsPushOnSwitch.CheckedChange += IsPushOnSwitch_CheckedChange;
			return view;

        }
		public override void OnResume()
		{
			base.OnResume();
			GAService.GetGASInstance().Track_App_Page("Settings - Settings");// track pageview
		}
		void IsPushOnSwitch_CheckedChange (object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
			bool before = prefs.GetBoolean("IsPushOnBool", true);
			bool now = IsPushOnSwitch.Checked;
			// The preference is written only when the switch and the stored value differ, so a
			// repeated event does nothing. Apply updates the in-memory preferences at once, so
			// RegisterWithGCM reads back the new value even though the disk write happens later.
			if(now==true && before == false)
			{
				ISharedPreferencesEditor prefEditor = prefs.Edit();
				prefEditor.PutBoolean("IsPushOnBool", true); // value to store
				prefEditor.Apply();
				RegisterWithGCM ();
			}
			if(now==false && before == true)
			{
				ISharedPreferencesEditor prefEditor = prefs.Edit();
				prefEditor.PutBoolean("IsPushOnBool", false); // value to store
				prefEditor.Apply();
				RegisterWithGCM ();
			}
		}
		void RegisterWithGCM()
		{
			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
			bool IsPushOn = prefs.GetBoolean("IsPushOnBool", true);
			if(IsPushOn)
			{
				// Check to ensure everything's set up right
				Gcm.Client.GcmClient.CheckDevice(Activity);
				Gcm.Client.GcmClient.CheckManifest(Activity);

				// Register for push notifications
				Gcm.Client.GcmClient.Register(Activity, "YOUR_GCM_SENDER_ID");
			}	
			else 
			{
				// Check to ensure everything's set up right
				Gcm.Client.GcmClient.CheckDevice(Activity);
				Gcm.Client.GcmClient.CheckManifest(Activity);

				// Unregister from push notifications
				Gcm.Client.GcmClient.UnRegister(Activity);
			}

		}

    }
}
