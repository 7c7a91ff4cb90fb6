/*
 * Reads and writes SerializationInfo entries in forms that a serialization constructor can use
 * directly. GetValue<T> fetches an entry as object and converts it with
 * FundamentalTypeConverter.CoerceValue, and the nullable, UTC and typed getters are thin wrappers
 * over it. The legacy getters turn a stored zero into null through NullIfDefault. The _Mono
 * methods write tick counts under the entry name plus a suffix and read from that same suffixed
 * name, so writer and reader must both use them.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Runtime.Serialization;

    #endregion

    //
    // Overloads to facilitate retrieving and adding values that can
    // be affected by changes to the underlying type in Mono *and*
    // which are directly usable in coalesce expressions (which is
    // the main feature over the GetValue method of SerializationInfo
    // while being more terse).
    //

    public static class SerializationInfoExtensions
    {
        /// <summary>
        /// Appended by the private AddValue&lt;T&gt; and by both _Mono getters, so the writing and
        /// reading sides always use the same entry name.
        /// </summary>
        const string MonoSuffix = "_Mono";

        public static T GetValue<T>(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            
            // Fetching the entry as object and coercing it lets, for example, a stored DateTime be
            // read as DateTimeOffset or a long be read as int?. A name that is not present makes
            // SerializationInfo throw SerializationException.
            return (T) FundamentalTypeConverter.CoerceValue(info.GetValue(name, typeof(object)), typeof(T));
        }

        //
        // Nullable date/times 
        // --------------------
        //

        public static DateTime GetDateTimeUtc(this SerializationInfo info, string name)
        {
            // Reading through DateTimeOffset accepts a stored DateTime or DateTimeOffset alike. A
            // Local or Unspecified DateTime is treated as local time and shifted to a Utc-kind
            // result.
            return info.GetValue<DateTimeOffset>(name).UtcDateTime;
        }

        public static DateTime? GetNullableDateTimeUtc(this SerializationInfo info, string name)
        {
            var value = info.GetValue<DateTimeOffset?>(name);
            // A null entry stays null instead of becoming a default date.
            return value != null ? value.Value.UtcDateTime : (DateTime?) null;
        }

        public static void SetUri(this SerializationInfo info, string name, Uri value)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // A null Uri is stored as a null string, which GetUri reads back as null.
            info.AddValue(name, value != null ? value.ToString() : null);
        }

        public static Uri GetUri(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            Uri uri;
            // Both relative and absolute URIs are accepted. A null or unparsable string leaves uri
            // null instead of throwing, but a missing entry still throws from GetString.
            Uri.TryCreate(info.GetString(name), UriKind.RelativeOrAbsolute, out uri);
            return uri;
        }

        public static bool? GetNullableBoolean(this SerializationInfo info, string name)
        {
            return info.GetValue<bool?>(name);
        }

        public static byte? GetNullableByte(this SerializationInfo info, string name)
        {
            return info.GetValue<byte?>(name);
        }

        public static char? GetNullableChar(this SerializationInfo info, string name)
        {
            return info.GetValue<char?>(name);
        }

        public static DateTime? GetNullableDateTime(this SerializationInfo info, string name)
        {
            return info.GetValue<DateTime?>(name);
        }

        public static decimal? GetNullableDecimal(this SerializationInfo info, string name)
        {
            return info.GetValue<decimal?>(name);
        }

        public static double? GetNullableDouble(this SerializationInfo info, string name)
        {
            return info.GetValue<double?>(name);
        }

        public static float? GetNullableFloat(this SerializationInfo info, string name)
        {
            return info.GetValue<float?>(name);
        }

        public static Guid? GetNullableGuid(this SerializationInfo info, string name)
        {
            return info.GetValue<Guid?>(name);
        }

        public static short? GetLegacyNullableInt16(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            // Example: a stored 0 reads as null and 5 reads as 5, so a real zero cannot round-trip
            // through this getter.
            return info.GetInt16(name).NullIfDefault();
        }

        public static short? GetNullableInt16(this SerializationInfo info, string name)
        {
            return info.GetValue<short?>(name);
        }

        public static int? GetNullableInt32(this SerializationInfo info, string name)
        {
            return info.GetValue<int?>(name);
        }

        public static int? GetLegacyNullableInt32(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            return info.GetInt32(name).NullIfDefault();
        }

        public static long? GetNullableInt64(this SerializationInfo info, string name)
        {
            return info.GetValue<long?>(name);
        }

        //
        // Mono's SerializationInfo class does not include special handling
        // for DateTimeOffset values, so these are stored as ticks under a
        // name carrying a Mono suffix.
        // 

        public static long ToMono(this DateTimeOffset value)
        {
            // These are the ticks of the clock time; the offset is not stored.
            return value.Ticks;
        }

        public static long? ToMono(this DateTimeOffset? value)
        {
            return value != null ? value.Value.ToMono() : (long?) null;
        }

        public static DateTimeOffset FromMono(this long value)
        {
            // new DateTime(ticks) has Unspecified kind, so the result takes the reading machine's
            // local offset. A value written at +02:00 comes back with the same clock time and the
            // reader's offset.
            return new DateTimeOffset(new DateTime(value));
        }

        public static DateTimeOffset? FromMono(this long? value)
        {
            return value != null ? value.Value.FromMono() : (DateTimeOffset?)null;
        }

        /// <summary>
        /// The explicit type arguments at the call sites select this generic overload over
        /// SerializationInfo's own AddValue methods, and that is how the suffix is added.
        /// </summary>
        private static void AddValue<T>(this SerializationInfo info, string name, T value)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            info.AddValue(name + MonoSuffix, value);
        }

        public static void AddDateTimeOffset_Mono(this SerializationInfo info, string name, DateTimeOffset value)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue<long>(name, value.ToMono());
        }

        public static void AddNullableDateTimeOffset_Mono(this SerializationInfo info, string name, DateTimeOffset? value)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // A null value is stored as a null entry, which GetNullableDateTimeOffset_Mono reads
            // back as null.
            info.AddValue<long?>(name, value.ToMono());
        }

        public static DateTimeOffset GetDateTimeOffset_Mono(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // A missing entry makes GetInt64 throw SerializationException.
            return info.GetInt64(name + MonoSuffix).FromMono();
        }

        public static DateTimeOffset? GetNullableDateTimeOffset_Mono(this SerializationInfo info, string name)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            var value = info.GetValue(name + MonoSuffix, typeof(object));
            // An entry that arrives as int is widened and accepted like a long; anything else,
            // null included, reads as null.
            if (value is int)
            {
                return ((long) (int) value).FromMono();
            }
            if (value is long)
            {
                return ((long) value).FromMono();
            }
            return null;
        }

        //
        // Add utilities to facilitate null-coalescing when value types have
        // the semantics of something for null when they are equal to zero.
        // This is especially useful for serialization (e.g., Mono bugs).
        //

        internal static T? NullIfDefault<T>(this T value, T pseudoNullValue = default(T)) 
            where T : struct, IEquatable<T>
        {
            // Example: 0 with the default pseudo-null value gives null. With -1 passed as the
            // pseudo-null value, -1 gives null and 0 stays 0.
            return !value.Equals(pseudoNullValue) ? value : (T?) null;
        }
    }
}
