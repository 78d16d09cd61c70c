// Stand-in for Java.Lang (Object, String, ICharSequence) of Xamarin.Android's bindings.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public interface ICharSequence : IJavaObject
    {
    }

    public class Object : IJavaObject, IDisposable
    {
        /// <summary>
        /// Does nothing here, unlike Xamarin.Android, where Dispose releases the object's Java
        /// peer.
        /// </summary>
        public void Dispose()
        {
        }

        // Wraps a plain .NET value the way the bindings hand values back as Java objects.
        internal static Object Wrap(object value)
        {
            if (value == null || value is Object)
                return (Object)value;
            if (value is string s)
                return new String(s);
            return new Boxed(value);
        }

        internal static object Unwrap(Object value) => value is Boxed b ? b.Value : value is String s ? s.ToString() : value;

        internal sealed class Boxed : Object
        {
            internal readonly object Value;
            internal Boxed(object value) { Value = value; }
            public override string ToString() => Value is string[] a ? "[" + string.Join(", ", a) + "]" : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public override string ToString() => value;
    }
}
