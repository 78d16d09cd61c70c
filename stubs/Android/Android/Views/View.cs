// Stand-in for Android.Views.View and ViewGroup: views keep their state in properties and raise their events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
    }

    public class View : Java.Lang.Object
    {
        int scrollX, scrollY;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }

        public int Id { get; set; } = -1;

        public Java.Lang.Object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        internal ViewGroup Parent { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public float TranslationY { get; set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int MeasuredHeight { get; private set; }

        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        public event EventHandler Click;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new ColorDrawable(color);

        public virtual bool PerformClick()
        {
            if (Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        // Explicit height in the layout parameters, else what the content needs.
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Both measure specs are ignored in this stub, unlike Android, where they bound the
            // measured size.
            var lp = LayoutParameters;
            MeasuredHeight = lp != null && lp.Height > 0 ? lp.Height : MeasureContentHeight();
        }

        internal virtual int MeasureContentHeight() => 0;

        public void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY)
                return;
            int oldX = scrollX, oldY = scrollY;
            scrollX = x;
            scrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        public View FindViewById(int id) => FindView(id);

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);

        internal virtual View FindView(int id) => Id == id ? this : null;

        // The activity or fragment that registered this view for a context menu.
        internal object ContextMenuOwner { get; set; }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        /// <summary>
        /// There is no check for an existing parent in this stub; Android throws
        /// IllegalStateException when the child already has one.
        /// </summary>
        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        internal void RemoveView(View view)
        {
            children.Remove(view);
            view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children)
                child.Parent = null;
            children.Clear();
        }

        internal override View FindView(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in children)
            {
                var found = child.FindView(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Padding is not counted here, unlike Android layouts; a vertical LinearLayout with
        /// visible children of heights 48 and 20 gives 68, a horizontal one gives 48.
        /// </summary>
        internal override int MeasureContentHeight()
        {
            int height = 0;
            foreach (var child in children)
            {
                if (child.Visibility == ViewStates.Gone)
                    continue;
                child.Measure(0, 0);
                height = StacksVertically ? height + child.MeasuredHeight : Math.Max(height, child.MeasuredHeight);
            }
            return height;
        }

        internal virtual bool StacksVertically => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
