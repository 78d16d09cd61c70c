/*
 * Holds the fixed settings the app uses to register for push notifications: the sender ID, the hub
 * connection string and the hub name.
 */
namespace WallpaperStudio10
{
    public static class Constants
    {

        // DO NOT FORGET TO INSERT YOUR SENDER ID IN THE FILE

        public const string SenderID = "YOUR_SENDER_ID";

        /// <summary>
        /// The key name selects the hub's listen access policy, used for device registration.
        /// </summary>
        public const string ListenConnectionString =
"Endpoint=sb://test-nh.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";

        public const string NotificationHubName = "test";
    }
}
