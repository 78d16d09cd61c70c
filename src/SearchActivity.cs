/*
 * Runs a wallpaper search for the "Query" intent extra and shows the results in a grid, or a
 * not-found panel when the query is empty or nothing matches. LoadWallpapers awaits
 * App.ViewModel.GetSearchWallpapers and reads the shared App.ViewModel.SearchWallpapers result.
 * The toolbar search view can submit a new query, which replaces QueryString and reruns the same
 * load. A tapped result passes that shared list and its position to WallpaperDetailActivity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.Res;

namespace WallpaperStudio10
{
    [Activity(Label = "Wallpaper Studio 10", Theme = "@style/MyTheme")]
    public class SearchActivity : Android.Support.V7.App.AppCompatActivity
    {
        #region Global Variables

        private Android.Support.V7.Widget.Toolbar mToolbar;  
        private ProgressBar LoadingProgressBar;
        private GridView SearchListGridView;
        private LinearLayout NotFoundPanel;

        /// <summary>
        /// The current search text; LoadWallpapers reads it, so it must be set before each call.
        /// </summary>
        private string QueryString;

        #endregion

        #region Load and Destroy Method

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Layout_SearchList);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.loading_progress_bar);
            SearchListGridView = FindViewById<GridView>(Resource.Id.grid_list_view);
            SearchListGridView.ItemClick += SearchListGridView_ItemClick;
            NotFoundPanel = FindViewById<LinearLayout>(Resource.Id.panel_not_found);

            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            QueryString = this.Intent.GetStringExtra("Query") ?? "";
            // An empty or missing query skips the fetch and shows the not-found panel straight
            // away.
            if(!string.IsNullOrEmpty(QueryString))
            {
                SupportActionBar.Title = "Search | '" + QueryString + "'";
                LoadWallpapers();
            }
            else
            {
                SearchListGridView.Visibility = ViewStates.Gone;
                NotFoundPanel.Visibility = ViewStates.Visible;
            }
            
        }

        #endregion



        #region LoadWallpapers Method

        /// <summary>
        /// Shows the grid with a fresh adapter when results exist, otherwise the not-found panel;
        /// the progress bar is hidden either way.
        /// </summary>
        async void LoadWallpapers()
        {
            await App.ViewModel.GetSearchWallpapers(QueryString);
            

            if (App.ViewModel.SearchWallpapers.Wallpapers.Count != 0)
            {
                WallpaperAdapter madapter = new WallpaperAdapter(this, App.ViewModel.SearchWallpapers);
                this.SearchListGridView.Adapter = madapter;
                SearchListGridView.Visibility = ViewStates.Visible;
                NotFoundPanel.Visibility = ViewStates.Gone;
            }
            else
            {
                SearchListGridView.Visibility = ViewStates.Gone;
                NotFoundPanel.Visibility = ViewStates.Visible;
            }
            LoadingProgressBar.Visibility = ViewStates.Gone;

        }

        #endregion

        #region SearchListGridView Event

        /// <summary>
        /// Copies the search results into the shared detail group and passes the tapped index in
        /// "navPackage".
        /// </summary>
        void SearchListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;

            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperStudio10.ViewModels.WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.SearchWallpapers.Wallpapers;

            var WallpaperDetailIntent = new Android.Content.Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            WallpaperDetailIntent.PutExtra("navPackage", position);
            StartActivity(WallpaperDetailIntent);
        }

        #endregion

        #region On Options Item Selected Event

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    return true;
                
            }

            return base.OnOptionsItemSelected(item);
        }

        #endregion

        #region Action Bar Menu

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_search, menu);
            IMenuItem item = menu.FindItem(Resource.Id.action_search);
            View mActionView = MenuItemCompat.GetActionView(item);
            Android.Support.V7.Widget.SearchView _searchView = mActionView.JavaCast<Android.Support.V7.Widget.SearchView>();

            // Expands the search field and fills it with the current query without submitting it,
            // then clears focus so the field is not left active.
            item.ExpandActionView();
            _searchView.SetQuery(QueryString, false);
            _searchView.ClearFocus();

          
            // A submit sets QueryString and the title first, then hides both the grid and the
            // not-found panel and shows the progress bar, so only the spinner is visible until
            // LoadWallpapers finishes. Setting Handled marks the submission as dealt with here.
            _searchView.QueryTextSubmit += (sender, e) =>
            {
                QueryString = e.Query;
                SupportActionBar.Title = "Search | '" + QueryString + "'";
                NotFoundPanel.Visibility = ViewStates.Gone;
                SearchListGridView.Visibility = ViewStates.Gone;
                LoadingProgressBar.Visibility = ViewStates.Visible;
                LoadWallpapers();

                _searchView.ClearFocus();

                e.Handled = true;
            };
            
            

            // Returning true keeps the inflated menu shown.
            return true;
        }

        #endregion


    }
}
