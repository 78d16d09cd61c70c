// Stand-in for Glide (Com.Bumptech.Glide): shows the placeholder, then downloads and decodes the image as a
// counted async operation on the looper and sets it on the view.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Com.Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        static readonly HttpClient Client = new HttpClient();
        static readonly ConcurrentDictionary<string, Task<Bitmap>> Cache = new ConcurrentDictionary<string, Task<Bitmap>>();

        /// <summary>
        /// The context is ignored in this stub; Glide would tie the request to its lifecycle.
        /// </summary>
        public static RequestManager With(Context context) => new RequestManager();

        internal static void ClearCache() => Cache.Clear();

        // Downloads and decodes once per URL; a failed load is not kept.
        internal static Task<Bitmap> Fetch(string url)
        {
            var task = Cache.GetOrAdd(url, async u =>
            {
                var bytes = await Client.GetByteArrayAsync(u).ConfigureAwait(false);
                return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) ?? throw new InvalidOperationException("Not an image: " + u);
            });
            task.ContinueWith(t => Cache.TryRemove(url, out _), TaskContinuationOptions.NotOnRanToCompletion);
            return task;
        }
    }

    public class RequestManager : Java.Lang.Object
    {
        internal RequestManager()
        {
        }

        public DrawableTypeRequest Load(string model) => new DrawableTypeRequest(model);
    }

    public class DrawableRequestBuilder : Java.Lang.Object
    {
        readonly string model;
        int placeholder;

        internal DrawableRequestBuilder(string model)
        {
            this.model = model;
        }

        /// <summary>
        /// No scaling happens here; Glide would fit the image inside the view.
        /// </summary>
        public DrawableRequestBuilder FitCenter() => this;

        public DrawableRequestBuilder Placeholder(int resourceId)
        {
            placeholder = resourceId;
            return this;
        }

        public void Into(ImageView view)
        {
            var request = new object();
            view.ShowPlaceholder(placeholder != 0 ? Drawable.FromResource(placeholder) : null);
            view.PendingRequest = request;
            if (string.IsNullOrEmpty(model))
                return;
            SyncContext.Main.OperationStarted();
            Glide.Fetch(model).ContinueWith(t => SyncContext.Main.Post(() =>
            {
                try
                {
                    if (!t.IsCompletedSuccessfully)
                        Console.Error.WriteLine($"W/Glide: Load failed for {model}: {t.Exception?.GetBaseException().Message}");
                    else if (view.PendingRequest == request)
                        view.SetImageBitmap(t.Result);
                }
                finally
                {
                    SyncContext.Main.OperationCompleted();
                }
            }), TaskScheduler.Default);
        }
    }

    public class DrawableTypeRequest : DrawableRequestBuilder
    {
        internal DrawableTypeRequest(string model) : base(model)
        {
        }
    }
}
