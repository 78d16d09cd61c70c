// The start: the host's part for the app. It gives the app a data folder of its own (HOME) with
// the storage for Pictures under it, launches the [Activity(MainLauncher = true)] activity on the
// host stand-in, prints the screen, then does each command read from standard input as a user
// would and prints the screen again. "help" lists the commands.
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

// The first argument, if given, names the data folder; otherwise a fixed folder under the temp
// path is used, so later runs find what earlier runs stored.
var home = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "wallpaper-studio-10");
Directory.CreateDirectory(home);
// This is set before the launch below, so it is in place when the app's first code runs.
Environment.SetEnvironmentVariable("HOME", home);
Console.WriteLine($"app data folder: {home}");

// These count how many of each feed Print has already shown, and Print skips that many so each
// entry prints once. The dictionary holds the notifications last printed, by id.
int toastsShown = 0, intentsShown = 0, snackbarsShown = 0, hitsShown = 0, hubCallsShown = 0;
var notificationsShown = new Dictionary<int, Notification>();
// Launch runs inside Do, so an exception while the app starts is printed instead of ending the
// program.
Do(() => Host.Launch());
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
    // The line splits into at most three words, and the third keeps the rest of the line with its
    // spaces: "type caption red sky" gives ["type", "caption", "red sky"].
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // Inside Do, the ArgumentException that Arg throws is printed as its message alone.
    string Arg(int i) => words.Length > i ? words[i] : throw new ArgumentException("missing argument; try help");
    // Since there are at most three words, Rest(1) is the line after the command: "menu Set as
    // wallpaper" gives "Set as wallpaper".
    string Rest(int i) => string.Join(' ', words.Skip(i));
    Console.WriteLine("> " + line.Trim());
    // Commands that break go on to the closed check and a fresh Print. Those that continue (help,
    // hold, unknown) print nothing more.
    switch (words[0])
    {
        case "quit":
            return;
        case "help":
            Console.WriteLine("""
                tap ID|BUTTON-TEXT        tap a view by id name, or a dialog button by its text
                item ID N                 tap item N (from 0) of a list
                hold ID N                 long-press item N of a list, showing its context menu
                menu ID|TITLE|up          choose a context menu item if one is open, else an options menu item
                type ID TEXT              type TEXT into a field (type ID alone empties it)
                search TEXT               submit a search in the toolbar's search box
                switch ID on|off          toggle a switch
                tab ID N                  pick tab N of a tab layout
                pref TITLE                tap a preference
                scroll ID Y               scroll a scroll view to Y
                rotate | back | print | quit
                result ok|canceled        answer the chooser the app started for a result
                deny on|off               refuse (or grant) the permissions the app asks for
                snackbar                  tap the action of the last snackbar
                push TITLE | MESSAGE      a push message arrives (MESSAGE may be empty)
                notification N            tap notification N
                """);
            continue;
        case "print":
            break;
        case "tap":
            // A dialog button whose text equals the rest of the line wins over a view id. With no
            // dialog, button is null; with no match, FirstOrDefault gives a default pair whose
            // Value is null. Both cases fall to the view branch.
            var button = Host.TopDialog?.Buttons.FirstOrDefault(b => b.Value.Text == Rest(1));
            if (button?.Value != null)
                Do(() => Host.DialogButton(button.Value.Key));
            else
                Do(() => { if (!Host.Tap(View(Arg(1)))) Console.WriteLine("(not enabled)"); });
            break;
        case "item":
            Do(() => Host.TapItem(View(Arg(1)), int.Parse(Arg(2))));
            break;
        case "hold":
            // The context menu is printed at once, and continue keeps a screen print from
            // following it.
            Do(() => PrintMenu(Host.LongPressItem((AdapterView)View(Arg(1)), int.Parse(Arg(2)))));
            continue;
        case "menu":
            Do(() => ChooseMenu(Rest(1)));
            break;
        case "type":
            Do(() => Host.TypeText((EditText)View(Arg(1)), words.Length > 2 ? words[2] : ""));
            break;
        case "search":
            Do(() => Host.SubmitSearch(Rest(1)));
            break;
        case "switch":
            Do(() => Host.SetChecked((CompoundButton)View(Arg(1)), Arg(2) == "on"));
            break;
        case "tab":
            Do(() => Host.SelectTab((TabLayout)View(Arg(1)), int.Parse(Arg(2))));
            break;
        case "pref":
            Do(() => Host.TapPreference(Rest(1)));
            break;
        case "scroll":
            Do(() => Host.Scroll((ScrollView)View(Arg(1)), int.Parse(Arg(2))));
            break;
        case "rotate":
            Do(Host.Rotate);
            break;
        case "back":
            Do(Host.Back);
            break;
        case "result":
            Do(() => Host.SetActivityResult(Arg(1) == "ok" ? Result.Ok : Result.Canceled));
            break;
        case "deny":
            // This only sets a flag for later permission requests, and the screen is then printed
            // unchanged.
            Host.DenyPermissions = Arg(1) == "on";
            break;
        case "push":
            // "push Sale | 50% off" gives title "Sale" and message "50% off". With no '|', or only
            // spaces after it, no message extra is added.
            var parts = Rest(1).Split('|', 2);
            var message = new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE);
            message.PutExtra("title", parts[0].Trim());
            if (parts.Length > 1 && parts[1].Trim() != "")
                message.PutExtra("message", parts[1].Trim());
            Do(() => Host.SendBroadcast(message));
            break;
        case "snackbar":
            Do(Host.TapSnackbarAction);
            break;
        case "notification":
            Do(() => Host.TapNotification(int.Parse(Arg(1))));
            break;
        default:
            Console.WriteLine("unknown command; try help");
            continue;
    }
    // If an action leaves no top activity, for example back on the last screen, the program stops.
    if (Host.Top == null)
    {
        Console.WriteLine("(the app has closed)");
        return;
    }
    Print();
}

