// Stand-in for Android.Preferences: default shared preferences, and PreferenceFragment built
// from the app's xml/ preference screens.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        internal static readonly SharedPreferences Default = new SharedPreferences();

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Default;
    }

    public class Preference : Java.Lang.Object
    {
        public string Title { get; set; }
    }

    public class PreferenceScreen : Preference
    {
        internal readonly List<Preference> Preferences = new List<Preference>();

        internal Preference Find(string title) => Preferences.FirstOrDefault(p => p.Title == title);
    }

    public class PreferenceFragment : Fragment
    {
        public PreferenceScreen PreferenceScreen { get; private set; }

        public void AddPreferencesFromResource(int preferencesResId)
        {
            var root = AppResources.Load("xml", preferencesResId);
            PreferenceScreen ??= new PreferenceScreen();
            // Each top-level element becomes a plain Preference with only its title: keys, types
            // such as check boxes and nested children are dropped, unlike Android, which inflates
            // the full typed tree.
            foreach (var element in root.Elements())
                PreferenceScreen.Preferences.Add(new Preference { Title = AppResources.Text((string)element.Attribute(AppResources.AndroidNs + "title")) });
        }

        public virtual bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference) => false;

        // A vertical list with one row per preference; tapping a row reaches OnPreferenceTreeClick.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var list = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            foreach (var preference in PreferenceScreen?.Preferences ?? new List<Preference>())
            {
                var row = new TextView(Activity) { Text = preference.Title };
                row.Click += (s, e) => OnPreferenceTreeClick(PreferenceScreen, preference);
                list.AddView(row);
            }
            return list;
        }
    }
}
