/*
 * Supplies the navigation drawer's RecyclerView. Position 0 is a profile header, and every later
 * position is a link taken from an ObservableCollection of NavLink. GetItemViewType picks the type
 * per position and also records it in holderId; OnBindViewHolder asks it for the position it binds
 * and then reads holderId, as a holder may be bound without the type having just been asked for
 * its position. Link holders report taps through OnClick to the ItemClick event, and the header
 * has no click handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Refractored.Controls;
using WallpaperStudio10.ViewModels;
using System.Collections.ObjectModel;

namespace WallpaperStudio10
{
    public class MenuAdapter : RecyclerView.Adapter
    {
        ObservableCollection<NavLink> mItems;
        Context mContext;
        public event EventHandler<int> ItemClick;
        /// <summary>
        /// 1 while the last position asked about was the header, 0 otherwise.
        /// </summary>
        int holderId;

        public MenuAdapter(Context context, ObservableCollection<NavLink> items)
        {
            mItems = items;
            mContext = context;
        }

        public override int ItemCount => mItems.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Any view type other than Normal gets the header layout.
            if (viewType == ViewTypes.Normal)
            {
                return new NavLinkItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.NavDrawerLinkItem, parent, false), OnClick);
            }
            return new HeaderViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.NavDrawerHeader, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The header is filled with fixed text, a fixed drawable and a fixed panel colour,
            // none of them taken from mItems.
            GetItemViewType(position);
            if (holderId == 1)
            {
                var vh = holder as HeaderViewHolder;
                vh.Name.Text = "Test Test";
                vh.Email.Text = "test@test.com";
                vh.CircleView.SetImageResource(Resource.Drawable.zipper);
                vh.DrawerProfilePanel.SetBackgroundColor(Common.ColorFromHex("#258369", 255));
                return;
            }

            var vh_ = holder as NavLinkItemViewHolder;
            // Rows index mItems by adapter position, so mItems[0] sits under the header and never
            // appears as a link, while ItemCount still counts it. A drawer with n links therefore
            // needs n+1 entries.
            var link = mItems[position];
            vh_.Label.Text = link.Label;
            vh_.Symbol.SetImageResource(link.Symbol);
        }

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                holderId = 1;
                return ViewTypes.Header;
            }
            holderId = 0;
            return ViewTypes.Normal;
        }

        void OnClick(int position)
        {
            // The raised position is the adapter position, which is also the index of the tapped
            // link in mItems.
            if (ItemClick != null)
                ItemClick(this, position);
        }
    }

    /// <summary>
    /// Header is 1 and Normal is 2; GetItemViewType returns these values and OnCreateViewHolder
    /// compares against them.
    /// </summary>
    public class ViewTypes
    {
        public static int Header = 1;
        public static int Normal = 2;
    }

    public class NavLinkItemViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Symbol { get; set; }
        public TextView Label { get; set; }

        public NavLinkItemViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            this.Symbol = itemView.FindViewById<ImageView>(Resource.Id.NavLinkSymbol);
            this.Label = itemView.FindViewById<TextView>(Resource.Id.NavLinkLabel);

            itemView.Click += (sender, e) => listener(base.AdapterPosition);
        }
    }

    public class HeaderViewHolder : RecyclerView.ViewHolder
    {
        public TextView Name { get; set; }
        public TextView Email { get; set; }
        public CircleImageView CircleView { get; set; }
        public RelativeLayout DrawerProfilePanel { get; set; }

        public HeaderViewHolder(View itemView) : base(itemView)
        {
            Name = itemView.FindViewById<TextView>(Resource.Id.drawer_profile_name_text_view);
            Email = itemView.FindViewById<TextView>(Resource.Id.drawer_profile_email_text_view);
            CircleView = itemView.FindViewById<CircleImageView>(Resource.Id.drawer_profile_user_image_view);
            DrawerProfilePanel = itemView.FindViewById<RelativeLayout>(Resource.Id.drawer_profile_panel);
        }
    }
}
