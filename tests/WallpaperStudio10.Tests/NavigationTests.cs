using Android.App;
using Android.Gms.Analytics;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class NavigationTests : AppTest
    {
        // The fragment shown in the main frame: the one added, whose view the frame holds.
        static Fragment Shown()
        {
            // Single fails the test if more than one fragment, or none, has been added, so a
            // replaced fragment must have been removed.
            var fragment = Host.Top.FragmentManager.Fragments.Single();
            Assert.Same(fragment.View, Find<FrameLayout>(Resource.Id.mainFrameLayout).GetChildAt(0));
            return fragment;
        }

        static bool DrawerOpen => Find<DrawerLayout>(Resource.Id.drawer_layout).IsDrawerOpen(Find<RecyclerView>(Resource.Id.mainNavigationLinks));

        [Theory]
        [InlineData(2, "Categories", typeof(CategoriesFragment))]
        [InlineData(3, "Top Publishers", typeof(TopPublishersFragment))]
        [InlineData(4, "Favorites", typeof(FavoritesFragment))]
        [InlineData(5, "Folders", typeof(FoldersFragment))]
        [InlineData(6, "History", typeof(HistoryFragment))]
        [InlineData(7, "Account", typeof(AccountFragment))]
        [InlineData(8, "Settings", typeof(SettingsFragment))]
        public void DrawerEntry_ShowsItsFragmentAndTitle_AndHomeEntryReturns(int position, string title, Type fragmentType)
        {
            Open(position);
            Assert.Equal(title, Host.Title);
            Assert.IsType(fragmentType, Shown());

            // Position 1 is the Home entry, and position 0 is the drawer header.
            Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), 1);
            Assert.Equal("Home", Host.Title);
            Assert.IsType<HomeFragment>(Shown());
        }

        [Fact]
        public void SameDrawerEntryAgain_OnlyClosesTheDrawer()
        {
            Open(4);
            var favorites = Shown();
            // The toolbar's home button opens the drawer.
            Host.ChooseOptionsItem(Android.Resource.Id.Home);
            Assert.True(DrawerOpen);

            Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), 4);

            Assert.False(DrawerOpen);
            // The same fragment instance stays, so nothing was rebuilt.
            Assert.Same(favorites, Shown());
        }

        [Fact]
        public void Back_ElsewhereReturnsHome_OnHomeLeaves()
        {
            Open(6);
            var main = Host.Top;

            Host.Back();
            Assert.Same(main, Host.Top);
            Assert.Equal("Home", Host.Title);
            Assert.IsType<HomeFragment>(Shown());

            Host.Back();
            // A second Back on Home finishes the activity, leaving nothing on top.
            Assert.Null(Host.Top);
        }

        [Theory]
        [InlineData(4, "Favorites", typeof(FavoritesFragment))]
        [InlineData(2, "Categories", typeof(CategoriesFragment))]
        public void Rotation_KeepsTheShownFragmentAndTitle(int position, string title, Type fragmentType)
        {
            Open(position);

            Host.Rotate();

            Assert.Equal(title, Host.Title);
            Assert.IsType(fragmentType, Shown());
            // Back still returns to Home after rotating, so the restored screen counts as "not
            // Home".
            Host.Back();
            Assert.Equal("Home", Host.Title);
        }

        [Fact]
        public void EachScreen_SendsItsPageName()
        {
            Open(2);
            foreach (int position in new[] { 3, 4, 5, 6 })
                Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), position);
            Host.Back();

            // "Home Page" is sent once at launch and again when Back returns to Home. There is one
            // entry per screen shown, with no repeats.
            Assert.Equal(new[] { "Home Page", "Categories", "Top Publishers", "Favorites", "Folders", "History", "Home Page" }, GoogleAnalytics.Hits);
        }
    }
}
