/*
 * Holds the named member values of one object together with the type they came from. Members go in
 * through Add or the set-only indexer and come back out only by enumeration.
 */
namespace GALRALIX.LordaLin.SingleMalt.Serialization
{
    #region Imports

    using System;
    using System.Collections;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// The members of a typed object, in the order they were added, together with its type, so
    /// that blending knows which type to revive.
    /// </summary>
    sealed class DistilledObject : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Type _originalType;
        readonly OrderedDictionary<string, object> _members = new OrderedDictionary<string, object>();

        /// <summary>
        /// Private, so every instance comes from Create, whose null check guarantees that
        /// OriginalType is never null.
        /// </summary>
        DistilledObject(Type originalType)
        {
            _originalType = originalType;
        }

        public static DistilledObject Create(Type originalType)
        {
            if (originalType == null)
            {
                throw new ArgumentNullException("originalType");
            }

            return new DistilledObject(originalType);
        }

        public Type OriginalType
        {
            get { return _originalType; }
        }

        public object this[string name]
        {
            set { _members[name] = value; }
        }

        /// <summary>
        /// Add and the setter both write into _members; what each does with a name already present
        /// is left to OrderedDictionary.
        /// </summary>
        public void Add(string name, object value)
        {
            _members.Add(name, value);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
