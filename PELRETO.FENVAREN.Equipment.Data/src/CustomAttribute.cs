using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	/// <summary>
	/// Attribute tied to a master category. It compares and hashes by CustomAttributeID alone, and
	/// it uses the same entry names whatever interface is served.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "Custom attributes are a FENVAREN business entity distinct from the System.Attribute class in the BCL.")]
	public struct CustomAttribute : IEquatable<CustomAttribute>, ISerializable
	{
		#region Private Fields

		private readonly int _customAttributeID;
		private readonly int _masterCategoryID;
		private readonly byte _customAttributeTypeID;
		private readonly string _name;
		/// <summary>
		/// Nullable, so an absent width stays distinct from a width of zero.
		/// </summary>
		private readonly Nullable<Int16> _characterWidth;
		private readonly Nullable<Int16> _characterHeight;
		/// <summary>
		/// Int16, so the largest length that fits is 32767.
		/// </summary>
		private readonly Int16 _maxLength;

		#endregion Private Fields





		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomAttribute" /> structure.
		/// </summary>
		public CustomAttribute(
			int customAttributeID,
			int masterCategoryID,
			byte customAttributeTypeID,
			string name,
			Nullable<Int16> characterWidth,
			Nullable<Int16> characterHeight,
			Int16 maxLength
		) {
			_customAttributeID		= customAttributeID;
			_masterCategoryID		= masterCategoryID;
			_customAttributeTypeID	= customAttributeTypeID;
			_name					= name;
			_characterWidth			= characterWidth;
			_characterHeight		= characterHeight;
			_maxLength				= maxLength;
		}

		#endregion Constructors





		#region Public Instance Properties


		/// <value>
		/// An <see cref="System.Int32" /> identifier for the attribute.
		/// </value>
		public int CustomAttributeID
		{
			get
			{
				return _customAttributeID;
			}
		}

		/// <value>
		/// An <see cref="System.Int32" /> greater than zero (0).
		/// </value>
		public int MasterCategoryID
		{
			get
			{
				return _masterCategoryID;
			}
		}

		/// <value>
		/// A <see cref="System.Byte" /> identifying the type of the attribute.
		/// </value>
		public byte CustomAttributeTypeID
		{
			get
			{
				return _customAttributeTypeID;
			}
		}

		/// <value>
		/// A <see cref="String" /> naming the attribute.
		/// </value>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <value>
		/// A <see cref="System.Nullable{Int16}" /> containing the width in characters,
		/// or <see langword="null"/> if missing.
		/// </value>
		public Nullable<Int16> CharacterWidth
		{
			get
			{
				return _characterWidth;
			}
		}

		/// <value>
		/// A <see cref="System.Nullable{Int16}" /> containing the height in characters,
		/// or <see langword="null"/> if missing.
		/// </value>
		public Nullable<Int16> CharacterHeight
		{
			get
			{
				return _characterHeight;
			}
		}

		/// <value>
		/// An <see cref="System.Int16" /> giving the maximum length of the attribute's value.
		/// </value>
		public Int16 MaxLength
		{
			get
			{
				return _maxLength;
			}
		}

		#endregion Public Instance Properties





		#region Object Overrides

		/// <summary>
		/// Deems two <see cref="CustomAttribute" />s equivalent identity values.
		/// </summary>
		/// <param name="obj">
		/// <see langword="null" /> or a boxed <see cref="CustomAttribute" /> instance.
		/// </param>
		/// <returns>
		/// <see langword="true" /> if this and <paramref name="obj" /> are same type and same value;
		/// else, <see langword="false" />.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A boxed CustomAttribute unboxes into the nullable. Null or any other type gives null
			// and so false.
			var other = obj as CustomAttribute?;
			return other != null && Equals(other.GetValueOrDefault());
		}

		/// <summary>
		/// Deems two <see cref="CustomAttribute" />s equivalent identity values.
		/// </summary>
		/// <param name="other">A <see cref="CustomAttribute" /></param>
		/// <returns>
		/// <see langword="true" /> if this and <paramref name="other" /> have same <see cref="CustomAttributeID" />;
		/// else, <see langword="false" />.
		/// </returns>
		public bool Equals(CustomAttribute other)
		{
			// Two attributes with the same ID but different names or lengths compare equal.
			return other.CustomAttributeID == CustomAttributeID;
		}

		public override int GetHashCode()
		{
			// Equal IDs give equal hashes, which keeps this consistent with Equals.
			return CustomAttributeID;
		}

		// No documentation necessary for a common little thing.
		#pragma warning disable 1591
		public static bool operator ==(CustomAttribute left, CustomAttribute right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(CustomAttribute left, CustomAttribute right)
		{
			return !left.Equals(right);
		}
		#pragma warning restore 1591

		#endregion Object Overrides





		#region Serialization Members
		/// <summary>
		/// The constructor used by <see cref="ISerializable"/> during deserialization.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The source of the serialized stream.</param>
		private CustomAttribute(SerializationInfo info, StreamingContext context) : this()
		{
			// The this() call above first zeroes every field, as a struct constructor must assign
			// them all. Each field is then overwritten from the stream.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Identity
			_customAttributeID		= info.GetInt32("CustomAttributeID");
			_masterCategoryID		= info.GetInt32("MasterCategoryID");
			// Characteristics
			_customAttributeTypeID	= info.GetByte("CustomAttributeTypeID");
			_name					= info.GetString("Name");
			_characterWidth			= info.GetNullableInt16("CharacterWidth");
			_characterHeight		= info.GetNullableInt16("CharacterHeight");
			_maxLength				= info.GetInt16("MaxLength");
		}

		/// <summary>
		/// Called by .NET to serialize the object.
		/// </summary>
		/// <param name="info">Receives the serialized data.</param>
		/// <param name="context">The destination of the serialized stream.</param>
		/// <remarks>
		/// Required by the <see cref="ISerializable"/> interface, don't hide it.
		/// </remarks>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Names must match the deserialization constructor. Add or rename entries in both
			// places together.
			info.AddValue("CustomAttributeID",					_customAttributeID);
			info.AddValue("MasterCategoryID",					_masterCategoryID);
			info.AddValue("CustomAttributeTypeID",				_customAttributeTypeID);
			info.AddValue("Name",								_name);
			info.AddValue("CharacterWidth",						_characterWidth);
			info.AddValue("CharacterHeight",					_characterHeight);
			info.AddValue("MaxLength",							_maxLength);
		}
		#endregion Serialization Members

	} // end of structure
} // end of namespace
