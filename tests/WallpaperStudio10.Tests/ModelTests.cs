/*
 * Calls WallpaperModel directly for the operations that no screen triggers, after Launch has built
 * the model, and checks both the test backend and the model's cached lists. Each call goes through
 * Await or Host.Run, so it runs on the app's looper. Some tests seed the favorites or history
 * files before launching, so the model reads them at start. The backend is shared across tests, so
 * any state a test changes on it is put back.
 */
using Android.App;
using WallpaperStudio10.ViewModels;
using Xunit;

namespace WallpaperStudio10.Tests
{
    // WallpaperModel's public calls that no screen makes, run on the looper as the app would.
    public class ModelTests : AppTest
    {
        static WallpaperModel Model => App.ViewModel;

        [Fact]
        public void LikeWallpaper_RaisesRatingOnServerAndInCachedListsOnce()
        {
            // A fresh device id for each run means earlier likes from other runs cannot block this
            // one.
            Host.AndroidId = "model-like-" + Guid.NewGuid().ToString("N");
            Host.Launch();
            var latest = Model.LatestWallpaperGroupMainPage.Wallpapers.Single(w => w.Id == 11);
            var day = Model.MainWallpaperGroups.MainGroups[0].Wallpapers.Single(w => w.Id == 11);
            var (server, shown, inDay) = (Backend.BackendServer.Rating(11), latest.Rating, day.Rating);

            // Liking twice from the same device raises the rating only once. Both cached copies of
            // wallpaper 11 change, not only the object that was passed in.
            Await(() => Model.LikeWallpaper(latest));
            Await(() => Model.LikeWallpaper(latest));

            Assert.Equal(server + 1, Backend.BackendServer.Rating(11));
            Assert.Equal(shown + 1, latest.Rating);
            Assert.Equal(inDay + 1, day.Rating);
        }

        [Fact]
        public void ActivateDeactivateWallpaper_ServerKeepsState_UnknownIdFails()
        {
            Host.Launch();
            try
            {
                Assert.True(Await(() => Model.ActivateDeactivateWallpaper(12, 1)));
                Assert.Equal(1, Backend.BackendServer.Active(12));
                // An id the backend does not know makes the call return false rather than throw.
                Assert.False(Await(() => Model.ActivateDeactivateWallpaper(999, 1)));
            }
            finally
            {
                // Resets wallpaper 12 to inactive even if an assertion failed, so other tests
                // still see the backend's starting state.
                Await(() => Model.ActivateDeactivateWallpaper(12, 0));
            }
        }

        [Fact]
        public void GetMatchingTags_AfterGetTags_ContainingQueryStartingOnesFirst()
        {
            Host.Launch();
            // GetMatchingTags only searches the tags that GetTags has already fetched.
            Await(() => Model.GetTags());

            // Matching ignores case. Tags that start with the query come before tags that only
            // contain it, so "forest" comes last.
            Assert.Equal(new[] { "stars", "street", "forest" }, Model.GetMatchingTags("St").Select(t => t.Tag));
        }

        [Fact]
        public void GetPublisherWallpapers_ListsAllOfThePublishersOwnIncludingInactive()
        {
            Host.Launch();
            Await(() => Model.GetPublisherWallpapers("2"));

            Assert.Equal(new[] { 12, 9, 8, 4, 2 }, Model.PublisherWallpapers.Wallpapers.Select(w => w.Id));
        }

        [Fact]
        public void GetPromotedWallpaperGroup_ListsCategoryAndMarksFavorites()
        {
            // Written before Launch, so the model loads this favorite when it starts.
            File.WriteAllText(Path.Combine(Home, Common.FavKey), "[{\"Id\":3}]");
            Host.Launch();
            Await(() => Model.GetPromotedWallpaperGroup(new WallpaperCategory { DefaultName = "space" }));

            var wallpapers = Model.PromotedWallpaperGroupMainPage.Wallpapers;
            Assert.Equal(new[] { 9, 5, 3 }, wallpapers.Select(w => w.Id));
            Assert.Equal(new[] { false, false, true }, wallpapers.Select(w => w.IsInFavorite));
        }

        [Fact]
        public void ClearHistory_DeletesFileAndEmptiesList()
        {
            string file = Path.Combine(Home, Common.HistoryKey);
            File.WriteAllText(file, "[{\"Id\":3},{\"Id\":7}]");
            // The history file is seeded first, so opening History loads its two entries.
            Open(6);
            Assert.Equal(2, Model.HistoryWallpapers.Wallpapers.Count);

            Host.Run(() => Model.ClearHistory());

            Assert.False(File.Exists(file));
            Assert.Empty(Model.HistoryWallpapers.Wallpapers);
        }
    }
}
