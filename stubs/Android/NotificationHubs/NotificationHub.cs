// Stand-in for Azure Notification Hubs (WindowsAzure.Messaging): registrations kept in a static registry
// the host and the tests read.
using System.Collections.Generic;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class Registration : Java.Lang.Object
    {
    }

    public class NotificationHub : Java.Lang.Object
    {
        // Registration ids registered now, and every call in order ("Register id", "UnregisterAll id", "Unregister id").
        public static List<string> Registrations { get; } = new List<string>();

        public static List<string> Calls { get; } = new List<string>();

        string registered;

        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
        }

        public Registration Register(string pnsHandle, params string[] tags)
        {
            Calls.Add("Register " + pnsHandle);
            if (!Registrations.Contains(pnsHandle))
                Registrations.Add(pnsHandle);
            registered = pnsHandle;
            return new Registration();
        }

        public void UnregisterAll(string pnsHandle)
        {
            Calls.Add("UnregisterAll " + pnsHandle);
            Registrations.Remove(pnsHandle);
        }

        public void Unregister()
        {
            Calls.Add("Unregister " + registered);
            if (registered != null)
                Registrations.Remove(registered);
            registered = null;
        }
    }
}
