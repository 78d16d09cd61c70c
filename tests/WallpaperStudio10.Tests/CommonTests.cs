/*
 * Checks the Common helpers and view-model pieces. These cover hex colour parsing, JSON fetching
 * and validation against backend PHP paths, UI-culture to language mapping, string casing, centred
 * toasts, bitmap downloads, property lookup by name, and the pager helpers that keep a ViewPager
 * and action bar tabs in step. Tests that touch views first call Host.Launch, then run their setup
 * on the looper through Host.Run.
 */
using System.Globalization;
using System.Reflection;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using WallpaperStudio10.ViewModels;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class CommonTests : AppTest
    {
        /// <summary>
        /// Base address of the backend PHP endpoints, reached through the HTTP_PROXY that AppTest
        /// points at the local server.
        /// </summary>
        const string Php = "http://wallpapers.example/php/wallpapers_w10/";

        /// <summary>
        /// Six digits take the given opacity as alpha. With eight digits the first pair (80) is
        /// skipped, and opacity 100 becomes alpha 0x64, giving #64FF8800.
        /// </summary>
        [Theory]
        [InlineData("#2E7D32", 255, "#FF2E7D32")]
        [InlineData("80FF8800", 100, "#64FF8800")]
        public void ColorFromHex_SixDigitsOrEightSkippingFirstPair(string hex, byte opacity, string expected) =>
            Assert.Equal(expected, Common.ColorFromHex(hex, opacity).ToString());

        /// <summary>
        /// gettags answers with JSON and gives a value. A setrating call for an unknown photo and
        /// user answers with text, and a missing path fails; both give null.
        /// </summary>
        [Theory]
        [InlineData("gettags.php", true)]
        [InlineData("setrating.php?PhotoID=999&UserID=nobody", false)]
        [InlineData("nothing.php", false)]
        public void GetJsonAsync_GivesJson_NullForTextOrFailedRequest(string path, bool json) =>
            Assert.Equal(json, Common.GetJsonAsync(Php + path).GetAwaiter().GetResult() != null);

        /// <summary>
        /// Only text that parses to an object or array counts, and surrounding whitespace is
        /// allowed. A number, a string literal or malformed braces do not count.
        /// </summary>
        [Theory]
        [InlineData("{\"a\":1}", true)]
        [InlineData(" [1,2] ", true)]
        [InlineData("42", false)]
        [InlineData("\"text\"", false)]
        [InlineData("{not json}", false)]
        public void IsValidJson_AcceptsParsedObjectsAndArraysOnly(string text, bool valid) =>
            Assert.Equal(valid, typeof(Common).GetMethod("IsValidJson", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { text }));

        /// <summary>
        /// ja-JP falls back to en, while de, pt and uk keep their two-letter code.
        /// </summary>
        [Theory]
        [InlineData("de-DE", "de")]
        [InlineData("pt-BR", "pt")]
        [InlineData("uk-UA", "uk")]
        [InlineData("ja-JP", "en")]
        public void Getcountry_SupportedLanguageOfUiCultureElseEnglish(string culture, string expected)
        {
            // CurrentUICulture is saved and restored in finally so the culture set here does not
            // leak into later tests on this thread.
            var old = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Equal(expected, Common.Getcountry());
            }
            finally
            {
                CultureInfo.CurrentUICulture = old;
            }
        }

        /// <summary>
        /// Regional forms map to one locale per language, such as pt-BR to pt-PT and zh-TW to
        /// zh-CN. Upper-case DE and unknown xx both end at en-US.
        /// </summary>
        [Theory]
        [InlineData("pt-BR", "pt-PT")]
        [InlineData("zh-TW", "zh-CN")]
        [InlineData("DE", "en-US")]
        [InlineData("xx", "en-US")]
        public void ConvertLanguage_OneLocalePerLanguageElseEnUs(string language, string expected) =>
            Assert.Equal(expected, Common.ConvertLanguage(language));

        /// <summary>
        /// Null and empty input both give an empty string. Otherwise only the first character is
        /// upper-cased and the rest is kept as is.
        /// </summary>
        [Theory]
        [InlineData(null, "")]
        [InlineData("", "")]
        [InlineData("hello world", "Hello world")]
        public void UppercaseFirst_FirstLetterOnly(string text, string expected) =>
            Assert.Equal(expected, Common.UppercaseFirst(text));

        [Fact]
        public void SendToastMessage_ShowsCentredToast()
        {
            var activity = Host.Launch();
            // The toast is raised on the looper via Host.Run. The check then reads the message
            // TextView of the last toast's view for centre gravity.
            Host.Run(() => Common.SendToastMessage("Saved", activity, ToastLength.Short));

            Assert.Equal(new[] { "Saved" }, Host.Toasts);
            Assert.Equal(GravityFlags.Center, Host.LastToast.View.FindViewById<TextView>(Android.Resource.Id.Message).Gravity);
        }

        [Fact]
        public void GetBitmapFromUrl_ImageGivesBitmapOfItsSize_OtherBytesAndFailedDownloadsNull()
        {
            // A 160x90 PNG decodes to a bitmap of that size. JSON bytes and a missing path both
            // give null rather than throwing.
            var bitmap = Common.GetBitmapFromUrl("http://wallpapers.example/images/wallpapers/3.png").GetAwaiter().GetResult();
            Assert.Equal((160, 90), (bitmap.Width, bitmap.Height));
            Assert.Null(Common.GetBitmapFromUrl(Php + "gettags.php").GetAwaiter().GetResult());
            Assert.Null(Common.GetBitmapFromUrl(Php + "missing.php").GetAwaiter().GetResult());
        }

        [Fact]
        public void GetComparableValue_GivesDeclaredPropertysValue() =>
            Assert.Equal(42, new WallpaperData { Rating = 42 }.GetComparableValue("Rating"));

        [Fact]
        public void PagerHelpers_KeepOrder_TabAndPageFollowEachOther()
        {
            var activity = (MainActivity)Host.Launch();
            // All pager setup runs on the looper. The fragment passed to AddFragment must come
            // back as the same instance, while AddFragmentView wraps its view factory in a new
            // GenericViewPagerFragment.
            var first = new GenericViewPagerFragment((i, c, b) => new TextView(activity));
            var (adaptor, pager, bar) = Host.Run(() =>
            {
                var adaptor = new GenericFragmentPagerAdaptor(activity.SupportFragmentManager);
                adaptor.AddFragment(first);
                adaptor.AddFragmentView((i, c, b) => new TextView(activity));
                var pager = new ViewPager(activity) { Adapter = adaptor };
                var bar = activity.ActionBar;
                bar.AddTab(pager.GetViewPageTab(bar, "One"));
                bar.AddTab(pager.GetViewPageTab(bar, "Two"));
                pager.AddOnPageChangeListener(new ViewPageListenerForActionBar(bar));
                return (adaptor, pager, bar);
            });
            Assert.Same(first, adaptor.GetItem(0));
            Assert.IsType<GenericViewPagerFragment>(adaptor.GetItem(1));

            // Selecting tab 1 must move the pager to page 1. Setting page 0 without smooth
            // scrolling must move the tab back through the ViewPageListenerForActionBar added
            // above.
            Host.Run(() => bar.GetTabAt(1).Select());
            Assert.Equal(1, pager.CurrentItem);

            Host.Run(() => pager.SetCurrentItem(0, false));
            Assert.Equal(0, bar.SelectedNavigationIndex);
        }
    }
}
