/*
 * Declares the handler signature for scroll events: the raising object plus a ScrolledEventArgs.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;

namespace WallpaperStudio10.Helpers
{
    public delegate void ScrolledEventDelegate(object sender, ScrolledEventArgs args);
}
