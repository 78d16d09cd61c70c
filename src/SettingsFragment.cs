/*
 * Shows a tabbed settings screen made of a ViewPager, filled by the nested BandFragmentAdapter
 * with four pages, and a TabLayout linked to it that takes its tab labels from the adapter.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Support.Design.Widget;
using Android.Support.V13.App;
using Android.Support.V4.View;
using Android.Graphics;

namespace WallpaperStudio10
{
    public class SettingsFragment : Android.App.Fragment {

		public SettingsFragment () { } // must have empty constructor

		public static Android.App.Fragment NewInstance(){
			var frag = new SettingsFragment();
			return frag;
		}

        #region On Create View

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.Layout_SettingsFragment, container, false);
            ViewPager viewPager = v.FindViewById<ViewPager>(Resource.Id.view_pager);
            // ChildFragmentManager is used because the pages live inside this fragment rather than
            // directly in the activity.
            viewPager.Adapter = new BandFragmentAdapter(ChildFragmentManager);

            TabLayout tabLayout = v.FindViewById<TabLayout>(Resource.Id.tab_layout);
            
            // Linking creates one tab per adapter page, labelled by GetPageTitleFormatted.
            tabLayout.SetupWithViewPager(viewPager);
            return v;
        }

        #endregion

        #region BandFragementAdapter

        /// <summary>
        /// The four page fragments are created once in the constructor, and GetItem returns those
        /// same instances every time. Titles must stay in the same order as the fragments list,
        /// because both are indexed by the same position, 0 to 3.
        /// </summary>
        public class BandFragmentAdapter : FragmentPagerAdapter
        {
            List<Fragment> fragments;
            int fragmentCount;
            string[] Titles = { "Settings", "Remove Ads", "About", "Our Apps" };

            public BandFragmentAdapter(FragmentManager fm)
                : base(fm)
            {
                fragments = new List<Fragment>();
                fragments.Add(new SettingsFragment_Settings());
                fragments.Add(new SettingsFragment_RemoveAds());
                fragments.Add(new SettingsFragment_About());
                fragments.Add(new SettingsFragment_OurApps());

                fragmentCount = fragments.Count;
            }


            public override int Count
            {
                get
                {
                    return fragmentCount;
                }
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                // Wraps the title in a Java string because the pager API expects a Java char
                // sequence.
                return new Java.Lang.String(Titles[position]);
            }

            public override Fragment GetItem(int position)
            {
                return fragments[position];
            }
        }




        #endregion
    }
}
