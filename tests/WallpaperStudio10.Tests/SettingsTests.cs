/*
 * Checks the Settings screen's tabs. The push switch stores its choice in the default shared
 * preferences and unregisters from or registers at the hub. The About preferences each send one
 * intent, a view intent for a web page or a prefilled feedback e-mail. The download button on the
 * apps tab sends a view intent for the web store.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Widget;
using WindowsAzure.Messaging;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class SettingsTests : AppTest
    {
        static void OpenTab(int tab)
        {
            Open(8);
            Host.SelectTab(Find<TabLayout>(Resource.Id.tab_layout), tab);
            // Cleared after the tab is selected, so the assertions see only the intents the tab's
            // own taps send.
            Host.SentIntents.Clear();
        }

        /// <summary>
        /// Reads true when the key was never written, which matches push being on by default.
        /// </summary>
        static bool PushOn => PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetBoolean("IsPushOnBool", true);

        [Fact]
        public void PushSwitch_StoresTheChoiceAndUnregistersOrRegisters()
        {
            OpenTab(0);
            var push = Find<Switch>(Resource.Id.switchIsPushOn);
            string id = NotificationHub.Registrations.Single();
            Assert.True(push.Checked);

            Host.SetChecked(push, false);
            Assert.False(PushOn);
            Assert.Empty(NotificationHub.Registrations);
            Assert.Equal("Unregister " + id, NotificationHub.Calls.Last());

            Host.SetChecked(push, true);
            Assert.True(PushOn);
            // Read again, since turning push back on makes a new registration whose id may differ.
            string again = Assert.Single(NotificationHub.Registrations);
            Assert.Equal("Register " + again, NotificationHub.Calls.Last());
        }

        [Fact]
        public void AboutPreferences_SendTheirIntents()
        {
            OpenTab(2);
            var pages = new[]
            {
                ("Web page", "http://lorrania.com"),
                ("Facebook", "https://facebook.com/lorrania/"),
                ("Twitter", "https://twitter.com/lorrania"),
                ("Rate us", "http://play.google.com/store/apps/details?id=com.wallpaperstudio10.app"),
                ("Privacy Policy", "http://lorrania.com/ws10/privacypolicy.html"),
                ("Terms and Conditions", "http://lorrania.com/ws10/termsandconditions.html"),
            };
            foreach (var (title, url) in pages)
            {
                Host.TapPreference(title);
                var sent = Host.SentIntents.Last();
                Assert.Equal((Intent.ActionView, url), (sent.Action, sent.Data.ToString()));
            }

            Host.TapPreference("E-mail");
            var mail = Host.SentIntents.Last();
            // The e-mail is sent as message/rfc822 with the recipient, subject and a body of app
            // and device details filled in.
            Assert.Equal(Intent.ActionSend, mail.Action);
            Assert.Equal("message/rfc822", mail.Type);
            Assert.Equal(new[] { "feedback@jalmemex.co" }, mail.GetStringArrayExtra(Intent.ExtraEmail));
            Assert.Equal("Wallpaper Studio 10 1.0 Feedback", mail.GetStringExtra(Intent.ExtraSubject));
            Assert.Equal("\n___________________________________\nApplication name: Wallpaper Studio 10\nApplication version: 1.0\n" +
                "OS Type: Android\nAndroid version: O (8.0)\nDevice Manufacturer: Stand-in\nDevice Model: Host\n", mail.GetStringExtra(Intent.ExtraText));
            // Six view intents plus the e-mail, so each tap sent exactly one intent.
            Assert.Equal(7, Host.SentIntents.Count);
        }

        [Fact]
        public void OurApps_DownloadFallsBackToTheWebStore()
        {
            OpenTab(3);

            Host.Tap(Find<Button>(Resource.Id.buttonDownloadKeepIn));

            // Exactly one intent is sent, and it views the app's web store page.
            var sent = Assert.Single(Host.SentIntents);
            Assert.Equal(Intent.ActionView, sent.Action);
            Assert.Equal("http://play.google.com/store/apps/details?id=com.lorrania.intholidaycalendar", sent.Data.ToString());
        }
    }
}
