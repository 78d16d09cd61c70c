/*
 * Gathers static helpers shared across the app: storage key names, the screen width and
 * orientation that the grid adapters size their cells from, text and color formatting, image and
 * JSON download, locale mapping, and centered toasts. GetJsonAsync and IsValidJson work as a pair.
 * The download returns text only when it parses as a JSON object or array, and null on every
 * failure, so callers need only a null check. Getcountry and ConvertLanguage map language codes
 * onto the same seventeen languages, with English as the fallback.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Globalization;

using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Content.Res;

using Newtonsoft.Json.Linq;

using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
    public class Common
    {
        public const string FavKey = "favorites.txt";
        public const string UserKey = "userinfo.txt";
        public const string PrivateKey = "YOUR_PRIVATE_KEY";
        public const string FolderKey = "myfolders.txt";
        public const string HistoryKey = "history.txt";
        public const string LoggedInProviderKey = "loggedinprov.txt";

        /// <summary>
        /// Read by the grid adapters when they build a cell; while it is still 0 their cells get
        /// zero width.
        /// </summary>
        public static int deviceWidth = 0;
        /// <summary>
        /// The adapters compare this with the exact string portrait and treat any other value as
        /// landscape.
        /// </summary>
        public static string deviceOrientation = "portrait";

        /// <summary>
        /// Only the first character changes: hello world becomes Hello world.
        /// </summary>
        public static string UppercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                // Null input also takes this path, so callers never get null back.
                return string.Empty;
            }
            char[] a = s.ToCharArray();
            a[0] = char.ToUpper(a[0]);
            return new string(a);
        }

        /// <summary>
        /// Downloads the whole response into memory, then decodes it. Returns null for an empty
        /// body, when the bytes don't decode as an image, or when the download fails.
        /// </summary>
        public async static Task<Android.Graphics.Bitmap> GetBitmapFromUrl(string url)
        {
            Android.Graphics.Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                byte[] imageBytes;
                try
                {
                    imageBytes = await webClient.DownloadDataTaskAsync(url);
                }
                catch (WebException)
                {
                    return null;
                }
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        /// <summary>
        /// Takes a hex string, with any # removed first. Six digits are read as RRGGBB. Any other
        /// length is read as AARRGGBB with the first pair skipped, so 80FF8800 gives R 255, G 136,
        /// B 0, and alpha always comes from opacity. A string shorter than its branch needs makes
        /// Substring throw, and non-hex digits make byte.Parse throw.
        /// </summary>
        public static Android.Graphics.Color ColorFromHex(string color, byte opacity)
        {
            color = color.Replace("#", "");

            if (color.Length == 6)
            {
                return Android.Graphics.Color.Argb(opacity, byte.Parse(color.Substring(0, 2), NumberStyles.HexNumber),
                    byte.Parse(color.Substring(2, 2), NumberStyles.HexNumber),
                    byte.Parse(color.Substring(4, 2), NumberStyles.HexNumber));
            }
            else
            {
                return Android.Graphics.Color.Argb(opacity, byte.Parse(color.Substring(2, 2), NumberStyles.HexNumber),
                    byte.Parse(color.Substring(4, 2), NumberStyles.HexNumber),
                    byte.Parse(color.Substring(6, 2), NumberStyles.HexNumber));
            }
        }

        /// <summary>
        /// Returns the body only when it is non-empty and IsValidJson accepts it. Any exception
        /// during the request, including the HttpRequestException thrown for a non-success status,
        /// yields null.
        /// </summary>
        public static async Task<string> GetJsonAsync(string Url)
        {
            HttpClient client = new HttpClient();
            string jsonText = "";

            try
            {
                jsonText = await client.GetStringAsync(Url);
            }
            catch (HttpRequestException re)
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }

            if (jsonText == "")
                return null;

            if (IsValidJson(jsonText))
                return jsonText;
            else
                return null;
        }

        static bool IsValidJson(string strInput)
        {
            strInput = strInput.Trim();
            // A bracket check runs before the full parse, so only objects and arrays pass. A bare
            // number or quoted string is rejected even though JToken.Parse would accept it.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    // The parsed token is discarded; only whether parsing throws matters.
                    var obj = JToken.Parse(strInput);
                    return true;
                }
                catch (Newtonsoft.Json.JsonReaderException jex)
                {
                    //Exception in parsing json
                    return false;
                }
                catch (Exception ex) //some other exception
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the current UI culture's two-letter ISO language when it is one of the supported
        /// codes, else en. For example, pt-BR gives pt and ja-JP gives en.
        /// </summary>
        public static string Getcountry()
        {
            string country;

            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "ar":
                    country = "ar";
                    break;
                case "hu":
                    country = "hu";
                    break;
                case "de":
                    country = "de";
                    break;
                case "es":
                    country = "es";
                    break;
                case "fr":
                    country = "fr";
                    break;
                case "it":
                    country = "it";
                    break;
                case "pt":
                    country = "pt";
                    break;
                case "zh":
                    country = "zh";
                    break;
                case "ru":
                    country = "ru";
                    break;
                case "ro":
                    country = "ro";
                    break;
                case "nl":
                    country = "nl";
                    break;
                case "vi":
                    country = "vi";
                    break;
                case "hi":
                    country = "hi";
                    break;
                case "th":
                    country = "th";
                    break;
                case "tr":
                    country = "tr";
                    break;
                case "cs":
                    country = "cs";
                    break;
                case "uk":
                    country = "uk";
                    break;
                default:
                    country = "en";
                    break;
            }

            return country;
        }

        /// <summary>
        /// Maps the first two characters of lang to one fixed locale per language, else en-US. The
        /// match is case-sensitive, so DE gives en-US, while pt-BR gives pt-PT and zh-TW gives
        /// zh-CN. A string shorter than two characters makes Substring throw.
        /// </summary>
        public static string ConvertLanguage(string lang)
        {
            string country;

            var subString = lang.Substring(0, 2);

            switch (subString)
            {
                case "ar":
                    country = "ar-AE";
                    break;
                case "hu":
                    country = "hu-HU";
                    break;
                case "de":
                    country = "de-DE";
                    break;
                case "es":
                    country = "es-ES";
                    break;
                case "fr":
                    country = "fr-FR";
                    break;
                case "it":
                    country = "it-IT";
                    break;
                case "pt":
                    country = "pt-PT";
                    break;
                case "zh":
                    country = "zh-CN";
                    break;
                case "ru":
                    country = "ru-RU";
                    break;
                case "ro":
                    country = "ro-RO";
                    break;
                case "nl":
                    country = "nl-NL";
                    break;
                case "vi":
                    country = "vi-VN";
                    break;
                case "hi":
                    country = "hi-IN";
                    break;
                case "th":
                    country = "th-TH";
                    break;
                case "tr":
                    country = "tr-TR";
                    break;
                case "cs":
                    country = "cs-CZ";
                    break;
                case "uk":
                    country = "uk-UA";
                    break;
                default:
                    country = "en-US";
                    break;
            }

            return country;
        }

        public static void SendToastMessage(string message, Context context, ToastLength length)
        {
            var toast = Toast.MakeText(context, message, length);
            // Looks up the toast's message TextView by the platform Message id; if it isn't found,
            // the toast keeps its default alignment.
            var v = (TextView)toast.View.FindViewById(Android.Resource.Id.Message);
            if (v != null)
                v.Gravity = Android.Views.GravityFlags.Center;
            toast.Show();
        }


    }
}
