/*
 * Checks what Home shows once its data has loaded: the latest strip with its ratings from the test
 * backend, and four popular grids whose heights come from their row counts. It also checks that
 * leaving Home before its data arrives does not pull the user back, and that each "show all" link
 * opens a list screen with its title and wallpaper ids. Expected ids and ratings come from the
 * shared test backend.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class HomeTests : AppTest
    {
        [Fact]
        public void Home_FillsLatestStripAndGridsSizedByRows()
        {
            Host.Launch();

            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.homeMainPanel).Visibility);
            Assert.Equal(ViewStates.Gone, Find<ProgressBar>(Resource.Id.homeLoadingProgressBar).Visibility);
            var strip = Find<RecyclerView>(Resource.Id.homeMainRecyclerView);
            // ChildCount counts only the strip items on screen, and six of them are expected.
            var ratings = Enumerable.Range(0, strip.ChildCount).Select(i => strip.GetChildAt(i).FindViewById<TextView>(Resource.Id.numberOfViewText).Text);
            Assert.Equal(new[] { 11, 10, 9, 8, 7, 6 }.Select(id => Backend.BackendServer.Rating(id).ToString()), ratings);
            Assert.Equal(607, strip.LayoutParameters.Height);
            // A grid item is (1080 / 2) / 16 * 9 = 303 high; two columns, so ceil(n / 2) rows.
            foreach (var (grid, ids) in new[]
            {
                (Resource.Id.homeTodayPopularGridView, new[] { 10, 11 }),
                (Resource.Id.homeWeekPopularGridView, new[] { 8, 9, 10, 11 }),
                (Resource.Id.homeMonthPopularGridView, new[] { 5, 6, 7, 8 }),
                (Resource.Id.homeAllPopularGridView, new[] { 1, 2, 3, 6 }),
            })
            {
                // Sorted because a grid's order follows ratings, while its set of ids is fixed.
                // For example, 4 ids give (4 + 1) / 2 = 2 rows, or 606 pixels, and 2 ids give 1
                // row, or 303.
                Assert.Equal(ids, Ids(grid).Order());
                Assert.Equal(303 * ((ids.Length + 1) / 2), Find<GridView>(grid).LayoutParameters.Height);
            }
        }

        [Fact]
        public void Home_LeftBeforeItsDataArrives_NextScreenStays()
        {
            // Favorites is picked as soon as Home is shown, while Home's data is still on its way.
            Host.Run(() =>
            {
                Application.Context.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                // Queued onto the same looper, so it runs only after the activity has begun to
                // build its content.
                PickFavoritesOnceHomeShows();
            });

            Assert.Equal("Favorites", Host.Title);
            Assert.NotNull(Host.Content.FindViewById(Resource.Id.FavGridView));
        }

        /// <summary>
        /// Retries by posting itself again instead of recursing directly, so the stack does not
        /// grow while waiting. Content can be null before the activity sets its view, which the
        /// null-conditional handles. Adapter position 4 is the Favorites entry.
        /// </summary>
        static void PickFavoritesOnceHomeShows() => SynchronizationContext.Current.Post(_ =>
        {
            if (Host.Content?.FindViewById(Resource.Id.homeMainPanel) == null)
                PickFavoritesOnceHomeShows();
            else
                Find<RecyclerView>(Resource.Id.mainNavigationLinks).FindViewHolderForAdapterPosition(4).ItemView.PerformClick();
        }, null);

        [Theory]
        [InlineData(Resource.Id.homeLatestShowAll, "Latest wallpapers", "11,10,9,8,7,6,5,4,3,2,1")]
        [InlineData(Resource.Id.homeDayShowAll, "Daily popular", "10,11")]
        [InlineData(Resource.Id.homeWeekShowAll, "Weekly popular", "8,9,10,11")]
        [InlineData(Resource.Id.homeMonthShowAll, "Monthly popular", "5,6,7,8,9,10,11")]
        [InlineData(Resource.Id.homeAllShowAll, "All time popular", "1,2,3,4,5,6,7,8,9,10,11")]
        public void ShowAll_OpensListWithTitleAndGrid(int link, string title, string ids)
        {
            Host.Launch();

            Host.Tap(Find<TextView>(link));

            Assert.IsType<MainListActivity>(Host.Top);
            Assert.Equal(title, Host.Title);
            // Popular lists follow the ratings, which other tests' likes may move: compared as sets.
            var shown = Ids(Resource.Id.mainListGridView);
            // Only the latest list keeps its shown order; every popular list is sorted before
            // joining.
            Assert.Equal(ids, string.Join(",", link == Resource.Id.homeLatestShowAll ? shown : shown.Order().ToArray()));
        }
    }
}
