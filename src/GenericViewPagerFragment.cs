/*
 * Helpers for a ViewPager with action-bar tabs. GenericFragmentPagerAdaptor serves fragments in
 * the order they were added, and each GenericViewPagerFragment builds its view from a supplied
 * delegate. GetViewPageTab moves the pager when a tab is picked, and ViewPageListenerForActionBar
 * selects the tab when the pager is swiped. Tabs and pages must therefore be added in the same
 * order for their indexes to match.
 */
using System;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.App;
using System.Collections.Generic;
using Android.Views;
using Android.OS;

namespace WallpaperStudio10
{
    public class GenericFragmentPagerAdaptor : FragmentPagerAdapter
    {
        /// <summary>
        /// Positions handed to GetItem index straight into this list, in insertion order.
        /// </summary>
        private List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();

        public GenericFragmentPagerAdaptor(Android.Support.V4.App.FragmentManager fm) : base(fm)
        {
            
        }

        public override int Count
        {
            get
            {
                return _fragmentList.Count;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return _fragmentList[position];
        }

        public void AddFragment(GenericViewPagerFragment fragment)
        {
            _fragmentList.Add(fragment);
        }

        public void AddFragmentView(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            _fragmentList.Add(new GenericViewPagerFragment(view));
        }
    }

    public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
    {
        private ActionBar _bar;
        public ViewPageListenerForActionBar (ActionBar bar)
        {
            _bar = bar;
        }

        public override void OnPageSelected(int position)
        {
            // Keeps the action bar's selected tab in step with the page the user swiped to.
            _bar.SetSelectedNavigationItem(position);
        }
    }

    public static class ViewPagerExtensions
    {
        public static ActionBar.Tab GetViewPageTab(this ViewPager viewPager, ActionBar actionBar, string name)
        {
            var tab = actionBar.NewTab();
            tab.SetText(name);
            // The pager jumps without animation to the index of the tab the action bar now reports
            // as selected.
            tab.TabSelected += (o, e) => {viewPager.SetCurrentItem(actionBar.SelectedNavigationIndex, false);};

            return tab;
        }
    }

    public class GenericViewPagerFragment : Android.Support.V4.App.Fragment
    {
        private Func<LayoutInflater, ViewGroup, Bundle, View> _view; 

        // The system recreates a fragment through this constructor, without its delegate.
        public GenericViewPagerFragment()
        {
        }

        public GenericViewPagerFragment(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            _view = view;
            // A delegate can't be saved, so the instance is kept across configuration changes.
            RetainInstance = true;
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The returned view comes entirely from the delegate given to the constructor; a
            // fragment restored after its process ended has none and shows no view.
            return _view == null ? null : _view(inflater, container, savedInstanceState);
        }
    }
}
