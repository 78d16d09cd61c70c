/*
 * Checks that launch shows the drawer header with the profile name, followed by the eight
 * navigation links in the order other tests use as positions 1 to 8, and sets the title to Home.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void Start_ShowsDrawerLinksUnderHeaderAndTitleHome()
        {
            Host.Launch();

            var drawer = Find<RecyclerView>(Resource.Id.mainNavigationLinks);
            var header = drawer.GetChildAt(0);
            Assert.Equal("Test Test", header.FindViewById<TextView>(Resource.Id.drawer_profile_name_text_view).Text);
            // Child 0 is the header, so the links start at child 1.
            var links = Enumerable.Range(1, drawer.ChildCount - 1)
                .Select(i => drawer.GetChildAt(i).FindViewById<TextView>(Resource.Id.NavLinkLabel).Text);
            Assert.Equal(new[] { "Home", "Categories", "Top Publishers", "Favorites", "Folders", "History", "Account", "Settings" }, links);
            Assert.Equal("Home", Host.Title);
        }
    }
}
