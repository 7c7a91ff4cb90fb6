/*
 * Holds a category code's byte ID, name and active flag as a read-only value and serializes it by
 * hand under three named entries, which the private constructor reads back by the same names.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// A work order category code; ID 0 is used by the domain for custom and empty categories.
	/// </summary>
	[Serializable]
	public struct Category : ISerializable
	{
		private readonly byte _categoryID;
		private readonly string _name;
		private readonly bool _isActive;

		public Category(byte categoryID, string name, bool isActive)
		{
			_categoryID = categoryID;
			_name = name;
			_isActive = isActive;
		}

		public byte CategoryID { get { return _categoryID; } }
		public string Name { get { return _name; } }
		public bool IsActive { get { return _isActive; } }

		/// <summary>
		/// The formatter calls this on deserialization; each key must match the one written in
		/// GetObjectData, or GetByte, GetString or GetBoolean throws.
		/// </summary>
		private Category(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_categoryID = info.GetByte("CategoryID");
			_name = info.GetString("Name");
			_isActive = info.GetBoolean("IsActive");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("CategoryID", _categoryID);
			info.AddValue("Name", _name);
			info.AddValue("IsActive", _isActive);
		}
	}
}
