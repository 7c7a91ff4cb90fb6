using System;
using System.Runtime.Serialization;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// Represents a change to a field or property.
	/// </summary>
	[Serializable]
	[ImmutableObject(true)]
	public sealed class FieldChange : System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// The types of changes that can be made.
		/// </summary>
		private enum ChangeType
		{
			/// <summary>
			/// An insertion.
			/// </summary>
			Insert = 0x01,

			/// <summary>
			/// An update.
			/// </summary>
			Update = 0x02,

			/// <summary>
			/// A deletion.
			/// </summary>
			Delete = 0x03
		}

		private const char ChildDelimiter = '$';
		private static readonly char[] ChildDelimiters = { '$' };
		/// <summary>
		/// Use this string for delimiting child field names.
		/// </summary>
		public const string ChildDelimiterString = "$";

		private readonly string _name;
		private readonly ChangeType _changeType;
		private readonly object _oldValue;
		private readonly object _newValue;
		private readonly string[] _childNameSegments;

		/// <summary>
		/// Creates a new change instance that should only be used for creating an insertion,
		/// an update, or (versioned) deletion.
		/// </summary>
		/// <param name="name">The name of the field or property that was modified.</param>
		/// <param name="oldValue">Ignored for insertions.</param>
		/// <param name="newValue">Ignored for deletions.</param>
		internal FieldChange(string name, object oldValue, object newValue)
			: this(name, ChangeType.Update, oldValue, newValue)
		{
		}

		/// <summary>
		/// Creates a new change instance that should only be used for creating an insertion
		/// or deletion.
		/// </summary>
		/// <param name="name">The name of the field or property that was modified.</param>
		/// <param name="value">The value that is being inserted or deleted.</param>
		/// <param name="isDeletion">Create a deletion the flag is <see langword="true" />; otherwise, create an insertion.</param>
		internal FieldChange(string name, object value, bool isDeletion)
			: this(name, isDeletion ? ChangeType.Delete : ChangeType.Insert, isDeletion ? value : null, isDeletion ? null : value)
		{
		}


		private FieldChange(string name, ChangeType changeType, object oldValue, object newValue)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			_name = name;
			_changeType = changeType;
			_oldValue = oldValue;
			_newValue = newValue;
			_childNameSegments = ParseChildName(name);
		}

		/// <summary>
		/// Creates a new instance for an insertion.
		/// </summary>
		/// <param name="name">The name of the field or property that was modified.</param>
		/// <param name="newValue">Value inserted.</param>
		/// <returns></returns>
		public static FieldChange CreateForInsertion(string name, object newValue)
		{
			return new FieldChange(name, newValue, isDeletion: false);
		}

		/// <summary>
		/// Creates a new instance for modification.
		/// </summary>
		/// <param name="name">The name of the field or property that was modified.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <returns></returns>
		public static FieldChange CreateForModification(string name, object oldValue, object newValue)
		{
			return new FieldChange(name, oldValue, newValue);
		}

		/// <summary>
		/// Creates a new instance for (versioned) deletion.
		/// </summary>
		/// <param name="name">The name of the field or property that was modified.</param>
		/// <param name="oldValue">Value deleted.</param>
		/// <returns></returns>
		public static FieldChange CreateForDeletion(string name, object oldValue)
		{
			return new FieldChange(name, oldValue, isDeletion: true);
		}

		/// <summary>
		/// Gets the name of the field or property changed. This may be the name of
		/// a whole child collection, delimited by <see langword="$" />s.
		/// </summary>
		/// <value>The name of the field or property that was modified.</value>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the old value of the field or property changed, or <see langword="null" />
		/// if the change was an insertion.
		/// </summary>
		/// <value>The old value of the field or property changed.</value>
		public object OldValue
		{
			get { return _oldValue; }
		}

		/// <summary>
		/// Gets the new value of the field or property changed, or <see langword="null" />
		/// if the change was a deletion.
		/// </summary>
		/// <value>The new value of the field or property changed.</value>
		public object NewValue
		{
			get { return _newValue; }
		}

		private static string[] ParseChildName(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			// The split count of 3 keeps any further '$' inside the child field name. For example,
			// "Lines$42$Price" gives ["Lines","42","Price"] and "A$1$B$C" gives ["A","1","B$C"].
			return name.Split(ChildDelimiters, 3);
		}

		/// <summary>
		/// Returns <c>true</c> if this change is within a child collection.
		/// </summary>
		public bool IsChild
		{
			// Only names with at least two delimiters count as child changes. A plain name yields
			// one segment, so the three properties below index past the array unless IsChild is
			// true.
			get { return _childNameSegments.Length == 3; }
		}

		/// <summary>
		/// Returns the name of the parent collection containing the item changed.
		/// </summary>
		internal string ParentCollectionName
		{
			get { return _childNameSegments[0]; }
		}

		/// <summary>
		/// Returns the name of the unique ID value for the instance in the child
		/// collection that was modified.
		/// 
		/// The returned value can be cast to a type that the ID field would have.
		/// Normally this would be one of <see langword="int" />, <see langword="long" />,
		/// or <see langword="Guid" />.
		/// </summary>
		internal string CollectionSequenceID
		{
			get { return _childNameSegments[1]; }
		}

		/// <summary>
		/// Returns the name of the property that changed in the child collection.
		/// </summary>
		internal string ChildFieldName
		{
			get { return _childNameSegments[2]; }
		}

		/// <summary>
		/// Extracts a change for a child object.
		/// </summary>
		/// <returns></returns>
		internal FieldChange ExtractChild()
		{
			// The change kind and both values are kept, and only the collection and ID prefix is
			// dropped.
			return new FieldChange(
				ChildFieldName,
				_changeType,
				OldValue,
				NewValue);
		}

		/// <summary>
		/// Nests this change within other changes that are both
		/// related and part of the same transaction, producing a new 
		/// change that describes a change that swallows a whole
		/// child collection.
		/// </summary>
		/// <param name="parentCollectionName">The name of the collection containing the child.</param>
		/// <param name="collectionSequenceID">The unique ID for the parent's child collection
		/// and the instance of the child that was changed..
		/// 
		/// This can be any unique value, but commonly this is the
		/// primary key value for the matching record.
		/// </param>
		/// <returns>A new instance nested within the parents provided.</returns>
		public FieldChange NestChild(string parentCollectionName, string collectionSequenceID)
		{
			if (parentCollectionName == null)
				throw new ArgumentNullException("parentCollectionName");
			if (collectionSequenceID == null)
				throw new ArgumentNullException("collectionSequenceID");

			// Nesting a change that is already nested keeps the full inner name as the third
			// segment, so ExtractChild peels off one level at a time.
			return new FieldChange(
				string.Join(ChildDelimiterString, parentCollectionName, collectionSequenceID, Name),
				_changeType,
				OldValue,
				NewValue);
		}

		/// <summary>
		/// Formats the change descriptively, suitable for displaying to users.
		/// </summary>
		/// <returns>A <see langword="string" />.</returns>
		public override string ToString()
		{
			// Any value outside the defined kinds formats as an update.
			switch (_changeType)
			{
				case ChangeType.Insert:
					return "Added " + _name + " of " + FormatValue(_newValue) + ".";
				case ChangeType.Delete:
					return "Removed " + _name + " of " + FormatValue(_oldValue) + ".";
				case ChangeType.Update:
				default:
					return "Changed " + _name + " from " + FormatValue(_oldValue) + " to " + FormatValue(_newValue) + ".";
			}
		}

		private static string FormatValue(object value)
		{
			// Null is printed bare, and any other value is quoted, with backslashes escaped first
			// so the escapes added afterward are not doubled. For example, a value printing as a"b
			// shows as "a\"b".
			if (value == null)
				return "null";
			else
				return "\"" + value.ToString()
					.Replace("\\", "\\\\")
					.Replace("\0", "\\0")
					.Replace("\r", "\\r")
					.Replace("\n", "\\n")
					.Replace("\"", "\\\"")
					+ "\"";
		}

		#region ISerializable Members

		private FieldChange(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			_name = info.GetString("Name");
			// The change kind is stored as its numeric value (1, 2 or 3), so these enum numbers
			// must not change or stored data will be read as a different kind.
			_changeType = (ChangeType)info.GetInt32("ChangeType");
			_oldValue = info.GetValue("OldValue", typeof(object));
			_newValue = info.GetValue("NewValue", typeof(object));
			// The child segments are not serialized; they are rebuilt from the name.
			_childNameSegments = ParseChildName(_name);
		}

		void System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Name", _name);
			info.AddValue("ChangeType", (Int32)_changeType);
			info.AddValue("OldValue", _oldValue);
			info.AddValue("NewValue", _newValue);
		}

		#endregion
	}
}
