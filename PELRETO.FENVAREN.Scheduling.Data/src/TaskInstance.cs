/*
 * Holds one scheduled task occurrence as a serializable value type. Identifiers, due date,
 * recurrence, type and schedule data are fixed when the struct is built, while the status, sweep
 * and note data can be changed afterwards. Serialization has two field-name layouts, chosen by
 * Versioning.IsServing2011Interface. The writer and reader must run under the same setting,
 * because each layout reads only its own names. Equality and hashing use the task instance ID
 * alone. The nested Identifier and FromLocationCriteria structs each wrap a single integer with
 * the same integer-based equality.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data {
    /// <summary>
    /// Because this is a struct, setting a property changes only the copy it is called on. A value
    /// taken from a collection or returned by a method must be stored back for the change to stick.
    /// </summary>
    [Serializable]
    public struct TaskInstance: IEquatable<TaskInstance>, ISerializable {
        /// <summary>
        /// These readonly fields, and the other readonly groups below, can be set only by the
        /// public constructor or the deserialization constructor.
        /// </summary>
        readonly int _taskInstanceID;
        readonly int _taskScheduleID;
        readonly int _taskID;
        readonly int _locationBusinessUnitID;
        readonly DateTime _dueBy;
        readonly int _recurrsEvery;
        readonly byte _recurrenceUnit;

        byte _status;
        /// <summary>
        /// A null here means no user is recorded. In the 2011 layout, null travels as 0, so a
        /// stored ID of 0 also comes back as null.
        /// </summary>
        int? _who;
        DateTimeOffset _whenStatus;
        int? _whoSpoofed;
        bool _wasOnTime;
        bool _swept;
        int? _whoSwept;
        DateTimeOffset? _whenSwept;
        int? _whoSpoofedSwept;

        readonly byte _fenvarenFacilityStatus;
        readonly int _taskInstanceDetailID;
        readonly byte _taskType;
        readonly DateTimeOffset _taskScheduleStartDate;

        /// <summary>
        /// The note fields are settable independently of one another, and nothing here keeps the
        /// created and updated times or users consistent with the note text.
        /// </summary>
        string _userNote;
        DateTimeOffset _whenNoteCreated;
        DateTimeOffset _whenNoteUpdated;
        int _whoNoteCreated;
        int _whoNoteUpdated;

        readonly byte _scheduleGroupType;

        readonly int? _taskInstanceLogDetailID;
        readonly int _programID;

        /// <summary>
        /// Every parameter is optional and defaults to its type's zero value, so callers can name
        /// only the fields they have. An omitted userNote stays null, and omitted nullable IDs stay
        /// null.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "recurrs", Justification = "This matches the field name.")]
        public TaskInstance(
            int taskInstanceID = default(int),
            int taskScheduleID = default(int),
            int taskID = default(int),
            int locationBusinessUnitID = default(int),
            DateTime dueBy = default(DateTime),
            int recurrsEvery = default(int),
            byte recurrenceUnit = default(byte),
            byte status = default(byte),
            int? who = default(int?),
            DateTimeOffset whenStatus = default(DateTimeOffset),
            int? whoSpoofed = default(int?),
            bool wasOnTime = default(bool),
            bool swept = default(bool),
            int? whoSwept = default(int?),
            DateTimeOffset? whenSwept = default(DateTimeOffset?),
            int? whoSpoofedSwept = default(int?),
            byte fenvarenFacilityStatus = default(byte),
            int taskInstanceDetailID = default(int),
            byte taskType = default(byte),
            DateTimeOffset taskScheduleStartDate = default(DateTimeOffset),
            string userNote = default(string),
            DateTimeOffset whenNoteCreated = default(DateTimeOffset),
            DateTimeOffset whenNoteUpdated = default(DateTimeOffset),
            int whoNoteCreated = default(int),
            int whoNoteUpdated = default(int),
            byte scheduleGroupType = default(byte),
            int? taskInstanceLogDetailID = default(int?),
            int programID = default(int)
        ) {
            _taskInstanceID = taskInstanceID;
            _taskScheduleID = taskScheduleID;
            _taskID = taskID;
            _locationBusinessUnitID = locationBusinessUnitID;
            _dueBy = dueBy;
            _recurrsEvery = recurrsEvery;
            _recurrenceUnit = recurrenceUnit;

            _status = status;
            _who = who;
            _whenStatus = whenStatus;
            _whoSpoofed = whoSpoofed;
            _wasOnTime = wasOnTime;
            _swept = swept;
            _whoSwept = whoSwept;
            _whenSwept = whenSwept;
            _whoSpoofedSwept = whoSpoofedSwept;
            _fenvarenFacilityStatus = fenvarenFacilityStatus;
            _taskInstanceDetailID = taskInstanceDetailID;
            _taskType = taskType;
            _taskScheduleStartDate = taskScheduleStartDate;

            _userNote = userNote;
            _whenNoteCreated = whenNoteCreated;
            _whenNoteUpdated = whenNoteUpdated;
            _whoNoteCreated = whoNoteCreated;
            _whoNoteUpdated = whoNoteUpdated;

            _scheduleGroupType = scheduleGroupType;

            _taskInstanceLogDetailID = taskInstanceLogDetailID;
            _programID = programID;
        }


        /// <summary>
        /// The identity and schedule properties are read-only; the settable groups start at Status.
        /// </summary>
        public int TaskInstanceID { get { return _taskInstanceID; } }
        public int TaskScheduleID { get { return _taskScheduleID; } }
        public int TaskID { get { return _taskID; } }
        public int LocationBusinessUnitID { get { return _locationBusinessUnitID; } }
        public DateTime DueBy { get { return _dueBy; } }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Recurrs", Justification = "This matches the field name.")]
        public int RecurrsEvery { get { return _recurrsEvery; } }
        public byte RecurrenceUnit { get { return _recurrenceUnit; } }

        public byte Status {
            get {
                return _status;
            }
            set {
                _status = value;
            }
        }

        public int? Who {
            get { return _who; }
            set { _who = value; }
        }
        public DateTimeOffset WhenStatus {
            get { return _whenStatus; }
            set { _whenStatus = value; }
        }
        public int? WhoSpoofed {
            get { return _whoSpoofed; }
            set { _whoSpoofed = value; }
        }
        public bool WasOnTime {
            get { return _wasOnTime; }
            set { _wasOnTime = value; }
        }
        public bool Swept {
            get { return _swept; }
            set { _swept = value; }
        }
        public int? WhoSwept {
            get { return _whoSwept; }
            set { _whoSwept = value; }
        }
        public DateTimeOffset? WhenSwept {
            get { return _whenSwept; }
            set { _whenSwept = value; }
        }
        public int? WhoSpoofedSwept {
            get { return _whoSpoofedSwept; }
            set { _whoSpoofedSwept = value; }
        }

        public byte FENVARENFacilityStatus { get { return _fenvarenFacilityStatus; } }
        public int TaskInstanceDetailID { get { return _taskInstanceDetailID; } }
        public byte TaskType { get { return _taskType; } }
        public DateTimeOffset TaskScheduleStartDate { get { return _taskScheduleStartDate; } }

        public string UserNote {
            get { return _userNote; }
            set { _userNote = value; }
        }
        public DateTimeOffset WhenNoteCreated {
            get { return _whenNoteCreated; }
            set { _whenNoteCreated = value; }
        }
        public DateTimeOffset WhenNoteUpdated {
            get { return _whenNoteUpdated; }
            set { _whenNoteUpdated = value; }
        }
        public int WhoNoteCreated {
            get { return _whoNoteCreated; }
            set { _whoNoteCreated = value; }
        }
        public int WhoNoteUpdated {
            get { return _whoNoteUpdated; }
            set { _whoNoteUpdated = value; }
        }

        public byte ScheduleGroupType { get { return _scheduleGroupType; } }

        public int? TaskInstanceLogDetailID { get { return _taskInstanceLogDetailID; } }
        public int ProgramID { get { return _programID; } }



        #region Serialization

        /// <summary>
        /// Called by the formatter to rebuild the struct from the layout that GetObjectData wrote
        /// under the same Versioning flag. Built-in getters such as GetInt32 throw
        /// SerializationException when a name is absent, so a mismatched layout fails here instead
        /// of yielding zeros.
        /// </summary>
        TaskInstance(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            if (Versioning.IsServing2011Interface) {
                _taskInstanceID = info.GetInt32("TaskInstanceID");
                _taskScheduleID = info.GetInt32("TaskScheduleID");
                _taskID = info.GetInt32("TaskID");
                _locationBusinessUnitID = info.GetInt32("LocationBusinessUnitID");
                // This layout carries DueBy as a DateTimeOffset. Taking .DateTime drops the offset
                // and returns a DateTime whose Kind is Unspecified, so a Utc or Local kind set
                // before writing is not restored.
                _dueBy = info.GetDateTimeOffset_Mono("DueBy").DateTime;
                _recurrsEvery = info.GetInt32("RecurrsEvery");
                _recurrenceUnit = info.GetByte("RecurrenceUnit");

                _status = info.GetByte("Status");
                // Nullable IDs are stored as plain ints, with 0 meaning none. A 0 reads back as
                // null and any other value as itself, e.g. 42 gives 42. The entry is fetched
                // twice, once for the test and once for the result.
                _who = info.GetInt32("Who") != 0 ? info.GetInt32("Who") : (int?) null;
                _whenStatus = info.GetDateTimeOffset_Mono("WhenStatus");
                _whoSpoofed = info.GetInt32("WhoSpoofed") != 0 ? info.GetInt32("WhoSpoofed") : (int?) null;
                _wasOnTime = info.GetBoolean("WasOnTime");
                _swept = info.GetBoolean("Swept");
                _whoSwept = info.GetInt32("WhoSwept") != 0 ? info.GetInt32("WhoSwept") : (int?) null;
                _whenSwept = info.GetNullableDateTimeOffset_Mono("WhenSwept");
                _whoSpoofedSwept = info.GetInt32("WhoSpoofedSwept") != 0 ? info.GetInt32("WhoSpoofedSwept") : (int?) null;
                _fenvarenFacilityStatus = info.GetByte("FENVARENFacilityStatus");
                _taskInstanceDetailID = info.GetInt32("TaskInstanceDetailID");
                _taskType = info.GetByte("TaskType");
                _taskScheduleStartDate = info.GetDateTimeOffset_Mono("TaskScheduleStartDate");

                // A null stored note is returned as null here, because this branch does no
                // null-to-empty conversion, unlike the old layout.
                _userNote = info.GetString("UserNote");
                _whenNoteCreated = info.GetDateTimeOffset_Mono("WhenNoteCreated");
                _whenNoteUpdated = info.GetDateTimeOffset_Mono("WhenNoteUpdated");
                _whoNoteCreated = info.GetInt32("WhoNoteCreated");
                _whoNoteUpdated = info.GetInt32("WhoNoteUpdated");

                _scheduleGroupType = info.GetByte("ScheduleGroupType");
                _taskInstanceLogDetailID = info.GetInt32("TaskInstanceLogDetailID") != 0 ? info.GetInt32("TaskInstanceLogDetailID") : (int?) null;
                _programID = info.GetInt32("ProgramID");
            }
            else {  // old server interface
                // The old layout holds the same data under older names. It uses FacilityID for the
                // location business unit, DueDate for the due date, FrequencyQuantity and
                // FrequencyUnitID for recurrence, StatusID, TaskInstanceSharedID for the detail
                // ID, CategoryID for the task type and Notes for the note. Nullable values are
                // stored as nullables, so no 0 marker is involved.
                _taskInstanceID = info.GetInt32("TaskInstanceID");
                _taskScheduleID = info.GetInt32("TaskScheduleID");
                _taskID = info.GetInt32("TaskID");
                _locationBusinessUnitID = info.GetInt32("FacilityID");
                _dueBy = info.GetValue<DateTime>("DueDate");
                _recurrsEvery = info.GetInt32("FrequencyQuantity");
                _recurrenceUnit = info.GetByte("FrequencyUnitID");

                _status = info.GetByte("StatusID");
                _who = info.GetNullableInt32("Who");
                // DueBy in this layout stays a DateTime, but the status, schedule-start and note
                // times are read as DateTimeOffset values, matching how the old branch of
                // GetObjectData writes them.
                _whenStatus = info.GetValue<DateTimeOffset>("WhenStatus");
                _whoSpoofed = info.GetNullableInt32("WhoSpoofed");
                _wasOnTime = info.GetBoolean("WasOnTime");
                _swept = info.GetBoolean("Swept");
                _whoSwept = info.GetNullableInt32("WhoSwept");
                _whenSwept = info.GetValue<DateTimeOffset?>("WhenSwept");
                _whoSpoofedSwept = info.GetNullableInt32("WhoSpoofedSwept");
                _fenvarenFacilityStatus = info.GetByte("FENVARENFacilityStatus");
                _taskInstanceDetailID = info.GetInt32("TaskInstanceSharedID");
                _taskType = info.GetByte("CategoryID");
                _taskScheduleStartDate = info.GetValue<DateTimeOffset>("TaskScheduleStartDate");

                // A null note becomes an empty string. This pairs with the writer, which stores
                // blank or whitespace-only notes as null, so a note of "  " round-trips as "".
                _userNote = info.GetString("Notes") ?? string.Empty;
                _whenNoteCreated = info.GetValue<DateTimeOffset>("WhenNoteCreated");
                _whenNoteUpdated = info.GetValue<DateTimeOffset>("WhenNoteUpdated");
                _whoNoteCreated = info.GetInt32("WhoNoteCreated");
                _whoNoteUpdated = info.GetInt32("WhoNoteUpdated");

                _scheduleGroupType = info.GetByte("ScheduleGroupType");
                _taskInstanceLogDetailID = info.GetNullableInt32("TaskInstanceLogDetailID");
                _programID = info.GetInt32("ProgramID");
            }
        }

        /// <summary>
        /// Writes the layout selected by Versioning.IsServing2011Interface. The names and value
        /// types in each branch must stay matched with the branch of the same flag in the
        /// deserialization constructor.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            if (Versioning.IsServing2011Interface) {
                info.AddValue("TaskInstanceID", _taskInstanceID);
                info.AddValue("TaskScheduleID", _taskScheduleID);
                info.AddValue("TaskID", _taskID);
                info.AddValue("LocationBusinessUnitID", _locationBusinessUnitID);
                // The cast uses DateTime's implicit conversion to DateTimeOffset. It takes the
                // local UTC offset for Local or Unspecified kinds and a zero offset for Utc.
                info.AddDateTimeOffset_Mono("DueBy", (DateTimeOffset) _dueBy);
                info.AddValue("RecurrsEvery", _recurrsEvery);
                info.AddValue("RecurrenceUnit", _recurrenceUnit);

                info.AddValue("Status", _status);
                // GetValueOrDefault turns null into 0, which is the marker the reader maps back to
                // null. The same rule applies to WhoSpoofed, WhoSwept, WhoSpoofedSwept and
                // TaskInstanceLogDetailID.
                info.AddValue("Who", _who.GetValueOrDefault());
                info.AddDateTimeOffset_Mono("WhenStatus", _whenStatus);
                info.AddValue("WhoSpoofed", _whoSpoofed.GetValueOrDefault());
                info.AddValue("WasOnTime", _wasOnTime);
                info.AddValue("Swept", _swept);
                info.AddValue("WhoSwept", _whoSwept.GetValueOrDefault());
                // A null sweep time is written as default(DateTimeOffset), because this layout has
                // no null slot for it.
                info.AddDateTimeOffset_Mono("WhenSwept", _whenSwept.GetValueOrDefault());
                info.AddValue("WhoSpoofedSwept", _whoSpoofedSwept.GetValueOrDefault());
                info.AddValue("FENVARENFacilityStatus", _fenvarenFacilityStatus);
                info.AddValue("TaskInstanceDetailID", _taskInstanceDetailID);
                info.AddValue("TaskType", _taskType);
                info.AddDateTimeOffset_Mono("TaskScheduleStartDate", _taskScheduleStartDate);

                info.AddValue("UserNote", _userNote);
                info.AddDateTimeOffset_Mono("WhenNoteCreated", _whenNoteCreated);
                info.AddDateTimeOffset_Mono("WhenNoteUpdated", _whenNoteUpdated);
                info.AddValue("WhoNoteCreated", _whoNoteCreated);
                info.AddValue("WhoNoteUpdated", _whoNoteUpdated);

                info.AddValue("ScheduleGroupType", _scheduleGroupType);
                info.AddValue("TaskInstanceLogDetailID", _taskInstanceLogDetailID.GetValueOrDefault());
                info.AddValue("ProgramID", _programID);
            }
            else {  // old server interface
                info.AddValue("TaskInstanceID", _taskInstanceID);
                info.AddValue("TaskScheduleID", _taskScheduleID);
                info.AddValue("TaskID", _taskID);
                info.AddValue("FacilityID", _locationBusinessUnitID);
                // The old layout writes DueBy as a DateTime and writes nullable fields as they
                // are, so null stays distinguishable from 0 in this form.
                info.AddValue("DueDate", _dueBy);
                info.AddValue("FrequencyQuantity", _recurrsEvery);
                info.AddValue("FrequencyUnitID", _recurrenceUnit);

                info.AddValue("StatusID", _status);
                info.AddValue("Who", _who);
                info.AddValue("WhenStatus", _whenStatus);
                info.AddValue("WhoSpoofed", _whoSpoofed);
                info.AddValue("WasOnTime", _wasOnTime);
                info.AddValue("Swept", _swept);
                info.AddValue("WhoSwept", _whoSwept);
                info.AddValue("WhenSwept", _whenSwept);
                info.AddValue("WhoSpoofedSwept", _whoSpoofedSwept);
                info.AddValue("FENVARENFacilityStatus", _fenvarenFacilityStatus);
                info.AddValue("TaskInstanceSharedID", _taskInstanceDetailID);
                info.AddValue("CategoryID", _taskType);
                info.AddValue("TaskScheduleStartDate", _taskScheduleStartDate);

                // Null, empty and whitespace-only notes are all written as null; any other text is
                // written unchanged.
                info.AddValue("Notes", string.IsNullOrWhiteSpace(_userNote) ? null : _userNote);
                info.AddValue("WhenNoteCreated", _whenNoteCreated);
                info.AddValue("WhenNoteUpdated", _whenNoteUpdated);
                info.AddValue("WhoNoteCreated", _whoNoteCreated);
                info.AddValue("WhoNoteUpdated", _whoNoteUpdated);

                info.AddValue("ScheduleGroupType", _scheduleGroupType);
                info.AddValue("TaskInstanceLogDetailID", _taskInstanceLogDetailID);
                info.AddValue("ProgramID", _programID);
            }
        }

        #endregion

        #region Object Value Semantics

        /// <summary>
        /// Only TaskInstanceID is compared. Two instances with the same ID but different status,
        /// sweep or note data are equal, and the operators below follow the same rule.
        /// </summary>
        public override bool Equals(object obj) {
            return (obj is TaskInstance) && Equals((TaskInstance) obj);
        }

        public bool Equals(TaskInstance other) {
            return other.TaskInstanceID == TaskInstanceID;
        }

        public static bool operator==(TaskInstance lhs, TaskInstance rhs) {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(TaskInstance lhs, TaskInstance rhs) {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// The ID is its own hash, e.g. ID 1207 hashes to 1207, so values that Equals treats as
        /// equal always share a hash.
        /// </summary>
        public override int GetHashCode() {
            return TaskInstanceID;
        }

        #endregion

        #region Identifier Value Semantics

        /// <summary>
        /// Builds a new Identifier from the current TaskInstanceID on each read.
        /// </summary>
        [Obsolete("This is only for compatibility with the 2011 persistence interface.  FUTURE: Remove this.")]
        public Identifier Identifier2011 {
            get { return new Identifier(TaskInstanceID); }
        }

        /// <summary>
        /// Carries only a task instance ID, and equality, hashing and both conversions pass that
        /// one value through. Converting from int needs an explicit cast, while converting to int
        /// is implicit, so an Identifier can be used wherever an int is expected.
        /// </summary>
        [Identifier("PELRETO.FENVAREN.Scheduling.TaskInstance, PELRETO.FENVAREN.Scheduling.Instances, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
        [Serializable]
        public struct Identifier : IEquatable<Identifier>, ISerializable {
            readonly int _taskInstanceID;

            public Identifier(int taskInstanceID) {
                _taskInstanceID = taskInstanceID;
            }

            public int TaskInstanceID {
                get { return _taskInstanceID; }
            }

            public static Identifier FromInt32(int value) {
                return new Identifier(value);
            }

            public int ToInt32() {
                return TaskInstanceID;
            }

            public static explicit operator Identifier(int value) {
                return FromInt32(value);
            }

            public static implicit operator int(Identifier value) {
                return value.ToInt32();
            }

            #region Value Semantics

            public override bool Equals(object obj) {
                return (obj is Identifier) && Equals((Identifier) obj);
            }

            public bool Equals(Identifier other) {
                return other.TaskInstanceID == TaskInstanceID;
            }

            public static bool operator==(Identifier lhs, Identifier rhs) {
                return lhs.Equals(rhs);
            }

            public static bool operator !=(Identifier lhs, Identifier rhs) {
                return !lhs.Equals(rhs);
            }

            public override int GetHashCode() {
                return TaskInstanceID;
            }

            #endregion

            #region Serialization

            /// <summary>
            /// Reads the single TaskInstanceID entry. Unlike the outer struct, this form and its
            /// writer do not depend on the Versioning flag.
            /// </summary>
            Identifier(SerializationInfo info, StreamingContext context) {
                if (info == null)
                    throw new ArgumentNullException("info");

                _taskInstanceID = info.GetInt32("TaskInstanceID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
                if (info == null)
                    throw new ArgumentNullException("info");

                info.AddValue("TaskInstanceID", _taskInstanceID);
            }

            #endregion
        }

        #endregion

        #region TaskInstanceCriteria from a location

        /// <summary>
        /// Wraps one location ID. Equality and the hash use that ID alone, e.g. location 12 hashes
        /// to 12. It serializes as a single LocationID entry in every mode.
        /// </summary>
        [Serializable]
        public struct FromLocationCriteria: IEquatable<FromLocationCriteria>, ISerializable {
            readonly int _locationID;

            public FromLocationCriteria(int locationID) {
                _locationID = locationID;
            }

            public int LocationID { get { return _locationID; } }


            // equality
            public override int GetHashCode() { return LocationID; }

            public override bool Equals(object obj) {
                return (obj is FromLocationCriteria) && Equals((FromLocationCriteria) obj);
            }

            public bool Equals(FromLocationCriteria other) {
                return other.LocationID == LocationID;
            }

            public static bool operator==(FromLocationCriteria lhs, FromLocationCriteria rhs) {
                return lhs.Equals(rhs);
            }

            public static bool operator !=(FromLocationCriteria lhs, FromLocationCriteria rhs) {
                return !lhs.Equals(rhs);
            }


            // serialization
            FromLocationCriteria(SerializationInfo info, StreamingContext context) {
                if (info == null)
                    throw new ArgumentNullException("info");

                _locationID = info.GetInt32("LocationID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
                if (info == null)
                    throw new ArgumentNullException("info");

                info.AddValue("LocationID", LocationID);
            }
        }

        #endregion
    }
}
