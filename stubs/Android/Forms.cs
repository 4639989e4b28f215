// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), which needs the
// Android SDK: Forms.Init gives Xamarin.Forms the services that the platform gives it, and
// LoadApplication hands the app to the phone's screen (stubs/Phone), which plays the renderers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle)
        {
            // Unlike Android, where the main looper already exists, this Init makes the calling
            // thread the main thread, so it has to run on the thread that later drains queued
            // work.
            Looper.Prepare();
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertyStore>();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainLooper.Thread;

            /// <summary>
            /// Fixed to Light here, whereas the Android platform reports the device's light or dark
            /// setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            public Ticker CreateTicker() => new LooperTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => GetHash(input);

            // Android's sizes in scaled pixels, as its platform reports them.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// The Android platform downloads the stream; this stub always throws.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("The phone has no network.");

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The app keeps its files in its documents folder.");

            public void OpenUriAction(Uri uri) => Console.WriteLine($"Browser opens {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Always a zero size, whereas the Android platform measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }

        /// <summary>
        /// Animations step on the main looper every 16 ms while enabled.
        /// </summary>
        class LooperTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Keeps Application.Properties in a file of the app's storage, its documents folder.
        /// </summary>
        class PropertyStore : IDeserializer
        {
            static string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PropertyStore.forms");

            readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = new Dictionary<string, object>();
                if (File.Exists(StorePath))
                {
                    using var stream = File.OpenRead(StorePath);
                    properties = (Dictionary<string, object>)serializer.ReadObject(stream);
                }
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using var stream = File.Create(StorePath);
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// The app that this activity shows, read by the phone's screen.
        /// </summary>
        public Application LoadedApplication { get; private set; }

        /// <summary>
        /// Only stores the app for the phone to read; the Android activity also builds the platform
        /// and renders the app's main page.
        /// </summary>
        protected void LoadApplication(Application application) => LoadedApplication = application;
    }
}
