// Stand-in for Android.OS: Bundle, Build, Environment (external storage under the host's storage folder).
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Map;

        public Bundle()
        {
            Map = new Dictionary<string, object>();
        }

        public Bundle(Bundle b)
        {
            Map = new Dictionary<string, object>(b.Map);
        }

        public int Size() => Map.Count;

        public ICollection<string> KeySet() => Map.Keys.ToList();

        public Java.Lang.Object Get(string key) => Java.Lang.Object.Wrap(Map.GetValueOrDefault(key));

        public void PutInt(string key, int value) => Map[key] = value;

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => Map.GetValueOrDefault(key) is int i ? i : defaultValue;

        public string GetString(string key) => Map.GetValueOrDefault(key) as string;

        public void PutBoolean(string key, bool value) => Map[key] = value;

        public bool GetBoolean(string key) => Map.GetValueOrDefault(key) is bool b && b;

        public override string ToString() =>
            "Bundle[{" + string.Join(", ", Map.Select(p => p.Key + "=" + Java.Lang.Object.Wrap(p.Value))) + "}]";
    }

    public enum BuildVersionCodes
    {
        O = 26,
    }

    /// <summary>
    /// Fixed values on every host: the maker, model, API level 26 and release 8.0 never change,
    /// unlike Android, where they come from the device.
    /// </summary>
    public static class Build
    {
        public static string Manufacturer => "Stand-in";

        public static string Model => "Host";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;

            public static string Release => "8.0";
        }
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";

        // A device's storage holds its standard public folders (Pictures, Download…) from the start.
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Host.StorageRoot, type)).FullName);
    }
}
