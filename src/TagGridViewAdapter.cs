/*
 * Feeds a GridView with one text cell per tag in a TagGroup, showing each tag with its first
 * letter capitalized. GetView reuses a recycled cell when its Tag holds a MyViewHolder. Otherwise
 * it inflates a new cell and sizes it once, from the shared Common.deviceWidth and
 * Common.deviceOrientation values.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
    public class TagGridViewAdapter : BaseAdapter<WallpaperTag>
    {
        TagGroup mItems;
        Context mContext;

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag, which lets a recycled
        /// cell skip FindViewById.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public TextView tagTextView { get; set; }
        }

        public TagGridViewAdapter(Context context, TagGroup items) : base()
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get { return mItems.Tags.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override WallpaperTag this[int position]
        {
            get { return mItems.Tags[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            var view = convertView;

            if (view != null)
                holder = view.Tag as MyViewHolder;

            if (holder == null)
            {
                holder = new MyViewHolder();

                LayoutInflater layoutInflater = LayoutInflater.From(mContext);
                view = layoutInflater.Inflate(Resource.Layout.TagGridItem, null, false);

                holder.tagTextView = view.FindViewById<TextView>(Resource.Id.tagTextView);

                // Common.deviceWidth is an int, so the division truncates before the result
                // becomes a double: 1080 px in portrait gives 360, and 1920 px in landscape gives
                // 320. While deviceWidth is still 0, cells get zero width.
                double gridColumnWidth;
                if (Common.deviceOrientation == "portrait")
                    gridColumnWidth = Common.deviceWidth / 3;
                else
                    gridColumnWidth = Common.deviceWidth / 6;

                holder.tagTextView.LayoutParameters.Width = (int)(gridColumnWidth);
                holder.tagTextView.LayoutParameters.Height = 100;

                view.Tag = holder;
            }

            // Set for both new and recycled cells, because a recycled cell still shows the text of
            // its earlier position.
            holder.tagTextView.Text = Common.UppercaseFirst(mItems.Tags[position].Tag);

            return view;
        }
    }
}
