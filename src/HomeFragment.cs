/*
 * Builds the home screen: a sideways strip of the latest wallpapers above four popular grids for
 * today, the week, the month and all time. OnCreateView finds the views, wires the click handlers
 * and hides the main panel. LoadData then fills any empty collections of the shared App.ViewModel,
 * binds the adapters and shows the panel. A tapped picture puts its source list into
 * App.ViewModel.CurrentDetailWallpaperGroup and opens WallpaperDetailActivity with the tapped
 * position, so the list and the index must come from the same group. Each "show all" link opens
 * MainListActivity with a group key that it switches on.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Newtonsoft.Json;

using System.Xml.Serialization;


using Android.Support.Design.Widget;
using WallpaperStudio10.ViewModels;


namespace WallpaperStudio10
{
    public class HomeFragment : Android.App.Fragment 
    {


        private RecyclerView _recyclerView;
        private RecyclerView.LayoutManager _layoutManager;
        /// <summary>
        /// Created in LoadData once data is present; its ItemClick reports the tapped position in
        /// the latest strip to OnItemClick.
        /// </summary>
        private LatestWallpaperRecyclerViewAdapter _adapter;
        private ProgressBar LoadingProgressBar;
        private GridView TodayPopularGridView;
        private GridView WeekPopularGridView;
        private GridView MonthPopularGridView;
        private GridView AllPopularGridView;
        /// <summary>
        /// Stays Gone from OnCreateView until LoadData has bound every adapter, so the user sees
        /// the progress bar instead of half-filled grids.
        /// </summary>
        private LinearLayout MainPanel;
        private TextView LatestShowAll;
        private TextView DayShowAll;
        private TextView WeekShowAll;
        private TextView MonthShowAll;
        private TextView AllShowAll;
       

        public HomeFragment()
        {

        }

        /// <summary>
        /// Arguments is an empty Bundle, so the fragment has an arguments object with nothing in
        /// it; MainActivity.SwitchFragment uses this factory for Home and for its fallback case.
        /// </summary>
        public static Android.App.Fragment NewInstance()
        {
            var homeFrag = new HomeFragment { Arguments = new Bundle() };
            return homeFrag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_home, container, false);

            LoadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.homeLoadingProgressBar);

            _layoutManager = new LinearLayoutManager(Android.App.Application.Context, LinearLayoutManager.Horizontal, false);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.homeMainRecyclerView);
            _recyclerView.SetLayoutManager(_layoutManager);

            TodayPopularGridView = view.FindViewById<GridView>(Resource.Id.homeTodayPopularGridView);
            TodayPopularGridView.ItemClick += TodayPopularGridView_ItemClick;

            WeekPopularGridView = view.FindViewById<GridView>(Resource.Id.homeWeekPopularGridView);
            WeekPopularGridView.ItemClick += WeekPopularGridView_ItemClick;

            MonthPopularGridView = view.FindViewById<GridView>(Resource.Id.homeMonthPopularGridView);
            MonthPopularGridView.ItemClick += MonthPopularGridView_ItemClick;

            AllPopularGridView = view.FindViewById<GridView>(Resource.Id.homeAllPopularGridView);
            AllPopularGridView.ItemClick += AllPopularGridView_ItemClick;

            LatestShowAll = view.FindViewById<TextView>(Resource.Id.homeLatestShowAll);
            LatestShowAll.Click += LatestShowAll_Click;

            DayShowAll = view.FindViewById<TextView>(Resource.Id.homeDayShowAll);
            DayShowAll.Click += DayShowAll_Click;

            WeekShowAll = view.FindViewById<TextView>(Resource.Id.homeWeekShowAll);
            WeekShowAll.Click += WeekShowAll_Click;

            MonthShowAll = view.FindViewById<TextView>(Resource.Id.homeMonthShowAll);
            MonthShowAll.Click += MonthShowAll_Click;

            AllShowAll = view.FindViewById<TextView>(Resource.Id.homeAllShowAll);
            AllShowAll.Click += AllShowAll_Click;


            MainPanel = view.FindViewById<LinearLayout>(Resource.Id.homeMainPanel);
            // Shown again only at the very end of LoadData.
            MainPanel.Visibility = ViewStates.Gone;

            // LoadData is async void, so it returns at its first await and the view is handed back
            // while data may still be loading.
            LoadData();


            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so coming back from a list or detail screen logs another Home
            // Page view.
            GAService.GetGASInstance().Track_App_Page("Home Page");
        }

        /// <summary>
        /// The extra is one of latest, day, week, month or all; MainListActivity chooses its title,
        /// analytics page and data source by this exact string, so both sides must change together.
        /// </summary>
        protected void LatestShowAll_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainListActivity));
            intent.PutExtra("WallpaperGroupType", "latest");
            StartActivity(intent);
        }
        protected void DayShowAll_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainListActivity));
            intent.PutExtra("WallpaperGroupType", "day");
            StartActivity(intent);
        }

        protected void WeekShowAll_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainListActivity));
            intent.PutExtra("WallpaperGroupType", "week");
            StartActivity(intent);
        }

        protected void MonthShowAll_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainListActivity));
            intent.PutExtra("WallpaperGroupType", "month");
            StartActivity(intent);
        }

        protected void AllShowAll_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(MainListActivity));
            intent.PutExtra("WallpaperGroupType", "all");
            StartActivity(intent);
        }

        /// <summary>
        /// MainGroups index 3 is the all-time group, the same one LoadData binds to
        /// AllPopularGridView. A fresh WallpaperGroup gets that group's wallpaper list, and the
        /// grid position goes out as navPackage; tapping the third picture, for example, sends 2.
        /// </summary>
        protected void AllPopularGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = e.Position;
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.MainWallpaperGroups.MainGroups[3].Wallpapers;


            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }

        /// <summary>
        /// Same flow with MainGroups index 2, the group bound to the monthly grid.
        /// </summary>
        protected void MonthPopularGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = e.Position;
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.MainWallpaperGroups.MainGroups[2].Wallpapers;


            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }

        /// <summary>
        /// Same flow with MainGroups index 1, the group bound to the weekly grid.
        /// </summary>
        protected void WeekPopularGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = e.Position;
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.MainWallpaperGroups.MainGroups[1].Wallpapers;


            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }

        /// <summary>
        /// Same flow with MainGroups index 0, the group bound to the daily grid.
        /// </summary>
        protected void TodayPopularGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var position = e.Position;
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.MainWallpaperGroups.MainGroups[0].Wallpapers;
            

            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }


        /// <summary>
        /// Fetches only what is missing: each view-model collection is loaded only when its count
        /// is zero, so a new HomeFragment reuses data App.ViewModel already holds. After the
        /// awaits, MainGroups must contain at least four groups, because indexes 0 to 3 are read
        /// without a check.
        /// </summary>
        private async void LoadData()
        {
            if (App.ViewModel.MainWallpaperGroups.MainGroups.Count == 0)
            {
                await App.ViewModel.GetMainPageData();
            }


            if (App.ViewModel.LatestWallpaperGroupMainPage.Wallpapers.Count == 0)
            {
                await App.ViewModel.GetLatestWallpapersMainPage();
            }

            if (App.ViewModel.WallpaperCategories.Categories.Count == 0)
            {
                await App.ViewModel.GetWallpaperCategories();
            }

            // The column count follows the orientation MainActivity stored in
            // Common.deviceOrientation: 2 for portrait and 4 for any other value.
            int colNumber = 0;
            if (Common.deviceOrientation == "portrait")
            {
                colNumber = 2;
            }
            else
            {
                colNumber = 4;
            }

            _adapter = new LatestWallpaperRecyclerViewAdapter(Android.App.Application.Context, App.ViewModel.LatestWallpaperGroupMainPage);
            _adapter.ItemClick += OnItemClick;
            _recyclerView.SetAdapter(_adapter);

            var layoutParams = _recyclerView.LayoutParameters;
            // The height is the width divided by 1.777..., which is the width times 9/16. A 1080
            // pixel wide screen gives 607.5, and the cast truncates it to 607.
            double x = Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels / 1.7777777777777777777777777777;
            layoutParams.Height = (int)x;
            _recyclerView.LayoutParameters = layoutParams;





            var todayPopularAdapter = new WallpaperAdapter(Android.App.Application.Context, App.ViewModel.MainWallpaperGroups.MainGroups[0]);
            TodayPopularGridView.Adapter = todayPopularAdapter;
            // Each grid gets its adapter first and then this call with the same group's wallpaper
            // count and colNumber, so the count and the adapter must use the same MainGroups
            // index.
            Helper.GetListViewSize(this.TodayPopularGridView, App.ViewModel.MainWallpaperGroups.MainGroups[0].Wallpapers.Count, colNumber);


            var weekPopularAdapter = new WallpaperAdapter(Android.App.Application.Context, App.ViewModel.MainWallpaperGroups.MainGroups[1]);
            WeekPopularGridView.Adapter = weekPopularAdapter;
            Helper.GetListViewSize(this.WeekPopularGridView, App.ViewModel.MainWallpaperGroups.MainGroups[1].Wallpapers.Count, colNumber);


            var monthPopularAdapter = new WallpaperAdapter(Android.App.Application.Context, App.ViewModel.MainWallpaperGroups.MainGroups[2]);
            MonthPopularGridView.Adapter = monthPopularAdapter;
            Helper.GetListViewSize(this.MonthPopularGridView, App.ViewModel.MainWallpaperGroups.MainGroups[2].Wallpapers.Count, colNumber);

            AllPopularGridView.Adapter = null;
            var allPopularAdapter = new WallpaperAdapter(Android.App.Application.Context, App.ViewModel.MainWallpaperGroups.MainGroups[3]);
            AllPopularGridView.Adapter = allPopularAdapter;
            Helper.GetListViewSize(this.AllPopularGridView, App.ViewModel.MainWallpaperGroups.MainGroups[3].Wallpapers.Count, colNumber);

            // Reached only after every await and binding; if a fetch throws, the panel stays
            // hidden and the progress bar keeps showing.
            LoadingProgressBar.Visibility = ViewStates.Gone;
            MainPanel.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Handles taps on the latest strip with the same detail flow as the grids, taking the list
        /// from LatestWallpaperGroupMainPage, the group the recycler adapter was built from.
        /// </summary>
        void OnItemClick(object sender, int e)
        {
            var position = e;
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.LatestWallpaperGroupMainPage.Wallpapers;

            var intent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }
    }

   

}
