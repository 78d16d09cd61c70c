/*
 * Hosts the side drawer and swaps the content fragment for the chosen menu entry. OnCreate stores
 * the screen width and orientation in Common for later layouts and builds the drawer from
 * NavLinkSource through MenuAdapter. It then restores the saved fragment or shows Home, and
 * finally starts analytics and push registration. Drawer positions start at 1 for Home, while
 * currentFragment holds a 0-based index, and the click, back-key and save/restore code all depend
 * on that offset. The toolbar search box opens SearchActivity with the submitted query.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.App;

using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using WallpaperStudio10.ViewModels;
using Microsoft.WindowsAzure.MobileServices;
using Gcm.Client;
using Android.Util;
using Android.Preferences;

namespace WallpaperStudio10
{
    [Activity(Label = "Wallpaper Studio 10", MainLauncher = true, Icon = "@mipmap/icon", Theme = "@style/MyTheme")]

    public class MainActivity : AppCompatActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Set at the start of OnCreate so other classes can reach the running activity; each
        /// recreation overwrites it.
        /// </summary>
        public static MainActivity instance;

        private Android.Support.V7.Widget.Toolbar mToolbar;
        private MyActionBarDrawerToggle mDrawerToggle;
        private DrawerLayout mDrawerLayout;
        private RecyclerView mLeftDrawer;
        private RecyclerView.LayoutManager _layoutManager;
        /// <summary>
        /// The fragment currently placed in mainFrameLayout; OnSaveInstanceState stores it and
        /// OnCreate fetches it back after recreation.
        /// </summary>
        private Android.App.Fragment fragment;
        /// <summary>
        /// The 0-based index of the shown screen, from 0 for Home to 7 for Settings, which is one
        /// lower than the drawer position that chose it.
        /// </summary>
        private int currentFragment;

        public NavLinkSource navLink { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            instance = this;
         
            base.OnCreate(savedInstanceState);

            //check device width
            Common.deviceWidth = Resources.DisplayMetrics.WidthPixels;

   
            SetContentView(Resource.Layout.main_layout);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.mainToolbar);
            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            mLeftDrawer = FindViewById<RecyclerView>(Resource.Id.mainNavigationLinks);

            SetSupportActionBar(mToolbar);

            navLink = new NavLinkSource();
            // setup the adapter containing a list of nav links
            MenuAdapter adapter = new MenuAdapter(Android.App.Application.Context, navLink.NavLinks);
            adapter.ItemClick += Adapter_ItemClick;
            mLeftDrawer.SetAdapter(adapter);

            _layoutManager = new LinearLayoutManager(this);
            mLeftDrawer.SetLayoutManager(_layoutManager);


            // The toggle ties the toolbar home button to the drawer; SyncState after the listener
            // is added makes the icon match the drawer's open or closed state.
            mDrawerToggle = new MyActionBarDrawerToggle(this, mDrawerLayout,
                                Resource.String.drawer_open, Resource.String.drawer_close);

            mDrawerLayout.AddDrawerListener(mDrawerToggle);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            mDrawerToggle.SyncState();


            //check for screen orientation
            var orientation = WindowManager.DefaultDisplay.Rotation;
            // Rotations 0 and 180 count as portrait and any other as landscape. HomeFragment reads
            // this string to pick 2 or 4 columns, so it is set before any fragment is created
            // below.
            if (orientation == SurfaceOrientation.Rotation0 || orientation == SurfaceOrientation.Rotation180)
            {
                Common.deviceOrientation = "portrait";
            }
            else
            {
                Common.deviceOrientation = "landscape";
            }

            // After recreation the previous fragment is looked up rather than rebuilt, and no new
            // transaction is committed.
            if (savedInstanceState != null)
            {
                fragment = FragmentManager.GetFragment(savedInstanceState, "mFragment");
                currentFragment = savedInstanceState.GetInt("currentFragment");

                // SetHeaderTitle takes the 1-based drawer position, one more than currentFragment.
                SetHeaderTitle(currentFragment + 1);
            }
            else
            {
                // Position 0 falls to the default case, which shows Home with currentFragment 0.
                SwitchFragment(0);
            }



            //Initialize GAS
            GAService.GetGASInstance().Initialize(Android.App.Application.Context);

            //push notifications register
            RegisterWithGCM();

        }

        /// <summary>
        /// e is the drawer position, one more than currentFragment. Choosing Categories sends 2; if
        /// currentFragment is already 1, the drawer just closes and the fragment is not rebuilt.
        /// </summary>
        void Adapter_ItemClick(object sender, int e)
        {
            if (currentFragment == e - 1)
            {
                mDrawerLayout.CloseDrawer(mLeftDrawer);
                return;
            }

            SwitchFragment(e);
            mDrawerLayout.CloseDrawer(mLeftDrawer);
        }

        /// <summary>
        /// Same close-or-switch flow as Adapter_ItemClick, except position is compared with
        /// currentFragment without subtracting one.
        /// </summary>
        public void OnItemClick(AdapterView container, View view, int position, long id)
        {


            //if already selected then just close the drawer
            if (currentFragment == position)
            {
                mDrawerLayout.CloseDrawer(mLeftDrawer);
                return;
            }



            SwitchFragment(position);
            mDrawerLayout.CloseDrawer(mLeftDrawer);
        }

        /// <summary>
        /// Maps a 1-based drawer position to the toolbar title; any other value, including 0, shows
        /// Home.
        /// </summary>
        private void SetHeaderTitle(int position)
        {
            switch (position)
            {
                case 1:
                    SupportActionBar.Title = "Home";
                    break;
                case 2:
                    SupportActionBar.Title = "Categories";
                    break;
                case 3:
                    SupportActionBar.Title = "Top Publishers"; // +1 is because we added a Header to the list of items
                    break;
                case 4:
                    SupportActionBar.Title = "Favorites"; // +1 is because we added a Header to the list of items
                    break;
                case 5:
                    SupportActionBar.Title = "Folders"; // +1 is because we added a Header to the list of items
                    break;
                case 6:
                    SupportActionBar.Title = "History"; // +1 is because we added a Header to the list of items
                    break;
                case 7:
                    SupportActionBar.Title = "Account"; // +1 is because we added a Header to the list of items
                    break;
                case 8:
                    SupportActionBar.Title = "Settings"; // +1 is because we added a Header to the list of items
                    break;
                default:
                    SupportActionBar.Title = "Home";
                    break;
            }
        }

        /// <summary>
        /// Sets the title, creates a new fragment for the position, records its 0-based index and
        /// replaces the content of mainFrameLayout. Every call makes a fresh instance, so
        /// HomeFragment runs LoadData again, though its view-model checks skip data already loaded.
        /// Position 8 gives SettingsFragment with currentFragment 7, and 0 or any unknown value
        /// gives Home.
        /// </summary>
        private void SwitchFragment(int position)
        {
            SetHeaderTitle(position);

            switch (position)
            {
                case 1: // for Home Item
                    fragment = HomeFragment.NewInstance();
                    currentFragment = 0;
                    break;
                case 2: // for Categories Item
                    fragment = CategoriesFragment.NewInstance();
                    currentFragment = 1; 
                    break;
                case 3: // for top publishers Item
                    fragment = TopPublishersFragment.NewInstance();
                    currentFragment = 2; 
                    break;
                case 4: // for Favorites Item
                    fragment = FavoritesFragment.NewInstance();
                    currentFragment = 3; 
                    break;
                case 5: // for folders Item
                    fragment = FoldersFragment.NewInstance();
                    currentFragment = 4; 
                    break;
                case 6: // for history Item
                    fragment = HistoryFragment.NewInstance();
                    currentFragment = 5; 
                    break;
                case 7: // for account Item
                    fragment = AccountFragment.NewInstance();
                    currentFragment = 6; 
                    break;
                case 8: // for settings Item
                    fragment = SettingsFragment.NewInstance();
                    currentFragment = 7; 
                    break;
                default:
                    fragment = HomeFragment.NewInstance();
                    currentFragment = 0;
                    break;
            }

            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.mainFrameLayout, fragment);
            transaction.Commit();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toggle opens or closes the drawer when the home icon is tapped; its result is
            // ignored, so the item always reaches the base handler as well.
            mDrawerToggle.OnOptionsItemSelected(item);
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            // sync the toggle state after onRestoreInstanceState has occurred.
            mDrawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // pass any configuration change to the drawer toggls
            mDrawerToggle.OnConfigurationChanged(newConfig);
        }







        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            this.MenuInflater.Inflate(Resource.Menu.action, menu);


            var item = menu.FindItem(Resource.Id.action_search);
            var searchView = MenuItemCompat.GetActionView(item).JavaCast<Android.Support.V7.Widget.SearchView>();

            // On submit the query goes to SearchActivity under the Query extra and the search box
            // collapses. Handled is set so the SearchView skips its own submit handling.
            searchView.QueryTextSubmit += (object sender, Android.Support.V7.Widget.SearchView.QueryTextSubmitEventArgs e) =>
            {
                var intent = new Intent(Android.App.Application.Context, typeof(SearchActivity));
                intent.PutExtra("Query", e.Query);
                StartActivity(intent);
                item.CollapseActionView();
                e.Handled = true;
            };

            // Starts the search box collapsed to its icon each time the menu is built.
            searchView.OnActionViewCollapsed();

            return true;
        }


        protected override void OnSaveInstanceState(Bundle outState)
        {
            // The key mFragment matches the one GetFragment reads in OnCreate, and currentFragment
            // is saved beside it before the base call writes the rest of the state.
            FragmentManager.PutFragment(outState, "mFragment", fragment);
            outState.PutInt("currentFragment", currentFragment);
            base.OnSaveInstanceState(outState);
        }


        /// <summary>
        /// IsPushOnBool defaults to true, so with no saved setting the device registers. Both
        /// branches run CheckDevice and CheckManifest first, then register with Constants.SenderID
        /// or unregister, so changing the setting takes effect on the next OnCreate.
        /// </summary>
        private void RegisterWithGCM()
        {
            //check whether push is enabled by the user's choice
            if (PreferenceManager.GetDefaultSharedPreferences(this).GetBoolean("IsPushOnBool", true))
            {
                // Check to ensure everything's setup right
                GcmClient.CheckDevice(this);
                GcmClient.CheckManifest(this);

                // Register for push notifications
                Log.Info("MainActivity", "Registering...");
                GcmClient.Register(this, Constants.SenderID);
            }
            else
            {
                // Check to ensure everything's setup right
                GcmClient.CheckDevice(this);
                GcmClient.CheckManifest(this);

                // UnRegister for push notifications
                Log.Info("MainActivity", "Unregistering...");
                GcmClient.UnRegister(this);
            }
        }


        //On Back Press event
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // On any screen but Home, the back key returns to Home through SwitchFragment(1) and
            // is consumed. On Home it goes to the base class, whose default back handling closes
            // the activity. From Favorites, where currentFragment is 3, one back press shows Home
            // and a second one leaves.
            if (keyCode == Keycode.Back)
            {
                if (currentFragment == 0)
                {
                    //exit the app
                    return base.OnKeyDown(keyCode, e);
                }

                SwitchFragment(1);
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

    }
}
