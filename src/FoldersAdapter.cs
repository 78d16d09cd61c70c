/*
 * Feeds a grid or list of wallpaper folders from a FolderGroup, one entry per item in its Folders
 * list, with view recycling. GetView inflates a FolderItem layout only when the recycled view
 * carries no holder, and sizes its image once from the shared device width and orientation. On
 * every call it then fills in the count, the name and the cover image for the requested position.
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
    public class FoldersAdapter : BaseAdapter<WallpaperFolder>
    {
        FolderGroup mItems;
        Context mContext;

        public FoldersAdapter(Context context, FolderGroup items)
        {
            mItems = items;
            mContext = context;
        }

        public override int Count
        {
            get { return mItems.Folders.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        private class MyViewHolder : Java.Lang.Object
        {
            public TextView wallpaperCount { get; set; }
            public ImageView wallpaperImage { get; set;}
            public TextView folderName { get; set; }
        }

        public override WallpaperFolder this[int position]
        {
            get { return mItems.Folders[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MyViewHolder holder = null;
            View view = convertView;
            // A recycled view is reused only if its Tag holds this adapter's holder; otherwise a
            // fresh layout is inflated below.
            if (view != null)
                holder = view.Tag as MyViewHolder;

            if (holder == null)
            {
                holder = new MyViewHolder();

                view = LayoutInflater.From(mContext).Inflate(Resource.Layout.FolderItem, null, false);

                holder.wallpaperImage = view.FindViewById<ImageView>(Resource.Id.folderImageView);
                holder.wallpaperCount = view.FindViewById<TextView>(Resource.Id.folderImageCountTextView);
                holder.folderName = view.FindViewById<TextView>(Resource.Id.folderNameTextView);
                double width, height;
                // Portrait fits two tiles across and landscape four, and the image keeps a 16:9
                // ratio. A 1080-wide portrait screen gives 540 wide and 303 high (303.75
                // truncated), and the width is then set one pixel narrower, to 539.
                if (Common.deviceOrientation == "portrait")
                {
                    width = Common.deviceWidth / 2;
                }
                else
                {
                    width = Common.deviceWidth / 4;
                }
                height = (width / 16) * 9;
                holder.wallpaperImage.LayoutParameters.Height = (int)height;
                holder.wallpaperImage.LayoutParameters.Width = (int)width-1;

                view.Tag = holder;
            }
            // Text and image are set on every call because recycled views still show the previous
            // folder's data.
            holder.wallpaperCount.Text = mItems.Folders[position].WallpaperCount.ToString();
            holder.folderName.Text = mItems.Folders[position].FolderName;

            // The cover is the first wallpaper's MiniPhotoUrl, so every folder needs at least one
            // wallpaper; Glide shows the placeholder until the image arrives.
            Glide.With(mContext).Load(mItems.Folders[position].FolderWallpapers[0].MiniPhotoUrl).FitCenter().Placeholder(Resource.Drawable.placeholder).Into(holder.wallpaperImage);


            return view;
        }

    }
}
