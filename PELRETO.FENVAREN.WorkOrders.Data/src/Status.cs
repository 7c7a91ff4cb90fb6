/*
 * An immutable status code made of a byte ID, a name and an active flag. The private deserializing
 * constructor uses GetByte, GetString and GetBoolean to read exactly the keys and types
 * GetObjectData writes, so the flag survives a round trip even though no property exposes it.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// A work order status code; the codes load turns these into the ID to name lookup.
	/// </summary>
	[Serializable]
	public struct Status : ISerializable
	{
		private readonly byte _statusID;
		private readonly string _name;
		private readonly bool _isActive;

		public Status(byte statusID, string name, bool isActive)
		{
			_statusID = statusID;
			_name = name;
			_isActive = isActive;
		}

		public byte StatusID { get { return _statusID; } }
		public string Name { get { return _name; } }

		private Status(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_statusID = info.GetByte("StatusID");
			_name = info.GetString("Name");
			_isActive = info.GetBoolean("IsActive");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("StatusID", _statusID);
			info.AddValue("Name", _name);
			info.AddValue("IsActive", _isActive);
		}
	}
}
