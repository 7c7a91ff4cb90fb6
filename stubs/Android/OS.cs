// Stands in for Android.OS, .Net, .Graphics, .Text, .Util and the other small namespaces of Mono.Android that
// 001 and 002 use: bundles, the main-thread handler, build facts, connectivity, colours, input types, the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Kitkat = 19
    }

    public enum BatteryStatus
    {
        Unknown = 1,
        Charging = 2,
        Discharging = 3,
        NotCharging = 4,
        Full = 5
    }

    public static class Build
    {
        /// <summary>
        /// Device facts are fixed strings in this stub, whereas Android reports the device's own
        /// model, product and release.
        /// </summary>
        public static string Model => "Stand-in";

        public static string Product => "standin";

        public static class VERSION
        {
            public static string Codename => "REL";

            public static string Release => "4.4";

            public static string Sdk => "19";

            public static BuildVersionCodes SdkInt => BuildVersionCodes.Kitkat;
        }
    }

    public static class Environment
    {
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        internal T Get<T>(string key, T defaultValue)
        {
            return values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;
        }

        public Java.Lang.Object Get(string key)
        {
            // Only values stored as Java.Lang.Object come back here, so an int or string put with
            // PutInt or PutString gives null, where Android returns the stored value.
            return Get<Java.Lang.Object>(key, null);
        }

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public void PutBoolean(string key, bool value)
        {
            Put(key, value);
        }

        public void PutByte(string key, sbyte value)
        {
            Put(key, value);
        }

        public void PutInt(string key, int value)
        {
            Put(key, value);
        }

        public void PutLong(string key, long value)
        {
            Put(key, value);
        }

        public void PutString(string key, string value)
        {
            Put(key, value);
        }

        public void PutStringArray(string key, string[] value)
        {
            Put(key, value);
        }

        public bool GetBoolean(string key)
        {
            return Get(key, false);
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            return Get(key, defaultValue);
        }

        public sbyte GetByte(string key)
        {
            return Get<sbyte>(key, 0);
        }

        public int GetInt(string key)
        {
            return Get(key, 0);
        }

        public int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public long GetLong(string key)
        {
            return Get(key, 0L);
        }

        public string GetString(string key)
        {
            return Get<string>(key, null);
        }

        public string[] GetStringArray(string key)
        {
            return Get<string[]>(key, null);
        }
    }

    public class Handler : Java.Lang.Object
    {
        public bool PostDelayed(Action action, long delayMillis)
        {
            Phone.Current.EnqueueDelayed(action, delayMillis);
            return true;
        }
    }
}

namespace Android.Net
{
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected)
        {
            IsConnected = connected;
        }

        public bool IsConnected { get; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Current.NetworkConnected ? new NetworkInfo(true) : null;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly uint argb;

        private Color(uint argb)
        {
            this.argb = argb;
        }

        public static Color Transparent => new Color(0);

        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            // Only hex forms are read here. Android also accepts colour names such as "red", and
            // for a bad string it throws IllegalArgumentException where this stub throws
            // FormatException.
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            return new Color(hex.Length == 6 ? 0xFF000000 | value : value);
        }

        public override string ToString()
        {
            return "#" + argb.ToString("X8");
        }
    }

    public enum TypefaceStyle
    {
        Bold = 1
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }

        public static Typeface Default { get; } = new Typeface();

        public static Typeface DefaultBold { get; } = new Typeface();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextFlagMultiLine = 131072
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        public static bool Is24HourFormat(Android.Content.Context context)
        {
            // Read from the current .NET culture's short time pattern, not from the device's
            // 24-hour setting as on Android.
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
        }
    }
}

namespace Android.Util
{
    /// <summary>The log goes to logcat.txt in the phone's data folder.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            return Write("D", tag, msg);
        }

        public static int Debug(string tag, string format, params object[] args)
        {
            return Write("D", tag, string.Format(format, args));
        }

        public static int Error(string tag, string msg)
        {
            return Write("E", tag, msg);
        }

        private static int Write(string level, string tag, string msg)
        {
            var line = string.Format("{0:HH:mm:ss.fff} {1}/{2}: {3}{4}", DateTime.Now, level, tag, msg, System.Environment.NewLine);
            lock (typeof(Log))
            {
                if (Phone.Current != null)
                {
                    File.AppendAllText(Path.Combine(Phone.Current.DataFolder, "logcat.txt"), line);
                }
            }
            return line.Length;
        }
    }
}
