/*
 * Checks whether the app may write to external storage and, if not, asks for it: either straight
 * away, or after a Snackbar explanation whose OK button sends the request. A false return only
 * means a request may be pending. Its answer arrives through the activity's permission-result
 * callback under request code 0, so callers must try again after that callback.
 */
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Support.Design.Widget;
using Android.Content;
using Android.Net;

namespace WallpaperStudio10
{
	public class Permissions
	{
		public static bool CheckExternalStorageAccess(Activity activity, View view)
		{
			string[] PermissionsStorage =
			{
				Android.Manifest.Permission.WriteExternalStorage
			};
			if (ContextCompat.CheckSelfPermission(activity, Android.Manifest.Permission.WriteExternalStorage) == (int)Permission.Granted)
			{
				return true;
			}
			else
			{
				if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Android.Manifest.Permission.WriteExternalStorage))
				{
					Snackbar.Make(view, "External storage read and write permission is required to use wallpapers.",
					Snackbar.LengthIndefinite).SetAction("OK", v =>
					{
						ActivityCompat.RequestPermissions(activity, PermissionsStorage, 0);
					}).Show();
					return false;
				}
				else
				{
					ActivityCompat.RequestPermissions(activity, PermissionsStorage, 0);
					return false;
				}
			}
		} 
	}
}
