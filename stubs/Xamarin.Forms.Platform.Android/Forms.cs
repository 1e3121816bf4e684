// Stand-in for Xamarin.Forms' start-up on Android: Forms.Init fills in the platform services (the main
// thread is the device's looper, animations end at once), the device information and idiom, and
// registers the renderers, cells and dependency services that the app's assemblies export.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        private static Assembly[] _assemblies;

        public static Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            _assemblies = LoadAssemblies(activity.GetType().Assembly);
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            var metrics = activity.Resources.DisplayMetrics;
            var smallestWidthDp = Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density;
            Device.SetIdiom(smallestWidthDp >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute) });
            IsInitialized = true;
        }

        /// <summary>
        /// The assemblies packed into the app: every one in the activity's folder.
        /// </summary>
        private static Assembly[] LoadAssemblies(Assembly root)
        {
            var assemblies = new List<Assembly>();
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(root.Location), "*.dll"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                if (name.StartsWith("System") || name.StartsWith("Microsoft.") || name == "netstandard" || name == "mscorlib")
                    continue;
                try
                {
                    assemblies.Add(Assembly.Load(AssemblyName.GetAssemblyName(file)));
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileNotFoundException)
                {
                    // Not an assembly of the app's own.
                }
            }
            return assemblies.ToArray();
        }

        /// <summary>
        /// Gives an empty dictionary, so the system styles that Xamarin.Forms provides on Android
        /// are missing in this stub.
        /// </summary>
        private class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private class AndroidDeviceInfo : DeviceInfo
        {
            private static Android.Util.DisplayMetrics Metrics => Context.Resources.DisplayMetrics;

            public override Size PixelScreenSize => new Size(Metrics.WidthPixels, Metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(Metrics.WidthPixels / Metrics.Density, Metrics.HeightPixels / Metrics.Density);

            public override double ScalingFactor => Metrics.Density;
        }

        /// <summary>
        /// Nothing is drawn, so the system's animations are off and Forms ends animations at once.
        /// </summary>
        private class AndroidTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light in this stub, unlike Xamarin.Forms, which reads the device's night
            /// mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.MainLooper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new AndroidTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return _assemblies;
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            /// <summary>
            /// Android's text sizes in sp.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro:
                        return 10;
                    case NamedSize.Small:
                        return 14;
                    case NamedSize.Medium:
                        return 17;
                    case NamedSize.Large:
                        return 22;
                    case NamedSize.Title:
                        return 24;
                    case NamedSize.Caption:
                        return 12;
                    case NamedSize.Body:
                    case NamedSize.Subtitle:
                        return 16;
                    default:
                        return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
                }
            }

            /// <summary>
            /// Always throws here, unlike Xamarin.Forms on Android, which returns the app's
            /// isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                throw new NotSupportedException("The app keeps no isolated storage on this device.");
            }

            public void OpenUriAction(Uri uri)
            {
                Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
                ((Activity)Context).Finish();
            }

            /// <summary>
            /// Measures no native view: any size is capped at 100 by 40, unlike Xamarin.Forms,
            /// which measures the element's native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        }
    }
}
