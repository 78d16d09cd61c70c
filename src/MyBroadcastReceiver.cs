/*
 * Receives Google Cloud Messaging intents and handles them in PushHandlerService. The receiver is
 * filtered to message, registration-callback and retry intents for this package, and passes them
 * to the service, whose callbacks run once per event. On registration the service records the id,
 * clears earlier registrations for it and registers it with an Azure Notification Hub. On each
 * message it shows a system notification that opens MainActivity. The hub instance is shared
 * static state that unregistration later relies on.
 */
using System;
using System.Collections.Generic;
using Gcm.Client;
using WindowsAzure.Messaging;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using System.Text;
using Android.OS;
using Android.Net;

namespace WallpaperStudio10
{
    //You must subclass this!
    [BroadcastReceiver(Permission = Gcm.Client.Constants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new string[] { "@PACKAGE_NAME@" })]
    public class MyBroadcastReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        // Log tag used by both the receiver and the service.
        public const string TAG = "MyBroadcastReceiver-GCM";

        //IMPORTANT: Change this to your own Sender ID!
        //The SENDER_ID is your Google API Console App Project Number
        public static string[] SENDER_IDS = new string[] {"YOUR_SENDER_ID"};
    }

    //You must subclass this!
    [Service] //Must use the service tag
    public class PushHandlerService : GcmServiceBase
    {
        /// <summary>
        /// Last registration id seen by either the registered or the unregistered callback.
        /// </summary>
        public static string RegistrationID{get; private set;}
        private static NotificationHub Hub { get; set; }

        /// <summary>
        /// The base service is given the sender ids declared on the receiver.
        /// </summary>
        public PushHandlerService() : base (MyBroadcastReceiver.SENDER_IDS)
        {
            Log.Info(MyBroadcastReceiver.TAG, "PushHandlerService() constructor");
        }

        protected override void OnRegistered (Context context, string registrationId)
        {
            Log.Verbose(MyBroadcastReceiver.TAG, "GCM Registered: " + registrationId);
            RegistrationID = registrationId;
            // A new hub client is built on every registration callback and stored statically for
            // later unregistration.
            Hub = new NotificationHub("test", "Endpoint=sb://notificationhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY", context);

            try
            {
                // Existing registrations for this id are removed first, so re-registering does not
                // add to them. A failure here is only logged, and registration still proceeds.
                Hub.UnregisterAll(registrationId);
            }
            catch (Exception ex)
            {
                Log.Error(MyBroadcastReceiver.TAG, ex.Message);
            }

            // The registration carries an empty tag array, so it is not tied to any tag.
            var tags = new List<string>();
            try 
            {
                Hub.Register(registrationId, tags.ToArray());
            }
            catch (Exception ex)
            {
                Log.Error(MyBroadcastReceiver.TAG, ex.Message);
            }

        }

        protected override void OnMessage (Context context, Intent intent)
        {
            Log.Info(MyBroadcastReceiver.TAG, "GCM Message Received!");
            var msg = new StringBuilder();

            // Every extra is written out as a key=value line; this text is shown only when the
            // message extra is missing or empty.
            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                    msg.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
            }

            string title = intent.Extras.GetString("title");
            string messageText = intent.Extras.GetString("message");

            // With extras title=Hi and message=New pack, the notification is titled Hi with body
            // New pack. Without a message extra, the title is the fixed fallback and the body
            // lists all the extras.
            if (!string.IsNullOrEmpty(messageText))
            {
                createNotification(title, messageText);
            }
            else
            {
                createNotification("Unknown message details", msg.ToString());
            }
        }

        void createNotification(string title, string desc)
        {
            //Create notification
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            //Create an intent to show UI
            var uiIntent = new Intent(this, typeof(MainActivity));

            //Create the notification
            var notification = new NotificationCompat.Builder(this);
            notification.SetSmallIcon(Resource.Mipmap.ic_launcher);
            // Tapping the notification starts MainActivity; the request code and flags are both 0.
            notification.SetContentIntent(PendingIntent.GetActivity(this, 0, uiIntent, 0));

            notification.SetContentTitle(title);
            notification.SetContentText(desc);

            // The fixed id of 1 means each new notification replaces the one already shown instead
            // of stacking.
            notificationManager.Notify(1, notification.Build());
        }

        protected void dialogNotify(string title, string message)
        {
            MainActivity.instance.RunOnUiThread(() => {
                AlertDialog.Builder dlg = new AlertDialog.Builder(MainActivity.instance);
                AlertDialog alert = dlg.Create();
                alert.SetTitle(title);
                alert.SetButton("Ok", delegate
                    {
                        alert.Dismiss();
                    });
                alert.SetMessage(message);
                alert.Show();
            });
        }

        protected override void OnUnRegistered (Context context, string registrationId)
        {
            Log.Verbose(MyBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
            RegistrationID = registrationId;

            // Hub is null when OnRegistered has not run in this process, since it is only set
            // there.
            if (Hub != null) 
            {
                Hub.Unregister();
            }
        }

        protected override bool OnRecoverableError (Context context, string errorId)
        {
            Log.Warn(MyBroadcastReceiver.TAG, "Recoverable Error: " + errorId);

            // After the warning is logged, the base implementation decides the return value.
            return base.OnRecoverableError (context, errorId);
        }

        protected override void OnError (Context context, string errorId)
        {
            Log.Error(MyBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }
    }
}
