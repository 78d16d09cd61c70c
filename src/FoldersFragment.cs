/*
 * Lists the user's wallpaper folders from App.ViewModel.MyFolders in a grid, reloading them
 * through GetFolders each time the fragment resumes. A tap opens FolderListActivity with the
 * folder's index as "position", so both screens must index the same Folders list. The "action_new"
 * menu item opens a name dialog for creating a folder. A long press sets SelectedFolder and offers
 * the entries of the folder_list_menu array; the rename and delete dialogs work on SelectedFolder.
 * Each dialog stores its EditText, hint and OK button in fields that the TextChanged handlers read
 * while the user types. After every create, rename or delete, a new FoldersAdapter is built over
 * MyFolders.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using WallpaperStudio10.ViewModels;
using Android.Content;
using Android.Text;

namespace WallpaperStudio10
{
    public class FoldersFragment : Fragment
    {
        GridView FoldersGridView;
        ProgressBar LoadingProgressBar;
        LinearLayout NoFoldersPanel;
        WallpaperFolder SelectedFolder;
        EditText FolderNameEditText;       
        TextView ErrorHint;        
        Button OkButton;      
        EditText RenameFolderEditText;
        TextView RenameErrorHint;       
        Button RenameOkButton;

        public static Fragment NewInstance()
        {
            var fragment = new FoldersFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                              Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.folders_fragment, container, false);

            // FoldersGridView
            FoldersGridView = view.FindViewById<GridView>(Resource.Id.folders_gridview);
            FoldersGridView.ItemClick += FoldersGridView_ItemClick;
            // A long press on a folder cell leads to OnCreateContextMenu, which records the
            // pressed folder.
            RegisterForContextMenu(FoldersGridView);

            // LoadingProgressBar
            LoadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.loading_progressBar);

            // NoFoldersPanel
            NoFoldersPanel = view.FindViewById<LinearLayout>(Resource.Id.no_folders_panel);

            return view;
        }

        private void FoldersGridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int position = e.Position;
            
            // Open the FolderListActivity page
            var intent = new Intent(Android.App.Application.Context, typeof(FolderListActivity));
            // FolderListActivity uses this index to read App.ViewModel.MyFolders.Folders, the same
            // list the adapter shows.
            intent.PutExtra("position", position);
            StartActivity(intent);
        }

        private void LoadFolders()
        {
            // Refreshes MyFolders before its count is checked, so the panel and adapter match the
            // latest folder list.
            App.ViewModel.GetFolders();

            LoadingProgressBar.Visibility = ViewStates.Gone;
            if (App.ViewModel.MyFolders.Folders.Count == 0) //empty
            {
                NoFoldersPanel.Visibility = ViewStates.Visible;
            }
            else
            {
                NoFoldersPanel.Visibility = ViewStates.Gone;
                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                FoldersGridView.Adapter = adapter;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this, the fragment's OnCreateOptionsMenu and OnOptionsItemSelected would not
            // be called for the host's menu.
            SetHasOptionsMenu(true);
        }

        public override void OnResume()
        {
           
            base.OnResume();
            // Runs on every resume, so returning from FolderListActivity reloads the folder list.
            // The page name "Folders" is then reported through GAService.
            LoadFolders();
            GAService.GetGASInstance().Track_App_Page("Folders");
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.folder, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_new:
                    // The dialog fields set in this case are later read by
                    // FolderNameEditText_TextChanged and OkButton_Click.
                    AlertDialog folderNameDialog;
                    View dialogLayout;
                    // The builder is disposed once Create has produced the dialog. The inflated
                    // layout is kept for the view lookups that follow.
                    using (AlertDialog.Builder builder = new AlertDialog.Builder(Activity))
                    {
                        dialogLayout = Activity.LayoutInflater.Inflate(Resource.Layout.new_folder_alert, null);
                        builder.SetView(dialogLayout);
                        builder.SetTitle("New Folder");
                        builder.SetPositiveButton("Ok", OkButton_Click);
                        builder.SetNegativeButton("Cancel", CancelButton_Click);
                        folderNameDialog = builder.Create();
                    }

                    FolderNameEditText = dialogLayout.FindViewById<EditText>(Resource.Id.foldername_edit_text);
                    FolderNameEditText.TextChanged += FolderNameEditText_TextChanged;

                    ErrorHint = dialogLayout.FindViewById<TextView>(Resource.Id.error_hint);
                    ErrorHint.Visibility = ViewStates.Gone;
                                        
                    // Show must come before GetButton, because an AlertDialog's buttons do not
                    // exist until the dialog has been shown.
                    folderNameDialog.Show();

                    OkButton = folderNameDialog.GetButton((int)DialogButtonType.Positive);
                    // OK starts disabled and is enabled only by the TextChanged handler once a
                    // new, non-empty name is typed.
                    OkButton.Enabled = false;

                    return true;
            }

            // Every other menu item is also reported as handled.
            return true;
        }

        /// <summary>
        /// Validates the new-folder name on each keystroke. Empty text shows "Please enter the
        /// folder name."; an exact match with an existing name shows the duplicate message; any
        /// other text enables OK. The comparison is case-sensitive: with a folder "Nature", typing
        /// "Nature" disables OK, but "nature" enables it.
        /// </summary>
        private void FolderNameEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(FolderNameEditText.Text != "")
            {
                // Controls foldername exists
                bool hasFolder = false;
                // Scans a ToList copy of the folder list; several matches just repeat the same
                // hint and disable.
                foreach (var folder in App.ViewModel.MyFolders.Folders.ToList())
                {
                    if (folder.FolderName == FolderNameEditText.Text)
                    {
                        hasFolder = true;
                        ErrorHint.Text = "This foldername already exists.";
                        ErrorHint.Visibility = ViewStates.Visible;
                        OkButton.Enabled = false;
                    }
                }
                if (!hasFolder)
                {
                    OkButton.Enabled = true;
                    ErrorHint.Visibility = ViewStates.Gone;
                }

            }
            else
            {
                ErrorHint.Text = "Please enter the folder name.";
                ErrorHint.Visibility = ViewStates.Visible;
                OkButton.Enabled = false;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // After the folder is created, both branches replace the adapter from MyFolders; they
            // differ only in whether the empty panel is shown.
            App.ViewModel.CreateNewFolder(FolderNameEditText.Text);

            if(App.ViewModel.MyFolders.Folders.Count == 0) //empty
            {
                NoFoldersPanel.Visibility = ViewStates.Visible;
                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                FoldersGridView.Adapter = adapter;
            }
            else
            {
                NoFoldersPanel.Visibility = ViewStates.Gone;
                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                FoldersGridView.Adapter = adapter;
            }
        }

        /// <summary>
        /// Has nothing to do because pressing an AlertDialog button closes the dialog.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {

        }

        public override void OnCreateContextMenu(IContextMenu menu, Android.Views.View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Entry ids follow the order of this array, so OnContextItemSelected treats index 1 as
            // rename and index 2 as delete.
            string[] menuItems = Resources.GetStringArray(Resource.Array.folder_list_menu);

            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            // Read later by the rename and delete branches of OnContextItemSelected and by their
            // dialog callbacks.
            SelectedFolder = App.ViewModel.MyFolders.Folders[info.Position];

            for (int i = 0; i < menuItems.Length; i++)
            {
                menu.Add(0, i, i, menuItems[i]);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;

            switch (item.ItemId)
            {
                case 0:
                    // The first menu entry is reported as handled without any further action.
                    return true;

                case 1: // rename folder
                    AlertDialog renameDialog;
                    View dialogLayout;
                    using (AlertDialog.Builder builder = new AlertDialog.Builder(Activity))
                    {
                        // Reuses the new-folder layout, so the rename dialog has the same edit
                        // text and error hint views.
                        dialogLayout = Activity.LayoutInflater.Inflate(Resource.Layout.new_folder_alert, null);
                        builder.SetView(dialogLayout);
                        builder.SetTitle("Rename Folder");
                        builder.SetPositiveButton("Ok", RenameOkButton_Click);
                        builder.SetNegativeButton("Cancel", CancelButton_Click);
                        renameDialog = builder.Create();
                    }

                    RenameFolderEditText = dialogLayout.FindViewById<EditText>(Resource.Id.foldername_edit_text);
                    RenameErrorHint = dialogLayout.FindViewById<TextView>(Resource.Id.error_hint);
                    RenameErrorHint.Visibility = ViewStates.Gone;

                    renameDialog.Show();

                    // Must be fetched before the Text assignment below, because that assignment
                    // fires RenameFolderEditText_TextChanged, which uses this button.
                    RenameOkButton = renameDialog.GetButton((int)DialogButtonType.Positive);
                    RenameOkButton.Enabled = false;
                    RenameFolderEditText.TextChanged += RenameFolderEditText_TextChanged;
                    // The handler is attached first, so pre-filling the current name runs
                    // validation at once: the name matches SelectedFolder, the "Please select a
                    // new folder name." hint appears and OK stays disabled.
                    RenameFolderEditText.Text = SelectedFolder.FolderName;

                    return true;

                case 2: // delete folder
                    new AlertDialog.Builder(Activity)
                        .SetTitle("Confirmation")
                        .SetMessage("Do you really want to delete '" + SelectedFolder.FolderName + "' folder?")
                        .SetPositiveButton("Delete", delegate
                        {
                            // After the delete call, the grid is rebuilt from MyFolders, and the
                            // empty panel is shown if no folders remain.
                            App.ViewModel.DeleteFolderAsync(SelectedFolder);
                            if (App.ViewModel.MyFolders.Folders.Count == 0) //empty
                            {
                                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                                FoldersGridView.Adapter = adapter;
                                NoFoldersPanel.Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                NoFoldersPanel.Visibility = ViewStates.Gone;
                                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                                FoldersGridView.Adapter = adapter;
                            }
                        })
                        .SetNegativeButton("Cancel", delegate { })
                        .Show();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Validates a rename on each keystroke. The duplicate scan runs first; then a name equal
        /// to the current one replaces the hint text. OK is enabled only when no folder has that
        /// name. For folders "A" and "B" while renaming "A": "B" shows the duplicate hint, "A"
        /// shows the select-new-name hint, and "C" enables OK.
        /// </summary>
        private void RenameFolderEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (RenameFolderEditText.Text != "")
            {
                // Controls foldername exists
                bool hasFolder = false;
                foreach (var folder in App.ViewModel.MyFolders.Folders.ToList())
                {
                    if (folder.FolderName == RenameFolderEditText.Text)
                    {
                        hasFolder = true;
                        RenameErrorHint.Text = "This foldername already exists.";
                        RenameErrorHint.Visibility = ViewStates.Visible;
                        RenameOkButton.Enabled = false;
                    }
                }
                // The current name is itself in the list, so hasFolder is already true here; this
                // only swaps the duplicate message for a clearer one.
                if (RenameFolderEditText.Text == SelectedFolder.FolderName)
                {
                    RenameErrorHint.Text = "Please select a new folder name.";
                    RenameErrorHint.Visibility = ViewStates.Visible;
                    RenameOkButton.Enabled = false;
                }
                if (!hasFolder)
                {
                    RenameOkButton.Enabled = true;
                    RenameErrorHint.Visibility = ViewStates.Gone;
                }

            }
            else
            {
                RenameErrorHint.Text = "Please enter the folder name.";
                RenameErrorHint.Visibility = ViewStates.Visible;
                RenameOkButton.Enabled = false;
            }
        }

        private void RenameOkButton_Click(object sender, EventArgs e)
        {
            // After the rename, the grid is rebuilt from MyFolders in both branches, so the new
            // name shows up at once.
            App.ViewModel.RenameFolder(SelectedFolder, RenameFolderEditText.Text);
            if (App.ViewModel.MyFolders.Folders.Count == 0) //empty
            {
                NoFoldersPanel.Visibility = ViewStates.Visible;
                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                FoldersGridView.Adapter = adapter;
            }
            else
            {
                NoFoldersPanel.Visibility = ViewStates.Gone;
                var adapter = new FoldersAdapter(this.Activity, App.ViewModel.MyFolders);
                FoldersGridView.Adapter = adapter;
            }
        }
    }
}
