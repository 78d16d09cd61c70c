// Stand-in for the Google Cloud Messaging client (Gcm.Client): registration answers at once with an id and
// broadcasts the callback to the app's receiver, which hands each intent to a new service.
using System;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;

namespace Gcm.Client
{
    public static class Constants
    {
        public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
        public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
        public const string EXTRA_REGISTRATION_ID = "registration_id";
        public const string EXTRA_UNREGISTERED = "unregistered";
        public const string EXTRA_ERROR = "error";
    }

    public static class GcmClient
    {
        static string registrationId;

        internal static void Reset() => registrationId = null;

        /// <summary>
        /// Does nothing in this stub, unlike Gcm.Client, which throws when the device cannot use
        /// GCM; CheckManifest likewise skips its checks.
        /// </summary>
        public static void CheckDevice(Context context)
        {
        }

        public static void CheckManifest(Context context)
        {
        }

        public static string GetRegistrationId(Context context) => registrationId ?? "";

        // The id is derived from the sender ids and the device's Android id.
        public static void Register(Context context, params string[] senderIds)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join(",", senderIds) + "|" + Android.App.Host.AndroidId));
            // No server is contacted; the id is always gcm- plus 24 lowercase hex digits from the
            // first 12 bytes of the hash, and it is the same for the same senders and Android id.
            registrationId = "gcm-" + Convert.ToHexString(hash, 0, 12).ToLowerInvariant();
            var intent = new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK);
            intent.PutExtra(Constants.EXTRA_REGISTRATION_ID, registrationId);
            context.SendBroadcast(intent);
        }

        public static void UnRegister(Context context)
        {
            var intent = new Intent(Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK);
            intent.PutExtra(Constants.EXTRA_UNREGISTERED, registrationId ?? context.PackageName);
            registrationId = null;
            context.SendBroadcast(intent);
        }
    }

    public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // A fresh service instance handles the intent at once on the caller's thread, instead
            // of the service being started as on Android.
            Activator.CreateInstance<TService>().Handle(intent);
        }
    }

    public abstract class GcmServiceBase : IntentService
    {
        protected GcmServiceBase(params string[] senderIds)
        {
        }

        internal void Handle(Intent intent) => OnHandleIntent(intent);

        protected override void OnHandleIntent(Intent intent)
        {
            var context = Application.Context;
            switch (intent.Action)
            {
                case Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK:
                    var error = intent.GetStringExtra(Constants.EXTRA_ERROR);
                    if (error != null)
                    {
                        if (!OnRecoverableError(context, error))
                            OnError(context, error);
                    }
                    else if (intent.HasExtra(Constants.EXTRA_UNREGISTERED))
                        OnUnRegistered(context, intent.GetStringExtra(Constants.EXTRA_UNREGISTERED));
                    else
                        OnRegistered(context, intent.GetStringExtra(Constants.EXTRA_REGISTRATION_ID));
                    break;
                case Constants.INTENT_FROM_GCM_MESSAGE:
                    OnMessage(context, intent);
                    break;
            }
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        protected virtual bool OnRecoverableError(Context context, string errorId) => true;
    }
}
