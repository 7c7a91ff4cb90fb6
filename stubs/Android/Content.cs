// Stands in for Android.Content, .Content.PM and .Content.Res of Mono.Android: contexts with their private files and
// shared preferences in the phone's data folder, intents, receivers, the package manager and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 67108864
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        public Context ApplicationContext => Phone.Current.Application;

        public PackageManager PackageManager => new PackageManager();

        public string PackageName => Phone.Current.Resources.PackageName;

        public Resources Resources => new Resources();

        private static string FilesFolder => Directory.CreateDirectory(Path.Combine(Phone.Current.DataFolder, "files")).FullName;

        public string GetString(int resId)
        {
            return Phone.Current.Resources.GetText(resId);
        }

        public void StartActivity(Intent intent)
        {
            Phone.Current.StartActivity(this as Activity, intent, -1);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case NotificationService:
                    return new NotificationManager();
            }
            // Only the connectivity and notification services exist in this stub, so any other
            // name gives null, including names Android would serve.
            return null;
        }

        /// <summary>Only sticky broadcasts are answered: the battery's state.</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // The receiver is never kept or called in this stub, and the battery intent is fixed
            // at full, level 100 of scale 100, whereas Android registers the receiver and reports
            // the battery's real state.
            if (filter.Action != Intent.ActionBatteryChanged)
            {
                return null;
            }
            var battery = new Intent(Intent.ActionBatteryChanged);
            battery.PutExtra("status", (int)BatteryStatus.Full);
            battery.PutExtra("level", 100);
            battery.PutExtra("scale", 100);
            return battery;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var preferences = Phone.Current.Preferences;
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var prefs))
                {
                    preferences[name] = prefs = new SharedPreferences(Path.Combine(Phone.Current.DataFolder, "shared_prefs", name + ".xml"));
                }
                return prefs;
            }
        }

        public Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            // Android rejects a file name that contains a path separator, but this stub has no
            // such check and joins whatever name it is given to the files folder.
            return new FileStream(Path.Combine(FilesFolder, name), FileMode.Create);
        }

        public Stream OpenFileInput(string name)
        {
            return new FileStream(Path.Combine(FilesFolder, name), FileMode.Open, FileAccess.Read);
        }

        public string[] FileList()
        {
            return Directory.GetFiles(FilesFolder).Select(Path.GetFileName).ToArray();
        }

        public bool DeleteFile(string name)
        {
            var path = Path.Combine(FilesFolder, name);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Intent(string action)
        {
            Action = action;
        }

        internal Type Component { get; }

        internal string Action { get; }

        internal ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; } = new Bundle();

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.Put(name, value);
            return this;
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return Extras.GetBoolean(name, defaultValue);
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras.GetInt(name, defaultValue);
        }

        public long GetLongExtra(string name, long defaultValue)
        {
            return Extras.Get<long>(name, defaultValue);
        }

        public string GetStringExtra(string name)
        {
            return Extras.GetString(name);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        internal string Action { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>One preferences file (an XML map in the data folder's shared_prefs) and its editor.</summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path))
            {
                return;
            }
            // Only string, int and boolean entries are read here. Long, float and set entries in
            // an existing file, which Android keeps, are dropped and so vanish at the next commit.
            foreach (var e in XElement.Load(path).Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": values[key] = e.Value; break;
                    case "int": values[key] = int.Parse(value); break;
                    case "boolean": values[key] = bool.Parse(value); break;
                }
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Get(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Get(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Get(key, defValue);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) ? (T)value : defValue;
            }
        }

        private void Save()
        {
            var map = new XElement("map", values.Select(p => p.Value is string s
                ? new XElement("string", new XAttribute("name", p.Key), s)
                : new XElement(p.Value is int ? "int" : "boolean", new XAttribute("name", p.Key), new XAttribute("value", p.Value.ToString().ToLowerInvariant()))));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            map.Save(path);
        }

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();

            internal Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                changes.Add(v => v[key] = value);
                return this;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                changes.Add(v => v[key] = value);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                changes.Add(v =>
                {
                    if (value == null)
                    {
                        v.Remove(key);
                    }
                    else
                    {
                        v[key] = value;
                    }
                });
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Add(v => v.Remove(key));
                return this;
            }

            public bool Commit()
            {
                lock (owner.values)
                {
                    changes.ForEach(change => change(owner.values));
                    changes.Clear();
                    owner.Save();
                }
                // Always true here, because a failed write throws out of Save instead, while
                // Android's commit reports a failure by returning false.
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The package name and flags are ignored here, so any name gives the app's own
            // version, whereas Android throws NameNotFoundException for an unknown package.
            return new PackageInfo { VersionName = Phone.Current.Resources.VersionName };
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Always portrait in this stub, whereas Android reports the screen's current orientation.
        /// </summary>
        public Orientation Orientation => Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration => new Configuration();

        public string GetText(int id)
        {
            return Phone.Current.Resources.GetText(id);
        }
    }
}
