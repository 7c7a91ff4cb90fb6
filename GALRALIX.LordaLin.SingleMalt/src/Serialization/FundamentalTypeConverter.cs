/*
 * Converts object graphs to a fundamental form and back: that form holds only primitives, strings,
 * dates, enumerables and string-keyed pair sequences. Distill walks a value recursively.
 * Primitives pass through, enums become their underlying integer, and pair sequences and other
 * enumerables are rebuilt lazily. Any other object becomes a DistilledObject of named members,
 * taken through ISerializable, public reflection or private field reflection in that order of
 * preference. Blend reverses this by choosing the same strategy from the recorded original type
 * and fitting each member to its declared type with CoerceValue. The only shared state is the
 * read-only Primitives set, built once by the static constructor.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    #endregion

    static class FundamentalTypeConverter
    {
        /// <summary>
        /// Runtime type handles of the types passed through unchanged in both directions. Comparing
        /// handles tests the exact runtime type, so subclasses and enums never match. A boxed
        /// nullable reports its underlying type, so the nullable entries only match when a Type is
        /// tested directly.
        /// </summary>
        private static readonly ISet<IntPtr> Primitives;

        static FundamentalTypeConverter()
        {                                    
            var primitives = new HashSet<IntPtr>();
            primitives.Add(typeof(void).TypeHandle.Value);
            primitives.Add(typeof(DBNull).TypeHandle.Value);
            primitives.Add(typeof(bool).TypeHandle.Value);
            primitives.Add(typeof(bool?).TypeHandle.Value);
            primitives.Add(typeof(byte).TypeHandle.Value);
            primitives.Add(typeof(byte?).TypeHandle.Value);
            primitives.Add(typeof(sbyte).TypeHandle.Value);
            primitives.Add(typeof(sbyte?).TypeHandle.Value);
            primitives.Add(typeof(uint).TypeHandle.Value);
            primitives.Add(typeof(uint?).TypeHandle.Value);
            primitives.Add(typeof(int).TypeHandle.Value);
            primitives.Add(typeof(int?).TypeHandle.Value);
            primitives.Add(typeof(ushort).TypeHandle.Value);
            primitives.Add(typeof(ushort?).TypeHandle.Value);
            primitives.Add(typeof(short).TypeHandle.Value);
            primitives.Add(typeof(short?).TypeHandle.Value);
            primitives.Add(typeof(ulong).TypeHandle.Value);
            primitives.Add(typeof(ulong?).TypeHandle.Value);
            primitives.Add(typeof(long).TypeHandle.Value);
            primitives.Add(typeof(long?).TypeHandle.Value);
            primitives.Add(typeof(float).TypeHandle.Value);
            primitives.Add(typeof(float?).TypeHandle.Value);
            primitives.Add(typeof(double).TypeHandle.Value);
            primitives.Add(typeof(double?).TypeHandle.Value);
            primitives.Add(typeof(decimal).TypeHandle.Value);
            primitives.Add(typeof(decimal?).TypeHandle.Value);
            primitives.Add(typeof(char).TypeHandle.Value);
            primitives.Add(typeof(char?).TypeHandle.Value);
            // Listing string here keeps strings out of the enumerable branches, which would
            // otherwise treat them as sequences of characters.
            primitives.Add(typeof(string).TypeHandle.Value);
            primitives.Add(typeof(DateTime).TypeHandle.Value);
            primitives.Add(typeof(DateTime?).TypeHandle.Value);
            primitives.Add(typeof(DateTimeOffset).TypeHandle.Value);
            primitives.Add(typeof(DateTimeOffset?).TypeHandle.Value);
            primitives.Add(typeof(Guid).TypeHandle.Value);
            primitives.Add(typeof(Guid?).TypeHandle.Value);
            primitives.Add(typeof(TimeSpan).TypeHandle.Value);
            primitives.Add(typeof(TimeSpan?).TypeHandle.Value);
            primitives.Add(typeof(Uri).TypeHandle.Value);
            Primitives = primitives;
        }

        /// <summary>
        /// Applies postFilter bottom-up. Each child is distilled and filtered through the recursive
        /// calls to Distill inside DistillImpl, and then the filter sees the assembled parent.
        /// Without a filter the distilled value is returned unchanged.
        /// </summary>
        public static object Distill(object value, Func<object, object> postFilter = null)
        {
            if (postFilter == null)
            {
                return DistillImpl(value);
            }

            return postFilter(DistillImpl(value, postFilter));
        }

        /// <summary>
        /// The order of tests matters: primitives, including string, come first so that strings are
        /// never enumerated. Pair sequences come before plain enumerables so member names survive,
        /// and ISerializable is tried before the IsSerializable flag. Null yields null.
        /// </summary>
        private static object DistillImpl(object value, Func<object, object> postFilter = null)
        {
            if (value == null)
            {
                return null;
            }

            var type = value.GetType();
            if (IsPrimitive(type))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Example: an enum backed by byte with value 3 becomes a boxed byte 3. The enum
                // type itself is not kept; only CoerceValue, given the target type, turns the
                // number back into the enum.
                return Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture);
            }

            var keyValuePairs = value as IEnumerable<KeyValuePair<string, object>>;
            if (keyValuePairs != null)
            {
                // The query is deferred, so children are distilled only when the result is
                // enumerated, and again on every enumeration.
                return from kv in keyValuePairs
                       select new KeyValuePair<string, object>(kv.Key, Distill(kv.Value, postFilter));
            }

            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                return from i in enumerable.Cast<object>()
                       select Distill(i, postFilter);
            }

            var serializable = value as ISerializable;
            if (serializable != null)
            {
                return DistillViaISerializable(type, serializable, postFilter);
            }

            // Types without the Serializable flag expose only their public surface. Serializable
            // ones are captured field by field, including non-public fields.
            if (!type.IsSerializable)
            {
                return DistillViaPublicReflection(type, value, postFilter);
            }

            return DistillViaPrivateReflection(type, value, postFilter);
        }

        /// <summary>
        /// Applies preFilter top-down: each value is filtered before BlendImpl inspects it, and
        /// BlendImpl passes the filter on to Blend for every child.
        /// </summary>
        public static object Blend(object value, Func<object, object> preFilter = null)
        {
            if (preFilter == null)
            {
                return BlendImpl(value);
            }

            return BlendImpl(preFilter(value), preFilter);
        }

        /// <summary>
        /// Accepts only the shapes Distill produces, namely primitives, pair sequences and other
        /// enumerables. Anything else throws InvalidOperationException with the offending type
        /// stored under "Type" in its Data.
        /// </summary>
        private static object BlendImpl(object value, Func<object, object> preFilter = null)
        {
            if (value == null)
            {
                return null;
            }

            var type = value.GetType();
            if (IsPrimitive(type))
            {
                return value;
            }

            var keyValuePairs = value as IEnumerable<KeyValuePair<string, object>>;
            if (keyValuePairs != null)
            {
                // Children are blended before the target type is chosen, so nested members are
                // already full objects when the map reaches a strategy. A repeated key makes
                // ToDictionary throw.
                var map = keyValuePairs.ToDictionary(kv => kv.Key, kv => Blend(kv.Value, preFilter));
                var distilled = keyValuePairs as DistilledObject;
                // Pair sequences that are not a DistilledObject, such as plain string-keyed
                // dictionaries, come back as a Dictionary<string, object>.
                if (distilled == null)
                {
                    return map;                    
                }

                //
                // A type may have forwarded its type name to the type defined here
                // so we need to check for the presence of this marker attribute to
                // see what real type we need to revive.
                //

                var originalType = distilled.OriginalType;
                var attrs = (TypeNameForwardedToAttribute[]) originalType.GetCustomAttributes(typeof(TypeNameForwardedToAttribute), inherit: false);
                if (attrs.Length == 1)
                {
                    originalType = attrs[0].TargetType;
                }

                // The strategy order mirrors DistillImpl, so a value is revived the same way it
                // was captured.
                if (typeof (ISerializable).IsAssignableFrom(originalType))
                {
                    return BlendViaISerializable(originalType, map);
                }
                
                if (!originalType.IsSerializable)
                {
                    return BlendViaPublicReflection(originalType, map);
                }
                
                return BlendViaPrivateReflection(originalType, map);
            }

            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                var items = enumerable.Cast<object>().Select(i => Blend(i, preFilter)).ToArray();
                // Example: two DictionaryEntry items (1, "a") and (2, "b") become a
                // Dictionary<object, object> holding 1 to "a" and 2 to "b". An empty sequence
                // fails the Length test and stays an empty object array, and a mix of entries and
                // other items stays an array.
                if (items.Length > 0 && items.All(r => r is DictionaryEntry))
                {
                    // Means the array was a place-holder for a dictionary that
                    // was serialized indirectly to allow for dictionaries with
                    // complex keys.
                    
                    var entries = items.Cast<DictionaryEntry>();
                    return entries.ToDictionary(e => e.Key, e => e.Value);
                }
                
                // Every other sequence, lists included, comes back as object[]. When a member is
                // declared as a typed array, CoerceValue later copies this into it.
                return items;
            }

            //
            // Anything else is deemed not fundamental.
            //

            var ex = new InvalidOperationException("A non-fundamental type was encountered.");
            ex.Data.Add("Type", type);
            throw ex;
        }

        /// <summary>
        /// An exact type test against Primitives. A null type throws instead of counting as
        /// non-primitive.
        /// </summary>
        private static bool IsPrimitive(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Primitives.Contains(type.TypeHandle.Value);
        }

        /// <summary>
        /// Fits a blended value to a member's declared type, unwrapping a nullable target first.
        /// Example: a long 7 aimed at int? sets toType to int, fails the assignability test and
        /// reaches Convert.ChangeType, which yields int 7. Null is accepted only for reference and
        /// nullable targets.
        /// </summary>
        internal static object CoerceValue(object value, Type toType)
        {
            if (toType == null)
            {
                throw new ArgumentNullException("toType");                
            }

            var nullableType = Nullable.GetUnderlyingType(toType);
            if (value == null)
            {
                if (nullableType != null || !toType.IsValueType)
                {
                    return null;
                }
                throw new InvalidOperationException("Null cannot be converted to a non-nullable value type.").Annotate("Type", toType);
            }

            toType = nullableType ?? toType;
            var valueType = value.GetType();
            if (toType.IsAssignableFrom(valueType))
            {
                return value;
            }

            if (toType == typeof(DateTimeOffset) && valueType == typeof(DateTime))
            {
                // The DateTimeOffset constructor takes its offset from the DateTime's Kind: zero
                // for Utc, and the local offset for Local or Unspecified.
                return new DateTimeOffset((DateTime) value);
            }

            if (toType == typeof(DateTime) && valueType == typeof(DateTimeOffset))
            {
                // The offset is dropped, and the result is a Utc-kind DateTime for the same
                // instant.
                return ((DateTimeOffset) value).UtcDateTime;
            }

            if (toType.IsArray)
            {
                var sequence = value as IEnumerable;
                if (sequence == null)
                {
                    throw new SerializationException("A standalone value cannot be converted to an array.");
                }
                var elementType = toType.GetElementType();
                // The sequence is enumerated twice, once to size the array and once to fill it.
                // Each element is coerced recursively, so nested arrays and nullable elements also
                // convert.
                var array = Array.CreateInstance(elementType, sequence.Cast<object>().Count());
                var i = 0;
                foreach (var o in sequence)
                {
                    array.SetValue(CoerceValue(o, elementType), i++);
                }
                return array;
            }

            if (toType.IsEnum)
            {
                // Enum.ToObject takes the distilled underlying integer; for example, byte 3
                // becomes the member with value 3. Numbers with no named member are accepted as
                // well.
                return Enum.ToObject(toType, value);
            }

            var s = value as string;
            if (s != null && toType == typeof(Guid))
            {
                // Guid does not implement IConvertible, so Convert.ChangeType cannot produce one
                // from a string; the Guid constructor parses the string instead.
                return new Guid(s);
            }

            // The last resort uses the invariant culture; for example, the string "12" aimed at
            // int gives 12. Pairs that cannot be converted throw InvalidCastException or
            // FormatException.
            return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Captures public instance fields and readable properties under their member names, each
        /// distilled recursively. The DistilledObject carries the type so that Blend can choose how
        /// to rebuild it.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> DistillViaPublicReflection(Type type, object value, Func<object, object> postFilter)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var distilled = DistilledObject.Create(type);
            const BindingFlags instancePublicFlags = BindingFlags.Instance | BindingFlags.Public;
            foreach (var f in type.GetFields(instancePublicFlags))
            {
                distilled.Add(f.Name, Distill(f.GetValue(value), postFilter));
            }

            // Indexers are skipped because they need arguments, and properties without a public
            // getter cannot be read.
            foreach (var p in type.GetProperties(instancePublicFlags).Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null))
            {
                distilled.Add(p.Name, Distill(p.GetGetMethod().Invoke(value, null), postFilter));
            }

            return distilled;
        }

        /// <summary>
        /// Requires a type that Activator.CreateInstance can build without arguments. Every public
        /// field and read-write property needs an entry in map, or the dictionary indexer throws
        /// KeyNotFoundException. Get-only properties are distilled but not set back here.
        /// </summary>
        private static object BlendViaPublicReflection(Type type, IDictionary<string, object> map)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            var value = Activator.CreateInstance(type);
            const BindingFlags instancePublicFlags = BindingFlags.Instance | BindingFlags.Public;

            foreach (var f in type.GetFields(instancePublicFlags))
            {
                f.SetValue(value, CoerceValue(map[f.Name], f.FieldType));
            }

            foreach (var p in type.GetProperties(instancePublicFlags).Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && p.GetSetMethod() != null))
            {
                p.GetSetMethod().Invoke(value, new[] { CoerceValue(map[p.Name], p.PropertyType) });
            }

            return value;
        }

        /// <summary>
        /// Takes every instance field, public or not, except those marked NonSerialized, from a
        /// Serializable type that does not implement ISerializable.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> DistillViaPrivateReflection(Type type, object value, Func<object, object> postFilter)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var distilled = DistilledObject.Create(type);
            const BindingFlags anyInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            foreach (var f in type.GetFields(anyInstanceFlags).Where(f => !f.IsNotSerialized))
            {
                distilled.Add(f.Name, Distill(f.GetValue(value), postFilter));
            }

            return distilled;
        }

        private static object BlendViaPrivateReflection(Type type, IDictionary<string, object> map)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            // No constructor or field initializer runs, so the object's state is exactly the
            // fields restored from map; a field missing from map throws KeyNotFoundException.
            var value = FormatterServices.GetUninitializedObject(type);
            const BindingFlags anyInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            foreach (var f in type.GetFields(anyInstanceFlags).Where(f => !f.IsNotSerialized))
            {
                f.SetValue(value, CoerceValue(map[f.Name], f.FieldType));
            }
            
            return value;
        }

        private static SerializationInfo CreateSerializationInfo(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            
            // FormatterConverter lets the typed getters of the info, such as GetInt32, convert
            // stored values when reading them back.
            return new SerializationInfo(type, new FormatterConverter());
        }

        private static StreamingContext CreateStreamingContext()
        {
            // The same context is used for capture and for revival, so GetObjectData and the
            // serialization constructor see identical states.
            return new StreamingContext(StreamingContextStates.CrossMachine
                                      | StreamingContextStates.Persistence
                                      | StreamingContextStates.Remoting);
        }

        private static IEnumerable<KeyValuePair<string, object>> DistillViaISerializable(Type type, ISerializable value, Func<object, object> postFilter)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var info = CreateSerializationInfo(type);
            value.GetObjectData(info, CreateStreamingContext());

            //
            // Use the type from the serialization info rather than
            // the type of the object since the implementer may have
            // elected to have the ISerializable implementation proxy
            // where it serializes.
            //

            type = Type.GetType(info.FullTypeName + ", " + info.AssemblyName, throwOnError: true);
            var distilled = DistilledObject.Create(type);            

            // Each entry is distilled recursively, and the entry names become the keys that
            // BlendViaISerializable feeds back into a new SerializationInfo.
            foreach (var e in info)
            {
                distilled[e.Name] = Distill(e.Value, postFilter);
            }

            return distilled;
        }

        private static object BlendViaISerializable(Type type, IEnumerable<KeyValuePair<string, object>> map)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (map == null)
            {
                throw new ArgumentNullException("map");
            }

            const BindingFlags anyInstanceFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // The constructor is looked up at any visibility, so a protected or private
            // serialization constructor is found too.
            var ctor = type.GetConstructor(anyInstanceFlags, 
                                           null, 
                                           new[] { typeof(SerializationInfo), typeof(StreamingContext) }, 
                                           null);

            if (ctor == null)
            {
                throw new InvalidOperationException("The serialization constructor is missing.");
            }

            var info = CreateSerializationInfo(type);

            foreach (var kv in map)
            {
                // Values go in as blended, without coercion; the constructor's own getters, such
                // as the GetValue<T> extension, convert them.
                info.AddValue(kv.Key, kv.Value);
            }

            var value = ctor.Invoke(new object[] { info, CreateStreamingContext() });

            var cb = value as IDeserializationCallback;
            if (cb != null)
            {
                // Runs right after construction with a null sender, so a type that finishes its
                // setup in OnDeserialization is complete before it is returned.
                cb.OnDeserialization(null);
            }

            return value;
        }
    }
}
