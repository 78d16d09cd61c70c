/*
 * Binds the latest wallpapers of a WallpaperGroup to a RecyclerView, with each cell showing a
 * thumbnail and its rating. Holders are created with the adapter's OnClick as their callback. A
 * tap on a cell therefore travels from the holder through OnClick to the public ItemClick event,
 * carrying the cell's position.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using WallpaperStudio10.ViewModels;
using Com.Bumptech.Glide;

namespace WallpaperStudio10
{
    public class LatestWallpaperRecyclerViewAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        WallpaperGroup mItems;
        Context mContext;

        public LatestWallpaperRecyclerViewAdapter(Context context, WallpaperGroup items)
        {
            mItems = items;
            mContext = context;
        }

        public override int ItemCount => mItems.Wallpapers.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new WallpaperItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.LatestWallpaperItem, parent, false), OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            WallpaperItemViewHolder vh = holder as WallpaperItemViewHolder;
            WallpaperData wall = mItems.Wallpapers[position];
            vh.wallpaperRating.Text = wall.Rating.ToString();
            Glide.With(mContext).Load(wall.MiniPhotoUrl).FitCenter().Placeholder(Resource.Drawable.placeholder).Into(vh.wallpaperImage);
        }

        /// <summary>
        /// Raises ItemClick only when something has subscribed; the position is an index into the
        /// group's Wallpapers list.
        /// </summary>
        void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }

    }

    public class WallpaperItemViewHolder : RecyclerView.ViewHolder
    {
        public ImageView wallpaperImage { get; set; }
        public TextView wallpaperRating { get; set; }

        public WallpaperItemViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            wallpaperImage = itemView.FindViewById<ImageView>(Resource.Id.thumbnail_image_view);
            wallpaperRating = itemView.FindViewById<TextView>(Resource.Id.numberOfViewText);

            // AdapterPosition is read at tap time, so the reported index follows the item even
            // after the holder has been rebound to another position.
            itemView.Click += (sender, e) => listener(base.AdapterPosition);
        }
    }

}
