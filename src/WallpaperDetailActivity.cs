/*
 * Shows one wallpaper from a shared view-model group and lets the user like, share, favorite, file
 * into folders, set or save it. OnCreate picks the wallpaper by the navPackage index from
 * App.ViewModel.CurrentDetailWallpaperGroup, wires the views, and starts the async LoadData, which
 * fills the publisher panel and the similar, color and tag grids once the detail package arrives.
 * The grid, category and profile handlers open other activities with JSON or plain extras, and a
 * similar-wallpaper click reopens this activity after replacing the shared group. Share, set and
 * save each write the image as a JPEG under the public Pictures folder, and when the storage check
 * fails they record their name in action so OnRequestPermissionsResult can rerun them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Content.Res;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Bumptech.Glide;
using Newtonsoft.Json;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using WallpaperStudio10.Helpers;
using WallpaperStudio10.ViewModels;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace WallpaperStudio10
{
    [Activity(Theme = "@style/MyTheme")]
    public class WallpaperDetailActivity : AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar mToolbar;
        /// <summary>
        /// Header frame whose height OnCreate sets to a 16:9 ratio of the device width and which
        /// the scroll handler shifts upward.
        /// </summary>
        FrameLayout imageFrame;
        ImageView detailImage;
        TextView wallpaperRating;
        ProgressBar progressBar;
        GridView similarGridView;
        /// <summary>
        /// Scroll view whose vertical offset drives the parallax shift of imageFrame in
        /// MainScroll_OnScrolledEvent.
        /// </summary>
        FilterScrollView mainScroll;
        TextView categoryLink;
        GridView colorsGridView;
        GridView tagsGridView;

        ImageView likeButton;
        ImageView shareButton;
        ImageView favoriteButton;
        ImageView folderButton;

        LinearLayout ProfilePanel;
        ImageView ProfileImage;
        TextView ProfileName;
        TextView ProfileGender;
        TextView ProfileAge;
        TextView ProfileCountry;
        TextView ProfileWeb;
        TextView ProfileUploads;
        TextView ProfileLikes;
        Button ProfileMoreButton;

        LinearLayout LayoutRoot;
        /// <summary>
        /// Overlay shown while a download, file write or like request runs, and hidden again when
        /// those methods finish or report an error.
        /// </summary>
        FrameLayout darkLoaderPanel;
        WebClient webClient;
        /// <summary>
        /// Star icons resolved by resource name in LoadData; resAdd is displayed while the
        /// wallpaper is not a favorite and resRemove while it is.
        /// </summary>
        Drawable resAdd;
        Drawable resRemove;
        
        /// <summary>
        /// Null until the GetDetailPackage call in LoadData completes; the profile, color and tag
        /// handlers read it, so they depend on that load having finished.
        /// </summary>
        DetailPackage CurrentDetailPackage;
        /// <summary>
        /// Category whose DefaultName equals the wallpaper's ThemeCat; it stays null if no category
        /// matches.
        /// </summary>
        WallpaperCategory CurrentWallpaperCategory;
        /// <summary>
        /// The wallpaper on screen; the favorite and like handlers change its IsInFavorite and
        /// Rating in place.
        /// </summary>
        WallpaperData SelectedWallpaper;
        /// <summary>
        /// Reference to the group read at creation, so this instance keeps it even after a
        /// similar-wallpaper click replaces App.ViewModel.CurrentDetailWallpaperGroup.
        /// </summary>
        WallpaperGroup CurrentWallpaperGroup;

        /// <summary>
        /// Views of the select-folder dialog; FolderButton_Click reassigns them for every new
        /// dialog, and the dialog handlers read them.
        /// </summary>
        Spinner FolderNameSpinner;
        EditText FolderNameEditText;
        Button CreateButton;
        TextView ErrorHint;
        Button AddToFolderOkButton;
        /// <summary>
        /// Name of the operation stopped by the storage check (SetWallpaper, SaveWallpaper or
        /// ShareWallpaper); OnRequestPermissionsResult reads it to rerun that operation after a
        /// grant.
        /// </summary>
        string action;

        /// <summary>
        /// Order matters here: the wallpaper must be taken from the shared group before any view is
        /// filled from it, and LoadData runs last because it uses the fields assigned above.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.LayoutWallpaperDetail);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(mToolbar);
            LayoutRoot = FindViewById<LinearLayout>(Resource.Id.LayoutRoot);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.Title = "";

            // The caller must supply navPackage; the fallback -1 is not a valid index into
            // Wallpapers.
            int navPackage = this.Intent.GetIntExtra("navPackage", -1);

            CurrentWallpaperGroup = App.ViewModel.CurrentDetailWallpaperGroup;
            SelectedWallpaper = CurrentWallpaperGroup.Wallpapers[navPackage];

            progressBar = FindViewById<ProgressBar>(Resource.Id.detailProgressBar);
            imageFrame = FindViewById<FrameLayout>(Resource.Id.imageFrame);
            detailImage = FindViewById<ImageView>(Resource.Id.detailImage);
            wallpaperRating = FindViewById<TextView>(Resource.Id.wallpaperRating);
            wallpaperRating.Text = SelectedWallpaper.Rating.ToString();

            // Header height for a 16:9 image across the device width, e.g. a width of 1080 gives
            // 1080 / 16 * 9 = 607.5, which the int cast stores as 607.
            double detailImageHeight = Common.deviceWidth / 16d * 9d;
            imageFrame.LayoutParameters.Height = (int)detailImageHeight;

            LinearLayout filterTopLayout = FindViewById<LinearLayout>(Resource.Id.filterLayout);

            // Top padding equal to the header height makes the scrolling content start just below
            // the image frame, which the scroll handler then slides upward.
            filterTopLayout.SetPadding(0, (int)detailImageHeight, 0, 0);

            // Glide loads the full PhotoUrl into the header and shows the default picture until it
            // arrives.
            Glide.With(Android.App.Application.Context).Load(SelectedWallpaper.PhotoUrl).FitCenter().Placeholder(Resource.Drawable.WallpaperDefaultPicture).Into(detailImage);

            likeButton = FindViewById<ImageView>(Resource.Id.likeButton);
            likeButton.Click += LikeButton_Click;

            shareButton = FindViewById<ImageView>(Resource.Id.shareButton);
            shareButton.Click += ShareButton_Click;

            favoriteButton = FindViewById<ImageView>(Resource.Id.favoriteButton);
            favoriteButton.Click += FavoriteButton_Click;

            folderButton = FindViewById<ImageView>(Resource.Id.folderButton);
            folderButton.Click += FolderButton_Click;

            darkLoaderPanel = FindViewById<FrameLayout>(Resource.Id.darkLoaderPanel);

            mainScroll = FindViewById<FilterScrollView>(Resource.Id.detailScrollView);
            mainScroll.OnScrolledEvent += MainScroll_OnScrolledEvent;

            similarGridView = FindViewById<GridView>(Resource.Id.similarGridView);
            similarGridView.ItemClick += SimilarGridView_ItemClick;


            //Profile panel
            ProfilePanel = FindViewById<LinearLayout>(Resource.Id.ProfilePanel);
            ProfileImage = FindViewById<ImageView>(Resource.Id.ProfileImage);
            ProfileName = FindViewById<TextView>(Resource.Id.ProfileName);
            ProfileGender = FindViewById<TextView>(Resource.Id.ProfileGender);
            ProfileAge = FindViewById<TextView>(Resource.Id.ProfileAge);
            ProfileCountry = FindViewById<TextView>(Resource.Id.ProfileCountry);
            ProfileWeb = FindViewById<TextView>(Resource.Id.ProfileWeb);
            ProfileUploads = FindViewById<TextView>(Resource.Id.ProfileUploads);
            ProfileLikes = FindViewById<TextView>(Resource.Id.ProfileLikes);
            ProfileMoreButton = FindViewById<Button>(Resource.Id.ProfileMoreButton);
            ProfileMoreButton.Click += ProfileMoreButton_Click;

            //Item Info
            categoryLink = FindViewById<TextView>(Resource.Id.categoryLink);
            // The category name is underlined over its whole length, from 0 to content.Length(),
            // so it reads as a link to the category list.
            Android.Text.SpannableString content = new Android.Text.SpannableString(Common.UppercaseFirst(SelectedWallpaper.ThemeCat));
            content.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, content.Length(), 0);
            categoryLink.TextFormatted = content;
            categoryLink.Click += CategoryLink_Click;

            colorsGridView = FindViewById<GridView>(Resource.Id.colorsGridView);
            colorsGridView.ItemClick += ColorsGridView_ItemClick;

            tagsGridView = FindViewById<GridView>(Resource.Id.tagsGridView);
            tagsGridView.ItemClick += TagsGridView_ItemClick;

            // LoadData is async void, so OnCreate returns before the detail package arrives; the
            // progress bar stays up until LoadData has bound the data.
            LoadData();
            
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reports a page view with the wallpaper Id on every resume, not only after the first
            // creation.
            GAService.GetGASInstance().Track_App_Page("Wallpaper detail: " + SelectedWallpaper.Id);
        }

        private void ProfileMoreButton_Click(object sender, EventArgs e)
        {
            PublisherData publisherData = CurrentDetailPackage.Publisher;
            // A publisher named Private has no list page, so the click does nothing; otherwise the
            // publisher goes as JSON to PublisherListActivity.
            if (publisherData.PublisherName == "Private") { return; }

            string publisherSerialized = JsonConvert.SerializeObject(publisherData);
            Intent detailActivity = new Intent(Android.App.Application.Context, typeof(PublisherListActivity));
            detailActivity.PutExtra("publisherData", publisherSerialized);
            StartActivity(detailActivity);
        }

        /// <summary>
        /// Fills everything that depends on the server: it sets the favorite star, awaits the
        /// detail package, makes sure categories are cached, then fills the profile panel and the
        /// three grids before swapping the progress bar for the scroll view.
        /// </summary>
        async void LoadData()
        {

            //set star variables
            int addResource = Resources.GetIdentifier("button_star_hover", "drawable", PackageName);
            // Drawables are looked up by name at run time through GetIdentifier and kept in resAdd
            // and resRemove for FavoriteButton_Click.
            resAdd = ResourcesCompat.GetDrawable(Resources, addResource, null);

            int removeResource = Resources.GetIdentifier("button_starremove_hover", "drawable", PackageName);
            resRemove = ResourcesCompat.GetDrawable(Resources, removeResource, null);

            // The star comes from the local IsInFavorite flag before the network call, so it shows
            // at once.
            if (SelectedWallpaper.IsInFavorite)
            {
                favoriteButton.SetImageDrawable(resRemove);
            }
            else
            {
                favoriteButton.SetImageDrawable(resAdd);
            }

            // The detail package is requested with the wallpaper Id, its category and its
            // publisher Id.
            CurrentDetailPackage = await App.ViewModel.GetDetailPackage(SelectedWallpaper.Id, SelectedWallpaper.ThemeCat, SelectedWallpaper.PublisherId);

            //current wallpaper category
            if (App.ViewModel.WallpaperCategories.Categories.Count == 0) await App.ViewModel.GetWallpaperCategories();
            // There is no break, so if several categories share a DefaultName the last match wins.
            foreach (WallpaperCategory category in App.ViewModel.WallpaperCategories.Categories)
            {
                if (category.DefaultName == SelectedWallpaper.ThemeCat)
                {
                    CurrentWallpaperCategory = category;
                }
            }

            // Without similar wallpapers the method stops here, leaving the profile panel and
            // grids unfilled and the progress bar visible.
            if (CurrentDetailPackage.SimilarWallpapers == null) { return; }

            //current wallpaper category
            foreach (WallpaperCategory category in App.ViewModel.WallpaperCategories.Categories)
            {
                if (category.DefaultName == SelectedWallpaper.ThemeCat)
                {
                    CurrentWallpaperCategory = category;
                }
            }


            //Profile data
            ProfilePanel.SetBackgroundColor(Common.ColorFromHex(CurrentDetailPackage.Publisher.BgColor, 255));

            //profile name
            if (CurrentDetailPackage.Publisher.PublisherName == "Private")
            {
                ProfileName.Text = "Private";
            }
            else
            {
                ProfileName.Text = CurrentDetailPackage.Publisher.PublisherName;
            }

            //profile web
            if (CurrentDetailPackage.Publisher.Web == null || CurrentDetailPackage.Publisher.Web == "")
            {
                ProfileWeb.Visibility = ViewStates.Gone;
            }
            else
            {
                ProfileWeb.Visibility = ViewStates.Visible;
                ProfileWeb.Text = "Web: " + CurrentDetailPackage.Publisher.Web;
            }

            //profile gender
            if (CurrentDetailPackage.Publisher.GenderPrivate == 1)
            {
                ProfileGender.Text = "Gender: Private";
            }
            else
            {
                ProfileGender.Text = (CurrentDetailPackage.Publisher.Gender == "male") ? "Gender: Male" : (CurrentDetailPackage.Publisher.Gender == "female") ? "Gender: Female" : "Gender: Private";
            }

            //profile age
            if (CurrentDetailPackage.Publisher.AgePrivate == 1)
            {
                ProfileAge.Text = "Age: Private";
            }
            else
            {
                ProfileAge.Text = (CurrentDetailPackage.Publisher.Age == 0) ? "Age: Private" : "Age: " + CurrentDetailPackage.Publisher.Age;
            }

            //profile country
            if (CurrentDetailPackage.Publisher.CountryPrivate == 1 || CurrentDetailPackage.Publisher.Country == "")
            {
                ProfileCountry.Text = "Country: Private";
            }
            else
            {
                ProfileCountry.Text = "Country: " + CurrentDetailPackage.Publisher.Country;
            }

            //profile image
            if (CurrentDetailPackage.Publisher.PhotoPrivate == 0)
            {
                Glide.With(Android.App.Application.Context).Load(CurrentDetailPackage.Publisher.PhotoUrl).FitCenter().Placeholder(Resource.Drawable.WS10ProfilePlaceholder).Into(ProfileImage);
            }
            else
            {
                ProfileImage.SetImageResource(Resource.Drawable.WS10ProfilePlaceholder);
            }

            //profile uploads and likes
            ProfileUploads.Text = CurrentDetailPackage.Publisher.Uploads.ToString();
            ProfileLikes.Text = CurrentDetailPackage.Publisher.Likes.ToString();

            //add similar wallpapers to listview
            similarGridView.Adapter = null;

            WallpaperAdapter similarAdapter = new WallpaperAdapter(this, CurrentDetailPackage.SimilarWallpapers);
            similarGridView.Adapter = similarAdapter;
            // The grid's height is set from its item count through Helper.GetListViewSize, with a
            // different last argument per grid: 2 here, 6 for colors and 3 for tags.
            Helper.GetListViewSize(similarGridView, CurrentDetailPackage.SimilarWallpapers.Wallpapers.Count, 2);

            //add colors to GridView

            if (CurrentDetailPackage.WallpaperColors.WallpaperColors != null)
            {
                colorsGridView.Adapter = null;
                ColorGridViewAdapter colorGridViewAdapter = new ColorGridViewAdapter(this, CurrentDetailPackage.WallpaperColors);
                colorsGridView.Adapter = colorGridViewAdapter;
                Helper.GetListViewSize(colorsGridView, CurrentDetailPackage.WallpaperColors.WallpaperColors.Count, 6);
            }

            //add tags to GridView

            if (CurrentDetailPackage.WallpaperTags.Tags != null)
            {
                tagsGridView.Adapter = null;
                TagGridViewAdapter tagGridViewAdapter = new TagGridViewAdapter(this, CurrentDetailPackage.WallpaperTags);
                tagsGridView.Adapter = tagGridViewAdapter;
                Helper.GetListViewSize(tagsGridView, CurrentDetailPackage.WallpaperTags.Tags.Count, 3);
            }

            // Reached only on the full path; the scroll view becomes visible once all data is
            // bound.
            progressBar.Visibility = ViewStates.Gone;
            mainScroll.Visibility = ViewStates.Visible;

        }

        /// <summary>
        /// Builds a new select-folder dialog on each click: a sorted spinner of existing folders, a
        /// name box with a Create button, and an error hint. OK starts disabled and is enabled only
        /// by a valid spinner choice or a newly created folder.
        /// </summary>
        private void FolderButton_Click(object sender, EventArgs e)
        {
            App.ViewModel.GetFolders();
            Android.App.AlertDialog selectFolderDialog;
            View folderAlertContent;
            using (var builder = new Android.App.AlertDialog.Builder(this))
            {
                folderAlertContent = LayoutInflater.Inflate(Resource.Layout.LayoutSelectFolderDialog, null);
                builder.SetView(folderAlertContent);
                builder.SetTitle("Select Folder");
                builder.SetPositiveButton("Ok", AddToFolderOkButton_Click);
                builder.SetNegativeButton("Cancel", AddToFolderCancelButton_Click);
                selectFolderDialog = builder.Create();
            }

            FolderNameSpinner = folderAlertContent.FindViewById<Spinner>(Resource.Id.folderSpinner);
            FolderNameSpinner.ItemSelected += FolderNameSpinner_ItemSelected;
            // With no folders the spinner gets no adapter, so the user must create a folder before
            // OK can be enabled.
            if (App.ViewModel.MyFolders.Folders.Count != 0)
            {
                List<string> allFolderNames = new List<string>();

                foreach (WallpaperFolder currentFolder in App.ViewModel.MyFolders.Folders)
                {
                    allFolderNames.Add(currentFolder.FolderName);
                }

                // Names are sorted with the default string ordering, the same ordering
                // CreateButton_Click uses when it rebuilds the list.
                allFolderNames = new List<string>(allFolderNames.OrderBy(x => x));
                ArrayAdapter<string> spinnerArrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, allFolderNames);
                spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                FolderNameSpinner.Adapter = spinnerArrayAdapter;

            }

            FolderNameEditText = folderAlertContent.FindViewById<EditText>(Resource.Id.addToFolderFolderEditText);
            FolderNameEditText.TextChanged += FolderNameEditText_TextChanged;
            CreateButton = folderAlertContent.FindViewById<Button>(Resource.Id.addToFolderCreateButton);
            CreateButton.Click += CreateButton_Click;
            // Create stays off until the text handler sees a non-empty name that does not exist
            // yet.
            CreateButton.Enabled = false;
            ErrorHint = folderAlertContent.FindViewById<TextView>(Resource.Id.addToFolderErrorHint);
            ErrorHint.Visibility = ViewStates.Gone;

            // Show must come first: an AlertDialog creates its buttons when it is shown, so
            // GetButton would return null before this call.
            selectFolderDialog.Show();
            AddToFolderOkButton = selectFolderDialog.GetButton((int)DialogButtonType.Positive);
            AddToFolderOkButton.Enabled = false;
        }


        /// <summary>
        /// Enables OK only when the chosen folder does not already hold this wallpaper; the folder
        /// is matched by name and the wallpaper by Id.
        /// </summary>
        private void FolderNameSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // No selection, e.g. an empty spinner, keeps OK disabled.
            if (FolderNameSpinner.SelectedItemPosition == -1 || FolderNameSpinner.SelectedItem == null)
            {
                AddToFolderOkButton.Enabled = false;
                return;
            }

            foreach (WallpaperFolder currentFolder in App.ViewModel.MyFolders.Folders)
            {
                if (currentFolder.FolderName == FolderNameSpinner.SelectedItem.ToString())
                {
                    foreach (WallpaperData currentWallpaper in currentFolder.FolderWallpapers)
                    {
                        if (currentWallpaper.Id == SelectedWallpaper.Id)
                        {
                            // A match shows the duplicate hint and returns before the hint is
                            // hidden below.
                            ErrorHint.Text = "The photo is already in this folder.";
                            ErrorHint.Visibility = ViewStates.Visible;
                            AddToFolderOkButton.Enabled = false;
                            return;
                        }
                    }
                }
            }
            ErrorHint.Visibility = ViewStates.Gone;
            AddToFolderOkButton.Enabled = true;

        }

        /// <summary>
        /// Checks the new folder name on every text change: empty shows a prompt, an exact match
        /// with an existing folder name shows a duplicate hint, and any other name enables Create.
        /// </summary>
        private void FolderNameEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (FolderNameEditText.Text != "")
            {
                bool nameAlreadyExists = false;
                // The comparison is case-sensitive, so with a folder named Nature the name nature
                // is accepted; ToList iterates over a new list built from the folders.
                foreach (WallpaperFolder item in App.ViewModel.MyFolders.Folders.ToList<WallpaperFolder>())
                {
                    if (item.FolderName == FolderNameEditText.Text)
                    {
                        nameAlreadyExists = true;
                        ErrorHint.Text = "This foldername already exists.";
                        ErrorHint.Visibility = ViewStates.Visible;
                    }
                }

                if (!nameAlreadyExists)
                {
                    CreateButton.Enabled = true;
                    ErrorHint.Visibility = ViewStates.Gone;
                }
                else
                {
                    CreateButton.Enabled = false;
                }
            }
            else
            {
                ErrorHint.Text = "Please enter a folder name";
                ErrorHint.Visibility = ViewStates.Visible;
                CreateButton.Enabled = false;
            }
        }

        /// <summary>
        /// Creates the folder, rebuilds the spinner from App.ViewModel.MyFolders, selects the new
        /// name and then resets the name box.
        /// </summary>
        private void CreateButton_Click(object sender, EventArgs e)
        {
            // The rebuild below expects the new folder to be in MyFolders once this call returns;
            // if its name is missing, no item gets selected.
            App.ViewModel.CreateNewFolder(FolderNameEditText.Text);

            List<string> allFolderNames = new List<string>();
            foreach (WallpaperFolder item in App.ViewModel.MyFolders.Folders.ToList<WallpaperFolder>())
            {
                allFolderNames.Add(item.FolderName);
            }

            allFolderNames = new List<string>(allFolderNames.OrderBy(x => x));
            ArrayAdapter<string> spinnerArrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, allFolderNames.ToArray());
            spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            FolderNameSpinner.Adapter = spinnerArrayAdapter;

            //set selection 
            foreach (var item in allFolderNames)
            {
                // This must run before the box is cleared, because it compares against
                // FolderNameEditText.Text; IndexOf in the sorted list equals the spinner position,
                // e.g. Beach, City and Forest with the new City select position 1.
                if (item == FolderNameEditText.Text) { FolderNameSpinner.SetSelection(allFolderNames.IndexOf(item)); };
            }


            // Clearing the text fires TextChanged, which shows the enter-a-name hint and disables
            // Create; the lines below hide that hint again and enable OK for the newly selected
            // folder.
            FolderNameEditText.Text = "";
            CreateButton.Enabled = false;
            AddToFolderOkButton.Enabled = true;
            ErrorHint.Visibility = ViewStates.Gone;

            // Hides the keyboard that was opened for the name box.
            Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(FolderNameEditText.WindowToken, 0);
        }

        private void AddToFolderOkButton_Click(object sender, EventArgs e)
        {
            // SelectedItem is set here because OK is only enabled after a valid selection or a new
            // folder; the add is started without awaiting it, so the toast appears before it
            // finishes.
            string folderName = FolderNameSpinner.SelectedItem.ToString();
            App.ViewModel.AddWallpaperToFolderAsync(folderName, SelectedWallpaper);
            Toast.MakeText(Android.App.Application.Context, "The wallpaper has been successfully added to the '" + folderName + "' folder.", ToastLength.Short).Show();
        }


        /// <summary>
        /// Left empty because AlertDialog buttons close the dialog by themselves.
        /// </summary>
        private void AddToFolderCancelButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The same view-model call, AddOrRemoveFavorite, serves both directions; only the local
        /// flag, the icon and the message depend on the current IsInFavorite state.
        /// </summary>
        private void FavoriteButton_Click(object sender, EventArgs e)
        {
            if (SelectedWallpaper.IsInFavorite)
            {
                App.ViewModel.AddOrRemoveFavorite(SelectedWallpaper);
                SelectedWallpaper.IsInFavorite = false;
                favoriteButton.SetImageDrawable(resAdd);
                Toast.MakeText(Android.App.Application.Context, "The wallpaper successfully removed from your favorites.", ToastLength.Short).Show();
            }
            else
            {
                App.ViewModel.AddOrRemoveFavorite(SelectedWallpaper);
                SelectedWallpaper.IsInFavorite = true;
                favoriteButton.SetImageDrawable(resRemove);
                Toast.MakeText(Android.App.Application.Context, "The wallpaper successfully added to your favorites.", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Downloads MiniPhotoUrl, writes it as a JPEG at quality 100 into the Pictures subfolder,
        /// and hands a file URI with a text message to a send chooser; a failed download shows a
        /// toast and hides the loader.
        /// </summary>
        private async void ShareWallpaper()
        {
            darkLoaderPanel.Visibility = ViewStates.Visible;

            webClient = new WebClient();

            byte[] bytes;
            Uri uri = new Uri(SelectedWallpaper.MiniPhotoUrl);

            try
            {
                bytes = await webClient.DownloadDataTaskAsync(uri);
            }
            catch
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                darkLoaderPanel.Visibility = ViewStates.Gone;
                return;
            }
            Bitmap bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);

            string pictureDirectoryPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + Java.IO.File.Separator;
            string wallpaperStudioDirectoryPath = pictureDirectoryPath + "Wallpaper Studio 10";

            var tempFolder = new Java.IO.File(wallpaperStudioDirectoryPath);
            tempFolder.Mkdir();

            // The file is named after the wallpaper Id, e.g. Id 482 becomes 482.jpg, so share, set
            // and save all write the same path and FileMode.Create overwrites any earlier copy.
            var filePath = System.IO.Path.Combine(wallpaperStudioDirectoryPath, SelectedWallpaper.Id + ".jpg");
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }

            bitmap.Dispose();

            // file will be shared 
            Android.Net.Uri uriToSave = Android.Net.Uri.FromFile(new Java.IO.File(filePath));

            // create a intent that will perform the sharing operation 
            var sharingIntent = new Intent();
            sharingIntent.SetAction(Android.Content.Intent.ActionSend);
            sharingIntent.SetType("image/*");
            sharingIntent.PutExtra(Android.Content.Intent.ExtraText, "This is my new favorite wallpaper. You can download it from Wallpaper Studio 10 Android application. More: https://play.google.com/store/apps/details?id=com.lorrania.wallpaper_studio_10");
            sharingIntent.PutExtra(Android.Content.Intent.ExtraStream, uriToSave);
            sharingIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // finally start the sharing activity 
            StartActivity(Android.Content.Intent.CreateChooser(sharingIntent, "Share wallpaper"));

            // The loader hides as soon as the chooser is launched, not when sharing finishes.
            darkLoaderPanel.Visibility = ViewStates.Gone;

        }

        private async void ShareButton_Click(object sender, EventArgs e)
        {
            // When the storage check fails the share is recorded in action and deferred; otherwise
            // it runs at once.
            if (!Permissions.CheckExternalStorageAccess(this, LayoutRoot))
            {
                action = "ShareWallpaper";
                return;
            }

            ShareWallpaper();
        }

        /// <summary>
        /// Sends a like for the wallpaper Id and this device's Android ID to the rating endpoint,
        /// then acts on the plain-text reply.
        /// </summary>
        private async void LikeButton_Click(object sender, EventArgs e)
        {
            darkLoaderPanel.Visibility = ViewStates.Visible;

            var wallpaperID = SelectedWallpaper.Id;

            string android_id = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // The device ID is URL-escaped before it goes into the query string.
            android_id = Uri.EscapeDataString(android_id);

            // A fresh GUID in the cache parameter makes every request URL different.
            string addLikeURL = "http://lorrania.com/php/wallpapers_w10/setrating.php?PhotoID=" + wallpaperID + "&UserID=" + android_id + "&cache=" + Guid.NewGuid().ToString();
            string result = "";

            var client = new HttpClient();

            try
            {
                Uri resultUri = new Uri(addLikeURL, UriKind.Absolute);
                result = await client.GetStringAsync(resultUri);
            }
            catch (NullReferenceException)
            {
                result = "error";
            }
            catch (HttpRequestException)
            {
                result = "error";
            }
            catch (TaskCanceledException)
            {
                result = "error";
            }

            // The reply success adds one to the local rating, e.g. 41 becomes 42, without
            // reloading; already means a like from this device exists.
            if (result == "success")
            {
                SelectedWallpaper.Rating = SelectedWallpaper.Rating + 1;
                wallpaperRating.Text = SelectedWallpaper.Rating.ToString();

                Toast.MakeText(Android.App.Application.Context, "Thank you for your like! :)", ToastLength.Short).Show();
            }
            else if (result == "already")
            {
                Toast.MakeText(Android.App.Application.Context, "You already liked this wallpaper!", ToastLength.Short).Show();
            }
            else
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error, try again later!", ToastLength.Short).Show();
            }

            darkLoaderPanel.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Replaces the shared group with the similar wallpapers before starting a new detail
        /// instance, because its OnCreate indexes App.ViewModel.CurrentDetailWallpaperGroup with
        /// navPackage, here the clicked position.
        /// </summary>
        private void SimilarGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;
            App.ViewModel.CurrentDetailWallpaperGroup = CurrentDetailPackage.SimilarWallpapers;
            Intent detailActivity = new Intent(Android.App.Application.Context, typeof(WallpaperDetailActivity));

            detailActivity.PutExtra("navPackage", position);

            StartActivity(detailActivity);
        }

        private void ColorsGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;

            // The position indexes the same color list the adapter was built from; the color goes
            // on as JSON.
            WallpaperColor colorClicked = CurrentDetailPackage.WallpaperColors.WallpaperColors[position];

            string colorSerialized = JsonConvert.SerializeObject(colorClicked);
            Intent colorListIntent = new Intent(Android.App.Application.Context, typeof(ColorListActivity));
            colorListIntent.PutExtra("wallpapercolor", colorSerialized);
            StartActivity(colorListIntent);
        }

        private void TagsGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;
            // Only the tag text is passed on, as the search query.
            WallpaperTag tagClicked = CurrentDetailPackage.WallpaperTags.Tags[position];
            Intent searchActivity = new Intent(Android.App.Application.Context, typeof(SearchActivity));
            searchActivity.PutExtra("Query", tagClicked.Tag);
            StartActivity(searchActivity);
        }

        private void CategoryLink_Click(object sender, EventArgs e)
        {
            // Sends the matched category as JSON; if none matched in LoadData, JsonConvert writes
            // the text null.
            string categorySerialized = JsonConvert.SerializeObject(CurrentWallpaperCategory);
            Intent imageCategoriesIntent = new Intent(Android.App.Application.Context, typeof(CategoriesListActivity));
            imageCategoriesIntent.PutExtra("categoryData", categorySerialized);
            StartActivity(imageCategoriesIntent);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.WallpaperDetailMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home acts as back; the set and save items start their async work and return true at
            // once.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    return true;
                case Resource.Id.detailSetMenuItem:
                    SetWallpaper();
                    return true;
                case Resource.Id.detailSaveMenuItem:
                    SaveWallpaper();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Downloads the full PhotoUrl bitmap, writes it as a JPEG and offers it to apps that
        /// handle ATTACH_DATA; the outcome arrives in OnActivityResult under request code 1.
        /// </summary>
        private async void SetWallpaper()
        {
            if (!Permissions.CheckExternalStorageAccess(this,LayoutRoot))
            {
                action = "SetWallpaper";
                return;
            }

            darkLoaderPanel.Visibility = ViewStates.Visible;

            Bitmap bitmap = await Common.GetBitmapFromUrl(SelectedWallpaper.PhotoUrl);

            // A null bitmap is treated as a failed download.
            if (bitmap == null)
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                darkLoaderPanel.Visibility = ViewStates.Gone;
                return;
            }

            try
            {
                //save picture to disk
                string pictureDirectoryPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + Java.IO.File.Separator;
                string wallpaperStudioDirectoryPath = pictureDirectoryPath + "Wallpaper Studio 10";

                var tempFiles = new Java.IO.File(wallpaperStudioDirectoryPath);
                tempFiles.Mkdirs();

                var filePath = System.IO.Path.Combine(wallpaperStudioDirectoryPath, SelectedWallpaper.Id + ".jpg");
                var stream = new FileStream(filePath, FileMode.Create);
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);

                stream.Close();

                //Access it with android:
                Android.Net.Uri imageToShareUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));

                MimeTypeMap myMime = MimeTypeMap.Singleton;

                Intent setWallpaperIntent = new Intent(Intent.ActionAttachData);
                setWallpaperIntent.AddCategory(Intent.CategoryDefault);
                // The MIME type is looked up from the jpg extension and sent both as the data type
                // and as a mimeType extra.
                setWallpaperIntent.SetDataAndType(imageToShareUri, myMime.GetMimeTypeFromExtension("jpg"));
                setWallpaperIntent.PutExtra("mimeType", myMime.GetMimeTypeFromExtension("jpg"));
                setWallpaperIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                // Request code 1 ties the chooser result to the branch in OnActivityResult.
                StartActivityForResult(Intent.CreateChooser(setWallpaperIntent, "Set wallpaper"), 1);
            }
            catch (Exception)
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                darkLoaderPanel.Visibility = ViewStates.Gone;
                return;
            }

            // The loader hides once the chooser is launched; success is reported later in
            // OnActivityResult.
            darkLoaderPanel.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Does the same download and write as SetWallpaper, then broadcasts a media-scanner
        /// request for the file; after that it shows a toast and adds the wallpaper to history.
        /// </summary>
        private async void SaveWallpaper()
        {
            if (!Permissions.CheckExternalStorageAccess(this,LayoutRoot))
            {
                action = "SaveWallpaper";
                return;
            }

            darkLoaderPanel.Visibility = ViewStates.Visible;

            Bitmap bitmap = await Common.GetBitmapFromUrl(SelectedWallpaper.PhotoUrl);

            if (bitmap == null)
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                darkLoaderPanel.Visibility = ViewStates.Gone;
                return;
            }

            try
            {
                //save picture to disk
                string pictureDirectoryPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + Java.IO.File.Separator;
                string wallpaperStudioDirectoryPath = pictureDirectoryPath + "Wallpaper Studio 10";

                var tempFolder = new Java.IO.File(wallpaperStudioDirectoryPath);
                tempFolder.Mkdirs();

                var filePath = System.IO.Path.Combine(wallpaperStudioDirectoryPath, SelectedWallpaper.Id + ".jpg");
                var stream = new FileStream(filePath, FileMode.Create);
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);

                stream.Close();

                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
                // The scan broadcast lets the media store index the new file so gallery apps can
                // list it.
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                mediaScanIntent.SetData(contentUri);
                SendBroadcast(mediaScanIntent);
            }
            catch (Exception)
            {
                Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                darkLoaderPanel.Visibility = ViewStates.Gone;
                return;
            }

            darkLoaderPanel.Visibility = ViewStates.Gone;
            Toast.MakeText(Android.App.Application.Context, "The wallpaper has been successfully saved.", ToastLength.Short).Show();
            // History is updated only after the file was written without an exception.
            App.ViewModel.AddToHistory(SelectedWallpaper);
        }

        private void MainScroll_OnScrolledEvent(object sender, ScrolledEventArgs args)
        {
            // Parallax: the header moves up by the scroll offset divided by 2.5, truncated toward
            // zero, e.g. Y = 100 gives -40 and Y = 7 gives -2.
            imageFrame.TranslationY = (float)-(int)(args.Y / 2.5f);
        }

        /// <summary>
        /// Handles the set-wallpaper chooser (request 1): Ok shows success and records history,
        /// Canceled stays silent, and any other result shows an error.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                if (resultCode == Result.Ok)
                {
                    Toast.MakeText(Android.App.Application.Context, "The wallpaper has been successfully set as a background.", ToastLength.Short).Show();
                    App.ViewModel.AddToHistory(SelectedWallpaper);
                }
                else if (resultCode != Result.Canceled)
                {
                    Toast.MakeText(Android.App.Application.Context, "There was an error. Try again later.", ToastLength.Short).Show();
                }
            }

        }

        /// <summary>
        /// Request code 0 carries the storage permission answer; on a grant the operation named in
        /// action runs again. Only the first grant result is checked, and an empty result array
        /// counts as a denial.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 0)
            {
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    switch (action)
                    {
                        case "SetWallpaper":
                            SetWallpaper();
                            break;
                        case "SaveWallpaper":
                            SaveWallpaper();
                            break;
                        case "ShareWallpaper":
                            ShareWallpaper();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    Toast.MakeText(Android.App.Application.Context, "The required permsission was not granted.", ToastLength.Short).Show();
                }
            }
        }

    }
}