// Runs a user's action; an error in it (or in the app) is printed, not fatal.
static void Do(Action action)
{
    try
    {
        action();
    }
    catch (Exception ex)
    {
        // ArgumentException, KeyNotFoundException, InvalidCastException and
        // InvalidOperationException come from the helpers here or from a cast to the wrong view
        // type, and only their message is printed. Anything else, such as a FormatException from
        // int.Parse, is printed with its stack trace.
        Console.WriteLine("error: " + (ex is ArgumentException or KeyNotFoundException or InvalidCastException or InvalidOperationException ? ex.Message : ex.ToString()));
    }
}

// A view of the screen (the dialog first) by its id name.
static View View(string idName)
{
    // The name is looked up as a static field of the app's generated Resource.Id class, whose
    // value is the numeric id. An unknown name and a view that is not on the screen give different
    // messages.
    var field = typeof(WallpaperStudio10.Resource.Id).GetField(idName)
        ?? throw new KeyNotFoundException($"no id named '{idName}'");
    return Host.Find<View>((int)field.GetValue(null)) ?? throw new KeyNotFoundException($"'{idName}' is not on the screen");
}

static void ChooseMenu(string name)
{
    // While a context menu is open, every menu command goes to it and never to the options menu.
    if (Host.ContextMenu != null)
    {
        Host.ChooseContextItem(name);
        return;
    }
    var menu = Host.OptionsMenu;
    // "up" is sent as Android.Resource.Id.Home, the id the toolbar's home button reports. Any
    // other name matches an item's title or id name, and the first match in menu order wins.
    var item = name == "up" ? Android.Resource.Id.Home
        : Enumerable.Range(0, menu?.Size() ?? 0).Select(menu.GetItem)
            .FirstOrDefault(i => i.Title == name || Host.IdName(i.ItemId) == name)?.ItemId
            ?? throw new KeyNotFoundException($"no menu item '{name}'");
    Host.ChooseOptionsItem(item);
}

