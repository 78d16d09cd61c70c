/*
 * Shows the wallpaper history from App.ViewModel.HistoryWallpapers in a grid, refreshed through
 * GetHistoryWallpapers on every resume. The no-history panel is shown when the list is empty. A
 * tap stores the whole history list as the view model's CurrentDetailWallpaperGroup and opens
 * WallpaperDetailActivity with the tapped index as "navPackage".
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace WallpaperStudio10
{
    public class HistoryFragment : Fragment
    {
        GridView HistoryGridView;
        ProgressBar LoadingProgressBar;
        LinearLayout NoHistoryPanel; 

        public static Fragment NewInstance()
        {
            var fragment = new HistoryFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.history_fragment, container, false);

            // HistoryGridView
            HistoryGridView = view.FindViewById<GridView>(Resource.Id.history_gridview);
            HistoryGridView.ItemClick += HistoryGridView_ItemClick;

            // LoadingProgressBar
            LoadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.loading_progressBar);

            // NoHistoryPanel
            NoHistoryPanel = view.FindViewById<LinearLayout>(Resource.Id.no_history_panel);

            return view;
        }

        private void HistoryGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;

            // Save the results
            App.ViewModel.CurrentDetailWallpaperGroup = new ViewModels.WallpaperGroup();
            // The detail screen receives the full history list together with the tapped index, not
            // just the single tapped wallpaper.
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.HistoryWallpapers.Wallpapers;

            // Open the Wallpaper detail page
            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }

        /// <summary>
        /// Fetches the history first and hides the spinner before choosing between the empty panel
        /// and a new WallpaperAdapter, so an empty history never gets an adapter.
        /// </summary>
        private void LoadWallpapers()
        {
            App.ViewModel.GetHistoryWallpapers();
                       
            LoadingProgressBar.Visibility = ViewStates.Gone;
            if (App.ViewModel.HistoryWallpapers.Wallpapers.Count == 0) //empty
            {
                HistoryGridView.Visibility = ViewStates.Gone;
                NoHistoryPanel.Visibility = ViewStates.Visible;
            }
            else
            {
                HistoryGridView.Visibility = ViewStates.Visible;
                NoHistoryPanel.Visibility = ViewStates.Gone;               
                var adapter = new WallpaperAdapter(this.Activity, App.ViewModel.HistoryWallpapers);
                HistoryGridView.Adapter = adapter;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloading here means history added on other screens appears when the user comes
            // back. The page name "History" is then reported through GAService.
            LoadWallpapers();
            GAService.GetGASInstance().Track_App_Page("History");
        }

        /// <summary>
        /// Only the base state is saved; the grid is rebuilt from the view model on the next
        /// resume.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }
    }
}
