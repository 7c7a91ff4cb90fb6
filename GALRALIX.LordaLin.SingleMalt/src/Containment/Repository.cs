/*
 * Holds in-memory lists of entities per type, plus a non-generic registry that routes untyped
 * objects to the matching typed list and clears all lists at once. Each Repository<T> registers
 * its add and clear delegates from its static constructor. For a runtime type it has not seen yet,
 * Repository.Add forces that constructor by reflecting on Clear and invoking it, then looks the
 * delegate up again. Types marked Persistent share one list across threads and register a no-op
 * clear; other types keep a separate list per thread. Both registry maps are guarded by a lock on
 * AddMap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    public static class Repository<T>
    {
        /// <summary>
        /// The static constructor checks without inheritance, while this check asks for inherited
        /// attributes. The attribute is declared Inherited = false, so both checks give the same
        /// answer.
        /// </summary>
        private static readonly bool IsPersistent =
            typeof(T).GetCustomAttributes(true).OfType<PersistentAttribute>().Any();

        private static readonly List<T> SharedEntities;

        /// <summary>
        /// One list per thread, created lazily in Entities. An initializer on a ThreadStatic field
        /// would run only on the thread that ran the static constructor.
        /// </summary>
        [ThreadStatic]
        private static List<T> _threadEntities;

        /// <summary>
        /// Storage is chosen on every call: persistent types get the shared list, and other types
        /// get the calling thread's list. Items added on one thread are therefore invisible on
        /// another.
        /// </summary>
        private static List<T> Entities
        {
            get
            {
                if (IsPersistent)
                {
                    return SharedEntities;
                }
                else
                {
                    return (_threadEntities ?? (_threadEntities = new List<T>()));
                }
            }
        }

        /// <summary>
        /// Runs once per closed type before its first use. Repository.Add depends on the
        /// registration this constructor performs.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "FUTURE: Remove the static constructor without breaking MonoTouch AOT-compilation.")]
        static Repository()
        {
            SharedEntities = new List<T>();

            var type = typeof(T);
            // By default the remover is Clear, so registry-wide clearing empties only the calling
            // thread's list for this type.
            var clearAction = (Action)Clear;

            // Persistent types get a no-op remover, so Repository.Clear and LoadContext disposal
            // leave their shared list intact. Calling Repository<T>.Clear directly still empties
            // that list.
            if (type.GetCustomAttributes(typeof(PersistentAttribute), false).Length > 0)
            {
                // Mark as persistent
                clearAction = delegate { };
            }

            // The entry is keyed by T's handle, and Repository.Add looks it up by item.GetType().
            // An item of a derived class therefore lands in the derived type's repository, not the
            // base type's.
            Repository.RegisterType<T>(AddNonGeneric, clearAction);
        }

        public static void Add(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Entities.Add(item);
        }

        private static void AddNonGeneric(object item)
        {
            // Repository.Add routes only items whose runtime type is exactly T, so this cast
            // matches.
            Add((T)item);
        }

        /// <summary>
        /// For non-persistent types, only the calling thread's list is emptied; other threads'
        /// lists are untouched.
        /// </summary>
        public static void Clear()
        {
            Entities.Clear();
        }

        public static bool Any()
        {
            return Entities.Any();
        }

        public static bool Any(Func<T, bool> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            return Entities.Any(criteria);
        }

        public static IEnumerable<T> All()
        {
            // Returns the live list, not a copy, so modifying the repository while enumerating
            // makes the enumerator throw.
            return Entities;
        }

        public static int Count
        {
            get { return Entities.Count; }
        }

        public static IEnumerable<TResult> Select<TResult>(Func<T, TResult> transformer)
        {
            if (transformer == null)
            {
                throw new ArgumentNullException("transformer");
            }
            // Evaluation is deferred: the list is resolved now, but the transformer runs only when
            // the result is enumerated.
            return Entities.Select<T, TResult>(transformer);
        }

        public static void ForEach(Action<T> transformer)
        {
            if (transformer == null)
            {
                throw new ArgumentNullException("transformer");
            }

            Entities.ForEach(transformer);
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "The \"source\" parameter name is used to match Enumerable.Single().")]
        public static T Single()
        {
            if (Entities == null)
            {
                throw new ArgumentNullException("source");
            }

            // An empty list and a list with two or more items both throw, with no message.
            if (Entities.Count != 1)
            {
                throw new InvalidOperationException();
            }

            return Entities[0];
        }

        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "The \"source\" parameter name is used to match Enumerable.Single().")]
        public static T Single(Func<T, bool> identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }

            if (Entities == null)
            {
                throw new ArgumentNullException("source");
            }

            var result = default(T);
            var matchCount = 0;

            // The whole list is scanned so the count is exact. For example, matches at positions 1
            // and 4 give matchCount 2 and the "Multiple" exception.
            foreach (var item in Entities)
            {
                if (identifier(item))
                {
                    result = item;
                    matchCount++;
                }
            }

            if (matchCount == 1)
            {
                return result;
            }
            else if (matchCount == 0)
            {
                throw new InvalidOperationException("No matching elements found");
            }
            else
            {
                throw new InvalidOperationException("Multiple matching elements found");
            }
        }

        public static T SingleOrDefault()
        {
            var result = default(T);

            // More than one entity returns default(T), the same as an empty list, instead of
            // throwing.
            if (Entities.Count == 1)
            {
                result = Entities[0];
            }

            return result;
        }

        public static T SingleOrDefault(Func<T, bool> identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }

            var result = default(T);

            // Stops at the first match, so a second match is never detected; in effect this
            // behaves like FirstOrDefault.
            foreach (var entity in Entities)
            {
                if (identifier(entity))
                {
                    result = entity;
                    break;
                }
            }

            return result;
        }

        public static T First(Func<T, bool> identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }
            // Throws InvalidOperationException when nothing matches.
            return Entities.First<T>(identifier);
        }

        public static T FirstOrDefault(Func<T, bool> identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier");
            }

            return Entities.FirstOrDefault<T>(identifier);
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "MinOr", Justification = "It is \"min-or-default\", not \"minor-default\".")]
        public static T MinOrDefault()
        {
            // For value types, Min on an empty sequence throws, so this guard is what yields
            // default(T). Min also needs T to be comparable by the default comparer.
            if (Entities.Count > 0)
            {
                return Entities.Min<T>();
            }
            else
            {
                return default(T);
            }
        }

        public static T MaxOrDefault()
        {
            // Same guard as MinOrDefault: an empty list gives default(T) rather than calling Max.
            if (Entities.Count > 0)
            {
                return Entities.Max<T>();
            }
            else
            {
                return default(T);
            }
        }

        public static IEnumerable<T> Where(Func<T, bool> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            // Deferred like Select: the criteria run only when the result is enumerated.
            return Entities.Where(criteria);
        }

        public static void Remove(Predicate<T> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            // Removes every match, not just the first, and does nothing when none match.
            Entities.RemoveAll(criteria);
        }
    }

    internal static class Repository
    {
        /// <summary>
        /// Keys are type handle values, one per closed runtime type. Both maps are written together
        /// under AddMap's lock, so they hold the same keys.
        /// </summary>
        private static readonly IDictionary<IntPtr, Action<object>> AddMap = new Dictionary<IntPtr, Action<object>>();
        private static readonly IDictionary<IntPtr, Action> ClearMap = new Dictionary<IntPtr, Action>();

        private static bool TryGetAddMethod(IntPtr handle, out Action<object> addMethod)
        {
            lock (AddMap)
            {
                return AddMap.TryGetValue(handle, out addMethod);
            }
        }

        internal static void RegisterType<T>(Action<object> addMethod, Action clearMethod)
        {
            if (addMethod == null)
            {
                throw new ArgumentNullException("addMethod");
            }

            if (clearMethod == null)
            {
                throw new ArgumentNullException("clearMethod");
            }

            var handle = typeof(T).TypeHandle.Value;

            lock (AddMap)
            {
                AddMap[handle] = addMethod;
                ClearMap[handle] = clearMethod;
            }
        }

        public static void Add(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var itemType = item.GetType();
            var handle = itemType.TypeHandle.Value;

            Action<object> addMethod;

            // First item of an unregistered type. Invoking the static Clear on Repository<> closed
            // over the runtime type forces its static constructor, which calls RegisterType before
            // Clear runs. Clear then empties a list that has never held items.
            if (!TryGetAddMethod(handle, out addMethod))
            {
                // Register the type
                var genericType = typeof(Repository<>).MakeGenericType(itemType);
                var clearMethod = genericType.GetMethod("Clear", BindingFlags.Public | BindingFlags.Static);

                if (clearMethod == null)
                {
                    throw new InvalidOperationException("The Clear method was not found on the item type.").Annotate("genericType", genericType);
                }

                clearMethod.Invoke(null, null);

                // A second lookup confirms that the static constructor registered the type.
                if (!TryGetAddMethod(handle, out addMethod))
                {
                    // type registration has failed
                    throw new InvalidOperationException("The type did not register itself.").Annotate("genericType", genericType);
                }
            }

            if (addMethod == null)
            {
                throw new InvalidOperationException("The generic add method is nothing.").Annotate("type", itemType);
            }
            else
            {
                addMethod(item);
            }
        }

        public static void Clear()
        {
            KeyValuePair<IntPtr, Action>[] removers;
            lock (AddMap)
            {
                // Removers are copied under the lock and run outside it. Registrations from other
                // threads cannot disturb this loop, and types registered after the copy are not
                // cleared in this call.
                removers = ClearMap.ToArray();
            }

            foreach (var removerPair in removers)
            {
                var remover = removerPair.Value;

                if (remover == null)
                {
                    throw new InvalidOperationException("The clear method is nothing.").Annotate("type", removerPair.Key);
                }
                else
                {
                    remover();
                }
            }
        }
    }
}
