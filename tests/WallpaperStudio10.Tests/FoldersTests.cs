/*
 * Drives the Folders and History screens through the test host, the way a user would. Folders are
 * created through the options menu and a name dialog, and filled from a wallpaper's detail screen.
 * The tests then check the folder grid, the per-folder list, name validation, deletion and the
 * saved folder file. History is filled by saving one wallpaper and setting another, and is
 * expected to list them newest first. Each test starts with Open(5) or Open(6), which
 * NavigationTests maps to the Folders and History drawer entries, and every later step relies on
 * the screen the previous step left on top.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using WallpaperStudio10.ViewModels;
using Xunit;

namespace WallpaperStudio10.Tests
{
    public class FoldersTests : AppTest
    {
        /// <summary>
        /// Read again on every use, so it always finds the positive button of whichever dialog is
        /// topmost at that moment.
        /// </summary>
        static Button Ok => Host.TopDialog.GetButton((int)DialogButtonType.Positive);

        static TextView Hint => Find<TextView>(Resource.Id.error_hint);

        /// <summary>
        /// Needs the Folders screen on top, since it uses that screen's "new" options item. It
        /// leaves the dialog confirmed and the new folder in the grid.
        /// </summary>
        static void NewFolder(string name)
        {
            Host.ChooseOptionsItem(Resource.Id.action_new);
            Host.TypeText(Find<EditText>(Resource.Id.foldername_edit_text), name);
            Host.DialogButton(DialogButtonType.Positive);
        }

        // Opens the detail screen of the latest wallpaper at this position from Home.
        static WallpaperData OpenLatest(int position)
        {
            // The tap and the returned data both use the same index. The wallpaper returned is the
            // one opened only if the strip lists the view model's Wallpapers in the same order.
            Host.TapItem(Find<RecyclerView>(Resource.Id.homeMainRecyclerView), position);
            return App.ViewModel.LatestWallpaperGroupMainPage.Wallpapers[position];
        }

        /// <summary>
        /// GetChildAt counts only the grid cells that exist on screen, so the position must be one
        /// that is currently shown.
        /// </summary>
        static string FolderText(int position, int id) => Find<GridView>(Resource.Id.folders_gridview).GetChildAt(position).FindViewById<TextView>(id).Text;

        [Fact]
        public void Folders_NewFolderTakesAWallpaperThatItsScreenShowsAndDeletes()
        {
            Open(5);
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.no_folders_panel).Visibility);
            // The empty panel shows only while there are no folders. It hides once the first
            // folder exists, and that folder starts with a count of "0".
            NewFolder("Cars");
            Assert.Equal(ViewStates.Gone, Find<LinearLayout>(Resource.Id.no_folders_panel).Visibility);
            Assert.Equal(("Cars", "0"), (FolderText(0, Resource.Id.folderNameTextView), FolderText(0, Resource.Id.folderImageCountTextView)));

            // Back from a drawer screen returns to Home, where the latest strip is shown again.
            Host.Back();
            var wallpaper = OpenLatest(0);
            Host.Tap(Find<ImageView>(Resource.Id.folderButton));
            // With "Cars" as the only folder, confirming the folder dialog adds the wallpaper to
            // it, as the toast states.
            Host.DialogButton(DialogButtonType.Positive);
            Assert.Equal("The wallpaper has been successfully added to the 'Cars' folder.", Host.Toasts.Last());
            Host.Back();
            // Drawer position 5 is Folders. The grid is rebuilt there, so the count now reads "1".
            Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), 5);
            Assert.Equal("1", FolderText(0, Resource.Id.folderImageCountTextView));

            Host.TapItem(Find<GridView>(Resource.Id.folders_gridview), 0);
            Assert.IsType<FolderListActivity>(Host.Top);
            Assert.Equal("Cars", Host.Title);
            Assert.Equal(new[] { wallpaper.Id }, Ids(Resource.Id.folder_list_gridview));

            Host.LongPressItem(Find<GridView>(Resource.Id.folder_list_gridview), 0);
            Host.ChooseContextItem("Delete wallpaper from this folder");
            Assert.Equal("Do you really want to delete the selected wallpaper from this folder?", Host.TopDialog.Message);
            Host.DialogButton(DialogButtonType.Positive);
            // After its only wallpaper is removed, the folder list swaps its grid for the
            // not-found panel.
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.not_found_panel).Visibility);
            Assert.Equal(ViewStates.Gone, Find<GridView>(Resource.Id.folder_list_gridview).Visibility);
        }

        [Fact]
        public void FolderNames_EmptyDuplicateOrUnchangedAreRefused_OnNewAndRename()
        {
            Open(5);
            NewFolder("Cars");
            Host.ChooseOptionsItem(Resource.Id.action_new);
            var name = Find<EditText>(Resource.Id.foldername_edit_text);
            // Before anything is typed, the empty name already keeps OK disabled.
            Assert.False(Ok.Enabled);
            // Typing a duplicate and then clearing the field checks that each case shows its own
            // hint and keeps OK disabled. An accepted name afterwards must also hide the hint.
            foreach (var (text, hint) in new[] { ("Cars", "This foldername already exists."), ("", "Please enter the folder name.") })
            {
                Host.TypeText(name, text);
                Assert.Equal((hint, ViewStates.Visible, false), (Hint.Text, Hint.Visibility, Ok.Enabled));
            }
            Host.TypeText(name, "Bikes");
            Assert.Equal((ViewStates.Gone, true), (Hint.Visibility, Ok.Enabled));
            Host.DialogButton(DialogButtonType.Positive);

            // New folders follow creation order here: Cars is at 0 and Bikes at 1, so this renames
            // Bikes.
            Host.LongPressItem(Find<GridView>(Resource.Id.folders_gridview), 1);
            Host.ChooseContextItem("Rename");
            // The rename dialog opens with the current name unchanged, so it starts with a hint
            // and OK disabled.
            Assert.Equal(("Rename Folder", "Please select a new folder name.", false), (Host.TopDialog.Title, Hint.Text, Ok.Enabled));
            // Looked up again because the rename dialog has its own edit field.
            name = Find<EditText>(Resource.Id.foldername_edit_text);
            // "Bikes" is the folder's own current name here, so leaving the name unchanged is
            // refused as a duplicate.
            foreach (var (text, hint) in new[] { ("Bikes", "This foldername already exists."), ("", "Please enter the folder name.") })
            {
                Host.TypeText(name, text);
                Assert.Equal((hint, ViewStates.Visible, false), (Hint.Text, Hint.Visibility, Ok.Enabled));
            }
            Host.TypeText(name, "Boats");
            Assert.True(Ok.Enabled);
            Host.DialogButton(DialogButtonType.Positive);
            Assert.Equal("Boats", FolderText(1, Resource.Id.folderNameTextView));
        }

        [Fact]
        public void DeleteFolder_AsksConfirmation()
        {
            Open(5);
            NewFolder("Cars");
            var folders = Find<GridView>(Resource.Id.folders_gridview);

            Host.LongPressItem(folders, 0);
            Host.ChooseContextItem("Delete");
            Assert.Equal(("Confirmation", "Do you really want to delete 'Cars' folder?"), (Host.TopDialog.Title, Host.TopDialog.Message));
            // Cancelling the confirmation keeps the folder.
            Host.DialogButton(DialogButtonType.Negative);
            Assert.Equal(1, folders.Count);

            Host.LongPressItem(folders, 0);
            Host.ChooseContextItem("Delete");
            Host.DialogButton(DialogButtonType.Positive);
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.no_folders_panel).Visibility);
            // The grid is looked up again after the deletion, and the folder file is rewritten as
            // an empty JSON array rather than removed.
            Assert.Equal(0, Find<GridView>(Resource.Id.folders_gridview).Count);
            Assert.Equal("[]", File.ReadAllText(Path.Combine(Home, "myfolders.txt")));
        }

        [Fact]
        public void History_ShowsSavedAndSetWallpapersNewestFirst_OrItsEmptyPanel()
        {
            Open(6);
            Assert.Equal(ViewStates.Visible, Find<LinearLayout>(Resource.Id.no_history_panel).Visibility);
            Host.Back();

            var saved = OpenLatest(0);
            Host.ChooseOptionsItem(Resource.Id.detailSaveMenuItem);
            Host.Back();
            var set = OpenLatest(1);
            // Setting a wallpaper only counts as done once the activity result comes back Ok.
            Host.ChooseOptionsItem(Resource.Id.detailSetMenuItem);
            Host.SetActivityResult(Result.Ok);
            Host.Back();
            Host.TapItem(Find<RecyclerView>(Resource.Id.mainNavigationLinks), 6);

            Assert.Equal(ViewStates.Gone, Find<LinearLayout>(Resource.Id.no_history_panel).Visibility);
            // The wallpaper that was set came second, so it is listed first.
            Assert.Equal(new[] { set.Id, saved.Id }, Ids(Resource.Id.history_gridview));
        }
    }
}
