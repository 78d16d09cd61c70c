/*
 * A ScrollView that reports each scroll through OnScrolledEvent, with the new vertical offset in
 * ScrolledEventArgs.Y; the detail screen moves its image frame by it.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace WallpaperStudio10.Helpers
{
    public class FilterScrollView : ScrollView
    {
        public event ScrolledEventDelegate OnScrolledEvent;

        public FilterScrollView(Context context) : base(context)
        {
        }

        public FilterScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            OnScrolledEvent?.Invoke(this, new ScrolledEventArgs(l, t));
        }
    }

    public class ScrolledEventArgs : EventArgs
    {
        public int X { get; private set; }
        public int Y { get; private set; }

        public ScrolledEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
