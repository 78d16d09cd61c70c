// Stand-in for Android.App's Fragment, FragmentManager and FragmentTransaction: committed transactions
// run on the looper and take each fragment through its lifecycle with its host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        FragmentManager childManager;
        Bundle savedState;

        // 0 none, 1 created with its view, 2 started, 3 resumed.
        internal int State { get; private set; }

        internal FragmentManager Manager { get; set; }

        internal int ContainerId { get; set; }

        internal ViewGroup Container { get; set; }

        internal Bundle SavedState { set => savedState = value; }

        public Activity Activity => Manager?.Activity;

        public Context Context => Activity;

        public Bundle Arguments { get; set; }

        // Kept across an activity's recreation on a device; the stand-in recreates no pager pages.
        public bool RetainInstance { get; set; }

        // As on Android, a fragment that is not attached to an activity has no resources.
        public Resources Resources => (Activity ?? throw new InvalidOperationException($"Fragment {GetType().Name} not attached to Activity")).Resources;

        public FragmentManager FragmentManager => Manager;

        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(null, this) { State = State };

        public View View { get; private set; }

        public bool HasOptionsMenu { get; private set; }

        public void SetHasOptionsMenu(bool hasMenu)
        {
            HasOptionsMenu = hasMenu;
            Activity?.InvalidateOptionsMenu();
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public void RegisterForContextMenu(View view) => view.ContextMenuOwner = this;

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        internal void MoveTo(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    case 0:
                        // This stub has no OnAttach or OnActivityCreated, and OnCreateView runs in
                        // the same step as OnCreate. Android calls OnAttach first and
                        // OnActivityCreated after the view exists.
                        OnCreate(savedState);
                        var container = Container ?? (ContainerId != 0 ? Manager.FindContainer(ContainerId) : null);
                        var view = OnCreateView(LayoutInflater.From(Activity), container, savedState);
                        savedState = null;
                        View = view;
                        if (view != null && container != null)
                            container.AddView(view);
                        State = 1;
                        childManager?.MoveTo(1);
                        break;
                    case 1:
                        OnStart();
                        State = 2;
                        childManager?.ExecutePending();
                        childManager?.MoveTo(2);
                        break;
                    case 2:
                        OnResume();
                        State = 3;
                        childManager?.MoveTo(3);
                        break;
                }
            }
            // On the way down, this stub calls no OnPause, OnStop, OnDestroyView, OnDestroy or
            // OnDetach; Android's fragments get each of these.
            while (State > target)
            {
                switch (State)
                {
                    case 3:
                        childManager?.MoveTo(2);
                        State = 2;
                        break;
                    case 2:
                        childManager?.MoveTo(1);
                        State = 1;
                        break;
                    case 1:
                        childManager?.MoveTo(0);
                        View?.Parent?.RemoveView(View);
                        View = null;
                        State = 0;
                        break;
                }
            }
        }

        internal IEnumerable<Fragment> Children => childManager == null ? Enumerable.Empty<Fragment>() : childManager.AllFragments();
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal const string SavedKey = "android:fragments";

        readonly Activity activity;
        readonly Fragment parent;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();

        internal FragmentManager(Activity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
        }

        internal int State { get; set; }

        internal Activity Activity => parent != null ? parent.Activity : activity;

        public IList<Fragment> Fragments => added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public void PutFragment(Bundle bundle, string key, Fragment fragment)
        {
            // A fragment that is not in this manager is stored as -1, so GetFragment later returns
            // null. Android's PutFragment throws an IllegalStateException for such a fragment.
            bundle.PutInt(key, added.IndexOf(fragment));
        }

        public Fragment GetFragment(Bundle bundle, string key)
        {
            int index = bundle.GetInt(key, -1);
            return index < 0 ? null : added[index];
        }

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            SyncContext.Main.Post(ExecutePending);
        }

        internal void ExecutePending()
        {
            if (pending.Count == 0)
                return;
            var run = pending.ToList();
            pending.Clear();
            foreach (var transaction in run)
                transaction.Execute();
            Activity?.InvalidateOptionsMenu();
        }

        internal ViewGroup FindContainer(int id)
        {
            var root = parent != null ? parent.View : activity.ContentView;
            return root?.FindViewById(id) as ViewGroup;
        }

        internal void Add(Fragment fragment, ViewGroup container, int containerId)
        {
            fragment.Manager = this;
            fragment.Container = container;
            fragment.ContainerId = containerId;
            added.Add(fragment);
            fragment.MoveTo(State);
        }

        internal void Remove(Fragment fragment)
        {
            fragment.MoveTo(0);
            added.Remove(fragment);
            fragment.Manager = null;
        }

        internal void ReplaceIn(int containerId, Fragment fragment)
        {
            foreach (var old in added.Where(f => f.ContainerId == containerId && f.Container == null).ToList())
                Remove(old);
            Add(fragment, null, containerId);
        }

        internal void MoveTo(int state)
        {
            State = state;
            foreach (var fragment in added.ToList())
                fragment.MoveTo(state);
        }

        // Every fragment of this manager and, below each, those of its child manager.
        internal IEnumerable<Fragment> AllFragments()
        {
            foreach (var fragment in added.ToList())
            {
                yield return fragment;
                foreach (var child in fragment.Children)
                    yield return child;
            }
        }

        internal sealed class SavedFragment
        {
            internal Type Type;
            internal int ContainerId;
            internal Bundle Arguments;
            internal Bundle State;
        }

        internal List<SavedFragment> Save() => added.Where(f => f.Container == null).Select(f =>
        {
            var state = new Bundle();
            f.OnSaveInstanceState(state);
            return new SavedFragment { Type = f.GetType(), ContainerId = f.ContainerId, Arguments = f.Arguments, State = state };
        }).ToList();

        // Recreation: each saved fragment comes back as a new instance of its class, in the same order.
        internal void Restore(List<SavedFragment> saved)
        {
            foreach (var s in saved)
            {
                var fragment = (Fragment)Activator.CreateInstance(s.Type);
                fragment.Arguments = s.Arguments;
                fragment.SavedState = s.State;
                Add(fragment, null, s.ContainerId);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(() => manager.ReplaceIn(containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            manager.Enqueue(this);
            // This always returns 0. Android's Commit returns the back stack entry's id, or a
            // negative number when the transaction was not added to the back stack.
            return 0;
        }

        internal void Execute()
        {
            foreach (var op in ops)
                op();
        }
    }
}
