/*
 * Reads a named property of any reference-type item through reflection and returns it as
 * IComparable for sorting.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace WallpaperStudio10.ViewModels
{
    public static class DataExtensions
    {
        public static IComparable GetComparableValue<T>(this T item, string propName) where T : class
        {
            // Only properties declared on the static type T are found, not inherited ones; a
            // non-comparable value fails the cast.
            return (IComparable)
                typeof(T).GetTypeInfo().GetDeclaredProperty(propName).GetValue(item);
        }
    }
}
