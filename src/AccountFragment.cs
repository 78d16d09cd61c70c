/*
 * Presents social sign-in buttons and logs the user in to the Azure Mobile Apps backend. All four
 * buttons share one click handler. It picks a provider from the clicked button's id, runs the
 * provider login inside the hosting activity, then calls the backend's /.auth/me endpoint with the
 * resulting token. The reply is parsed into AuthUserInfo and UserClaim objects, and any failure
 * along that path ends in a short toast.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Net.Http;
using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
    public class AccountFragment : Fragment
    {
        ImageButton GoogleButton;
        ImageButton FacebookButton;
        ImageButton TwitterButton;
        ImageButton MicrosoftButton;
        TextView TermsTextView;
        public AccountFragment()
        {

        }

        public static Fragment NewInstance()
        {
            var frag = new AccountFragment();
            return frag;
        }
        MobileServiceUser user;

        /// <summary>
        /// Provider chosen by the most recent button click; it is set before the login call reads
        /// it.
        /// </summary>
        MobileServiceAuthenticationProvider LoggedInProvider;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PhoneLoginGrid, container, false);

            GoogleButton = view.FindViewById<ImageButton>(Resource.Id.GoogleButton);
            GoogleButton.Click += LoginButton_Click;

            FacebookButton = view.FindViewById<ImageButton>(Resource.Id.FacebookButton);
            FacebookButton.Click += LoginButton_Click;

            TwitterButton = view.FindViewById<ImageButton>(Resource.Id.TwitterButton);
            TwitterButton.Click += LoginButton_Click;

            MicrosoftButton = view.FindViewById<ImageButton>(Resource.Id.MicrosoftButton);
            MicrosoftButton.Click += LoginButton_Click;

            TermsTextView = view.FindViewById<TextView>(Resource.Id.termsTextView);
            // LinkMovementMethod makes links inside the terms text respond to taps.
            TermsTextView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            return view;
        }

        async void LoginButton_Click(object sender, EventArgs e)
        {
            // The button's resource id selects the provider; a sender with any other id returns
            // without logging in.
            switch (((ImageButton)sender).Id)
            {
                case Resource.Id.GoogleButton:
                    LoggedInProvider = MobileServiceAuthenticationProvider.Google;
                    break;
                case Resource.Id.FacebookButton:
                    LoggedInProvider = MobileServiceAuthenticationProvider.Facebook;
                    break;
                case Resource.Id.TwitterButton:
                    LoggedInProvider = MobileServiceAuthenticationProvider.Twitter;
                    break;
                case Resource.Id.MicrosoftButton:
                    LoggedInProvider = MobileServiceAuthenticationProvider.MicrosoftAccount;
                    break;
                default:
                    return;
            }

            try
            {
                // LoginAsync runs the provider's sign-in flow in the activity and sets
                // CurrentUser. Its token is sent next in the X-ZUMO-AUTH header, which the backend
                // uses to identify the caller.
                user = await App.MobileService.LoginAsync(this.Activity, LoggedInProvider);
                HttpClient httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("X-ZUMO-AUTH", App.MobileService.CurrentUser.MobileServiceAuthenticationToken);
                var uri = $"{App.MobileService.MobileAppUri}/.auth/me";
                string result = await httpClient.GetStringAsync(uri);
                // The endpoint answers with a JSON array and only its first entry is read; an
                // empty array throws into the catch below.
                var userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AuthUserInfo>>(result)[0];
            }
            catch (System.Exception)
            {
                // Cancelled logins, network errors and parse failures all end in this one message.
                Toast.MakeText(Application.Context, "Login failed. Try again later.", ToastLength.Short).Show();
            }



            return;
        }

    }
    /// <summary>
    /// Property names mirror the JSON fields returned by /.auth/me, so Newtonsoft can map them
    /// without attributes.
    /// </summary>
    class AuthUserInfo
    {
        public string access_token { get; set; }

        public string expires_on { get; set; }

        public string id_token { get; set; }

        public string provider_name { get; set; }

        public List<UserClaim> user_claims { get; set; }

        public string user_id { get; set; }
    }

    /// <summary>
    /// One claim from that reply, with its type in typ and its value in val.
    /// </summary>
    class UserClaim
    {

        public string typ { get; set; }

        public string val { get; set; }
    }

}
