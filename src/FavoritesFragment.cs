/*
 * Shows the saved favorite wallpapers in a grid, or a placeholder panel when there are none, and
 * opens WallpaperDetailActivity for a tapped one. The list is reloaded from App.ViewModel on every
 * resume, so changes made on other screens show when the user returns. A tap passes the tapped
 * index as navPackage and sets App.ViewModel.CurrentDetailWallpaperGroup to the favorites list the
 * grid shows.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
	public class FavoritesFragment : Android.App.Fragment
	{
        GridView FavoriteGridView;
        ProgressBar LoadingProgressBar;
        LinearLayout NoFavPanel;

        public FavoritesFragment()
        {

        }

        public static Android.App.Fragment NewInstance()
		{
			var frag = new FavoritesFragment();
			return frag;
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var view = inflater.Inflate(Resource.Layout.element_fragment_favorites, container, false);

            FavoriteGridView = view.FindViewById<GridView>(Resource.Id.FavGridView);
            FavoriteGridView.ItemClick += FavoriteGridView_ItemClick;
            LoadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.loadingProgressBar);
            NoFavPanel = view.FindViewById<LinearLayout>(Resource.Id.NoFavPanel);

            return view;
        }

		void FavoriteGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			int navPackage = e.Position;

			App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.FavoriteWallpapers.Wallpapers;

			Intent newIntent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            newIntent.PutExtra("navPackage", navPackage);
			StartActivity(newIntent);
		}

        void LoadWallpapers()
        {
            // The list is read right after this call, with no await, so the code expects
            // FavoriteWallpapers to be filled when the call returns.
            App.ViewModel.GetFavoriteWallpapers();
            LoadingProgressBar.Visibility = ViewStates.Gone;

            // Exactly one of the grid and NoFavPanel is visible. An empty list shows the panel;
            // otherwise the grid gets a new adapter over the current favorites.
            if (App.ViewModel.FavoriteWallpapers.Wallpapers.Count == 0)
            {
                FavoriteGridView.Visibility = ViewStates.Gone;
                NoFavPanel.Visibility = ViewStates.Visible;
            }
            else
            {
                FavoriteGridView.Visibility = ViewStates.Visible;
                NoFavPanel.Visibility = ViewStates.Gone;

                WallpaperAdapter wallpaperAdapter = new WallpaperAdapter(this.Activity, App.ViewModel.FavoriteWallpapers);
                FavoriteGridView.Adapter = wallpaperAdapter;
            }

        }

        public override void OnResume()
        {
            base.OnResume();

            // Loading here rather than in OnCreateView refreshes the grid each time the fragment
            // returns to the foreground, such as after the detail screen closes.
            LoadWallpapers();

            GAService.GetGASInstance().Track_App_Page("Favorites");
        }

		public override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
		}
	}
}
