/*
 * Shows the wallpapers that match one palette color in a grid and opens WallpaperDetailActivity
 * for a tapped thumbnail. The color arrives as JSON in the wallpapercolor extra. The async fetch
 * into App.ViewModel.ColorWallpapers starts only when that extra is present and deserializes to an
 * object. Tapping points App.ViewModel.CurrentDetailWallpaperGroup at that same list and passes
 * the tapped index as navPackage.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Graphics.Drawables;

using Newtonsoft.Json;
using Android.Support.V7.Widget;

using WallpaperStudio10.ViewModels;

using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace WallpaperStudio10
{
    [Activity(Label = "Wallpaper Studio 10", Theme = "@style/MyTheme")]
    public class ColorListActivity : AppCompatActivity
    {
        Toolbar mToolbar;
        ProgressBar LoadingProgressBar;
        GridView ColorListGridView;

        WallpaperColor SelectedColor;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_color_list);

            mToolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.loadingProgressBar);
            ColorListGridView = FindViewById<GridView>(Resource.Id.ColorListGridView);
            ColorListGridView.ItemClick += ColorListGridView_ItemClick;

            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            // With no extra, empty text, or JSON that yields null, nothing loads, and the progress
            // bar stays visible over an empty grid.
            string storageNavPackage = Intent.GetStringExtra("wallpapercolor") ?? "";
            if (!string.IsNullOrEmpty(storageNavPackage))
            {
                SelectedColor = JsonConvert.DeserializeObject<WallpaperColor>(storageNavPackage);
                if (SelectedColor != null)
                {
                    LoadWallpapers();
                }
            }
        }

        async void LoadWallpapers()
        {
            // Fetched by the color's PaletteColor value; the adapter and the click handler both
            // read App.ViewModel.ColorWallpapers afterwards.
            await App.ViewModel.GetColorWallpapers(SelectedColor.PaletteColor);

            if (App.ViewModel.ColorWallpapers.Wallpapers.Count != 0)
            {
                WallpaperAdapter wallpaperAdapter = new WallpaperAdapter(this, App.ViewModel.ColorWallpapers);
                ColorListGridView.Adapter = wallpaperAdapter;
            }

            // Hidden whether or not any wallpaper arrived.
            LoadingProgressBar.Visibility = ViewStates.Gone;
        }

        void ColorListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int navPackage = e.Position;

            // The navPackage index only matches this group, which holds the same Wallpapers the
            // grid was built from.
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = App.ViewModel.ColorWallpapers.Wallpapers;

            Intent newIntent = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            newIntent.PutExtra("navPackage", navPackage);
            StartActivity(newIntent);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;

            // The toolbar's up arrow acts as a back press.
            if (itemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
