/*
 * Checks sign-in from drawer entry 7. Each provider button must leave a CurrentUser whose token
 * payload names that provider, with no failure toast. Tapping a button while the backend is
 * stopped must show the login-failed toast and nothing else.
 */
using System.Text;
using Android.App;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class AccountTests : AppTest
    {
        const string Failed = "Login failed. Try again later.";

        [Theory]
        [InlineData(Resource.Id.GoogleButton, "google")]
        [InlineData(Resource.Id.FacebookButton, "facebook")]
        [InlineData(Resource.Id.TwitterButton, "twitter")]
        [InlineData(Resource.Id.MicrosoftButton, "microsoftaccount")]
        public void Account_Button_SignsInWithItsProviderAndAsksAuthMe(int buttonId, string provider)
        {
            // Clearing CurrentUser first means the token read below can only come from this tap,
            // not from an earlier test.
            App.MobileService.CurrentUser = null;
            Open(7);
            Host.Tap(Find<ImageButton>(buttonId));

            // The token is "stub." + base64url of the user's JSON.
            string payload = App.MobileService.CurrentUser.MobileServiceAuthenticationToken[5..].Replace('-', '+').Replace('_', '/');
            // Base64 needs a length divisible by 4 and base64url drops the padding, so a
            // 22-character payload gets (4 - 2) % 4 = 2 '=' and a 24-character one gets (4 - 0) %
            // 4 = 0.
            payload += new string('=', (4 - payload.Length % 4) % 4);
            Assert.Equal(provider, (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["provider"]);
            Assert.DoesNotContain(Failed, Host.Toasts);
        }

        [Fact]
        public void Account_SignInHostUnreachable_ShowsLoginFailed()
        {
            Open(7);
            Backend.BackendServer.Stop();
            try
            {
                Host.Tap(Find<ImageButton>(Resource.Id.GoogleButton));
            }
            finally
            {
                // The server is restarted on the same Port in finally, so the proxy settings made
                // once in AppTest's static constructor stay valid for later tests even if the tap
                // throws.
                Backend.BackendServer.StartAsync(Port).GetAwaiter().GetResult();
            }

            Assert.Equal(new[] { Failed }, Host.Toasts);
        }
    }
}
