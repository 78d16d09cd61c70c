/*
 * Drives the wallpaper detail screen end to end. Tests open it from Home and check the rating,
 * publisher panel, similar wallpapers, colours, tags and category, then exercise likes, favorites,
 * folders, saving, setting as background, sharing and links to other screens. Kept files
 * (favorites.txt, myfolders.txt, history.txt) are read back as JSON from MyDocuments, which
 * AppTest points at each test's fresh home directory. Saved pictures are looked up under
 * Host.StorageRoot, and outcomes are judged from Host's recorded toasts, sent intents and
 * broadcasts, together with the backend's own ratings.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using WallpaperStudio10.ViewModels;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class DetailTests : AppTest
    {
        /// <summary>
        /// Home grids in the order OpenDetail searches them; a wallpaper shown in more than one
        /// grid is opened from the first.
        /// </summary>
        static readonly int[] HomeGrids =
        {
            Resource.Id.homeTodayPopularGridView, Resource.Id.homeWeekPopularGridView,
            Resource.Id.homeMonthPopularGridView, Resource.Id.homeAllPopularGridView
        };

        // Launches Home and taps the wallpaper in the first grid that shows it.
        static void OpenDetail(int id)
        {
            Host.Launch();
            // First throws when no home grid shows the id, so the test fails at once instead of
            // tapping a wrong item.
            int grid = HomeGrids.First(g => Ids(g).Contains(id));
            Host.TapItem(Find<GridView>(grid), Array.IndexOf(Ids(grid), id));
        }

        /// <summary>
        /// MyDocuments resolves to the test's own home directory because AppTest sets
        /// XDG_DOCUMENTS_DIR there, so every test starts with no kept files.
        /// </summary>
        static string Kept(string name) => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), name);

        static int[] KeptIds(string name) => JsonConvert.DeserializeObject<List<WallpaperData>>(File.ReadAllText(Kept(name))).Select(w => w.Id).ToArray();

        /// <summary>
        /// Saved and shared pictures land in the Pictures directory under Host.StorageRoot, in a
        /// "Wallpaper Studio 10" subfolder, named by wallpaper id.
        /// </summary>
        static string Picture(int id) => Path.Combine(Host.StorageRoot, Android.OS.Environment.DirectoryPictures, "Wallpaper Studio 10", id + ".jpg");

        static void AssertJpeg(string file, int width)
        {
            var bytes = File.ReadAllBytes(file);
            // FF D8 is the JPEG start-of-image marker. The width check then tells the full image
            // (160) from the thumbnail (64).
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes[..2]);
            Assert.Equal(width, StbImageSharp.ImageInfo.FromStream(new MemoryStream(bytes)).Value.Width);
        }

        static string[] Texts(int gridId, int viewId)
        {
            var grid = Find<GridView>(gridId);
            // Each cell's view is read as its text when it is a TextView. Otherwise its
            // background's string form is used, which the colour grid shows as #AARRGGBB.
            return Enumerable.Range(0, grid.ChildCount).Select(i => grid.GetChildAt(i).FindViewById(viewId))
                .Select(v => v is TextView t ? t.Text : v.Background.ToString()).ToArray();
        }

        [Fact]
        public void Detail_ShowsRatingPublisherSimilarColoursTagsCategoryAndScrollsImage()
        {
            OpenDetail(6);

            Assert.IsType<WallpaperDetailActivity>(Host.Top);
            // Expected numbers come from the backend's Rating, so they follow its data. Likes are
            // the sum over the publisher's six wallpapers listed in own.
            Assert.Equal(Backend.BackendServer.Rating(6).ToString(), Text(Resource.Id.wallpaperRating));
            var own = new[] { 1, 3, 6, 7, 10, 11 };
            Assert.Equal("6", Text(Resource.Id.ProfileUploads));
            Assert.Equal(own.Sum(Backend.BackendServer.Rating).ToString(), Text(Resource.Id.ProfileLikes));
            Assert.Equal("#FF2E7D32", Find<LinearLayout>(Resource.Id.ProfilePanel).Background.ToString());
            Assert.Equal(new[] { 1, 4, 10 }, Ids(Resource.Id.similarGridView).Order());
            Assert.Equal(new[] { "#FFF9A825", "#FFFF8F00" }, Texts(Resource.Id.colorsGridView, Resource.Id.ColorItemImageView));
            Assert.Equal(new[] { "Desert", "Sand" }, Texts(Resource.Id.tagsGridView, Resource.Id.tagTextView));
            Assert.Equal("Nature", Text(Resource.Id.categoryLink));
            // Rows round up: 3 similar in 2 columns are 2 rows of 303, 2 tags in 3 columns 1 row of 100.
            Assert.Equal((606, 100), (Find<GridView>(Resource.Id.similarGridView).LayoutParameters.Height, Find<GridView>(Resource.Id.tagsGridView).LayoutParameters.Height));

            Host.Scroll(Find<ScrollView>(Resource.Id.detailScrollView), 101);

            Assert.Equal(-40f, Find<FrameLayout>(Resource.Id.imageFrame).TranslationY);
        }

        [Fact]
        public void Detail_WithoutSimilarWallpapers_ShowsPublisherColoursAndTags()
        {
            // Wallpaper 8, the only other abstract one, is off the list, so 11 has no similar wallpapers.
            Await(() => App.ViewModel.ActivateDeactivateWallpaper(8, 5));
            // Wallpaper 8 is switched back with 1 in finally, so later tests still see it even if
            // opening the detail throws.
            try
            {
                OpenDetail(11);
            }
            finally
            {
                Await(() => App.ViewModel.ActivateDeactivateWallpaper(8, 1));
            }

            // Once loading ends the progress bar is hidden and the scroll view shown, even though
            // the similar list is empty.
            Assert.Equal((ViewStates.Gone, ViewStates.Visible), (Find<ProgressBar>(Resource.Id.detailProgressBar).Visibility, Find<ScrollView>(Resource.Id.detailScrollView).Visibility));
            Assert.Empty(Ids(Resource.Id.similarGridView));
            Assert.Equal("Anna Berg", Text(Resource.Id.ProfileName));
            Assert.Equal(new[] { "Neon", "Lights" }, Texts(Resource.Id.tagsGridView, Resource.Id.tagTextView));
        }

        /// <summary>
        /// A hidden field shows "Private" after its label, but the web row is hidden instead, so a
        /// null web means Gone. For wallpaper 5 even the publisher name reads Private.
        /// </summary>
        [Theory]
        [InlineData(6, "Anna Berg", "Gender: Female", "Age: 29", "Country: Sweden", "Web: annaberg.example")]
        [InlineData(8, "Pixel Fox", "Gender: Private", "Age: Private", "Country: Private", null)]
        [InlineData(5, "Private", "Gender: Private", "Age: Private", "Country: Private", null)]
        public void Detail_PublisherPanel_ShowsOrHidesPrivateFields(int id, string name, string gender, string age, string country, string web)
        {
            OpenDetail(id);

            // Text is passed as a method group to read the four profile fields in this order.
            Assert.Equal(new[] { name, gender, age, country },
                new[] { Resource.Id.ProfileName, Resource.Id.ProfileGender, Resource.Id.ProfileAge, Resource.Id.ProfileCountry }.Select(Text));
            var webView = Find<TextView>(Resource.Id.ProfileWeb);
            Assert.Equal(web == null ? ViewStates.Gone : ViewStates.Visible, webView.Visibility);
            if (web != null)
                Assert.Equal(web, webView.Text);
        }

        [Fact]
        public void Like_CountsOnceOnScreenAndOnServer()
        {
            // A fresh AndroidId makes this device a new liker on the server, so the first tap is
            // counted no matter what earlier runs did.
            Host.AndroidId = "detail-like-" + Guid.NewGuid();
            OpenDetail(3);
            int before = Backend.BackendServer.Rating(3);
            var like = Find<ImageView>(Resource.Id.likeButton);

            Host.Tap(like);
            Assert.Equal("Thank you for your like! :)", Host.Toasts.Last());
            Assert.Equal((before + 1).ToString(), Text(Resource.Id.wallpaperRating));

            // The second tap only toasts; the rating on screen and on the server both stay at
            // before + 1.
            Host.Tap(like);
            Assert.Equal("You already liked this wallpaper!", Host.Toasts.Last());
            Assert.Equal((before + 1).ToString(), Text(Resource.Id.wallpaperRating));
            Assert.Equal(before + 1, Backend.BackendServer.Rating(3));
        }

        [Fact]
        public void Favorite_AddAndRemove_StarFileAndFavoritesScreenFollow()
        {
            OpenDetail(6);
            var star = Find<ImageView>(Resource.Id.favoriteButton);
            // The drawable's string form names the resource, so the star and star-remove drawables
            // show whether the wallpaper is a favorite.
            Assert.Equal("@drawable/button_star_hover", star.Drawable.ToString());

            Host.Tap(star);
            Assert.Equal("The wallpaper successfully added to your favorites.", Host.Toasts.Last());
            Assert.Equal("@drawable/button_starremove_hover", star.Drawable.ToString());
            Assert.Equal(new[] { 6 }, KeptIds("favorites.txt"));

            Host.Back();
            // After Back returns to Home, drawer position 4 opens the favorites screen.
            Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), 4);
            Assert.Equal(new[] { 6 }, Ids(Resource.Id.FavGridView));
            Assert.Equal(ViewStates.Gone, Find<LinearLayout>(Resource.Id.NoFavPanel).Visibility);

            Host.TapItem(Find<GridView>(Resource.Id.FavGridView), 0);
            Host.Tap(Find<ImageView>(Resource.Id.favoriteButton));
            Assert.Equal("The wallpaper successfully removed from your favorites.", Host.Toasts.Last());
            // Removing the last favorite deletes favorites.txt rather than leaving an empty list
            // in it.
            Assert.False(File.Exists(Kept("favorites.txt")));

            Host.Back();
            // Returning to the favorites screen must show its empty panel and hide the grid, so
            // the screen reflects the removal made on the detail.
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.NoFavPanel).Visibility);
            Assert.Equal(ViewStates.Gone, Find<GridView>(Resource.Id.FavGridView).Visibility);
        }

        [Fact]
        public void Favorite_RemovedFromColourList_IsUnmarkedInSearchList()
        {
            // Favorites the first "desert" result, opens its first colour's list, finds wallpaper
            // 6 there and removes it from favorites, then backs out three screens to the search
            // results.
            Host.Launch();
            Host.SubmitSearch("desert");
            Host.TapItem(Find<GridView>(Resource.Id.grid_list_view), 0);
            Host.Tap(Find<ImageView>(Resource.Id.favoriteButton));
            Host.TapItem(Find<GridView>(Resource.Id.colorsGridView), 0);
            Host.TapItem(Find<GridView>(Resource.Id.ColorListGridView), Array.IndexOf(Ids(Resource.Id.ColorListGridView), 6));
            Host.Tap(Find<ImageView>(Resource.Id.favoriteButton));
            Host.Back();
            Host.Back();
            Host.Back();

            Host.TapItem(Find<GridView>(Resource.Id.grid_list_view), 0);

            // Reopening the search result must show the plain star, so a removal on another screen
            // reaches the search list's data.
            Assert.Equal("@drawable/button_star_hover", Find<ImageView>(Resource.Id.favoriteButton).Drawable.ToString());
        }

        [Fact]
        public void Favorite_IsMarkedInHomeGroupsLoadedOnNextLaunch()
        {
            OpenDetail(6);
            Host.Tap(Find<ImageView>(Resource.Id.favoriteButton));
            // Reset and ForgetViewModel together act like an app restart, so the second OpenDetail
            // builds a new view model and loads the home groups again.
            Host.Reset();
            ForgetViewModel();

            OpenDetail(6);

            Assert.Equal("@drawable/button_starremove_hover", Find<ImageView>(Resource.Id.favoriteButton).Drawable.ToString());
            // Every home wallpaper must have IsInFavorite set exactly when its id is 6, so kept
            // favorites are applied to groups loaded at launch.
            Assert.All(App.ViewModel.MainWallpaperGroups.MainGroups.SelectMany(g => g.Wallpapers), w => Assert.Equal(w.Id == 6, w.IsInFavorite));
        }

        [Fact]
        public void AddToFolder_CreatesFolderWithChecksAndRefusesFolderHoldingIt()
        {
            OpenDetail(6);
            Host.Tap(Find<ImageView>(Resource.Id.folderButton));
            var name = Find<EditText>(Resource.Id.addToFolderFolderEditText);
            var create = Find<Button>(Resource.Id.addToFolderCreateButton);
            var hint = Find<TextView>(Resource.Id.addToFolderErrorHint);

            // Typing and then clearing the name shows the empty-name error, and a name already in
            // the spinner shows the exists error. Both errors disable Create.
            Host.TypeText(name, "N");
            Host.TypeText(name, "");
            Assert.Equal(("Please enter a folder name", ViewStates.Visible, false), (hint.Text, hint.Visibility, create.Enabled));
            Host.TypeText(name, "Nature");
            // Tap returns whether the button accepted the tap; the new folder then becomes the
            // spinner's only entry.
            Assert.True(Host.Tap(create));
            Assert.Equal(new object[] { "Nature" }, Host.Items(Find<Spinner>(Resource.Id.folderSpinner)));
            Host.TypeText(name, "Nature");
            Assert.Equal(("This foldername already exists.", ViewStates.Visible, false), (hint.Text, hint.Visibility, create.Enabled));

            // The positive button adds the wallpaper to the chosen folder, and myfolders.txt then
            // stores 6 under that folder name.
            Assert.True(Host.DialogButton(DialogButtonType.Positive));
            Assert.Equal("The wallpaper has been successfully added to the 'Nature' folder.", Host.Toasts.Last());
            var folders = JsonConvert.DeserializeObject<List<WallpaperFolder>>(File.ReadAllText(Kept("myfolders.txt")));
            Assert.Equal(new[] { 6 }, folders.Single(f => f.FolderName == "Nature").FolderWallpapers.Select(w => w.Id));

            // When the dialog reopens, the selected folder already holds 6. The error hint shows,
            // and the positive button refuses the tap.
            Host.Tap(Find<ImageView>(Resource.Id.folderButton));
            Assert.Equal(new object[] { "Nature" }, Host.Items(Find<Spinner>(Resource.Id.folderSpinner)));
            Assert.Equal("The photo is already in this folder.", Text(Resource.Id.addToFolderErrorHint));
            Assert.False(Host.DialogButton(DialogButtonType.Positive));
        }

        [Fact]
        public void Save_AsksPermissionThenWritesJpegScansAndAddsToHistory()
        {
            OpenDetail(6);
            // With permissions denied, choosing Save writes nothing and shows the not-granted
            // toast.
            Host.DenyPermissions = true;
            Host.ChooseOptionsItem(Resource.Id.detailSaveMenuItem);
            Assert.Equal("The required permsission was not granted.", Host.Toasts.Last());
            Assert.False(File.Exists(Picture(6)));

            // Once refused, the app explains why in a snackbar whose OK asks again.
            Host.DenyPermissions = false;
            Host.ChooseOptionsItem(Resource.Id.detailSaveMenuItem);
            Assert.False(File.Exists(Picture(6)));
            // Only the snackbar action, which asks again now that permission is granted, writes
            // the JPEG.
            Host.TapSnackbarAction();

            AssertJpeg(Picture(6), 160);
            // The saved file is announced with a media-scanner broadcast for its path, and the
            // wallpaper is then recorded in history.txt.
            Assert.Contains(Host.Broadcasts, i => i.Action == Intent.ActionMediaScannerScanFile && i.Data.Path == Picture(6));
            Assert.Equal("The wallpaper has been successfully saved.", Host.Toasts.Last());
            Assert.Equal(new[] { 6 }, KeptIds("history.txt"));
        }

        [Fact]
        public void SetAsWallpaper_WritesFileSendsAttachChooserAndOkAddsToHistory()
        {
            OpenDetail(6);

            // Setting the wallpaper as background writes the full-size JPEG and sends exactly one
            // chooser wrapping an attach-data intent for that file. History stays untouched until
            // a result arrives.
            Host.ChooseOptionsItem(Resource.Id.detailSetMenuItem);

            AssertJpeg(Picture(6), 160);
            var chooser = Host.SentIntents.Single();
            var inner = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal((Intent.ActionChooser, Intent.ActionAttachData, Picture(6)), (chooser.Action, inner.Action, inner.Data.Path));
            Assert.False(File.Exists(Kept("history.txt")));

            // An OK activity result is what adds the wallpaper to history and shows the success
            // toast.
            Host.SetActivityResult(Result.Ok);
            Assert.Equal("The wallpaper has been successfully set as a background.", Host.Toasts.Last());
            Assert.Equal(new[] { 6 }, KeptIds("history.txt"));
        }

        [Fact]
        public void Share_WritesThumbnailAndSendsChooserWithFileAndText()
        {
            OpenDetail(6);

            // Sharing writes the 64-pixel thumbnail to the same path that saving uses. It sends
            // one chooser whose send intent carries that file as the stream extra along with the
            // share text.
            Host.Tap(Find<ImageView>(Resource.Id.shareButton));

            AssertJpeg(Picture(6), 64);
            var chooser = Host.SentIntents.Single();
            var inner = (Intent)chooser.GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal((Intent.ActionChooser, Intent.ActionSend), (chooser.Action, inner.Action));
            Assert.Equal(Picture(6), ((Android.Net.Uri)inner.GetParcelableExtra(Intent.ExtraStream)).Path);
            Assert.Equal("This is my new favorite wallpaper. You can download it from Wallpaper Studio 10 Android application. More: https://play.google.com/store/apps/details?id=com.lorrania.wallpaper_studio_10",
                inner.GetStringExtra(Intent.ExtraText));
        }

        /// <summary>
        /// Each row opens a detail and taps a link, using the first item when the link is a list.
        /// It then compares the new screen's ids after sorting, so only which wallpapers appear is
        /// checked, not their order.
        /// </summary>
        [Theory]
        [InlineData(6, Resource.Id.similarGridView, typeof(WallpaperDetailActivity), Resource.Id.similarGridView, "4,6,10")]
        [InlineData(6, Resource.Id.tagsGridView, typeof(SearchActivity), Resource.Id.grid_list_view, "6")]
        [InlineData(6, Resource.Id.categoryLink, typeof(CategoriesListActivity), Resource.Id.CatListGridView, "1,4,6,10")]
        [InlineData(5, Resource.Id.ProfileMoreButton, typeof(WallpaperDetailActivity), Resource.Id.similarGridView, "3,9")]
        public void FromDetail_TapOpensScreenWithItsWallpapers(int id, int viewId, Type screen, int gridId, string ids)
        {
            OpenDetail(id);

            var view = Find<View>(viewId);
            // AdapterView targets are tapped at item position 0; other views, such as the category
            // link or the More button, are tapped directly.
            if (view is AdapterView list)
                Host.TapItem(list, 0);
            else
                Host.Tap(view);

            Assert.IsType(screen, Host.Top);
            Assert.Equal(ids, string.Join(",", Ids(gridId).Order()));
        }
    }
}
