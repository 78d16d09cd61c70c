// Stand-in for the Azure Mobile Apps client (Microsoft.WindowsAzure.MobileServices): sign-in answers at once
// with a user and a token that says its provider and user; no network.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.Content;

namespace Microsoft.WindowsAzure.MobileServices
{
    public enum MobileServiceAuthenticationProvider
    {
        MicrosoftAccount,
        Google,
        Twitter,
        Facebook,
    }

    public class MobileServiceUser
    {
        public string MobileServiceAuthenticationToken { get; set; }
    }

    public class MobileServiceClient
    {
        public MobileServiceClient(string mobileAppUri)
        {
            MobileAppUri = new AppUri(mobileAppUri);
        }

        // Prints without a trailing slash, so "{MobileAppUri}/.auth/me" has one slash.
        public Uri MobileAppUri { get; }

        public MobileServiceUser CurrentUser { get; set; }

        public Task<MobileServiceUser> LoginAsync(Context context, MobileServiceAuthenticationProvider provider)
        {
            string name = provider.ToString().ToLowerInvariant();
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(name + ":" + Android.App.Host.AndroidId));
            string userId = "sid:" + Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
            string json = "{\"provider\":\"" + name + "\",\"user_id\":\"" + userId + "\",\"name\":\"Test User\"}";
            string token = "stub." + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            CurrentUser = new MobileServiceUser { MobileServiceAuthenticationToken = token };
            return Task.FromResult(CurrentUser);
        }

        // Re-implements the formatting interfaces too, as string interpolation formats through them.
        sealed class AppUri : Uri, ISpanFormattable
        {
            internal AppUri(string uri) : base(uri)
            {
            }

            public override string ToString() => base.ToString().TrimEnd('/');

            string IFormattable.ToString(string format, IFormatProvider formatProvider) => ToString();

            bool ISpanFormattable.TryFormat(Span<char> destination, out int charsWritten, ReadOnlySpan<char> format, IFormatProvider provider)
            {
                var text = ToString();
                charsWritten = text.TryCopyTo(destination) ? text.Length : 0;
                return charsWritten == text.Length;
            }
        }
    }
}
