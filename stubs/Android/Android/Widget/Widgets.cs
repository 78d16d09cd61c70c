// Stand-in for Android.Widget: text, buttons, images, layouts, scroll view and toasts.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class TextView : View
    {
        string text = "";
        Java.Lang.ICharSequence formatted;

        public TextView(Context context) : base(context)
        {
        }

        // Every set raises TextChanged, as a TextWatcher sees setText.
        public string Text
        {
            get => text;
            set
            {
                formatted = null;
                SetText(value ?? "");
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set
            {
                SetText(value?.ToString() ?? "");
                formatted = value;
            }
        }

        void SetText(string value)
        {
            text = value;
            TextChanged?.Invoke(this, new TextChangedEventArgs());
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public GravityFlags Gravity { get; set; }

        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        // What the view shows; its ToString names it (@drawable/name, a bitmap's size or a colour).
        public Drawable Drawable { get; private set; }

        // The Glide request that last targeted this view; older ones no longer set the image.
        internal object PendingRequest { get; set; }

        public void SetImageResource(int resId) => SetImageDrawable(Drawable.FromResource(resId));

        public void SetImageBitmap(Android.Graphics.Bitmap bm) => SetImageDrawable(new BitmapDrawable(bm));

        public void SetImageDrawable(Drawable drawable)
        {
            PendingRequest = null;
            Drawable = drawable;
        }

        internal void ShowPlaceholder(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        internal override bool StacksVertically => Orientation == Orientation.Vertical;
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(Context context, string text)
        {
            this.text = text;
            var layout = new LinearLayout(context);
            layout.AddView(new TextView(context) { Id = Android.Resource.Id.Message, Text = text });
            View = layout;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text);

        public View View { get; }

        /// <summary>
        /// Records the text in Host.Toasts and draws nothing, and the duration given to MakeText is
        /// dropped, unlike Android, which shows the toast on screen for that time.
        /// </summary>
        public void Show()
        {
            Host.Toasts.Add(text);
            Host.LastToast = this;
        }
    }
}
