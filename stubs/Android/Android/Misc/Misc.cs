// Stand-in for the small Android namespaces the app touches: Android.Util, Android.Net, Android.Provider,
// Android.Webkit, Android.Text, Android.Manifest and Android.Resource (the platform's ids).
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.Util
{
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
    }

    public static class Log
    {
        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            // Always returns 0, whereas Android's Log methods return the number of bytes written;
            // every level goes to standard error.
            return 0;
        }

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);

        public abstract string Scheme { get; }

        public abstract string Path { get; }

        sealed class StringUri : Uri
        {
            readonly string value;

            internal StringUri(string value) { this.value = value; }

            public override string Scheme
            {
                get
                {
                    int colon = value.IndexOf(':');
                    return colon > 0 ? value.Substring(0, colon) : null;
                }
            }

            public override string Path => System.Uri.TryCreate(value, UriKind.Absolute, out var u)
                ? System.Uri.UnescapeDataString(u.AbsolutePath) : value;

            public override string ToString() => value;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The resolver is ignored, and every name but AndroidId gives null.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Host.AndroidId : null;
        }
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// Only these four extensions are known and any other gives null, while Android's table
        /// covers many more types.
        /// </summary>
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["txt"] = "text/plain",
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => Types.GetValueOrDefault(extension?.ToLowerInvariant() ?? "");
    }
}


namespace Android.Text
{
    public enum SpanTypes
    {
    }

    // The text alone: no reader looks at its spans.
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;

        public SpannableString(string source)
        {
            text = source;
        }

        public int Length() => text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public override string ToString() => text;
    }

    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Style
{
    public class UnderlineSpan : Java.Lang.Object
    {
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    // The platform's own resource ids (android.R).
    public static class Resource
    {
        public static class Id
        {
            public const int Message = 16908299;
            public const int Text1 = 16908308;
            public const int Content = 16908290;
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}
