/*
 * Shows one publisher's profile and a grid of their wallpapers, built from a JSON "publisherData"
 * intent extra. OnCreate deserializes the publisher, fills the profile panel and starts
 * LoadWallpapers, which awaits the shared App.ViewModel fetch and binds the grid.
 * CurrentWallpaperGroup holds the list in the order the grid currently shows. The sort menu
 * replaces that group and the adapter, and a grid tap copies the group into
 * App.ViewModel.CurrentDetailWallpaperGroup before opening WallpaperDetailActivity at the tapped
 * position. IsSortedByDate and isDataLoaded together decide whether a sort menu choice does
 * anything.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Newtonsoft.Json;
using Refractored.Controls;
using Android.Content;
using Com.Bumptech.Glide;

namespace WallpaperStudio10
{
    [Activity(Theme = "@style/MyTheme")]
    public class PublisherListActivity : Android.Support.V7.App.AppCompatActivity
    {

        #region Global Variables

        private Android.Support.V7.Widget.Toolbar mToolbar;
        private LinearLayout ProfilePanel;
        private CircleImageView ProfileImage;
        private TextView ProfileName;
        private TextView ProfileGender;
        private TextView ProfileAge;
        private TextView ProfileCountry;
        private TextView ProfileWeb;
        private TextView ProfileUploads;
        private TextView ProfileLikes;
        private ProgressBar LoadingProgressBar;
        private GridView PublisherListGridView;

        /// <summary>
        /// Tracks which order is shown. It starts true, so Sort by Date does nothing until Sort by
        /// Popularity has been applied once.
        /// </summary>
        private bool IsSortedByDate = true;
        /// <summary>
        /// Set only after a non-empty fetch has bound the grid; while false, both sort menu items
        /// do nothing.
        /// </summary>
        private bool isDataLoaded = false;

        private WallpaperStudio10.ViewModels.PublisherData SelectedPublisher;
        /// <summary>
        /// The list in the order the grid currently shows, kept so that a tap's position indexes
        /// the same wallpaper in the detail screen.
        /// </summary>
        private WallpaperStudio10.ViewModels.WallpaperGroup CurrentWallpaperGroup;

        #endregion

        #region Load and Destroy Method

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Layout_PublisherList);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            ProfilePanel = FindViewById<LinearLayout>(Resource.Id.panel_profile);
            ProfileImage = FindViewById<CircleImageView>(Resource.Id.image_profile);
            ProfileName = FindViewById<TextView>(Resource.Id.text_name);
            ProfileGender = FindViewById<TextView>(Resource.Id.text_gender);
            ProfileAge = FindViewById<TextView>(Resource.Id.text_age);
            ProfileCountry = FindViewById<TextView>(Resource.Id.text_country);
            ProfileWeb = FindViewById<TextView>(Resource.Id.text_web);
            ProfileUploads = FindViewById<TextView>(Resource.Id.text_upload);
            ProfileLikes = FindViewById<TextView>(Resource.Id.text_like);
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.loading_progress_bar);
            PublisherListGridView = FindViewById<GridView>(Resource.Id.grid_list_view);
            PublisherListGridView.ItemClick += PublisherListGridView_ItemClick;

         
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.Title = "Publisher";

            
            
            var result = this.Intent.GetStringExtra("publisherData") ?? "";
            SelectedPublisher = JsonConvert.DeserializeObject<WallpaperStudio10.ViewModels.PublisherData>(result);

            ProfileName.Text = SelectedPublisher.PublisherName;

            // AgePrivate 1 hides the age, and otherwise an age of 0 is also shown as Private; e.g.
            // Age 0 gives "Age: Private" and Age 25 gives "Age: 25".
            if (SelectedPublisher.AgePrivate == 1)
            {
                ProfileAge.Text = "Age: Private";
            }
            else
            {
                ProfileAge.Text = "Age: " + ((SelectedPublisher.Age == 0 ) ? "Private" : SelectedPublisher.Age.ToString());
            }

            if (SelectedPublisher.GenderPrivate == 1)
            {
                ProfileGender.Text = "Gender: Private";
            }
            else
            {
               // Only the exact lowercase values "male" and "female" are spelled out; any other
               // value, including null, shows Private.
               ProfileGender.Text = (SelectedPublisher.Gender == "male") ? "Gender: Male" : 
               ((SelectedPublisher.Gender == "female") ? "Gender: Female" : "Gender: Private");
            }

            // The web row is hidden entirely when there is no address, rather than shown as
            // private.
            if (SelectedPublisher.Web == null || SelectedPublisher.Web == "")
            {
                ProfileWeb.Visibility = ViewStates.Gone;
            }
            else
            {
                ProfileWeb.Visibility = ViewStates.Visible;
                ProfileWeb.Text = "Web: " + SelectedPublisher.Web;
            }

            // An empty country and CountryPrivate 1 both show Private.
            if (SelectedPublisher.Country == "" || SelectedPublisher.CountryPrivate == 1)
            {
                ProfileCountry.Text = "Country: Private";
            }
            else
            {
                ProfileCountry.Text = "Country " + SelectedPublisher.Country;
            }

            // A private photo shows the bundled person icon; otherwise Glide loads PhotoUrl and
            // shows the same icon until the image arrives.
            if(SelectedPublisher.PhotoPrivate == 1)
            {
                ProfileImage.SetImageResource(Resource.Drawable.person_black);
            }
            else
            {
                Glide.With(Android.App.Application.Context)
                    .Load(SelectedPublisher.PhotoUrl)
                    .FitCenter()
                    .Placeholder(Resource.Drawable.person_black)
                    .Into(ProfileImage);
            }


            ProfileUploads.Text = SelectedPublisher.Uploads.ToString();
            ProfileLikes.Text = SelectedPublisher.Likes.ToString();

            ProfilePanel.SetBackgroundColor(Common.ColorFromHex(SelectedPublisher.BgColor, 255));

            // Starts the fetch without awaiting it, so OnCreate returns before the wallpapers
            // arrive.
            LoadWallpapers();
            
            
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Logs a page view on every resume, including returns from the detail screen;
            // SelectedPublisher is already set because OnCreate runs first.
            GAService.GetGASInstance().Track_App_Page("Publisher List: " + SelectedPublisher.PublisherName);
        }
        


        #endregion

        #region LoadWallpapers Method

        /// <summary>
        /// Awaits the shared view model fetch and reads the result back from
        /// App.ViewModel.SelectedPublisherWallpapers. On an empty result no adapter is set and
        /// isDataLoaded stays false; the progress bar is hidden in both cases.
        /// </summary>
        async void LoadWallpapers()
        {
            await App.ViewModel.GetSelectedPublisherWallpapers(SelectedPublisher.PublisherId);

            
            if(App.ViewModel.SelectedPublisherWallpapers.Wallpapers.Count != 0)
            {
                if(App.ViewModel.SelectedPublisherWallpapers.Wallpapers.Count !=0)
                {
                    CurrentWallpaperGroup = new WallpaperStudio10.ViewModels.WallpaperGroup();
                    CurrentWallpaperGroup.Wallpapers = App.ViewModel.SelectedPublisherWallpapers.Wallpapers;

                    // The adapter gets the view model's group while CurrentWallpaperGroup wraps
                    // the same collection, so grid positions and tap positions agree.
                    WallpaperAdapter madapter = new WallpaperAdapter(this, App.ViewModel.SelectedPublisherWallpapers);
                    PublisherListGridView.Adapter = madapter;

                    this.isDataLoaded = true;
                }
            }
            LoadingProgressBar.Visibility = ViewStates.Gone;
            
        }

        #endregion

        #region PublisherListGridView Event

        /// <summary>
        /// Hands the displayed list to the detail screen through the shared view model and passes
        /// only the index in the "navPackage" extra; e.g. tapping the third tile after a popularity
        /// sort opens index 2 of the rating-ordered list.
        /// </summary>
        void PublisherListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;

            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperStudio10.ViewModels.WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = this.CurrentWallpaperGroup.Wallpapers;

            var WallpaperDetailIntent = new Android.Content.Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));
            WallpaperDetailIntent.PutExtra("navPackage", position);
            StartActivity(WallpaperDetailIntent);
        }

        #endregion

        #region Action Bar Menu

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_publisher, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        #endregion

        #region On Options Item Selected Event

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up button acts like back and consumes the event.
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    return true;
                case Resource.Id.action_sortByDate:
                    // Sorts the fetched collection into a new collection, highest Id first,
                    // leaving the view model's collection untouched, then rebinds the grid with a
                    // fresh adapter.
                    if (!IsSortedByDate && isDataLoaded)
                    {
                        ObservableCollection<ViewModels.WallpaperData> wallpapers = App.ViewModel.SelectedPublisherWallpapers.Wallpapers;

                        wallpapers = new ObservableCollection<ViewModels.WallpaperData>(
                                   from p in wallpapers orderby p.Id descending select p);

                        CurrentWallpaperGroup = new WallpaperStudio10.ViewModels.WallpaperGroup();
                        CurrentWallpaperGroup.Wallpapers = wallpapers;

                        WallpaperAdapter madapter = new WallpaperAdapter(this, CurrentWallpaperGroup);
                        PublisherListGridView.Adapter = madapter;
                        IsSortedByDate = true;
                    }
                    break;
                case Resource.Id.action_sortByPopularity:
                    // Orders the fetched collection by Rating, highest first; e.g. ratings 3, 9, 5
                    // show as 9, 5, 3. Choosing it twice in a row does nothing the second time,
                    // because IsSortedByDate is then false.
                    if (IsSortedByDate && isDataLoaded)
                    {
                        ObservableCollection<ViewModels.WallpaperData> wallpapers = App.ViewModel.SelectedPublisherWallpapers.Wallpapers;

                        wallpapers = new ObservableCollection<ViewModels.WallpaperData>(
                                   from p in wallpapers orderby p.Rating descending select p);

                        CurrentWallpaperGroup = new WallpaperStudio10.ViewModels.WallpaperGroup();
                        CurrentWallpaperGroup.Wallpapers = wallpapers;

                        WallpaperAdapter madapter = new WallpaperAdapter(this, CurrentWallpaperGroup);
                        PublisherListGridView.Adapter = madapter;
                        IsSortedByDate = false;
                    }
                    break;
            }

            // Sort items leave the switch and reach the base handler.
            return base.OnOptionsItemSelected(item);
        }

        #endregion

    }
}
