/*
 * Shows one full grid of wallpapers chosen by the WallpaperGroupType extra that HomeFragment
 * sends: latest, day, week, month or all. OnCreate sets the toolbar title from that key and starts
 * LoadWallpapers, which fills the grid from App.ViewModel, and OnResume logs the matching
 * analytics page. A tapped picture opens WallpaperDetailActivity with its position, after the list
 * the grid shows has been placed in CurrentDetailWallpaperGroup.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;


using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
    [Activity(Label = "Wallpaper Studio 10", Theme = "@style/MyTheme")]
    public class MainListActivity : AppCompatActivity
    {
        private Android.Support.V7.Widget.Toolbar mToolbar;
        private ProgressBar LoadingProgressBar;
        private GridView MainListGridView;
        private string WallpaperGroupType;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.mainList_layout);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.mainToolbar);
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.mainListLoadingProgressBar);
            MainListGridView = FindViewById<GridView>(Resource.Id.mainListGridView);

            SetSupportActionBar(mToolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            // A missing extra becomes an empty string, which matches no case below. The title
            // stays the activity label, nothing is logged on resume, and LoadWallpapers treats it
            // as a popular type.
            WallpaperGroupType = Intent.GetStringExtra("WallpaperGroupType") ?? "";

            switch (WallpaperGroupType)
            {
                case "latest":
                    SupportActionBar.Title = "Latest wallpapers";
                    break;
                case "all":
                    SupportActionBar.Title = "All time popular";
                    break;
                case "day":
                    SupportActionBar.Title = "Daily popular";
                    break;
                case "week":
                    SupportActionBar.Title = "Weekly popular";
                    break;
                case "month":
                    SupportActionBar.Title = "Monthly popular";
                    break;
            }

            MainListGridView.ItemClick += MainListGridView_ItemClick;

            // async void, so it returns at its first await and OnCreate finishes while data loads.
            LoadWallpapers();

        }

        protected override void OnResume()
        {
            base.OnResume();

            var title = WallpaperGroupType;
            switch (title)
            {

                case "latest":
                    GAService.GetGASInstance().Track_App_Page("Latest Wallpapers");
                    break;
                case "all":
                    GAService.GetGASInstance().Track_App_Page("All time popular");
                    break;
                case "day":
                    GAService.GetGASInstance().Track_App_Page("Daily popular");
                    break;
                case "week":
                    GAService.GetGASInstance().Track_App_Page("Weekly popular");
                    break;
                case "month":
                    GAService.GetGASInstance().Track_App_Page("Monthly popular");
                    break;
                default:

                    break;
            }

        }


        /// <summary>
        /// Latest data is fetched only when the cached group is empty, while popular data is
        /// fetched on every call into the shared PopularWallpapers group. The adapter is set only
        /// for a non-empty list, but the progress bar is hidden either way, so an empty result
        /// leaves a blank grid.
        /// </summary>
        private async void LoadWallpapers()
        {

            if (WallpaperGroupType == "latest")
            {
                if (App.ViewModel.LatestWallpaperGroup.Wallpapers.Count == 0)
                {
                    await App.ViewModel.GetLatestWallpaperGroup();
                }

                if (App.ViewModel.LatestWallpaperGroup.Wallpapers.Count != 0)
                {
                    var wallpaperGridAdapter = new WallpaperAdapter(this, App.ViewModel.LatestWallpaperGroup);
                    MainListGridView.Adapter = wallpaperGridAdapter;
                }


            }
            else
            {
                await App.ViewModel.GetPopularWallpapers(WallpaperGroupType);
                
                if (App.ViewModel.PopularWallpapers.Wallpapers.Count != 0)
                {
                    var wallpaperGridAdapter = new WallpaperAdapter(this, App.ViewModel.PopularWallpapers);
                    MainListGridView.Adapter = wallpaperGridAdapter;

                }
            }

            LoadingProgressBar.Visibility = ViewStates.Gone;
        }

        //column item clicked
        protected void MainListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = e.Position;
         
            // The list must be the same group LoadWallpapers bound, so the position sent as
            // navPackage selects the tapped picture; the fifth cell, for example, sends 4.
            if (WallpaperGroupType == "latest")
            {
                App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
                App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.LatestWallpaperGroup.Wallpapers;
            }
            else
            {
                App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
                App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.PopularWallpapers.Wallpapers;
            }


            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            //back button pressed
            if (id == Android.Resource.Id.Home)
            {
                this.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

    }
}
