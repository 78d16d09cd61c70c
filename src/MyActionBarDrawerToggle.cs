/*
 * The drawer toggle MainActivity ties to its toolbar: the home button opens and closes the drawer
 * with the given open and close descriptions.
 */
using Android.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;

namespace WallpaperStudio10
{
    public class MyActionBarDrawerToggle : ActionBarDrawerToggle
    {
        public MyActionBarDrawerToggle(Activity host, DrawerLayout drawerLayout, int openedResource, int closedResource)
            : base(host, drawerLayout, openedResource, closedResource)
        {
        }
    }
}
