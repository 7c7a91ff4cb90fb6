/*
 * Holds one recorded change transaction as an immutable value: a nonzero number, a UTC timestamp,
 * a nonzero user number and the user's names. A shared Never sentinel stands for no transaction.
 * Callers go through Create, which returns Never for all-blank input and otherwise builds a
 * validated instance. Equality uses number and timestamp, ordering sorts by timestamp then number,
 * and Never sorts after every valid transaction because its timestamp is the exclusive upper
 * bound.
 */
namespace GALRALIX.Data.ChangeTracking {

    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    [Serializable]
    [ImmutableObject(true)]
    public sealed class Transaction : IEquatable<Transaction>, IComparable<Transaction>, ISerializable {

        /// <summary>
        /// Exclusive lower bound: the constructor rejects this instant and anything earlier.
        /// </summary>
        private static readonly DateTime PseudoNullDateTime = new DateTime(1900, 1, 1);
        /// <summary>
        /// Serves both as Never's timestamp and as the exclusive upper bound for real transactions,
        /// so every valid timestamp is earlier than Never's.
        /// </summary>
        internal static readonly DateTime NeverRetiredDateTime = new DateTime(9999, 12, 31);
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "This is an immutable type.")]
        public static readonly Transaction Never = new Transaction();

        private readonly long _transactionID;
        private readonly DateTime _whenUtc;
        private readonly int _whoID;
        private readonly string _whoFirstName;
        private readonly string _whoLastName;

        /// <summary>
        /// A timestamp whose Kind is Local or Unspecified is rejected even when its value lies in
        /// range.
        /// </summary>
        private Transaction(long transactionID, DateTime whenUtc, int whoID, string whoFirstName, string whoLastName) {
            if (transactionID == 0)
                throw new ArgumentException("The transaction identifier must not be zero.", "transactionID");
            if (whenUtc >= NeverRetiredDateTime)
                throw new ArgumentException("The timestamp is beyond the valid range.", "whenUtc");
            if (whenUtc <= PseudoNullDateTime)
                throw new ArgumentException("The timestamp is prior to the valid range.", "whenUtc");
            if (whenUtc.Kind != DateTimeKind.Utc)
                throw new ArgumentException("The timestamp is not in the UTC format.", "whenUtc");
            if (whoID == 0)
                throw new ArgumentException("The user identifier must not be zero.", "whoID");
            if (whoFirstName == null)
                throw new ArgumentNullException("whoFirstName");
            if (whoLastName == null)
                throw new ArgumentNullException("whoLastName");
            _transactionID = transactionID;
            _whenUtc = whenUtc;
            _whoID = whoID;
            _whoFirstName = whoFirstName;
            _whoLastName = whoLastName;
        }
        /// <summary>
        /// Leaves both numbers at 0 and the names null; only Never is built this way.
        /// </summary>
        private Transaction() {
            _whenUtc = NeverRetiredDateTime;
        }

        /// <summary>
        /// A field counts as blank when the number is 0, the timestamp is at or after the Never
        /// timestamp, or the user is 0. If any field is blank then all must be, and the names are
        /// ignored: (0, Never timestamp, 0) yields Never, while (0, a valid timestamp, 7) throws.
        /// </summary>
        public static Transaction Create(long transactionID, DateTime whenUtc, int whoID, string whoFirstName, string whoLastName) {
            if (((transactionID == 0) || (whenUtc >= NeverRetiredDateTime)) || (whoID == 0)) {
                if (((transactionID != 0) || (whenUtc < NeverRetiredDateTime)) || (whoID != 0))
                    throw new ArgumentException("Some but not all of the properties are blank.  Either the transaction identifier, timestamp, and user identifier must all be valid, or they must be 0/#9999-12-31#/0.");
                return Never;
            }
            // Non-blank input still faces the constructor's checks, so a valid number paired with
            // a non-UTC timestamp throws here.
            return new Transaction(transactionID, whenUtc, whoID, whoFirstName, whoLastName);
        }

        /// <summary>
        /// Each getter tests with ==, which compares number and timestamp, so any instance equal to
        /// Never, including a deserialized copy, also throws.
        /// </summary>
        public long TransactionID { get { if (this == Never) throw new InvalidOperationException("This is a null transaction."); return _transactionID; } }
        public DateTime WhenUtc { get { if (this == Never) throw new InvalidOperationException("This is a null transaction."); return _whenUtc; } }
        public int WhoID { get { if (this == Never) throw new InvalidOperationException("This is a null transaction."); return _whoID; } }
        public string WhoFirstName { get { if (this == Never) throw new InvalidOperationException("This is a null transaction."); return _whoFirstName; } }
        public string WhoLastName { get { if (this == Never) throw new InvalidOperationException("This is a null transaction."); return _whoLastName; } }

        /// <summary>
        /// Hashing only the number agrees with Equals, since equal transactions share a number.
        /// </summary>
        public override int GetHashCode() {
            return _transactionID.GetHashCode();
        }

        public override bool Equals(object obj) {
            return Equals(obj as Transaction);
        }
        public bool Equals(Transaction other) {
            // Two transactions are equal when both their numbers and their timestamps match, so
            // any transaction with number 0 and the 9999-12-31 timestamp equals Never.
            return !object.ReferenceEquals(other, null) && ((other._transactionID == _transactionID) && (other._whenUtc == _whenUtc));
        }

        public static bool operator ==(Transaction lhs, Transaction rhs) {
            return !object.ReferenceEquals(lhs, null) ? lhs.Equals(rhs) : object.ReferenceEquals(rhs, null);
        }
        public static bool operator !=(Transaction lhs, Transaction rhs) {
            return !(lhs == rhs);
        }

        public static bool operator <(Transaction lhs, Transaction rhs) {
            // Null handling makes null less than any non-null value, while null < null is false.
            if (object.ReferenceEquals(rhs, null))
                return false;
            if (object.ReferenceEquals(lhs, null))
                return true;
            // Timestamp decides first and the number breaks ties: number 5 at 09:00 is less than
            // number 3 at 10:00, but number 5 at 10:00 is greater than number 3 at 10:00.
            return (lhs._transactionID != rhs._transactionID) && (lhs._whenUtc < rhs._whenUtc) || (lhs._whenUtc == rhs._whenUtc) && (lhs._transactionID < rhs._transactionID);
        }
        public static bool operator >(Transaction lhs, Transaction rhs) {
            if (object.ReferenceEquals(lhs, null))
                return false;
            if (object.ReferenceEquals(rhs, null))
                return true;
            return (lhs._transactionID != rhs._transactionID) && (lhs._whenUtc > rhs._whenUtc) || (lhs._whenUtc == rhs._whenUtc) && (lhs._transactionID > rhs._transactionID);
        }
        public static bool operator <=(Transaction lhs, Transaction rhs) {
            // Defined as the negation of the opposite strict operator, so null <= anything holds.
            return !(lhs > rhs);
        }
        public static bool operator >=(Transaction lhs, Transaction rhs) {
            return !(lhs < rhs);
        }
        public int CompareTo(Transaction other) {
            if (this < other)
                return -1;
            if (this > other)
                return 1;
            return 0;
        }

        /// <summary>
        /// Instances equal to Never print the word Never instead of blank fields; others use the
        /// invariant culture so the text doesn't vary with the thread's culture.
        /// </summary>
        public override string ToString() {
            if (this == Never)
                return "Never";
            return string.Format(CultureInfo.InvariantCulture, "#{0} by [{1}] {2} {3} at {4}", new object[] { _transactionID, _whoID, _whoFirstName, _whoLastName, _whenUtc });
        }

        /// <summary>
        /// Runs none of the constructor's validation; the timestamp is rebuilt from ticks with Kind
        /// set to Utc.
        /// </summary>
        private Transaction(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");
            _transactionID = info.GetInt64("TransactionID");
            _whenUtc = new DateTime(info.GetInt64("WhenUtc"), DateTimeKind.Utc);
            _whoID = info.GetInt32("WhoID");
            _whoFirstName = info.GetString("WhoFirstName");
            _whoLastName = info.GetString("WhoLastName");
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("TransactionID", _transactionID);
            // Stored as ticks so the deserializing constructor can restore the exact instant and
            // mark it as UTC.
            info.AddValue("WhenUtc", _whenUtc.Ticks);
            info.AddValue("WhoID", _whoID);
            info.AddValue("WhoFirstName", _whoFirstName);
            info.AddValue("WhoLastName", _whoLastName);
        }

    }

}
