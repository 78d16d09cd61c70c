// Stand-in for Refractored.Controls.CircleImageView: an ImageView drawn as a circle.
using Android.Content;
using Android.Widget;

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context) : base(context)
        {
        }
    }
}
