// Stand-in for the packaged app (its manifest and compiled resources): reads the app's Resource class by
// reflection and its resource files from <AppContext.BaseDirectory>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    internal static class AppResources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        static Assembly appAssembly;
        static Type resourceType;
        static XElement manifest;
        static Dictionary<string, Type> viewTypes;

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static Assembly AppAssembly
        {
            get
            {
                if (appAssembly == null)
                {
                    appAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
                        a.GetCustomAttribute<ResourceDesignerAttribute>() is { IsApplication: true });
                    appAssembly ??= Assembly.Load("WallpaperStudio10");
                }
                return appAssembly;
            }
        }

        internal static Type ResourceType => resourceType ??=
            AppAssembly.GetType(AppAssembly.GetCustomAttribute<ResourceDesignerAttribute>().FullName);

        static XElement Manifest => manifest ??= XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        internal static string PackageName => (string)Manifest.Attribute("package");

        internal static string VersionName => (string)Manifest.Attribute(AndroidNs + "versionName");

        internal static string Label => (string)Manifest.Element("application")?.Attribute(AndroidNs + "label");

        static Type Kind(string kind) =>
            ResourceType.GetNestedType(char.ToUpperInvariant(kind[0]) + kind.Substring(1));

        // The id of @kind/name, or 0 when the app has no such resource.
        internal static int Id(string kind, string name)
        {
            var field = Kind(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        internal static int RequiredId(string kind, string name)
        {
            int id = Id(kind, name);
            if (id == 0)
                throw new Android.Content.Res.Resources.NotFoundException($"No resource @{kind}/{name} in {ResourceType.FullName}.");
            return id;
        }

        // The id that an android:id value (@+id/name or @id/name) names.
        internal static int IdReference(string value) => RequiredId("id", Regex.Replace(value, "^@\\+?id/", ""));

        // The name of resource id in the given kind (layout, menu, xml, id...), or null.
        internal static string Name(string kind, int id)
        {
            var type = Kind(kind);
            return type?.GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;
        }

        internal static XElement Load(string kind, int id)
        {
            var name = Name(kind, id) ?? throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} is no {kind}.");
            var dir = Path.Combine(Root, kind);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            if (file == null)
                throw new Android.Content.Res.Resources.NotFoundException($"No file for @{kind}/{name} in {dir}.");
            return XDocument.Load(file).Root;
        }

        /// <summary>
        /// Reads only the unqualified values folder, so a localized or otherwise qualified values-*
        /// folder is never chosen, unlike Android, which picks values by the device's
        /// configuration.
        /// </summary>
        static IEnumerable<XElement> Values() =>
            Directory.GetFiles(Path.Combine(Root, "values"), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements());

        internal static string String(string name) =>
            Values().FirstOrDefault(e => e.Name == "string" && (string)e.Attribute("name") == name)?.Value;

        internal static string[] StringArray(string name) =>
            Values().FirstOrDefault(e => e.Name == "string-array" && (string)e.Attribute("name") == name)?
                .Elements("item").Select(i => Text(i.Value)).ToArray();

        // A text attribute: a literal, or @string/name.
        internal static string Text(string value) =>
            value != null && value.StartsWith("@string/") ? String(value.Substring(8)) ?? "" : value;

        // The .NET type of a layout tag: no dot means Android.Widget or Android.Views; dotted names match a
        // loaded type's full name, ignoring case.
        internal static Type ViewType(string tag)
        {
            // Undotted tags try only Android.Widget and then Android.Views, whereas Android's
            // inflater also tries android.webkit and android.app.
            if (!tag.Contains('.'))
                return typeof(AppResources).Assembly.GetType("Android.Widget." + tag)
                    ?? typeof(AppResources).Assembly.GetType("Android.Views." + tag);
            // Dotted tags match a type's full name ignoring case, whereas Android's inflater loads
            // the class by its exact name; a miss rebuilds the whole table, and an unknown tag
            // gives null here.
            if (viewTypes == null || !viewTypes.ContainsKey(tag.ToLowerInvariant()))
            {
                viewTypes = new Dictionary<string, Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Prepend(AppAssembly))
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (t.FullName != null && typeof(Java.Lang.Object).IsAssignableFrom(t))
                            viewTypes.TryAdd(t.FullName.ToLowerInvariant(), t);
                }
            }
            return viewTypes.GetValueOrDefault(tag.ToLowerInvariant());
        }
    }
}
