// Stand-in for the Android Support Library v7 (AppCompatActivity, its action bar and drawer toggle,
// Toolbar, RecyclerView, SearchView) and the Design library (TabLayout, Snackbar).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar) { Title = Title };
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Android.Support.V7.Widget.Toolbar toolbar;

        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            this.toolbar = toolbar;
        }

        public string Title
        {
            get => toolbar.Title;
            set => toolbar.Title = value;
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        /// <summary>
        /// Does nothing in this stub. On Android it shows or hides the up arrow at the start of the
        /// bar.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }
    }

    // Ties the action bar's home button to a drawer: the home item opens or closes it.
    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        readonly DrawerLayout drawerLayout;

        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.drawerLayout = drawerLayout;
        }

        public void SyncState()
        {
        }

        public void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Android.Resource.Id.Home)
                return false;
            var drawer = drawerLayout.Drawer;
            if (drawerLayout.IsDrawerOpen(drawer))
                drawerLayout.CloseDrawer(drawer);
            else
                drawerLayout.OpenDrawer(drawer);
            return true;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public string Title { get; set; }
    }

    // Builds one holder per position as soon as it has an adapter: GetItemViewType, OnCreateViewHolder,
    // OnBindViewHolder, in that order.
    public class RecyclerView : Android.Views.ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context)
        {
        }

        public void SetAdapter(Adapter value)
        {
            adapter = value;
            Rebuild();
        }

        /// <summary>
        /// The layout manager is ignored, so items appear as soon as an adapter is set. On Android
        /// a RecyclerView with no layout manager lays out and shows nothing.
        /// </summary>
        public void SetLayoutManager(LayoutManager value)
        {
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);

        void Rebuild()
        {
            foreach (var holder in holders)
                holder.AdapterPosition = -1;
            holders.Clear();
            RemoveAllViews();
            if (adapter == null)
                return;
            // Unlike Android, which binds only the visible positions and reuses holders as the
            // user scrolls, every position gets its own holder. Adapter changes show up only
            // through another SetAdapter call.
            for (int i = 0; i < adapter.ItemCount; i++)
            {
                int type = adapter.GetItemViewType(i);
                var holder = adapter.OnCreateViewHolder(this, type);
                holder.AdapterPosition = i;
                adapter.OnBindViewHolder(holder, i);
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;

        public LinearLayoutManager(Context context)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
        }
    }

    public class SearchView : Android.Widget.LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
        }

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            // Fires even for a null or empty query and keeps no text. Android's SearchView sets
            // the text first and submits only a query that is not blank.
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
        }

        public void ClearFocus()
        {
        }

        public void OnActionViewCollapsed()
        {
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            internal QueryTextSubmitEventArgs(string query)
            {
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    // Tabs made from a ViewPager's adapter (one per page, titled by GetPageTitleFormatted).
    public class TabLayout : Android.Widget.FrameLayout
    {
        readonly List<Tab> tabs = new List<Tab>();
        ViewPager pager;

        public TabLayout(Context context) : base(context)
        {
        }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition => pager?.CurrentItem ?? -1;

        public Tab GetTabAt(int index) => tabs[index];

        public void SetupWithViewPager(ViewPager viewPager)
        {
            pager = viewPager;
            Populate();
            pager.AdapterChanged += Populate;
        }

        void Populate()
        {
            tabs.Clear();
            var adapter = pager.Adapter;
            for (int i = 0; adapter != null && i < adapter.Count; i++)
                tabs.Add(new Tab(this, i, adapter.GetPageTitleFormatted(i)?.ToString()));
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;

            internal Tab(TabLayout parent, int position, string text)
            {
                this.parent = parent;
                Position = position;
                Text = text;
            }

            public int Position { get; }

            public string Text { get; }

            public void Select() => parent.pager.SetCurrentItem(Position, true);
        }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;

        Action<View> action;

        Snackbar(View view, string text)
        {
            View = view;
            Text = text;
        }

        /// <summary>
        /// The duration is ignored, and a shown snackbar stays in Host.Snackbars until
        /// PerformAction removes it. On Android a snackbar is dismissed once its duration runs out.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

        public View View { get; }

        public string Text { get; }

        public string ActionText { get; private set; }

        public Snackbar SetAction(string text, Action<View> listener)
        {
            ActionText = text;
            action = listener;
            return this;
        }

        public void Show() => Host.Snackbars.Add(this);

        internal void PerformAction()
        {
            Host.Snackbars.Remove(this);
            action?.Invoke(View);
        }
    }
}
