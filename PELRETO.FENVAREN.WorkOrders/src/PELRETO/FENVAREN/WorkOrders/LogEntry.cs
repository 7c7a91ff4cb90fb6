using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using PELRETO.FENVAREN.WorkOrders.Data;

namespace PELRETO.FENVAREN.WorkOrders
{
    /// <summary>
    /// Represents a one-to-many related log entry for a specific <see cref="WorkOrder" />.
    /// </summary>
    [Serializable]
    public sealed class LogEntry : IStateful, IEquatable<LogEntry>, IComparable<LogEntry>, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LogEntry" />.
        /// </summary>
        /// <param name="fields">The fields repository model that is underneath this business model class.</param>
        internal LogEntry(TicketLogEntry fields)
        {
            _fields = fields;
        }

        /// <summary>
        /// Not readonly, because ReplaceIdentifiers swaps in a rebuilt record.
        /// </summary>
        private TicketLogEntry _fields;

        /// <summary>
        /// Gets the upper bound (exclusive) for the hours that the <see cref="HoursComponent" /> and
        /// <see cref="MinutesComponent" /> properties will accept.
        /// </summary>
        public const int MaxValueForHoursField = 214748;

        /// <summary>
        /// Gets the identifier of the <see cref="TicketLogEntry" /> that this business object represents.
        /// </summary>
        /// <value>The <see cref="TicketLogEntry.LogEntryID" /> of the <see cref="Fields" />.</value>
        public int? LogEntryID { get { return _fields.LogEntryID; } }

        /// <summary>
        /// Gets or sets the label for the work order for a <see cref="TicketLogEntry" />.
        /// </summary>
        /// <value>The value of <see cref="TicketLogEntry.Who" /> as held by the <see cref="Fields" />.</value>
        public string Who { get { return _fields.Who; } set { _fields.Who = value; } }

        /// <summary>
        /// Gets or sets the entire value of work hours and minutes for this instance of <see cref="LogEntry" />.
        /// </summary>
        /// <value>The value of <see cref="TicketLogEntry.HoursSpent" /> as held by the <see cref="Fields" />.</value>
        public decimal HoursSpent { get { return _fields.HoursSpent; } set { _fields.HoursSpent = value; } }

        /// <summary>
        /// Gets the identifier of the <see cref="WorkOrders.WorkOrder" /> to which this
        /// log entry is associated.
        /// </summary>
        /// <value>The <see cref="TicketLogEntry.WorkOrderID" /> of the <see cref="Fields" />.</value>
        public int? WorkOrderID { get { return _fields.WorkOrderID; } }

        /// <summary>
        /// Gets or sets the minutes component of the <see cref="HoursSpent" />
        /// property including logic handlers to assist in automatically adjusting values.
        /// </summary>
        /// <value>The minutes component of the <see cref="HoursSpent" /> property.</value>
        public int MinutesComponent
        {
            // The fraction of an hour times 60, rounded by Convert.ToInt32 to the nearest whole
            // number with ties to even. Example: 2.75 hours gives 45 and 2.2 gives 12. A fraction
            // of about 0.9917 or more gives 60.
            get { return Convert.ToInt32((HoursSpent - Math.Floor(HoursSpent)) * 60); }
            set
            {
                // Negative values are ignored without error.
                if (value < 0) return;
                // Minutes of 60 or more carry into whole hours, and the result replaces the
                // existing fraction. Example: at 2.25 hours, setting 90 gives 2 + 1 + 30/60 = 3.5.
                var hours = value / 60;
                var minutes = value % 60;
                // minutes is below 60, so minutes / 60 is always 0 in integer division. The check
                // therefore compares only the carried hours with MaxValueForHoursField, not the
                // new total.
                if (hours + (minutes / 60) < MaxValueForHoursField)
                    HoursSpent = Convert.ToDecimal(HoursComponent) + Convert.ToDecimal(hours) +
                        (Convert.ToDecimal(minutes) / 60);
            }
        }

