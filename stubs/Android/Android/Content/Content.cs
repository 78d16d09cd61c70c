// Stand-in for Android.Content: Context, Intent, BroadcastReceiver, shared preferences and dialog types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";

        public virtual string PackageName => AppResources.PackageName;

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual Resources Resources => Resources.Instance;

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual void StartActivity(Intent intent) => Host.StartActivity(this, intent, -1);

        public virtual void SendBroadcast(Intent intent) => Host.SendBroadcast(this, intent);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService: return NotificationManager.Instance;
                case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
                // Any other name, WindowService included, gives null here, unlike Android, which
                // returns the matching system manager.
                default: return null;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionAttachData = "android.intent.action.ATTACH_DATA";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// packageContext is ignored: the component is kept only as a .NET type, without the
        /// package name that Android records with the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        // The activity, service or receiver class an explicit intent names.
        internal Type ComponentType { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Intent Put(string name, object value)
        {
            (extras ??= new Bundle()).Map[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public Intent PutExtras(Bundle bundle)
        {
            foreach (var pair in bundle.Map)
                Put(pair.Key, pair.Value);
            return this;
        }

        public bool HasExtra(string name) => extras != null && extras.Map.ContainsKey(name);

        public string GetStringExtra(string name) => extras?.GetString(name);

        public string[] GetStringArrayExtra(string name) => extras?.Map.GetValueOrDefault(name) as string[];

        public int GetIntExtra(string name, int defaultValue) => extras?.Map.GetValueOrDefault(name) is int i ? i : defaultValue;

        public Java.Lang.Object GetParcelableExtra(string name) => extras?.Map.GetValueOrDefault(name) as Java.Lang.Object;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (categories.Count > 0) parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.FullName);
            // Extras are printed with their contents here, whereas Android's Intent.toString shows
            // only "(has extras)".
            if (extras != null) parts.Add("extras=" + extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    // Default shared preferences: one file in the app's data folder ($HOME/shared_prefs, where Android keeps
    // them), read when first used and written when an editor applies; Host.Reset forgets what was read.
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        Dictionary<string, bool> values;

        static string FilePath => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile),
            "shared_prefs", AppResources.PackageName + "_preferences.xml");

        Dictionary<string, bool> Values => values ??= File.Exists(FilePath)
            ? XDocument.Load(FilePath).Root.Elements("boolean").ToDictionary(e => (string)e.Attribute("name"), e => (bool)e.Attribute("value"))
            : new Dictionary<string, bool>();

        internal void Forget() => values = null;

        public bool GetBoolean(string key, bool defValue) => Values.TryGetValue(key, out bool b) ? b : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, bool> changes = new Dictionary<string, bool>();

            internal Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes[key] = value;
                return this;
            }

            /// <summary>
            /// Writes the whole map to the file synchronously on the calling thread, while
            /// Android's apply updates memory at once and writes the file in the background.
            /// </summary>
            public void Apply()
            {
                foreach (var pair in changes)
                    owner.Values[pair.Key] = pair.Value;
                changes.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                new XElement("map", owner.Values.Select(p => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", p.Value))))
                    .Save(FilePath);
            }
        }
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Positive = -1,
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; set; }
    }

    // No other app is installed on the host: only the app's own package is known.
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// flags are ignored and the info carries only VersionName, while Android also fills in the
        /// activities when Activities is asked for.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != AppResources.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = AppResources.VersionName };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        /// <summary>
        /// Each call builds a new DisplayMetrics carrying only WidthPixels; the height, density and
        /// other fields that Android fills are absent.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics { WidthPixels = Host.DisplayWidth };

        /// <summary>
        /// defPackage is ignored and name must be the bare entry name; Android also accepts a full
        /// package:type/entry name here.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => AppResources.Id(defType, name);

        public string[] GetStringArray(int id) => AppResources.StringArray(AppResources.Name("array", id));

        /// <summary>
        /// theme is ignored here, unlike Android, which applies it to themed drawables.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) =>
            Android.Graphics.Drawables.Drawable.FromResource(id);

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
