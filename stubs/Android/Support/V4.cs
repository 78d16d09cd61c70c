// Stand-in for the Android Support Library v4 and v13 (fragments, compat helpers, ViewPager, DrawerLayout).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Support.V4.App
{
    // The support fragment runs the same lifecycle as the platform one.
    public class Fragment : Android.App.Fragment
    {
    }

    public class FragmentManager : Android.App.FragmentManager
    {
        internal FragmentManager(Activity activity) : base(activity, null)
        {
        }
    }

    public class FragmentActivity : Activity
    {
        public FragmentManager SupportFragmentManager => (FragmentManager)(SupportManager ??= new FragmentManager(this));
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
        }

        public abstract Fragment GetItem(int position);

        internal override Android.App.Fragment PageFragment(int position) => GetItem(position);
    }

    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            Android.App.Host.Refused.Contains(permission);

        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Android.App.Host.RequestPermissions(activity, permissions, requestCode);
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.Icon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            /// <summary>
            /// Every call returns the same Notification, and later setters still change it. On
            /// Android each build call makes a new Notification.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V13.App
{
    // Pages of Android.App fragments, added through the given (usually child) fragment manager.
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        protected FragmentPagerAdapter(Android.App.FragmentManager fm) : base(fm)
        {
        }

        public abstract Android.App.Fragment GetItem(int position);

        internal override Android.App.Fragment PageFragment(int position) => GetItem(position);
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission) => (int)Android.App.Host.CheckPermission(permission);
    }
}

namespace Android.Support.V4.Content.Res
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Resources res, int id, Resources.Theme theme) => res.GetDrawable(id, theme);
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        // A fragment pager adapter's pages are fragments added through this manager.
        private protected PagerAdapter(Android.App.FragmentManager pageManager)
        {
            PageManager = pageManager;
        }

        public abstract int Count { get; }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        internal Android.App.FragmentManager PageManager { get; }

        internal abstract Android.App.Fragment PageFragment(int position);
    }

    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }

    // Every page is instantiated at once (its fragment added to the adapter's manager with the pager as
    // container), so every tab's view exists; CurrentItem says which one shows.
    public class ViewPager : Android.Views.ViewGroup
    {
        PagerAdapter adapter;
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context)
        {
        }

        public int CurrentItem { get; private set; }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                CurrentItem = 0;
                // Every page's fragment is created and added here. On Android a ViewPager creates
                // only the current page and, by default, one page on each side, and it adds more
                // as the user swipes.
                if (adapter != null)
                    for (int i = 0; i < adapter.Count; i++)
                        adapter.PageManager.Add(adapter.PageFragment(i), this, Id);
                AdapterChanged?.Invoke();
            }
        }

        internal event Action AdapterChanged;

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (item == CurrentItem)
                return;
            // The item is stored and passed to listeners without a range check. Android first
            // clamps it to 0 through Count - 1.
            CurrentItem = item;
            foreach (var listener in listeners.ToArray())
                listener.OnPageSelected(item);
        }

        public interface IOnPageChangeListener : Android.Runtime.IJavaObject
        {
            void OnPageSelected(int position);
        }

        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageSelected(int position)
            {
            }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : Android.Views.ViewGroup
    {
        readonly HashSet<Android.Views.View> open = new HashSet<Android.Views.View>();

        public DrawerLayout(Context context) : base(context)
        {
        }

        // The drawer is the last child (the one with layout_gravity start).
        internal Android.Views.View Drawer => GetChildAt(ChildCount - 1);

        // The toggle, the one listener, has nothing to do on a drawer's move.
        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        public bool IsDrawerOpen(Android.Views.View drawerView) => open.Contains(drawerView);

        public void OpenDrawer(Android.Views.View drawerView) => open.Add(drawerView);

        public void CloseDrawer(Android.Views.View drawerView) => open.Remove(drawerView);

        public interface IDrawerListener : Android.Runtime.IJavaObject
        {
        }
    }
}
