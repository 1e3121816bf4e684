// Stand-in for the services an Android app reads from its context: resources (looked up in the app's
// Resource ids and res/values files), assets, shared preferences kept as files in the device's data
// folder, intents, connectivity, package information from the app's manifest, and fonts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// Framework ids of the inner views of a SearchView.
        /// </summary>
        internal static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int>
        {
            ["android:id/search_mag_icon"] = 16909322,
            ["android:id/search_plate"] = 16909323,
            ["android:id/search_src_text"] = 16909324
        };

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public class NotFoundException : Exception
        {
            public NotFoundException(string name) : base("Resource not found: " + name)
            {
            }
        }

        /// <summary>
        /// The id of a resource named "type/name" or "package:type/name"; 0 when there is none.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (FrameworkIds.TryGetValue(name, out int id))
                return id;
            // The defType and defPackage arguments are ignored here, so a bare name such as
            // "app_name" gives 0, unlike Android, which fills in the missing type and package from
            // them. The package before ':' is dropped without being checked.
            var parts = name.Substring(name.IndexOf(':') + 1).Split('/');
            return parts.Length == 2 ? Device.App.IdOf(parts[0], parts[1]) : 0;
        }

        public ColorStateList GetColorStateList(int id)
        {
            // Only a plain value from the res/values files is read, giving a list with a single
            // state. Android also loads selector files from res/color.
            var value = Device.App.Value("color", Device.App.NameOf(id));
            var argb = Convert.ToUInt32(value.TrimStart('#'), 16);
            if (value.Length <= 7)
                argb |= 0xff000000;
            return new ColorStateList(new[] { new int[0] }, new[] { (int)argb });
        }

        public Drawable GetDrawable(int id)
        {
            var name = Device.App.NameOf(id);
            // Only NAME.png in Resources/drawable is looked up. Android also picks among density
            // folders and other image or XML drawables.
            return new BitmapDrawable(this, Path.Combine(Device.App.Folder, "Resources", "drawable", name + ".png"));
        }
    }
}

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Opens a file from the app's Assets folder.
        /// </summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(Device.App.Folder, "Assets", fileName));
        }
    }

    public interface ISharedPreferences
    {
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
        void Apply();
    }

    /// <summary>
    /// A preferences file shared_prefs/NAME.xml in the device's data folder, written as Android does.
    /// </summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string _path;
        private readonly Dictionary<string, (string Type, string Value)> _pending = new Dictionary<string, (string, string)>();

        public SharedPreferences(string name)
        {
            _path = Path.Combine(Device.DataFolder, "shared_prefs", name + ".xml");
        }

        public int GetInt(string key, int defValue)
        {
            return Read().TryGetValue(key, out var value) ? int.Parse(value) : defValue;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Read().TryGetValue(key, out var value) ? bool.Parse(value) : defValue;
        }

        public ISharedPreferencesEditor Edit()
        {
            // The same object is returned each time, so every editor shares one set of pending
            // changes. Android hands out a new editor for each call.
            return this;
        }

        public ISharedPreferencesEditor PutInt(string key, int value)
        {
            _pending[key] = ("int", value.ToString());
            return this;
        }

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            _pending[key] = ("boolean", value ? "true" : "false");
            return this;
        }

        public bool Commit()
        {
            lock (typeof(SharedPreferences))
            {
                var map = File.Exists(_path) ? XElement.Load(_path) : new XElement("map");
                foreach (var entry in _pending)
                {
                    map.Elements().Where(e => (string)e.Attribute("name") == entry.Key).Remove();
                    map.Add(new XElement(entry.Value.Type, new XAttribute("name", entry.Key), new XAttribute("value", entry.Value.Value)));
                }
                _pending.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                map.Save(_path);
            }
            return true;
        }

        public void Apply()
        {
            // The file is written before this returns. On Android, apply writes to disk in the
            // background.
            Commit();
        }

        private Dictionary<string, string> Read()
        {
            lock (typeof(SharedPreferences))
            {
                if (!File.Exists(_path))
                    return new Dictionary<string, string>();
                return XElement.Load(_path).Elements().ToDictionary(e => (string)e.Attribute("name"), e => (string)e.Attribute("value"));
            }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Net.Uri Data { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The installed app's package information, from its manifest.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // Flags are ignored, and an unknown package throws InvalidOperationException. On
            // Android it throws PackageManager.NameNotFoundException.
            if (packageName != Device.App.Package)
                throw new InvalidOperationException("Package not found: " + packageName);
            return new PackageInfo { PackageName = packageName, VersionName = Device.App.VersionName };
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsAvailable { get; internal set; }

        public bool IsConnected { get; internal set; }
    }

    /// <summary>
    /// Reports the machine's own network as the device's.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => NetworkInterface.GetIsNetworkAvailable()
            ? new NetworkInfo { IsAvailable = true, IsConnected = true }
            : null;
    }
}

namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This is always "10" here. On a device it is the running release.
            /// </summary>
            public static string Release => "10";
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    /// <summary>
    /// A font read from the app's assets; a missing file fails as on a device.
    /// </summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(string assetPath)
        {
            AssetPath = assetPath;
        }

        public string AssetPath { get; }

        public static Typeface CreateFromAsset(Content.AssetManager mgr, string path)
        {
            using (var font = mgr.Open(path))
            {
                // Only an empty file fails here, because the contents are never parsed as a font.
                // On Android, a file that is not a font also fails.
                if (font.Length == 0)
                    throw new InvalidOperationException("native typeface cannot be made");
            }
            return new Typeface(path);
        }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcIn = 5
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Content.Res.Resources res, string filepath)
        {
            // A missing file throws here. Android's constructor instead gives a drawable with no
            // bitmap.
            if (!File.Exists(filepath))
                throw new Content.Res.Resources.NotFoundException(filepath);
            FilePath = filepath;
        }

        public string FilePath { get; }
    }
}
