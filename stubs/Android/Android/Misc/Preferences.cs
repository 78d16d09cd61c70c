// Stand-in for Android.Preferences: default shared preferences in memory, and PreferenceFragment built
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
        public string Key { get; set; }

        public string Title { get; set; }

        public string Summary { get; set; }
    }

    public class PreferenceScreen : Preference
    {
        readonly List<Preference> preferences = new List<Preference>();

        public int PreferenceCount => preferences.Count;

        public Preference GetPreference(int index) => preferences[index];

        internal void Add(Preference preference) => preferences.Add(preference);

        internal Preference Find(string title) => preferences.FirstOrDefault(p => p.Title == title);
    }

    public class PreferenceFragment : Fragment
    {
        public PreferenceScreen PreferenceScreen { get; private set; }

        public void AddPreferencesFromResource(int preferencesResId)
        {
            var root = AppResources.Load("xml", preferencesResId);
            PreferenceScreen ??= new PreferenceScreen();
            foreach (var element in root.Elements())
                PreferenceScreen.Add(new Preference
                {
                    Key = (string)element.Attribute(AppResources.AndroidNs + "key"),
                    Title = AppResources.Text((string)element.Attribute(AppResources.AndroidNs + "title")),
                    Summary = AppResources.Text((string)element.Attribute(AppResources.AndroidNs + "summary")),
                });
        }

        public virtual bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference) => false;

        // A vertical list with one row per preference; tapping a row reaches OnPreferenceTreeClick.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var list = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            for (int i = 0; PreferenceScreen != null && i < PreferenceScreen.PreferenceCount; i++)
            {
                var preference = PreferenceScreen.GetPreference(i);
                var row = new TextView(Activity) { Text = preference.Title };
                row.Click += (s, e) => OnPreferenceTreeClick(PreferenceScreen, preference);
                list.AddView(row);
            }
            return list;
        }
    }
}
