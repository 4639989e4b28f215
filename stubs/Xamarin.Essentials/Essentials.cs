// Stand-in for the Android build of Xamarin.Essentials, which needs the Android SDK. The app's
// shared code compiles against the package, whose netstandard build only throws; at run time
// this assembly, of the same name, answers instead, as the package's per-platform builds do.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static string AppVersion { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => AppVersion = activity.GetType().Assembly.GetName().Version.ToString();
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Records the running app's version, once, in the app's storage.
        /// </summary>
        public static void Track()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "VersionTracking.txt");
            if (!File.Exists(path) || !File.ReadLines(path).Contains(Platform.AppVersion))
            {
                File.AppendAllLines(path, new[] { Platform.AppVersion });
            }
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>
        /// The phone has no browser: it prints the address that one would open.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"Browser opens {uri}");
            return Task.CompletedTask;
        }
    }
}
