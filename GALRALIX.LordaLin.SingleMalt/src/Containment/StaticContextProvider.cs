/*
 * Keeps keyed values in one process-wide dictionary shared by every instance. Keys match
 * case-insensitively, each read or write happens under a lock, and a missing key reads as null.
 */
using System;
using System.Collections.Generic;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    internal sealed class StaticContextProvider : IMinimalDictionary
    {
        private static readonly IDictionary<string, object> Dictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string key]
        {
            get
            {
                object result;
                lock (Dictionary) Dictionary.TryGetValue(key, out result);
                return result;
            }
            set
            {
                lock (Dictionary) Dictionary[key] = value;
            }
        }
    }
}
