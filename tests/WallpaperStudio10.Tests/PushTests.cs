/*
 * Checks push notification handling. The app registers with the notification hub at launch, and
 * turning push off in Settings survives a simulated restart. A broadcast push message is turned
 * into a notification that opens the main activity when tapped.
 */
using Android.App;
using Android.Content;
using Android.Widget;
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
            // All earlier registrations for this id are dropped before it registers again.
            Assert.Equal(new[] { "UnregisterAll " + id, "Register " + id }, NotificationHub.Calls);
        }

        [Fact]
        public void PushSwitchedOff_StaysOffAfterARestart()
        {
            Open(8);
            Host.SetChecked(Find<Switch>(Resource.Id.switchIsPushOn), false);

            // A new process with the same data folder: the preferences are read back from their file.
            Host.Reset();
            // Host.Reset and ForgetViewModel together act as a process restart: only what was
            // saved to files remains.
            ForgetViewModel();
            Open(8);

            Assert.Empty(NotificationHub.Registrations);
            Assert.DoesNotContain(NotificationHub.Calls, call => call.StartsWith("Register"));
            Assert.False(Find<Switch>(Resource.Id.switchIsPushOn).Checked);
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

            // Notification id 1 is used for push messages.
            var notification = Host.Notifications[1];
            Assert.Equal(title, notification.Title);
            Assert.Equal(text, notification.Text.ReplaceLineEndings("\n"));
            Host.TapNotification(1);
            Assert.IsType<MainActivity>(Host.Top);
        }
    }
}
