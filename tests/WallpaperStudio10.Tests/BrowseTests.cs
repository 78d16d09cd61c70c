/*
 * Walks the browsing screens: from the home latest strip into a detail, drawer categories in the
 * device language, toolbar and empty-query search, the publisher screen with its two sort orders,
 * colour lists from a detail swatch, and the sizes of loaded images. Each test launches
 * MainActivity through AppTest helpers and drives taps on Host. It then checks Host.Top and the
 * wallpaper ids a grid shows, which come from the backend's fixed data.
 */
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class BrowseTests : AppTest
    {
        // The newest wallpaper (11, "Neon Lines" by Anna Berg, purple and blue) from the latest strip.
        static void OpenNewestDetail()
        {
            Host.Launch();
            // Position 0 of the home recycler is taken as the newest wallpaper, and the type check
            // confirms the tap opened a detail screen rather than leaving Home.
            Host.TapItem(Find<RecyclerView>(Resource.Id.homeMainRecyclerView), 0);
            Assert.IsType<WallpaperDetailActivity>(Host.Top);
        }

        [Fact]
        public void Categories_InDeviceLanguage_TapOpensCategoryWithHeaderGradientAndWallpapers()
        {
            // The looper thread sets no culture of its own, so the default one is the device language there.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
            // The default culture is reset in finally because tests share the process with
            // parallelization off, so later tests must not inherit German.
            try
            {
                Open(2);
                var grid = Find<GridView>(Resource.Id.CatGridView);
                Assert.Equal(new[] { "Natur", "Stadt", "Weltraum", "Abstrakt" },
                    Enumerable.Range(0, grid.ChildCount).Select(i => grid.GetChildAt(i).FindViewById<TextView>(Resource.Id.catItemTextView).Text));

                Host.TapItem(grid, 0);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }

            // These checks run after the reset, so the screen was already built under de-DE and
            // its header is expected to keep the German name.
            Assert.IsType<CategoriesListActivity>(Host.Top);
            Assert.Equal("Natur", Text(Resource.Id.CategoryNameTextView));
            Assert.Equal("#FF2E7D32", Find<LinearLayout>(Resource.Id.CategoryNameLinearLayout).Background.ToString());
            var gradient = Assert.IsType<GradientDrawable>(Find<ImageView>(Resource.Id.gradientImageView).Background);
            // The gradient runs from fully transparent to opaque in the category colour 2E7D32,
            // the same colour the header background shows with alpha FF.
            Assert.Equal(new[] { Color.Argb(0, 0x2E, 0x7D, 0x32).ToArgb(), Color.Argb(255, 0x2E, 0x7D, 0x32).ToArgb() }, gradient.Colors);
            Assert.Equal(new[] { 10, 6, 4, 1 }, Ids(Resource.Id.CatListGridView));
        }

        [Fact]
        public void Search_FromToolbarShowsResults_NewQueryInOwnBoxShowsNotFound()
        {
            Host.Launch();
            // The second SubmitSearch runs while SearchActivity is on top, so it goes through that
            // screen's own search box rather than the Home toolbar.
            Host.SubmitSearch("night");

            Assert.IsType<SearchActivity>(Host.Top);
            Assert.Equal("Search | 'night'", Host.Title);
            Assert.Equal(new[] { 9, 7, 2 }, Ids(Resource.Id.grid_list_view));
            // With results, the not-found panel is Gone. An unmatched query flips this: the grid
            // becomes Gone and the panel Visible.
            Assert.Equal(ViewStates.Gone, Find<LinearLayout>(Resource.Id.panel_not_found).Visibility);

            Host.SubmitSearch("unicorn");

            Assert.Equal("Search | 'unicorn'", Host.Title);
            Assert.Equal(ViewStates.Gone, Find<GridView>(Resource.Id.grid_list_view).Visibility);
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.panel_not_found).Visibility);
        }

        [Fact]
        public void Search_EmptyQuery_ShowsNotFound()
        {
            Host.Launch();
            // Starting SearchActivity by intent with Query set to "" covers the empty case without
            // going through the toolbar.
            Host.Run(() => Application.Context.StartActivity(new Intent(Application.Context, typeof(SearchActivity)).PutExtra("Query", "")));

            Assert.IsType<SearchActivity>(Host.Top);
            Assert.Equal(ViewStates.Gone, Find<GridView>(Resource.Id.grid_list_view).Visibility);
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.panel_not_found).Visibility);
        }

        [Fact]
        public void Publisher_FromDetailMore_ShowsProfileAndWallpapers_SortsByPopularityAndDate()
        {
            OpenNewestDetail();
            Host.Tap(Find<Button>(Resource.Id.ProfileMoreButton));

            Assert.IsType<PublisherListActivity>(Host.Top);
            Assert.Equal("Anna Berg", Text(Resource.Id.text_name));
            Assert.Equal("Gender: Female", Text(Resource.Id.text_gender));
            Assert.Equal("Age: 29", Text(Resource.Id.text_age));
            Assert.Equal("Country Sweden", Text(Resource.Id.text_country));
            Assert.Equal("Web: annaberg.example", Text(Resource.Id.text_web));
            Assert.Equal("6", Text(Resource.Id.text_upload));
            int[] byDate = { 11, 10, 7, 6, 3, 1 };
            // Likes are the sum of the backend's Rating over the publisher's wallpapers, so the
            // expected text follows the server data instead of a fixed number.
            Assert.Equal(byDate.Sum(Backend.BackendServer.Rating).ToString(), Text(Resource.Id.text_like));
            Assert.Equal(byDate, Ids(Resource.Id.grid_list_view));

            Host.ChooseOptionsItem(Resource.Id.action_sortByPopularity);
            // Popularity order differs from date order, so this assertion shows the sort was
            // applied. Choosing sort by date afterwards must restore the first order exactly.
            Assert.Equal(new[] { 3, 1, 6, 7, 10, 11 }, Ids(Resource.Id.grid_list_view));

            Host.ChooseOptionsItem(Resource.Id.action_sortByDate);
            Assert.Equal(byDate, Ids(Resource.Id.grid_list_view));
        }

        [Fact]
        public void Colour_FromDetailSwatch_ShowsWallpapersOfThatPaletteColour()
        {
            OpenNewestDetail();
            // Swatch position 1 is the detail's second palette colour, and the colour list shows
            // the wallpapers sharing it, here in descending id order.
            Host.TapItem(Find<GridView>(Resource.Id.colorsGridView), 1);

            Assert.IsType<ColorListActivity>(Host.Top);
            Assert.Equal(new[] { 11, 3, 1 }, Ids(Resource.Id.ColorListGridView));
        }

        [Fact]
        public void Images_OfGridAndDetail_ShowOnceLoaded()
        {
            OpenNewestDetail();

            var detail = Assert.IsType<BitmapDrawable>(Find<ImageView>(Resource.Id.detailImage).Drawable).Bitmap;
            // The detail view holds the full 160x90 bitmap while a similar-grid cell holds a 64x36
            // thumbnail, so each view is shown to load its own image size.
            Assert.Equal((160, 90), (detail.Width, detail.Height));
            var cell = Find<GridView>(Resource.Id.similarGridView).GetChildAt(0).FindViewById<ImageView>(Resource.Id.WallpaperImageView);
            var thumbnail = Assert.IsType<BitmapDrawable>(cell.Drawable).Bitmap;
            Assert.Equal((64, 36), (thumbnail.Width, thumbnail.Height));
        }
    }
}
