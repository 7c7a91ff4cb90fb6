/*
 * Describes a kind of custom attribute: a byte ID, a name, a moniker and a default character width
 * and height. Equality and hashing use only the ID, so two instances that differ in name or size
 * still compare equal. Serialization writes all five fields under fixed keys. The private
 * constructor reads them back with getters of the same width: byte, string and short.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	public struct CustomAttributeType : IEquatable<CustomAttributeType>, ISerializable
	{
		private readonly byte _customAttributeTypeID;
		private readonly string _name;
		private readonly string _moniker;
		/// <summary>
		/// Width and height are stored as 16-bit shorts, so they can hold values from -32768 to
		/// 32767. Nothing here limits them to positive values.
		/// </summary>
		private readonly short _defaultCharacterWidth;
		private readonly short _defaultCharacterHeight;

		public CustomAttributeType(byte customAttributeTypeID, string name, string moniker, short defaultCharacterWidth, short defaultCharacterHeight)
		{
			_customAttributeTypeID = customAttributeTypeID;
			_name = name;
			_moniker = moniker;
			_defaultCharacterWidth = defaultCharacterWidth;
			_defaultCharacterHeight = defaultCharacterHeight;
		}

		public byte CustomAttributeTypeID
		{
			get { return _customAttributeTypeID; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string Moniker
		{
			get { return _moniker; }
		}

		public short DefaultCharacterWidth
		{
			get { return _defaultCharacterWidth; }
		}

		public short DefaultCharacterHeight
		{
			get { return _defaultCharacterHeight; }
		}

		public override bool Equals(object obj)
		{
			var objectAsCustomAttributeType = obj as CustomAttributeType?;
			return objectAsCustomAttributeType.HasValue && Equals(objectAsCustomAttributeType.Value);
		}

		public bool Equals(CustomAttributeType other)
		{
			// Name, Moniker and the default sizes take no part in equality, so code that
			// deduplicates types keeps whichever instance it saw first for each ID.
			return other.CustomAttributeTypeID == this.CustomAttributeTypeID;
		}

		public override int GetHashCode()
		{
			// The byte widens to an int, so hashes fall between 0 and 255, and distinct IDs never
			// share a hash.
			return this.CustomAttributeTypeID;
		}

		public static bool operator ==(CustomAttributeType left, CustomAttributeType right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(CustomAttributeType left, CustomAttributeType right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// The keys and getter types pair up with the AddValue calls in GetObjectData. If a field
		/// is renamed or its type is widened, both methods must change together.
		/// </summary>
		private CustomAttributeType(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_customAttributeTypeID = info.GetByte("CustomAttributeTypeID");
			_name = info.GetString("Name");
			_moniker = info.GetString("Moniker");
			_defaultCharacterWidth = info.GetInt16("DefaultCharacterWidth");
			_defaultCharacterHeight = info.GetInt16("DefaultCharacterHeight");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("CustomAttributeTypeID", _customAttributeTypeID);
			info.AddValue("Name", _name);
			info.AddValue("Moniker", _moniker);
			info.AddValue("DefaultCharacterWidth", _defaultCharacterWidth);
			info.AddValue("DefaultCharacterHeight", _defaultCharacterHeight);
		}
	}
}
