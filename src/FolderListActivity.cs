/*
 * Shows the wallpapers in one folder of App.ViewModel.MyFolders as a grid. The folder is picked by
 * the "position" extra that FoldersFragment puts in the intent. OnCreate stores that folder in
 * SelectedFolder, and LoadWallpapers then fills the grid or shows the not-found panel. A tap
 * passes the folder's wallpapers to the view model and opens WallpaperDetailActivity. A long press
 * records SelectedWallpaper, which the context-menu handler and its confirmation dialog read to
 * delete that wallpaper before LoadWallpapers rebuilds the grid.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Linq;
using WallpaperStudio10.ViewModels;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using AlertDialog = Android.App.AlertDialog;

namespace WallpaperStudio10
{
    [Activity(Label = "Wallpaper Studio 10", Theme = "@style/MyTheme")]
    public class FolderListActivity : AppCompatActivity
    {
        Toolbar mToolbar;
        ProgressBar LoadingProgressBar;
        GridView FolderListGridView;
        LinearLayout NotFoundPanel;
        WallpaperFolder SelectedFolder;
        WallpaperData SelectedWallpaper;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.folder_list);

            // Toolbar
            mToolbar = FindViewById<Toolbar>(Resource.Id.task_toolbar);

            // LoadingProgressBar
            LoadingProgressBar = FindViewById<ProgressBar>(Resource.Id.loading_progressBar);

            // FolderListGridView
            FolderListGridView = FindViewById<GridView>(Resource.Id.folder_list_gridview);
            FolderListGridView.ItemClick += FolderListGridView_ItemClick;
            // Registering the grid makes a long press on a cell call OnCreateContextMenu, with
            // that cell's adapter position in the menu info.
            RegisterForContextMenu(FolderListGridView);

            // NotFoundPanel
            NotFoundPanel = FindViewById<LinearLayout>(Resource.Id.not_found_panel);

            // Actionbar
            SetSupportActionBar(mToolbar);
            // The up arrow shown here is handled in OnOptionsItemSelected as a back press. When
            // the intent has no "position" extra, GetIntExtra below returns -1 and control goes to
            // the not-found branch.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            // Get position
            int position = Intent.GetIntExtra("position", -1);

            // Continue
            if (position != -1)
            {
                // Get the file
                SelectedFolder = App.ViewModel.MyFolders.Folders[position];

                // Actionbar title
                SupportActionBar.Title = SelectedFolder.FolderName;

                // Load the wallpapers
                LoadWallpapers();
            }
            else
            {
                FolderListGridView.Visibility = ViewStates.Gone;
                NotFoundPanel.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Stores a group holding every wallpaper of the folder, not just the tapped one, and sends
        /// the tapped index as the "navPackage" extra.
        /// </summary>
        private void FolderListGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;

            // Save the results
            App.ViewModel.CurrentDetailWallpaperGroup = new WallpaperGroup();
            App.ViewModel.CurrentDetailWallpaperGroup.Wallpapers = SelectedFolder.FolderWallpapers;

            // Open the Wallpaper detail page
            var intent = new Intent(Application.Context, typeof(WallpaperDetailActivity));
            intent.PutExtra("navPackage", position);
            StartActivity(intent);
        }

        /// <summary>
        /// Used both on creation and after a deletion. Each call builds a new adapter over the
        /// folder's current wallpaper list, so removed entries drop out of the grid.
        /// </summary>
        private void LoadWallpapers()
        {
            // For example, a folder whose WallpaperCount is 0 gets the not-found panel and a
            // hidden grid instead of an empty adapter.
            if (SelectedFolder.WallpaperCount != 0)
            {
                var tempWallpaperGroup = new WallpaperGroup();
                tempWallpaperGroup.Wallpapers = SelectedFolder.FolderWallpapers;

                var adapter = new WallpaperAdapter(this, tempWallpaperGroup);
                FolderListGridView.Adapter = adapter;
                FolderListGridView.Visibility = ViewStates.Visible;
                NotFoundPanel.Visibility = ViewStates.Gone;
            }
            else
            {
                FolderListGridView.Visibility = ViewStates.Gone;
                NotFoundPanel.Visibility = ViewStates.Visible;
            }
            // Runs after either branch, so the spinner is hidden whether or not wallpapers were
            // found.
            LoadingProgressBar.Visibility = ViewStates.Gone;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Android.Resource.Id.Home is the id the toolbar's up arrow reports.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateContextMenu(IContextMenu menu, Android.Views.View v, IContextMenuContextMenuInfo menuInfo)
        {
            string[] menuItems = new string[] { "Delete wallpaper from this folder" };

            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            // Kept in a field because OnContextItemSelected and the dialog's Delete callback both
            // run later and read it from here.
            SelectedWallpaper = SelectedFolder.FolderWallpapers[info.Position];

            for (int i = 0; i < menuItems.Length; i++)
            {
                // The id of each entry is its index in menuItems, so the single delete entry gets
                // id 0, the id OnContextItemSelected checks.
                menu.Add(0, i, i, menuItems[i]);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            if (item.ItemId == 0)
            {
                if (SelectedWallpaper == null)
                {
                    return false;
                }
                else
                {
                    new AlertDialog.Builder(this)
                        .SetTitle("Confirmation")
                        .SetMessage("Do you really want to delete the selected wallpaper from this folder?")
                        .SetPositiveButton("Delete", delegate
                        {
                            App.ViewModel.DeleteWallpaperFromFolderAsync(SelectedFolder.FolderName, SelectedWallpaper);

                            // Iterating over a ToList copy lets Remove change FolderWallpapers
                            // without altering the sequence being enumerated.
                            foreach (var wallpaper in SelectedFolder.FolderWallpapers.ToList())
                            {
                                // Entries are matched by Id, so every copy with the selected
                                // wallpaper's Id is removed from the local list.
                                if (wallpaper.Id == SelectedWallpaper.Id)
                                {
                                    SelectedFolder.FolderWallpapers.Remove(wallpaper);
                                }
                            }
                            LoadWallpapers();
                        })
                        .SetNegativeButton("Cancel", delegate { })
                        .Show();
                    // Returns true as soon as the dialog is shown. The deletion itself happens
                    // only if the user presses Delete.
                    return true;
                }
            }
            return false;
        }
    }
}
