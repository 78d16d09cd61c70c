// Stand-in for Android.Views' inflaters and menus: LayoutInflater builds views from the app's layout files,
// MenuInflater builds menu items from its menu files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class InflateException : Exception
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(AppResources.Load("layout", resource));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        // Handed to a view class that takes attributes (the app's own); the inflater applies them itself.
        sealed class Attributes : Java.Lang.Object, IAttributeSet
        {
        }

        /// <summary>
        /// Only id, layout_width, layout_height, visibility, enabled, text and orientation are read
        /// here, by the inflater itself; Android hands every attribute to the view through the
        /// AttributeSet, so other attributes in a layout have no effect in this stub.
        /// </summary>
        View Create(XElement element)
        {
            string tag = element.Name.LocalName;
            var type = AppResources.ViewType(tag);
            if (type == null || !typeof(View).IsAssignableFrom(type))
                throw new InflateException($"Binary XML file: Error inflating class {tag}");
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = withAttrs != null
                ? (View)withAttrs.Invoke(new object[] { context, new Attributes() })
                : (View)Activator.CreateInstance(type, context);

            string A(string name) => (string)element.Attribute(AppResources.AndroidNs + name);

            var id = A("id");
            if (id != null)
                view.Id = AppResources.IdReference(id);
            // A width or height like 48dp stays 48 here, unscaled, unlike Android, which converts
            // dp to pixels by the screen density.
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(A("layout_width")), Size(A("layout_height")));
            switch (A("visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (A("enabled") == "false")
                view.Enabled = false;
            if (view is Android.Widget.TextView text && A("text") != null)
                text.Text = AppResources.Text(A("text"));
            if (view is Android.Widget.LinearLayout linear)
                linear.Orientation = A("orientation") == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;

            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }

        // The layouts give match_parent, wrap_content or whole dp.
        static int Size(string value) =>
            value == "match_parent" ? ViewGroup.LayoutParams.MatchParent
            : value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent
            : int.Parse(value.Replace("dp", ""));
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        internal MenuInflater(Context context)
        {
            this.context = context;
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var element in AppResources.Load("menu", menuRes).Elements())
            {
                string A(XNamespace ns, string name) => (string)element.Attribute(ns + name);
                var id = A(AppResources.AndroidNs, "id");
                int itemId = id == null ? 0 : AppResources.IdReference(id);
                int.TryParse(A(AppResources.AndroidNs, "orderInCategory"), out int order);
                var item = (MenuItem)menu.Add(0, itemId, order, AppResources.Text(A(AppResources.AndroidNs, "title")));
                var viewClass = A(AppResources.AppNs, "actionViewClass");
                if (viewClass != null)
                {
                    var type = AppResources.ViewType(viewClass) ?? throw new InflateException("Unknown action view class " + viewClass);
                    item.ActionView = (View)Activator.CreateInstance(type, context);
                }
            }
        }
    }

    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        string Title { get; }
        View ActionView { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        bool CollapseActionView();
        bool ExpandActionView();
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    public interface IContextMenu : IMenu
    {
    }

    public interface IContextMenuContextMenuInfo : Android.Runtime.IJavaObject
    {
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int itemId, int order, string title)
        {
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int ItemId { get; }

        internal int Order { get; }

        public string Title { get; }

        public View ActionView { get; internal set; }

        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }

        /// <summary>
        /// Both always return true and change no state in this stub, unlike Android, where they
        /// report whether an action view was actually collapsed or expanded.
        /// </summary>
        public bool CollapseActionView() => true;

        public bool ExpandActionView() => true;

        public override string ToString() => Title;
    }

    internal sealed class Menu : Java.Lang.Object, IContextMenu
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        internal IContextMenuContextMenuInfo MenuInfo { get; set; }

        /// <summary>
        /// The groupId is dropped in this stub, unlike Android, which keeps it on the item.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, order, title) { MenuInfo = MenuInfo };
            int at = items.FindLastIndex(i => i.Order <= order) + 1;
            items.Insert(at, item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem GetItem(int index) => items[index];

        public int Size() => items.Count;
    }

    public enum Keycode
    {
        Back = 4,
    }

    public enum KeyEventActions
    {
        Down = 0,
    }

    public class KeyEvent : Java.Lang.Object
    {
        /// <summary>
        /// The action and key code are ignored in this stub, unlike Android, where the event keeps
        /// them.
        /// </summary>
        public KeyEvent(KeyEventActions action, Keycode code)
        {
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => Android.App.Host.Rotation;
    }

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
    }

    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
