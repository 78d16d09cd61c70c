/*
 * Feeds a grid of wallpaper categories from a CategoryGroup, using the same recycling pattern as
 * the other grid adapters. A new CategoryItem view is inflated and sized only when the recycled
 * view has no holder. Each call then colours the title strip from the category's hex colour, sets
 * the category's display name and loads its image.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using System;
using WallpaperStudio10.ViewModels;
using Com.Bumptech.Glide;

namespace WallpaperStudio10
{
    public class CatGridViewAdapter : BaseAdapter<WallpaperCategory>
    {
        CategoryGroup mItems;
        Context mContext;

        public CatGridViewAdapter(Context context, CategoryGroup items)
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get { return mItems.Categories.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        private class MyViewHolder : Java.Lang.Object
        {
            public ImageView catItemImage { get; set; }
            public TextView catItemTitle { get; set; }
        }

        public override WallpaperCategory this[int position]
        {
            get { return mItems.Categories[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            View view = convertView;
            // Reuse depends on the recycled view's Tag holding this adapter's holder type.
            if (view != null)
                holder = view.Tag as MyViewHolder;

            if (holder == null)
            {
                holder = new MyViewHolder();

                view = LayoutInflater.From(mContext).Inflate(Resource.Layout.CategoryItem, null, false);

                holder.catItemImage = view.FindViewById<ImageView>(Resource.Id.catItemImageView);
                holder.catItemTitle = view.FindViewById<TextView>(Resource.Id.catItemTextView);
                double width, height;
                // Two tiles per row in portrait and four in landscape, at a 16:11 ratio. A 1080
                // portrait width gives 540 wide and 540/16×11 = 371.25, truncated to 371 high,
                // with the width then set one pixel narrower at 539.
                if (Common.deviceOrientation == "portrait")
                {
                    width = Common.deviceWidth / 2;
                }
                else
                {
                    width = Common.deviceWidth / 4;
                }
                height = (width / 16) * 11;
                holder.catItemImage.LayoutParameters.Height = (int)height;
                holder.catItemImage.LayoutParameters.Width = (int)width-1;

                view.Tag = holder;
            }

            // The title background follows each category's Color value and is reset on every bind
            // because views are recycled.
            holder.catItemTitle.SetBackgroundColor(Common.ColorFromHex(mItems.Categories[position].Color, 255));
            holder.catItemTitle.Text = mItems.Categories[position].CategoryNameForeign;
            // Unlike the folder grid, the image loads without FitCenter and uses the larger
            // placeholder.
            Glide.With(mContext).Load(mItems.Categories[position].ImageUrl).Placeholder(Resource.Drawable.placeholder_360).Into(holder.catItemImage);

            return view;
        }

    }
}
