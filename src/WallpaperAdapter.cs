/*
 * Feeds a GridView with one thumbnail cell per wallpaper in a WallpaperGroup, each showing the
 * wallpaper's rating and its MiniPhotoUrl image loaded through Glide. Cells are recycled through a
 * MyViewHolder kept in View.Tag. Only newly inflated cells are sized, from Common.deviceWidth and
 * Common.deviceOrientation, to a 16:9 box in two portrait or four landscape columns.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;

using WallpaperStudio10.ViewModels;

namespace WallpaperStudio10
{
    public class WallpaperAdapter : BaseAdapter<WallpaperData>
    {
        WallpaperGroup mItems;
        Context mContext;

        /// <summary>
        /// Stored in View.Tag, which takes a Java.Lang.Object, so a recycled cell keeps its
        /// looked-up views.
        /// </summary>
        private class MyViewHolder : Java.Lang.Object
        {
            public ImageView wallpaperImage { get; set; }
            public TextView wallpaperRating { get; set; }
        }

        public WallpaperAdapter(Context context, WallpaperGroup items) : base()
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get
            {
                return mItems.Wallpapers.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override WallpaperData this[int position]
        {
            get { return mItems.Wallpapers[position]; }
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
                view = layoutInflater.Inflate(Resource.Layout.GridWallpaperItem, null, false);

                holder.wallpaperImage = view.FindViewById<ImageView>(Resource.Id.WallpaperImageView);
                holder.wallpaperRating = view.FindViewById<TextView>(Resource.Id.ratingTextView);

                // Integer division of deviceWidth, then a 16:9 height. A 1080 px portrait screen
                // gives a 540 wide column and (540/16)*9 = 303.75, stored as 303. A 1920 px
                // landscape screen gives 480 and 270. The image width is one pixel less than the
                // column.
                double gridColumnWidth;
                if (Common.deviceOrientation == "portrait")
                    gridColumnWidth = Common.deviceWidth / 2;
                else
                    gridColumnWidth = Common.deviceWidth / 4;

                double gridItemHeight = (gridColumnWidth / 16) * 9;

                holder.wallpaperImage.LayoutParameters.Height = (int)(gridItemHeight);
                holder.wallpaperImage.LayoutParameters.Width = (int)(gridColumnWidth - 1);

                view.Tag = holder;
            }

            holder.wallpaperRating.Text = mItems.Wallpapers[position].Rating.ToString();

            // Requested on every call, recycled or not. Glide ties the request to the ImageView
            // and shows the loading mipmap until the thumbnail arrives.
            Glide.With(mContext)
                .Load(mItems.Wallpapers[position].MiniPhotoUrl)
                .FitCenter()
                .Placeholder(Resource.Mipmap.loading)
                .Into(holder.wallpaperImage);

            return view;
        }
    }
}
