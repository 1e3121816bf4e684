// Stand-in for the parts of Xamarin.Essentials that the app calls (its own netstandard build throws off
// a device): Platform, Preferences on the device's shared preferences, text-to-speech with the
// runtime's cultures as the installed voices, storage permissions asked on the device's screen, and
// keeping the screen on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidPermission = Android.Content.PM.Permission;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        private static readonly Dictionary<int, TaskCompletionSource<bool>> _requests = new Dictionary<int, TaskCompletionSource<bool>>();
        private static int _nextRequestCode = 1000;

        internal static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Hands the answer of a permission dialog to the request that is waiting for it.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            if (_requests.Remove(requestCode, out var request))
                request.TrySetResult(grantResults.All(r => r == AndroidPermission.Granted));
        }

        internal static Task RequestPermissions(string[] permissions)
        {
            var request = new TaskCompletionSource<bool>();
            int code = Interlocked.Increment(ref _nextRequestCode);
            _requests[code] = request;
            CurrentActivity.RequestPermissions(permissions, code);
            return request.Task;
        }
    }

    public static class Preferences
    {
        private static ISharedPreferences Store => Application.Context.GetSharedPreferences(Application.Context.PackageName + ".xamarinessentials", FileCreationMode.Private);

        public static bool Get(string key, bool defaultValue) => Store.GetBoolean(key, defaultValue);

        public static int Get(string key, int defaultValue) => Store.GetInt(key, defaultValue);

        public static void Set(string key, bool value) => Store.Edit().PutBoolean(key, value).Apply();

        public static void Set(string key, int value) => Store.Edit().PutInt(key, value).Apply();
    }

    public class Locale
    {
        internal Locale(string language, string country, string name, string id)
        {
            Language = language;
            Country = country;
            Name = name;
            Id = id;
        }

        public string Language { get; }

        public string Country { get; }

        public string Name { get; }

        public string Id { get; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }

        public float? Pitch { get; set; }

        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        /// <summary>
        /// What the device said last, with the locale it spoke in; the screen shows it.
        /// </summary>
        public static (string Text, Locale Locale) LastSpoken { get; private set; }

        /// <summary>
        /// A voice for each specific culture the runtime knows, named as on Android ("fr", "FR").
        /// </summary>
        public static Task<IEnumerable<Locale>> GetLocalesAsync()
        {
            var locales = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new Locale(c.TwoLetterISOLanguageName, c.Name.Split('-').Last(), c.DisplayName, string.Empty))
                .Where(l => l.Country.Length == 2 && l.Country.All(char.IsLetter))
                .ToList();
            return Task.FromResult<IEnumerable<Locale>>(locales);
        }

        public static Task SpeakAsync(string text, SpeechOptions options = null, CancellationToken cancelToken = default)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new ArgumentNullException(nameof(text), "Text cannot be null or empty string");
            LastSpoken = (text, options?.Locale);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            protected abstract string[] RequiredPermissions { get; }

            public Task<PermissionStatus> CheckStatusAsync()
            {
                bool granted = RequiredPermissions.All(p => Application.Context.CheckSelfPermission(p) == AndroidPermission.Granted);
                return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            /// <summary>
            /// Asks on the device's screen unless granted already; must run on the main thread.
            /// </summary>
            public async Task<PermissionStatus> RequestAsync()
            {
                if (await CheckStatusAsync() == PermissionStatus.Granted)
                    return PermissionStatus.Granted;
                if (!MainThread.IsMainThread)
                    throw new InvalidOperationException("Permission request must be invoked on main thread.");
                await Platform.RequestPermissions(RequiredPermissions);
                return await CheckStatusAsync();
            }
        }

        public class StorageRead : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { Android.Manifest.Permission.ReadExternalStorage };
        }

        public class StorageWrite : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { Android.Manifest.Permission.WriteExternalStorage };
        }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Whether the device keeps its screen on while the app shows.
        /// </summary>
        public static bool KeepScreenOn { get; set; }
    }
}
