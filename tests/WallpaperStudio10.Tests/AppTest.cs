// Test fixture: starts the server stand-in once, points the app's proxy and certificate settings
// at it, and gives each test a fresh HOME, host and App.ViewModel before launching MainActivity.
using System.Reflection;
using System.Runtime.InteropServices;
using Android.App;
using Android.Views;
using Android.Widget;
using WallpaperStudio10;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WallpaperStudio10.Tests
{
    public abstract class AppTest : IDisposable
    {
        protected static readonly int Port;

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        static AppTest()
        {
            int port = Port = Backend.BackendServer.StartAsync(0).GetAwaiter().GetResult();
            // .NET reads SSL_CERT_FILE natively, so it goes into the process environment itself.
            setenv("SSL_CERT_FILE", Backend.BackendServer.CertificatePath, 1);
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:" + port);
        }

        protected readonly string Home;

        protected AppTest()
        {
            Home = Directory.CreateTempSubdirectory("ws10-").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            // .NET on Linux puts MyDocuments at $XDG_DOCUMENTS_DIR, else $HOME/Documents if it exists, else "".
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Home);
            Host.Reset();
            ForgetViewModel();
        }

        /// <summary>The next use of App.ViewModel makes a new one, as a fresh start of the app would.</summary>
        protected static void ForgetViewModel() =>
            typeof(App).GetField("viewModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(Home, true);
        }

        // Starts the call on the looper and waits on the test thread for its Task.
        protected static void Await(Func<Task> call) => Host.Run(call).GetAwaiter().GetResult();

        protected static bool Await(Func<Task<bool>> call) => Host.Run(call).GetAwaiter().GetResult();

        protected static T Find<T>(int id) where T : View => Host.Find<T>(id);

        protected static string Text(int id) => Find<TextView>(id).Text;

        /// <summary>The ids of the wallpapers a list shows.</summary>
        protected static int[] Ids(int listId) => Host.Items(Find<AdapterView>(listId)).Cast<WallpaperStudio10.ViewModels.WallpaperData>().Select(w => w.Id).ToArray();

        /// <summary>Launches MainActivity and, for a position above 1, picks that drawer entry.</summary>
        protected static void Open(int drawerPosition)
        {
            Host.Launch();
            if (drawerPosition > 1)
                Host.TapItem(Find<Android.Support.V7.Widget.RecyclerView>(Resource.Id.mainNavigationLinks), drawerPosition);
        }
    }
}
