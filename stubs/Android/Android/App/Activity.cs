// Stand-in for Android.App's Activity and Application, the component attributes, and Service.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }
    }

    public class Application : ContextWrapper
    {
        static readonly Application Instance = new Application();

        public static Context Context => Instance;
    }

    public class Service : ContextWrapper
    {
    }

    public abstract class IntentService : Service
    {
        /// <summary>
        /// On Android, IntentService queues each started intent and runs OnHandleIntent on a worker
        /// thread; nothing in this stub calls it.
        /// </summary>
        protected abstract void OnHandleIntent(Intent intent);
    }

    public class Activity : ContextWrapper
    {
        readonly FrameLayout content;
        FragmentManager fragmentManager;
        ActionBar actionBar;

        // The support library's fragment manager, when the activity has one.
        internal FragmentManager SupportManager { get; set; }

        public Activity()
        {
            content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        // Where the activity is in its lifecycle: 0 none, 1 created, 2 started, 3 resumed, -1 destroyed.
        internal int State { get; set; }

        internal IMenu OptionsMenu { get; private set; }

        internal int PendingRequestCode { get; set; } = -1;

        internal View ContentView => content;

        public Intent Intent { get; set; }

        public string Title { get; set; }

        internal bool IsFinishing { get; set; }

        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this, null);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public IWindowManager WindowManager { get; } = new WindowManager();

        public ActionBar ActionBar => actionBar ??= new ActionBar();

        public override Java.Lang.Object GetSystemService(string name) =>
            name == WindowService ? (Java.Lang.Object)WindowManager : base.GetSystemService(name);

        public void SetContentView(int layoutResID)
        {
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        public void SetContentView(View view)
        {
            content.RemoveAllViews();
            content.AddView(view);
        }

        public View FindViewById(int id) => content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (SyncContext.Main.IsCurrent)
                action();
            else
                SyncContext.Main.Post(action);
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivity(this, intent, requestCode);

        public void Finish() => Host.Finish(this);

        public void RegisterForContextMenu(View view) => view.ContextMenuOwner = this;

        public void InvalidateOptionsMenu()
        {
            if (State == 3)
                BuildOptionsMenu();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            if (savedInstanceState?.Map.GetValueOrDefault(FragmentManager.SavedKey) is List<FragmentManager.SavedFragment> saved)
                FragmentManager.Restore(saved);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        /// <summary>
        /// Only fragments are saved here. Android's Activity also saves the view hierarchy's state,
        /// such as field text and scroll positions, which this stub does not keep.
        /// </summary>
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
            outState.Map[FragmentManager.SavedKey] = FragmentManager.Save();
        }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        // The base handling of the back key calls OnBackPressed.
        public virtual bool OnKeyDown([Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Android's Activity only starts tracking the back key in OnKeyDown and calls
            // OnBackPressed from OnKeyUp; this stub calls it at once on key down.
            if (keyCode != Keycode.Back)
                return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed() => Finish();

        // Lifecycle steps the host runs, each with the fragments following.
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            State = 1;
            MoveFragmentsTo(1);
        }

        internal void PerformStart()
        {
            OnStart();
            State = 2;
            FragmentManager.ExecutePending();
            SupportManager?.ExecutePending();
            MoveFragmentsTo(2);
        }

        internal void PerformResume()
        {
            OnResume();
            State = 3;
            MoveFragmentsTo(3);
            OnPostResume();
            BuildOptionsMenu();
        }

        /// <summary>
        /// This step and the two below call no OnPause, OnStop or OnDestroy on the activity, as
        /// this stub has none. Android calls each of them at these points.
        /// </summary>
        internal void PerformPause()
        {
            MoveFragmentsTo(2);
            State = 2;
        }

        internal void PerformStop()
        {
            MoveFragmentsTo(1);
            State = 1;
        }

        internal void PerformDestroy()
        {
            MoveFragmentsTo(0);
            State = -1;
        }

        void MoveFragmentsTo(int state)
        {
            FragmentManager.MoveTo(state);
            SupportManager?.MoveTo(state);
        }

        // Every fragment of the activity, with those of child managers after their parent.
        internal IEnumerable<Fragment> AllFragments() =>
            SupportManager == null ? FragmentManager.AllFragments() : FragmentManager.AllFragments().Concat(SupportManager.AllFragments());

        internal void PerformSaveInstanceState(Bundle outState) => OnSaveInstanceState(outState);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) =>
            OnActivityResult(requestCode, resultCode, data);

        internal void BuildOptionsMenu()
        {
            var menu = new Menu();
            if (!OnCreateOptionsMenu(menu))
            {
                OptionsMenu = null;
                return;
            }
            foreach (var fragment in AllFragments())
                if (fragment.HasOptionsMenu && fragment.State >= 1)
                    fragment.OnCreateOptionsMenu(menu, MenuInflater);
            OptionsMenu = menu;
        }

        // Options items reach the activity, then its fragments.
        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            if (OnOptionsItemSelected(item))
                return true;
            foreach (var fragment in AllFragments())
                if (fragment.HasOptionsMenu && fragment.State >= 1 && fragment.OnOptionsItemSelected(item))
                    return true;
            return false;
        }

        internal bool DispatchContextItemSelected(IMenuItem item)
        {
            if (OnContextItemSelected(item))
                return true;
            foreach (var fragment in AllFragments())
                if (fragment.State >= 1 && fragment.OnContextItemSelected(item))
                    return true;
            return false;
        }
    }
}