static void PrintMenu(IMenu menu)
{
    for (int i = 0; i < menu.Size(); i++)
        Console.WriteLine("  menu: " + menu.GetItem(i).Title);
}

// Print is not static because it updates the shown counters above. The Skip counts assume those
// feed lists are only ever appended to.
void Print()
{
    var dialog = Host.TopDialog;
    var top = Host.Top;
    Console.WriteLine($"== {top.GetType().Name}: {Host.Title}");
    if (Host.OptionsMenu is IMenu options && options.Size() > 0)
        Console.WriteLine("  options menu: " + string.Join(", ", Enumerable.Range(0, options.Size()).Select(i => options.GetItem(i).Title)));
    PrintView(Host.Content, 1);
    if (dialog != null)
    {
        Console.WriteLine($"== dialog: {dialog.Title} {dialog.Message}");
        PrintView(dialog.View, 1);
        foreach (var b in dialog.Buttons)
            Console.WriteLine($"  button {b.Value.Text}{(b.Value.Enabled ? "" : " (not enabled)")}");
    }
    foreach (var toast in Host.Toasts.Skip(toastsShown))
        Console.WriteLine($"toast: {toast}");
    toastsShown = Host.Toasts.Count;
    foreach (var bar in Host.Snackbars.Skip(snackbarsShown))
        Console.WriteLine($"snackbar: {bar.Text} [{bar.ActionText}]");
    snackbarsShown = Host.Snackbars.Count;
    foreach (var intent in Host.SentIntents.Skip(intentsShown))
        Console.WriteLine($"sent outside the app: {DescribeIntent(intent)}");
    intentsShown = Host.SentIntents.Count;
    // Notifications are compared by reference with the last snapshot. A new id prints, because
    // GetValueOrDefault gives null for it, and so does an id whose Notify stored a different
    // object; an unchanged one does not.
    foreach (var (id, n) in Host.Notifications.Where(n => notificationsShown.GetValueOrDefault(n.Key) != n.Value))
        Console.WriteLine($"notification {id}: {n.Title}: {n.Text.Trim().Replace("\n", "; ")}");
    // This is a copy, so later Notify calls cannot alter the snapshot.
    notificationsShown = new Dictionary<int, Notification>(Host.Notifications);
    foreach (var page in Android.Gms.Analytics.GoogleAnalytics.Hits.Skip(hitsShown))
        Console.WriteLine($"analytics: {page}");
    hitsShown = Android.Gms.Analytics.GoogleAnalytics.Hits.Count;
    foreach (var call in WindowsAzure.Messaging.NotificationHub.Calls.Skip(hubCallsShown))
        Console.WriteLine($"push hub: {call}");
    hubCallsShown = WindowsAzure.Messaging.NotificationHub.Calls.Count;
}

