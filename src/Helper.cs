/*
 * Sets a GridView's height so all its rows fit, computed from one measured item height times the
 * number of rows.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace WallpaperStudio10
{
    public class Helper
    {
        public static void GetListViewSize(GridView myListView, int itemCount, int colCount)
        {
            IListAdapter myListAdapter = myListView.Adapter;
            if (myListAdapter == null)
            {
                return;
            }
            //set listAdapter in loop for getting final size
            int totalHeight = 0;
            // Each item is measured with Measure(0, 0), an unspecified size, so it reports its
            // natural height. Each pass overwrites totalHeight, so the last item's height is the
            // one used.
            for (int size = 0; size < myListAdapter.Count; size++)
            {
                View listItem = myListAdapter.GetView(size, null, myListView);
                listItem.Measure(0, 0);
                totalHeight = listItem.MeasuredHeight;
            }

            var v = myListView.LayoutParameters;

            // Rows are rounded up: 7 items in 3 columns give 3 rows.
            var rowCount = Math.Ceiling((double)itemCount / colCount);

            v.Height = totalHeight * (int)rowCount;
            myListView.LayoutParameters = v;

        }
    }
}
