/*
 * Holds app-wide state shared by every screen: one WallpaperModel and one PublisherModel, each
 * created on first access through its property, and a single MobileServiceClient for the cloud
 * backend.
 */
using WallpaperStudio10.ViewModels;
using Microsoft.WindowsAzure.MobileServices;

namespace WallpaperStudio10
{
    public static class App
    {
        static WallpaperModel viewModel = null;
        static PublisherModel publisherModel = null;

        public static WallpaperModel ViewModel
        {
            get
            {
                if (viewModel == null)
                {
                    viewModel = new WallpaperModel();
                }

                return viewModel;
            }
        }

        public static PublisherModel PublisherModel
        {
            get
            {
                if (publisherModel == null)
                {
                    publisherModel = new PublisherModel();
                }

                return publisherModel;
            }
        }

        /// <summary>
        /// Created when the class is first used; all callers share this one client.
        /// </summary>
        public static MobileServiceClient MobileService = new MobileServiceClient("https://wallpaper-service.example");

    }
}