// Each view with an id: its name, type, text or image, visibility, and a list's items.
static void PrintView(View view, int depth)
{
    if (view == null)
        return;
    // Only views with an id get a line and a deeper indent, so unnamed layout wrappers add no
    // level. An unnamed TextView with text prints as a quoted label.
    if (view.Id > 0)
    {
        // CompoundButton must come before TextView because it is a TextView too; placed after it,
        // switches would lose their on/off state. Tabs print like "Home | *Saved", with the star
        // on the selected tab. A drawer counts as open when its last child is open.
        var text = view switch
        {
            CompoundButton c => $" \"{c.Text}\" {(c.Checked ? "on" : "off")}",
            TabLayout tabs => " " + string.Join(" | ", Enumerable.Range(0, tabs.TabCount)
                .Select(i => (i == tabs.SelectedTabPosition ? "*" : "") + tabs.GetTabAt(i).Text)),
            TextView t => $" \"{t.Text}\"",
            ImageView i => $" {i.Drawable}",
            Android.Support.V4.Widget.DrawerLayout d => d.IsDrawerOpen(d.GetChildAt(d.ChildCount - 1)) ? " drawer open" : " drawer closed",
            _ => ""
        };
        // For example, an invisible, disabled view moved by 120 gets " invisible not-enabled moved
        // 120".
        var state = (view.Visibility == ViewStates.Visible ? "" : " " + view.Visibility.ToString().ToLower()) + (view.Enabled ? "" : " not-enabled")
            + (view.TranslationY != 0 ? $" moved {view.TranslationY}" : "");
        Console.WriteLine($"{new string(' ', depth * 2)}{Host.IdName(view.Id)}: {view.GetType().Name}{text}{state}");
        depth++;
    }
    else if (view is TextView label && !string.IsNullOrEmpty(label.Text))
        Console.WriteLine($"{new string(' ', depth * 2)}\"{label.Text}\"");
    // A hidden view with an id hides its children too, but an unnamed hidden view is still walked.
    if (view.Visibility != ViewStates.Visible && view.Id > 0)
        return;
    var indent = new string(' ', depth * 2);
    if (view is AdapterView list)
    {
        // Each data item prints beside the child view at the same position, and these children are
        // not walked further.
        var items = Host.Items(list);
        for (int i = 0; i < items.Count; i++)
            Console.WriteLine($"{indent}[{i}] {Describe(items[i], list.GetChildAt(i))}");
        return;
    }
    if (view is RecyclerView recycler)
    {
        // A RecyclerView gives no item objects here, so only its children's texts are shown.
        for (int i = 0; i < recycler.ChildCount; i++)
            Console.WriteLine($"{indent}[{i}] {Describe(null, recycler.GetChildAt(i))}");
        return;
    }
    if (view is ViewGroup group)
        for (int i = 0; i < group.ChildCount; i++)
            PrintView(group.GetChildAt(i), depth);
}

// An item of a list: its name (title, folder, category, tag or colour) and the texts its cell shows.
static string Describe(object item, View cell)
{
    // The first of these properties that exists and is non-null names the item; otherwise the item
    // itself does. An object with no Title but FolderName "Sky" is named "Sky".
    var name = item == null ? null : new[] { "Title", "FolderName", "CategoryNameForeign", "Tag", "Color" }
        .Select(p => item.GetType().GetProperty(p)?.GetValue(item)).FirstOrDefault(v => v != null) ?? item;
    var texts = new List<string>();
    void Collect(View v)
    {
        if (v is TextView t && !string.IsNullOrEmpty(t.Text))
            texts.Add(t.Text);
        if (v is ViewGroup g)
            for (int i = 0; i < g.ChildCount; i++)
                Collect(g.GetChildAt(i));
    }
    Collect(cell);
    // A cell showing "Sky" and "12" for that item gives "Sky | Sky | 12"; null and empty parts are
    // dropped.
    return string.Join(" | ", new[] { name?.ToString() }.Concat(texts).Where(s => !string.IsNullOrEmpty(s)));
}

static string DescribeIntent(Intent intent)
{
    // An intent wrapped in EXTRA_INTENT, as a chooser wraps its target, is described recursively
    // in brackets rather than as a plain extra.
    var inner = intent.GetParcelableExtra(Intent.ExtraIntent) as Intent;
    var extras = intent.Extras?.KeySet().Where(k => k != Intent.ExtraIntent)
        .Select(k => $"{k}={Value(intent, k)}") ?? Enumerable.Empty<string>();
    return string.Join(" ", new[] { intent.Action, intent.Data?.ToString(), intent.Type }.Concat(extras).Where(s => s != null))
        + (inner == null ? "" : " [" + DescribeIntent(inner) + "]");
}

// String arrays are joined with commas. Other values use ToString with newlines turned into "; ",
// so each intent stays on one printed line.
static string Value(Intent intent, string key) => intent.GetStringArrayExtra(key) is string[] a
    ? string.Join(",", a) : intent.Extras.Get(key)?.ToString()?.Replace("\n", "; ");
