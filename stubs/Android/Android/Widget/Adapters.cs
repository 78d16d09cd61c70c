// Stand-in for Android.Widget's adapter views (GridView, Spinner) and adapters (BaseAdapter, ArrayAdapter):
// setting an adapter builds one child per position through GetView.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        // The .NET item at a position, for the host to read.
        internal virtual object ItemAt(int position) => Java.Lang.Object.Unwrap(GetItem(position));
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);

        internal override object ItemAt(int position) => this[position];
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly List<T> items;
        readonly Context context;

        /// <summary>
        /// The textViewResourceId is ignored in this stub; GetView always builds a plain TextView
        /// with id Text1 from the item's ToString, rather than inflating the given layout as
        /// Android does.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context;
            items = objects.ToList();
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects)
        {
        }

        public void SetDropDownViewResource(int resource)
        {
        }

        public override int Count => items.Count;

        public override T this[int position] => items[position];

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) =>
            new TextView(context) { Id = Android.Resource.Id.Text1, Text = items[position]?.ToString() };
    }

    public abstract class AdapterView : ViewGroup
    {
        IAdapter adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public int Count => adapter?.Count ?? 0;

        internal IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                Rebuild();
                OnAdapterChanged();
            }
        }

        internal virtual void OnAdapterChanged()
        {
        }

        /// <summary>
        /// Every position gets a new child at once, with no convertView, unlike Android, which
        /// builds children only for visible positions and recycles them.
        /// </summary>
        void Rebuild()
        {
            RemoveAllViews();
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
                AddView(adapter.GetView(i, null, this));
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            // Only the position reaches the event arguments here; the view and id passed in are
            // ignored.
            ItemClick(this, new ItemClickEventArgs(position));
            return true;
        }

        internal void RaiseItemSelected(int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        public interface IOnItemClickListener : Android.Runtime.IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(int position) : base(position)
            {
            }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public T Adapter
        {
            get => (T)RawAdapter;
            set => RawAdapter = value;
        }
    }

    public class GridView : AdapterView<IListAdapter>
    {
        public GridView(Context context) : base(context)
        {
        }
    }

    // A new non-empty adapter selects position 0; ItemSelected is posted to the looper once the
    // selection differs from the one last reported, as a layout pass does.
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        int reported = -1;
        bool checkPosted;

        public Spinner(Context context) : base(context)
        {
        }

        public int SelectedItemPosition { get; private set; } = -1;

        public Java.Lang.Object SelectedItem =>
            SelectedItemPosition < 0 || Adapter == null ? null : Adapter.GetItem(SelectedItemPosition);

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            PostCheck();
        }

        internal override void OnAdapterChanged()
        {
            reported = -1;
            SelectedItemPosition = Count > 0 ? 0 : -1;
            PostCheck();
        }

        void PostCheck()
        {
            if (checkPosted)
                return;
            checkPosted = true;
            SyncContext.Main.Post(() =>
            {
                checkPosted = false;
                if (SelectedItemPosition == reported || SelectedItemPosition < 0)
                    return;
                reported = SelectedItemPosition;
                RaiseItemSelected(SelectedItemPosition);
            });
        }
    }
}
