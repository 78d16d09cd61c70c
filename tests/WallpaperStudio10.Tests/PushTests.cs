using Android.App;
using Android.Content;
using Android.Preferences;
using Gcm.Client;
using WindowsAzure.Messaging;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class PushTests : AppTest
    {
        [Fact]
        public void Start_RegistersAtTheHub()
        {
            Host.Launch();

            string id = GcmClient.GetRegistrationId(Application.Context);
            Assert.NotEmpty(id);
            Assert.Equal(new[] { id }, NotificationHub.Registrations);
            Assert.Equal(new[] { "UnregisterAll " + id, "Register " + id }, NotificationHub.Calls);
        }

        [Fact]
        public void Start_WithPushOff_Unregisters()
        {
            Host.Launch();
            string id = NotificationHub.Registrations.Single();
            Host.Back();
            PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutBoolean("IsPushOnBool", false).Apply();

            Host.Launch();

            Assert.Empty(NotificationHub.Registrations);
            Assert.Equal("Unregister " + id, NotificationHub.Calls.Last());
        }

        [Theory]
        [InlineData("New pack", "Hi", "New pack")]
        [InlineData(null, "Unknown message details", "title=Hi\nkind=news\n")]
        public void PushMessage_ShowsNotificationThatOpensTheApp(string message, string title, string text)
        {
            var intent = new Intent(Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE).PutExtra("title", "Hi").PutExtra("kind", "news");
            if (message != null)
                intent.PutExtra("message", message);

            Host.SendBroadcast(intent);

            var notification = Host.Notifications[1];
            Assert.Equal(title, notification.Title);
            Assert.Equal(text, notification.Text.ReplaceLineEndings("\n"));
            Host.TapNotification(1);
            Assert.IsType<MainActivity>(Host.Top);
        }
    }
}
