/*
 * Shows the wallpapers of one category: a header with the category image, name and color, and a
 * grid of thumbnails. OnCreate rebuilds the category from the JSON in the categoryData extra,
 * fills the header, and starts the async fetch of that category's wallpapers into
 * App.ViewModel.SelectedWallpaperCategoryList. Tapping a thumbnail points
 * App.ViewModel.CurrentDetailWallpaperGroup at that same list and opens WallpaperDetailActivity
 * with the tapped index.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Graphics.Drawables;

using Newtonsoft.Json;
using Android.Support.V7.Widget;

using WallpaperStudio10.ViewModels;

using Toolbar = Android.Support.V7.Widget.Toolbar;
using Glide = Com.Bumptech.Glide.Glide;

namespace WallpaperStudio10
{
    [Activity(Label = "Categories", Theme = "@style/MyTheme")]
    public class CategoriesListActivity : AppCompatActivity
    {
        Toolbar mToolbar;
        ImageView CatBackgroundImage, CatGradient;
        LinearLayout CategoryNameLinearLayout;
        TextView CategoryNameTextView;
        ProgressBar LoadingProgressBar;
        GridView CatListGridView;

        /// <summary>
        /// Set in OnCreate from the intent extra and used unchecked in SetUpperImageTitleBar,
        /// LoadWallpapers and OnResume, so the caller must always supply categoryData.
        /// </summary>
        WallpaperCategory selectedCategory;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_category_list);

            mToolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            CatBackgroundImage = FindViewById<ImageView>(Resource.Id.topImageView);
            CatGradient = FindViewById<ImageView>(Resource.Id.gradientImageView);
            CategoryNameLinearLayout = FindViewById<LinearLayout>(Resource.Id.CategoryNameLinearLayout);
            CategoryNameTextView = FindViewById<TextView>(Resource.Id.CategoryNameTextView);
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.loadingProgressBar);
            CatListGridView = FindViewById<GridView>(Resource.Id.CatListGridView);

            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            string categoryNavPackage = Intent.GetStringExtra("categoryData") ?? "";
            selectedCategory = JsonConvert.DeserializeObject<WallpaperCategory>(categoryNavPackage);

            SupportActionBar.Title = "Categories";

            SetUpperImageTitleBar();

            CatListGridView.ItemClick += CatListGridView_ItemClick;

            LoadWallpapers();
        }

        protected override void OnResume()
        {
            base.OnResume();

            GAService.GetGASInstance().Track_App_Page("Categories List: " + selectedCategory.DefaultName);
        }

        async void LoadWallpapers()
        {
            // The fetch runs for every new activity, keyed by the category's DefaultName rather
            // than its displayed foreign name.
            await App.ViewModel.GetSelectedWallpaperCategoryList(selectedCategory.DefaultName);

            if (App.ViewModel.SelectedWallpaperCategoryList.Wallpapers.Count != 0)
            {
                // The old adapter is detached before a new one is attached to the refreshed list.
                CatListGridView.Adapter = null;

                WallpaperAdapter wallpaperAdapter = new WallpaperAdapter(this, App.ViewModel.SelectedWallpaperCategoryList);
                CatListGridView.Adapter = wallpaperAdapter;
            }

            // Hidden whether or not wallpapers arrived, so an empty result leaves an empty grid.
            LoadingProgressBar.Visibility = ViewStates.Gone;
        }

        void CatListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int navPackage = e.Position;

            // A new group is made on each tap and given the category list's Wallpapers, so the
            // index sent as navPackage points into the same sequence the grid showed.
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.SelectedWallpaperCategoryList.Wallpapers;

            Intent newIntent = new Intent(this, typeof(WallpaperDetailActivity));
            newIntent.PutExtra("navPackage", navPackage);
			StartActivity(newIntent);
        }

        private void SetUpperImageTitleBar()
        {
            Glide.With(Android.App.Application.Context)
            .Load(selectedCategory.ImageUrl)
            .Into(CatBackgroundImage);

            CategoryNameTextView.Text = Common.UppercaseFirst(selectedCategory.CategoryNameForeign);
            CategoryNameLinearLayout.SetBackgroundColor(Common.ColorFromHex(selectedCategory.Color,255));

            // The gradient runs left to right, from the category color at alpha 0 to the same
            // color at alpha 255, so the header image fades into the solid name bar. ColorFromHex
            // expects 6 or 8 hex digits; for example, #FF8800 gives R 255, G 136, B 0.
            var mygraph = new int[2];
            Android.Graphics.Color colorObj = Common.ColorFromHex(selectedCategory.Color, 255);
            mygraph[0] = Android.Graphics.Color.Argb(0, colorObj.R, colorObj.G, colorObj.B).ToArgb();
            mygraph[1] = Android.Graphics.Color.Argb(255, colorObj.R, colorObj.G, colorObj.B).ToArgb();
            var gradient = new GradientDrawable(GradientDrawable.Orientation.LeftRight, mygraph);
            CatGradient.Background = gradient;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;

            // Home is the toolbar's up arrow enabled in OnCreate; it is handled as a back press,
            // returning to the previous screen.
            if (itemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
