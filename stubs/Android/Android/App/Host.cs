// Stand-in for the Android system around the app (activity manager, window, notifications, input):
// the one API through which the example and the tests drive the app as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class Host
    {
        static readonly List<Activity> stack = new List<Activity>();
        static string storageRoot;
        static Activity contextMenuActivity;

        // ---- settings ----

        // Folder that stands for external storage; defaults to $HOME/sdcard.
        public static string StorageRoot
        {
            get => storageRoot ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "sdcard");
            set => storageRoot = value;
        }

        // When set, permission requests are refused.
        public static bool DenyPermissions { get; set; }

        public static string AndroidId { get; set; } = "5a1c0ffee0ddba11";

        public static int DisplayWidth { get; set; } = 1080;

        public static int DisplayHeight { get; set; } = 1920;

        public static SurfaceOrientation Rotation { get; set; }

        // ---- what the user sees ----

        public static Activity Top => stack.LastOrDefault();

        public static IReadOnlyList<Activity> Activities => stack.ToList();

        internal static readonly List<Dialog> Dialogs = new List<Dialog>();

        public static AlertDialog TopDialog => Dialogs.LastOrDefault() as AlertDialog;

        public static List<string> Toasts { get; } = new List<string>();

        // The last toast shown, with its view (for example its text's alignment).
        public static Toast LastToast { get; internal set; }

        public static List<Snackbar> Snackbars { get; } = new List<Snackbar>();

        // Implicit intents the app sent outside itself, in order.
        public static List<Intent> SentIntents { get; } = new List<Intent>();

        // Broadcasts that no receiver of the app took.
        public static List<Intent> Broadcasts { get; } = new List<Intent>();

        public static Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

        public static HashSet<string> Grants { get; } = new HashSet<string>();

        // The context menu built by the last LongPressItem, until an item is chosen.
        public static IMenu ContextMenu { get; private set; }

        public static IMenu OptionsMenu => Top?.OptionsMenu;

        // The top activity's content view (the root of what SetContentView put there).
        public static View Content => Top?.ContentView;

        // The title the top activity shows: its support action bar's, else its own.
        public static string Title => Top is AppCompatActivity a && a.SupportActionBar != null ? a.SupportActionBar.Title : Top?.Title;

        // ---- running ----

        public static void Reset()
        {
            SyncContext.Main.Send(_ =>
            {
                stack.Clear();
                Dialogs.Clear();
                Toasts.Clear();
                LastToast = null;
                Snackbars.Clear();
                SentIntents.Clear();
                Broadcasts.Clear();
                Notifications.Clear();
                Grants.Clear();
                Refused.Clear();
                ContextMenu = null;
                contextMenuActivity = null;
                PreferenceManager.Default.Forget();
                Android.Gms.Analytics.GoogleAnalytics.Hits.Clear();
                WindowsAzure.Messaging.NotificationHub.Registrations.Clear();
                WindowsAzure.Messaging.NotificationHub.Calls.Clear();
                Gcm.Client.GcmClient.Reset();
                Com.Bumptech.Glide.Glide.ClearCache();
            }, null);
            storageRoot = null;
            DenyPermissions = false;
            DisplayWidth = 1080;
            DisplayHeight = 1920;
            Rotation = SurfaceOrientation.Rotation0;
            try { RunUntilIdle(); } catch (Exception) { }
        }

        // Starts the given activity (by default the app's MainLauncher activity) and runs until idle.
        public static Activity Launch(Type activityType = null)
        {
            activityType ??= AppResources.AppAssembly.GetTypes().First(t =>
                typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // The app's files folder (MyDocuments, as Xamarin maps it) exists before the app starts.
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments, System.Environment.SpecialFolderOption.Create);
            var intent = new Intent(Application.Context, activityType).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask);
            Run(() => Application.Context.StartActivity(intent));
            return Top;
        }

        // Waits until no work is queued on the main looper and no async operation is outstanding;
        // rethrows the first exception that app code threw on the looper meanwhile.
        public static void RunUntilIdle(int timeoutMs = 30000) => SyncContext.Main.RunUntilIdle(timeoutMs);

        public static void Run(Action action, int timeoutMs = 30000)
        {
            SyncContext.Main.Post(action);
            RunUntilIdle(timeoutMs);
        }

        public static T Run<T>(Func<T> func, int timeoutMs = 30000)
        {
            T result = default;
            Run(() => { result = func(); }, timeoutMs);
            return result;
        }

        // ---- user actions ----

        // The back key: dismisses the top dialog if any, else goes to the top activity's OnKeyDown.
        public static void Back() => Run(() =>
        {
            if (Dialogs.Count > 0)
            {
                Dialogs.Last().Cancel();
                return;
            }
            var top = Top ?? throw new InvalidOperationException("No activity is shown.");
            top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
        });

        // Turns the device (rotation 0 <-> 90, width and height swapped) and recreates the top activity.
        public static void Rotate()
        {
            var old = Top ?? throw new InvalidOperationException("No activity is shown.");
            Rotation = Rotation == SurfaceOrientation.Rotation0 ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
            (DisplayWidth, DisplayHeight) = (DisplayHeight, DisplayWidth);
            Run(() =>
            {
                var state = new Bundle();
                if (old.State == 3)
                    old.PerformPause();
                old.PerformSaveInstanceState(state);
                old.PerformStop();
                old.PerformDestroy();
                Dialogs.RemoveAll(d => d.Context == old);
                var activity = NewActivity(old.GetType(), old.Intent);
                activity.PendingRequestCode = old.PendingRequestCode;
                stack[stack.IndexOf(old)] = activity;
                Show(activity, state);
            });
        }

        // Taps a view; a disabled view ignores it (returns false).
        public static bool Tap(View view) => Run(() => view.Enabled && view.PerformClick());

        // Taps the item at a position of a GridView, a RecyclerView, or picks it in a Spinner.
        public static void TapItem(View list, int position) => Run(() =>
        {
            switch (list)
            {
                case Spinner spinner:
                    spinner.SetSelection(position);
                    break;
                case AdapterView adapterView:
                    if (position < 0 || position >= adapterView.Count)
                        throw new ArgumentOutOfRangeException(nameof(position));
                    adapterView.PerformItemClick(adapterView.GetChildAt(position), position, adapterView.RawAdapter.GetItemId(position));
                    break;
                case RecyclerView recycler:
                    var holder = recycler.FindViewHolderForAdapterPosition(position) ?? throw new ArgumentOutOfRangeException(nameof(position));
                    holder.ItemView.PerformClick();
                    break;
                default:
                    throw new ArgumentException($"{list.GetType().Name} has no items.");
            }
        });

        // Long-presses an item; for a view registered for a context menu, returns the menu built.
        public static IMenu LongPressItem(AdapterView list, int position)
        {
            ContextMenu = null;
            Run(() =>
            {
                var owner = list.ContextMenuOwner ?? throw new InvalidOperationException($"{IdName(list.Id)} is not registered for a context menu.");
                var info = new AdapterView.AdapterContextMenuInfo(position);
                var menu = new Menu { MenuInfo = info };
                if (owner is Activity activity)
                {
                    activity.OnCreateContextMenu(menu, list, info);
                    contextMenuActivity = activity;
                }
                else
                {
                    var fragment = (Fragment)owner;
                    fragment.OnCreateContextMenu(menu, list, info);
                    contextMenuActivity = fragment.Activity;
                }
                ContextMenu = menu.Size() > 0 ? menu : null;
            });
            return ContextMenu;
        }

        public static bool ChooseContextItem(int itemId) =>
            ChooseContextItem((ContextMenu ?? throw new InvalidOperationException("No context menu is shown.")).FindItem(itemId));

        public static bool ChooseContextItem(string title)
        {
            var menu = ContextMenu ?? throw new InvalidOperationException("No context menu is shown.");
            return ChooseContextItem(Enumerable.Range(0, menu.Size()).Select(menu.GetItem).FirstOrDefault(i => i.Title == title));
        }

        static bool ChooseContextItem(IMenuItem item)
        {
            if (item == null)
                throw new ArgumentException("No such item in the context menu.");
            var activity = contextMenuActivity;
            ContextMenu = null;
            return Run(() => activity.DispatchContextItemSelected(item));
        }

        // Chooses an item of the top activity's options menu (Android.Resource.Id.Home is the up arrow).
        public static bool ChooseOptionsItem(int itemId)
        {
            var top = Top ?? throw new InvalidOperationException("No activity is shown.");
            var item = top.OptionsMenu?.FindItem(itemId)
                ?? (itemId == Android.Resource.Id.Home ? new MenuItem(itemId, 0, "Navigate up")
                    : throw new ArgumentException($"No item {IdName(itemId)} in the options menu of {top.GetType().Name}."));
            return Run(() => top.DispatchOptionsItemSelected(item));
        }

        public static void TypeText(EditText field, string text) => Run(() => field.Text = text);

        public static void SetChecked(CompoundButton button, bool value) => Run(() => button.Checked = value);

        public static void SelectTab(TabLayout tabs, int position) => Run(() => tabs.GetTabAt(position).Select());

        public static void Scroll(ScrollView view, int y) => Run(() => view.ScrollTo(0, y));

        // Submits a query in the search box (the SearchView action view) of the top activity's options menu.
        public static void SubmitSearch(string query)
        {
            var menu = OptionsMenu ?? throw new InvalidOperationException("The top activity has no options menu.");
            var item = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).FirstOrDefault(i => i.ActionView is SearchView)
                ?? throw new InvalidOperationException("The options menu has no search box.");
            Run(() =>
            {
                item.ExpandActionView();
                ((SearchView)item.ActionView).SetQuery(query, true);
            });
        }

        // Taps the preference with this title on a shown PreferenceFragment.
        public static void TapPreference(string title) => Run(() =>
        {
            var top = Top ?? throw new InvalidOperationException("No activity is shown.");
            foreach (var fragment in top.AllFragments().OfType<PreferenceFragment>().Where(f => f.State >= 1))
            {
                var preference = fragment.PreferenceScreen?.Find(title);
                if (preference != null)
                {
                    fragment.OnPreferenceTreeClick(fragment.PreferenceScreen, preference);
                    return;
                }
            }
            throw new ArgumentException($"No preference titled '{title}' is shown.");
        });

        // Taps a button of the top dialog.
        public static bool DialogButton(DialogButtonType which)
        {
            var dialog = TopDialog ?? throw new InvalidOperationException("No dialog is shown.");
            return Tap(dialog.GetButton((int)which) ?? throw new ArgumentException($"The dialog has no {which} button."));
        }

        public static void TapSnackbarAction()
        {
            var bar = Snackbars.LastOrDefault() ?? throw new InvalidOperationException("No snackbar is shown.");
            Run(() => bar.PerformAction());
        }

        // Answers the top activity's pending StartActivityForResult.
        public static void SetActivityResult(Result resultCode, Intent data = null)
        {
            var top = Top ?? throw new InvalidOperationException("No activity is shown.");
            int requestCode = top.PendingRequestCode;
            if (requestCode < 0)
                throw new InvalidOperationException($"{top.GetType().Name} waits for no result.");
            top.PendingRequestCode = -1;
            Run(() => top.PerformActivityResult(requestCode, resultCode, data));
        }

        // A broadcast arriving from outside (for example a push message).
        public static void SendBroadcast(Intent intent) => Run(() => Application.Context.SendBroadcast(intent));

        public static void TapNotification(int id)
        {
            var notification = Notifications.GetValueOrDefault(id) ?? throw new ArgumentException($"No notification {id}.");
            Run(() => notification.ContentIntent.Send());
        }

        // ---- lookups ----

        // A view by id: in the top dialog's view first, else in the top activity's content.
        public static T Find<T>(int id) where T : View =>
            (T)(TopDialog?.View?.FindViewById(id) ?? Top?.FindViewById(id));

        // The name of an id of the app's Resource.Id class (or of android.R.id).
        public static string IdName(int id) =>
            AppResources.Name("id", id)
            ?? typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name.Insert(0, "android:")
            ?? "0x" + id.ToString("x");

        // The items of an adapter view's adapter, as .NET objects.
        public static IReadOnlyList<object> Items(AdapterView list)
        {
            var adapter = list.RawAdapter;
            if (adapter == null)
                return Array.Empty<object>();
            return Enumerable.Range(0, adapter.Count)
                .Select(i => adapter is BaseAdapter b ? b.ItemAt(i) : Java.Lang.Object.Unwrap(adapter.GetItem(i))).ToList();
        }

        // ---- the system's side of the app's calls ----

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.ComponentType != null)
            {
                SyncContext.Main.Post(() => Start(intent));
                return;
            }
            var target = intent.Action == Intent.ActionChooser ? intent.GetParcelableExtra(Intent.ExtraIntent) as Intent ?? intent : intent;
            if (target.Data?.Scheme == "market" || (target.Action == null && target.Data == null))
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            SentIntents.Add(intent);
            if (requestCode >= 0 && from is Activity activity)
                activity.PendingRequestCode = requestCode;
        }

        static Activity NewActivity(Type type, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = type.GetCustomAttribute<ActivityAttribute>()?.Label ?? AppResources.Label;
            return activity;
        }

        static void Start(Intent intent)
        {
            var previous = Top;
            if (previous?.State == 3)
                previous.PerformPause();
            var activity = NewActivity(intent.ComponentType, intent);
            stack.Add(activity);
            Show(activity, null);
            if (previous?.State == 2)
                previous.PerformStop();
        }

        // Takes a new activity from created to resumed, with the state it was saved with, if any.
        static void Show(Activity activity, Bundle savedInstanceState)
        {
            activity.PerformCreate(savedInstanceState);
            activity.PerformStart();
            activity.PerformResume();
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            SyncContext.Main.Post(() =>
            {
                bool wasTop = activity == Top;
                if (!stack.Remove(activity))
                    return;
                if (activity.State == 3)
                    activity.PerformPause();
                Dialogs.RemoveAll(d => d.Context == activity);
                var next = Top;
                if (wasTop && next != null && next.State >= 1 && next.State < 3)
                {
                    next.PerformStart();
                    next.PerformResume();
                }
                if (activity.State == 2)
                    activity.PerformStop();
                if (activity.State >= 1)
                    activity.PerformDestroy();
            });
        }

        // Delivers a broadcast to each of the app's receivers whose [IntentFilter] names its action (a new
        // instance each); a broadcast that none takes is recorded.
        internal static void SendBroadcast(Context from, Intent intent)
        {
            var receivers = AppResources.AppAssembly.GetTypes().Where(t =>
                typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))).ToList();
            if (receivers.Count == 0)
            {
                Broadcasts.Add(intent);
                return;
            }
            foreach (var type in receivers)
                SyncContext.Main.Post(() => ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application.Context, intent));
        }

        // Permissions the user has refused once: the app is then told to show its rationale.
        internal static readonly HashSet<string> Refused = new HashSet<string>();

        internal static Permission CheckPermission(string permission) =>
            permission != Android.Manifest.Permission.WriteExternalStorage || Grants.Contains(permission) ? Permission.Granted : Permission.Denied;

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            SyncContext.Main.Post(() =>
            {
                if (!DenyPermissions)
                    Grants.UnionWith(permissions);
                else
                    Refused.UnionWith(permissions);
                activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(CheckPermission).ToArray());
            });
    }
}
