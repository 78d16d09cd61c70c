/*
 * Shows the wallpaper categories in a grid and opens CategoriesListActivity for the tapped one.
 * Categories are fetched into the shared App.ViewModel only while its list is empty, so later
 * starts reuse the loaded list. The tapped category travels to the next activity as JSON in the
 * categoryData extra, which that activity deserializes back.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

using Newtonsoft.Json;

namespace WallpaperStudio10
{
	public class CategoriesFragment : Android.App.Fragment
	{
        GridView CatGridView;
        ProgressBar LoadingProgressBar;

        public CategoriesFragment()
        {

        }

        public static Android.App.Fragment NewInstance()
		{
			var frag = new CategoriesFragment();
			return frag;
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			var view = inflater.Inflate(Resource.Layout.element_fragment_category, container, false);

            CatGridView = view.FindViewById<GridView>(Resource.Id.CatGridView);
            CatGridView.ItemClick += CatGridView_ItemClick;

            LoadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.loadingProgressBar);

			return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            GAService.GetGASInstance().Track_App_Page("Categories");
        }

        public override void OnStart()
        {
            base.OnStart();

            // Runs on every start; LoadCategories itself skips the fetch once categories are
            // loaded.
            LoadCategories();
        }

        void CatGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the same list the grid's adapter was built from, so the
            // serialized entry matches the tapped cell.
            string categoryNavPackage = JsonConvert.SerializeObject(App.ViewModel.WallpaperCategories.Categories[e.Position]);

            Intent newIntent = new Intent(Android.App.Application.Context, typeof(CategoriesListActivity));
            newIntent.PutExtra("categoryData", categoryNavPackage);
            StartActivity(newIntent);
        }

        async void LoadCategories()
        {
            if (App.ViewModel.WallpaperCategories.Categories.Count == 0)
            {
                await App.ViewModel.GetWallpaperCategories();
            }

            // Checked again after the fetch. If the fetch brought nothing, the progress bar stays
            // visible and no adapter is set.
            if (App.ViewModel.WallpaperCategories.Categories.Count != 0)
            {
                LoadingProgressBar.Visibility = ViewStates.Gone;

                CatGridViewAdapter tagAdapter = new CatGridViewAdapter(this.Activity, App.ViewModel.WallpaperCategories);
                CatGridView.Adapter = tagAdapter;
            }

        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }
	}
}
