// Stand-in for Android.Runtime: the bindings' glue (IJavaObject, JavaCast, GeneratedEnum, the resource designer hooks).
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
        {
            return instance == null ? null : (T)instance;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    // Names the app's generated Resource class; the host finds the app's resources through it.
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        // The ids in the app's Resource class are final here; nothing to merge from libraries.
        public static void UpdateIdValues()
        {
        }
    }
}