        /// <summary>
        /// Gets or sets the hours component of the <see cref="HoursSpent" />
        /// property including logic handlers to assist in automatically adjusting values.
        /// </summary>
        /// <value>The hours component of the <see cref="HoursSpent" /> property.</value>
        public int HoursComponent
        {
            // Whole hours by Math.Floor, so 2.99 gives 2.
            get { return Convert.ToInt32(Math.Floor(HoursSpent)); }
            set
            {
                // Values outside 0 to MaxValueForHoursField - 1 are ignored without error.
                // MinutesComponent is read before HoursSpent is assigned, so the minutes survive:
                // at 2.5 hours, setting 4 gives 4.5.
                if (value >= 0 && value < MaxValueForHoursField)
                    HoursSpent = Convert.ToDecimal(value) + (Convert.ToDecimal(MinutesComponent) / 60);
            }
        }

        /// <summary>
        /// Deserializes <see cref="LogEntry" /> instances as they're encoded into a given <paramref name="form" />.
        /// </summary>
        /// <param name="form">A <see cref="NameValueCollection"/> containing the serialized form values.</param>
        /// <returns>
        /// An <see cref="IEnumerable{LogEntry}" /> containing models of work order log entries that were
        /// posted from a form.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="form" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="FormatException">
        /// <para><paramref name="form" /> contained log entry fields that were partially populated.</para>
        /// - or -
        /// <para><paramref name="form" /> contained a time log identifier field with a ill-formed or invalid value.</para>
        /// - or -
        /// <para><paramref name="form" /> contained a non-numeric representation of content.</para>
        /// </exception>
        /// <seealso cref="WorkOrder.LogEntries" />
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static IEnumerable<LogEntry> Deserialize(NameValueCollection form)
        {
            // Rows are read from keys shaped like "uiLogEntry_0_Who", with the fields TimeLogID,
            // Who, HoursSpent and MinutesSpent. A row whose Who and HoursSpent are both blank is
            // skipped without error. The entries returned carry ticket and facility 0 until
            // ReplaceIdentifiers is called.
            int dummy;
            if (form == null) throw new ArgumentNullException("form");
            var ret = new List<LogEntry>();

            // Extract name/value pairs from the form which pertain to log entry infomration.
            // We do this by filtering the collection of keys based on this sequence and format:
            //
            // uiLogEntry (first segment)
            // 0          (second segment; index within this particular working group)
            // <...>      (third segment; field identifier)
            var fields = from k in form.Cast<string>()
                         where null != k
                         select new { Key = k, Segments = k.Split('_') } into ks
                         where ks.Segments.Length == 3 && ks.Segments[0] == "uiLogEntry" &&
                             int.TryParse(ks.Segments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out dummy)
                         select new { Index = int.Parse(ks.Segments[1], CultureInfo.InvariantCulture),
                            FieldName = ks.Segments[2], FormKey = ks.Key};

            // Now we group each result set by their index. Each index equates to a row in the HTML UI
            // presumably...
            foreach (var rowK in fields.GroupBy(f => f.Index))
            {
                // Before the index coordinates, let's compare this row to the greater collection
                // and ensure that the field identifier for TimeLogID is present. If it is,
                // then extract the value of the form as the row coordinate number.
                var timeLogFD = rowK.SingleOrDefault(fi => fi.FieldName == "TimeLogID");
                // Groups come out in order of first appearance in the form. A field named twice in
                // one row, for example under indices "0" and "00", makes SingleOrDefault throw
                // InvalidOperationException.
                int? timeLogID = null;
                if (null != timeLogFD)
                {
                    int commentID;
                    // This parse uses the current culture and integer style. Only zero is
                    // rejected, so negative identifiers pass.
                    if (!int.TryParse(form[timeLogFD.FormKey], out commentID))
                        throw new FormatException("The time log identifier on log entry row #" + rowK.Key +
                            " is not an integer.");
                    if (0 == commentID)
                        throw new FormatException("The time log identifier on log entry row #" + rowK.Key +
                            " is invalid.");
                    timeLogID = commentID;
                }

                // Scan for the Who and HoursSpent fields. There's no hours time deserialization handler
                // built into the HTML UI as of yet...
                var whoFD = rowK.SingleOrDefault(fi => fi.FieldName == "Who");
                // All three keys, Who, HoursSpent and MinutesSpent, must be present even when
                // their values are blank.
                if (null == whoFD)
                    throw new FormatException("The who field on log entry row #" + rowK.Key + " is missing.");
                var hoursFD = rowK.SingleOrDefault(fi => fi.FieldName == "HoursSpent");
                if (null == hoursFD)
                    throw new FormatException("The hours spent field on log entry row #" + rowK.Key + " is missing.");
                var minutesFD = rowK.SingleOrDefault(fi => fi.FieldName == "MinutesSpent");
                if (null == minutesFD)
                    throw new FormatException("The minutes spent field on log entry row #" + rowK.Key + " is missing.");

                // Siphon the values which were declared in the form and perform checks.
                var who = form[whoFD.FormKey];
                var hoursSpent = form[hoursFD.FormKey];
                var minutesSpent = form[minutesFD.FormKey];
                // Only Who and HoursSpent decide whether the row is entered. A filled MinutesSpent
                // alone does not count, and the row is then skipped.
                if ((null != who && who.Trim() != string.Empty) ||
                    (null != hoursSpent && hoursSpent.Trim() != string.Empty))
                {
                    if ((null == who || who.Trim() == string.Empty) ||
                        (null == hoursSpent || hoursSpent.Trim() == string.Empty))
                        throw new FormatException("Log entry row #" + rowK.Key + " is only partially complete.");
                    float hoursValue;
                    float minutesValue;
                    // Both parses use the current culture. A blank MinutesSpent fails here, so an
                    // entered row needs minutes such as "0". There is no range check, so negative
                    // or very large values pass, unlike the HoursComponent and MinutesComponent
                    // setters.
                    if (!float.TryParse(hoursSpent, out hoursValue))
                        throw new FormatException("The hours spent on log entry row #" + rowK.Key + " is non-numeric.");
                    if (!float.TryParse(minutesSpent, out minutesValue))
                        throw new FormatException("The minutes spent on log entry row #" + rowK.Key + " is non-numeric.");

                    // Add the minutes to the hours value. That's the database I/O representation
                    // of the domain usage...
                    minutesValue = minutesValue * 0.0167f;  // kind of inaccurate.
                    // Example: hours "1" and minutes "30" give 1 + 0.501 = 1.501 hours, which
                    // MinutesComponent reads back as 30.
                    hoursValue += minutesValue;

                    // Arguments are ticket, facility, identifier, who, hours. A row without a
                    // TimeLogID key gets an offline identifier.
                    ret.Add(new LogEntry(new TicketLogEntry(0, 0, timeLogID.HasValue ? timeLogID.Value : 
                        OfflineIdentifier.Next(), who, (decimal)hoursValue)));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an instance of <see cref="IEnumerable{LogEntry}" /> where each instance of
        /// <see cref="LogEntry" /> is associated or authored from the <see cref="TicketLogEntry" />
        /// fields management repository for a given <paramref name="workOrderID" />.
        /// </summary>
        /// <param name="workOrderID">The work order identifier to locate the log entries for.</param>
        /// <returns>
        /// An <see cref="IEnumerable{LogEntry}" /> containing instances of <see cref="LogEntry" />
        /// authored for the associated <see cref="TicketLogEntry" /> instance for a specified
        /// <paramref name="workOrderID" />.
        /// </returns>
        /// <seealso cref="WorkOrder.LogEntries" />
        /// <seealso cref="Repository{TicketLogEntry}" />
        internal static IEnumerable<LogEntry> ConstructFromWorkOrderID(int? workOrderID)
        {
            // Deferred query: each enumeration wraps the records in new LogEntry instances, which
            // match earlier ones by identifier only.
            return from le in Repository<TicketLogEntry>.Where(le => le.WorkOrderID == workOrderID)
                select new LogEntry(le);
        }

        IEnumerable<object> IStateful.State
        {
            // Yields the one fields record. The setter throws, so state is read-only through this
            // interface.
            get { yield return _fields; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Creates a completely <c>new</c> instance of <see cref="LogEntry" /> for a given <paramref name="parent" />
        /// <see cref="Ticket" />.
        /// </summary>
        /// <param name="parent">The <see cref="Ticket" /> that this log entry is being created for.</param>
        /// <returns>A <c>new</c> instance of <see cref="LogEntry" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parent" /> is <c>null</c>.
        /// </exception>
        internal static LogEntry Create(Ticket parent)
        {
            if (null == parent) throw new ArgumentNullException("parent");
            // Ticket and facility come from parent. "Unknown", zero hours and the offline
            // identifier are placeholders until edited.
            return new LogEntry(new TicketLogEntry(
                parent.TicketID, parent.LocationBusinessUnitID, OfflineIdentifier.Next(), "Unknown", 0.0M));
        }

        public bool Equals(LogEntry other)
        {
            // Only identifiers are compared, and two entries without one compare equal.
            return null != other && other.LogEntryID == LogEntryID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LogEntry);
        }

        public override int GetHashCode()
        {
            // An instance without an identifier hashes by reference; otherwise the identifier
            // itself is the hash.
            return null == LogEntryID ? base.GetHashCode() : LogEntryID.Value;
        }

        public override string ToString()
        {
            // "N" with the invariant culture gives two decimals and comma grouping, for example
            // "1,234.50 hours by Sam".
            return this.HoursSpent.ToString("N", CultureInfo.InvariantCulture) + " hours by " + this.Who;
        }

        object ICloneable.Clone()
        {
            return new LogEntry(_fields);
        }

        public int CompareTo(LogEntry other)
        {
            // Every instance sorts after null, and a missing identifier counts as zero.
            if (null == other) return int.MaxValue;
            return (LogEntryID.HasValue ? LogEntryID.Value : 0) -
                (other.LogEntryID.HasValue ? other.LogEntryID.Value : 0);
        }

        public static bool operator ==(LogEntry lhs, LogEntry rhs)
        {
            // ReferenceEquals avoids re-entering this operator. Two nulls are equal.
            if (!ReferenceEquals(lhs, null)) return lhs.Equals(rhs);
            return ReferenceEquals(rhs, null);
        }

        public static bool operator !=(LogEntry lhs, LogEntry rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(LogEntry lhs, LogEntry rhs)
        {
            // A null operand sorts below any instance. When either identifier is missing, the
            // result is false, unlike CompareTo.
            if (ReferenceEquals(rhs, null)) return false;
            if (ReferenceEquals(lhs, null)) return true;

            return lhs.LogEntryID < rhs.LogEntryID && lhs.LogEntryID != null
                && rhs.LogEntryID != null;
        }

        public static bool operator >(LogEntry lhs, LogEntry rhs)
        {
            if (ReferenceEquals(lhs, null)) return false;
            if (ReferenceEquals(rhs, null)) return true;

            return lhs.LogEntryID > rhs.LogEntryID && lhs.LogEntryID != null
                && rhs.LogEntryID != null;
        }

        public static bool operator <=(LogEntry lhs, LogEntry rhs)
        {
            // A null lhs is less than or equal to anything, including null.
            if (ReferenceEquals(lhs, null)) return true;
            if (ReferenceEquals(rhs, null)) return false;

            return lhs.LogEntryID <= rhs.LogEntryID && lhs.LogEntryID != null
                && rhs.LogEntryID != null;
        }

        public static bool operator >=(LogEntry lhs, LogEntry rhs)
        {
            // Anything is greater than or equal to a null rhs.
            if (ReferenceEquals(rhs, null)) return true;
            if (ReferenceEquals(lhs, null)) return false;

            return lhs.LogEntryID >= rhs.LogEntryID && lhs.LogEntryID != null
                && rhs.LogEntryID != null;
        }

        /// <summary>
        /// For completely <c>new</c> log entries, this method should be used to replace the
        /// negative offline identifier with new facility and ticket identifiers.
        /// </summary>
        /// <param name="facilityID">The ID of the parent work order ticket's facility.</param>
        /// <param name="ticketID">The ID of the parent work order ticket.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="facilityID" /> is zero.</para>
        /// - or -
        /// <para><paramref name="ticketID" /> is zero.</para>
        /// </exception>
        /// <returns>The <see cref="LogEntry" /> instance, for method call chaining.</returns>
        internal LogEntry ReplaceIdentifiers(int facilityID, int ticketID)
        {
            // Only zero is rejected; negative identifiers pass.
            if (facilityID == 0) throw new ArgumentOutOfRangeException("facilityID", facilityID,
                "The facility identifier must not be zero.");
            if (ticketID == 0) throw new ArgumentOutOfRangeException("ticketID", ticketID,
                "The ticket identifier must not be zero.");
            // The identifier, who and hours carry over; only ticket and facility change.
            _fields = new TicketLogEntry(ticketID, facilityID, _fields.LogEntryID,
                _fields.Who, _fields.HoursSpent);
            return this;
        }
    }
}
