// Stand-in for Android.App's AlertDialog, ActionBar (navigation tabs), notifications and PendingIntent.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        internal Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public void Show()
        {
            if (!Host.Dialogs.Contains(this))
                Host.Dialogs.Add(this);
        }

        public void Dismiss() => Host.Dialogs.Remove(this);

        public void Cancel() => Dismiss();
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();

        internal AlertDialog(Context context) : base(context)
        {
        }

        // What the user sees: title, message, the custom view and the buttons.
        public string Title { get; private set; }

        public string Message { get; private set; }

        public View View { get; private set; }

        public IReadOnlyDictionary<DialogButtonType, Button> Buttons => buttons;

        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        public void SetView(View view) => View = view;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

        internal void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(Context) { Id = (int)which, Text = text };
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs());
                Dismiss();
            };
            buttons[which] = button;
        }

        public Button GetButton(int whichButton) => buttons.GetValueOrDefault((DialogButtonType)whichButton);

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.SetMessage(message);
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.SetView(view);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton(DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton(DialogButtonType.Negative, text, handler);
                return this;
            }

            /// <summary>
            /// This returns the same dialog object on every call, whereas Android's Builder makes a
            /// new AlertDialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly List<Tab> tabs = new List<Tab>();

        public int SelectedNavigationIndex { get; private set; } = -1;

        public Tab GetTabAt(int index) => tabs[index];

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
            if (tabs.Count == 1)
                SelectTab(tab);
        }

        public void SetSelectedNavigationItem(int position) => SelectTab(tabs[position]);

        public void SelectTab(Tab tab)
        {
            // Selecting the current tab again raises nothing here, and the previous tab gets no
            // unselected event. Android's ActionBar reports both to the tab's listener.
            if (tab.Position == SelectedNavigationIndex)
                return;
            SelectedNavigationIndex = tab.Position;
            tab.RaiseSelected();
        }

        public class Tab : Java.Lang.Object
        {
            readonly ActionBar bar;

            internal Tab(ActionBar bar)
            {
                this.bar = bar;
            }

            public string Text { get; private set; }

            public int Position { get; internal set; } = -1;

            public event EventHandler<TabEventArgs> TabSelected;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public void Select() => bar.SelectTab(this);

            internal void RaiseSelected() => TabSelected?.Invoke(this, new TabEventArgs());
        }

        public class TabEventArgs : EventArgs
        {
        }
    }

    // The last notification shown per id is kept in Host.Notifications.
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        public void Notify(int id, Notification notification) => Host.Notifications[id] = notification;
    }

    public class Notification : Java.Lang.Object
    {
        internal Notification()
        {
        }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public int Icon { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Intent intent;

        PendingIntent(Intent intent)
        {
            this.intent = intent;
        }

        /// <summary>
        /// requestCode and flags are ignored here, so every call simply wraps the intent. On
        /// Android they decide whether an existing pending intent is matched, reused or updated.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent);

        // Starts the activity the intent names, in a new task as the system does for a notification.
        public void Send()
        {
            // Only the component, action, data and extras carry over. Other fields of the wrapped
            // intent, such as its flags or type, are dropped, which Android does not do.
            var start = new Intent { ComponentType = intent.ComponentType, Action = intent.Action, Data = intent.Data }.AddFlags(ActivityFlags.NewTask);
            if (intent.Extras != null)
                start.PutExtras(intent.Extras);
            Application.Context.StartActivity(start);
        }
    }
}
