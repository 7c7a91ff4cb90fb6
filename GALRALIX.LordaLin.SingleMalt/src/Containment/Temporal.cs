/*
 * Wraps a non-null value with a creation time and a sequence number that increases with each
 * Create call. Equality, hashing, comparison and the relational operators all look only at the
 * sequence number, never at the data or the timestamp. As a result, instances order by creation
 * through Create, even when the timestamp is overridden.
 */
using System;
using System.Globalization;
using System.Threading;

namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    [Serializable]
    [Persistent]
    internal sealed class Temporal<T> : IEquatable<Temporal<T>>, IComparable, IComparable<Temporal<T>>
    {
        /// <summary>
        /// Static fields of a generic class exist once per constructed type, so each T has its own
        /// counter. Numbers are unique only among instances with the same T, and the first one is
        /// 1.
        /// </summary>
        private static long _nextNumber;

        private readonly T _data;

        private readonly DateTimeOffset _timestamp;

        private readonly long _sequenceID;

        private Temporal(T data, DateTimeOffset timestamp, long sequenceID)
        {
            // The cast to object lets the null check compile for an unconstrained T; a value-type
            // T never fails it.
            if ((object) data == null)
            {
                throw new ArgumentNullException("data");
            }

            _data = data;
            _timestamp = timestamp;
            _sequenceID = sequenceID;
        }

        internal static Temporal<T> Create(Func<T> loader, DateTimeOffset? overrideTimestamp = null)
        {
            if ((object) loader == null)
            {
                throw new ArgumentNullException("loader");
            }

            // The timestamp and the number are both taken before loader runs, so Age includes the
            // load time. If loader throws, or returns null and the constructor throws, the number
            // is used up and leaves a gap.
            DateTimeOffset timestamp = overrideTimestamp ?? DateTimeOffset.UtcNow;
            long sequenceID = Interlocked.Increment(ref _nextNumber);
            return new Temporal<T>(loader(), timestamp, sequenceID);
        }

        public T Data
        {
            get
            {
                return _data;
            }
        }

        public DateTimeOffset Timestamp
        {
            get
            {
                return _timestamp;
            }
        }

        public TimeSpan Age
        {
            get
            {
                // This is negative when an override timestamp lies in the future.
                return DateTimeOffset.UtcNow - Timestamp;
            }
        }

        private long SequenceID
        {
            get
            {
                return _sequenceID;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Temporal<T>);
        }

        public bool Equals(Temporal<T> other)
        {
            // Two instances with the same Data and Timestamp are still unequal unless their
            // numbers match.
            return other != null && other.SequenceID == SequenceID;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as Temporal<T>);
        }

        public int CompareTo(Temporal<T> other)
        {
            // Returning int.MaxValue makes any instance sort after null.
            return other == null ? int.MaxValue : (SequenceID.CompareTo(other.SequenceID));
        }

        public override int GetHashCode()
        {
            return SequenceID.GetHashCode();
        }

        public override string ToString()
        {
            // For example, data "abc" with number 3 gives "abc #3 (14:05:09)".
            return Data + " #" + SequenceID + " (" + Timestamp.ToString("T", CultureInfo.InvariantCulture) + ")";
        }

        public static bool operator ==(Temporal<T> lhs, Temporal<T> rhs)
        {
            // Two nulls count as equal.
            return ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals(rhs);
        }

        public static bool operator !=(Temporal<T> lhs, Temporal<T> rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(Temporal<T> lhs, Temporal<T> rhs)
        {
            // Null ranks below every instance. With both sides null, < and > give false while <=
            // and >= give true.
            return
                ReferenceEquals(rhs, null) ? false : ReferenceEquals(lhs, null) ? true : lhs.SequenceID < rhs.SequenceID;
        }

        public static bool operator <=(Temporal<T> lhs, Temporal<T> rhs)
        {
            return ReferenceEquals(lhs, null)
                       ? true
                       : ReferenceEquals(rhs, null) ? false : lhs.SequenceID <= rhs.SequenceID;
        }

        public static bool operator >(Temporal<T> lhs, Temporal<T> rhs)
        {
            return
                ReferenceEquals(lhs, null) ? false : ReferenceEquals(rhs, null) ? true : lhs.SequenceID > rhs.SequenceID;
        }

        public static bool operator >=(Temporal<T> lhs, Temporal<T> rhs)
        {
            // A null right side always gives true, including null >= null.
            return ReferenceEquals(rhs, null)
                       ? true
                       : ReferenceEquals(lhs, null) ? false : lhs.SequenceID >= rhs.SequenceID;
        }
    }
}
