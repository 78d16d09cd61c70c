/*
 * Shows a grid of colour swatches from a ColorGroup, one square per WallpaperColor. On each bind,
 * a recycled or newly inflated ColorItem view only has its background replaced by a solid drawable
 * built from the colour's hex value. No image loading is involved.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using System;
using WallpaperStudio10.ViewModels;
using Android.Graphics.Drawables;

namespace WallpaperStudio10
{
    public class ColorGridViewAdapter : BaseAdapter<WallpaperColor>
    {
        ColorGroup mItems;
        Context mContext;

        public ColorGridViewAdapter(Context context, ColorGroup items)
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get { return mItems.WallpaperColors.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        private class MyViewHolder : Java.Lang.Object
        {
            public ImageView colorImage { get; set; }
        }

        public override WallpaperColor this[int position]
        {
            get { return mItems.WallpaperColors[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            View view = convertView;
            // A view whose Tag is not this holder type is inflated anew.
            if (view != null)
                holder = view.Tag as MyViewHolder;

            if (holder == null)
            {
                holder = new MyViewHolder();
                view = LayoutInflater.From(mContext).Inflate(Resource.Layout.ColorItem, null, false);
                holder.colorImage = view.FindViewById<ImageView>(Resource.Id.ColorItemImageView);
                double height, width;
                // Six squares per row in portrait and twelve in landscape; a 1080 portrait width
                // gives 180 by 180. Unlike the other grids, no pixel is taken off the width.
                if (Common.deviceOrientation == "portrait")
                {
                    width = Common.deviceWidth / 6;
                }
                else
                {
                    width = Common.deviceWidth / 12;
                }
                height = width;
                holder.colorImage.LayoutParameters.Height = (int)height;
                holder.colorImage.LayoutParameters.Width = (int)width;
                view.Tag = holder;
            }

            // A new ColorDrawable is made on each bind and set as the background, replacing the
            // swatch left on a recycled view.
            var colorDrawable = new ColorDrawable(Common.ColorFromHex(mItems.WallpaperColors[position].Color, 255));
            holder.colorImage.Background = colorDrawable;

            return view;
        }
    }
}
