/*
 * An immutable priority code with a byte ID, a name and an active flag, serialized through
 * ISerializable. GetObjectData writes the three fields under fixed keys and the private
 * constructor reads them back, so a key renamed in one must be renamed in the other. A default
 * Priority has ID 0, a null name and IsActive false.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// A work order priority code; the codes load turns these into the ID to name lookup.
	/// </summary>
	[Serializable]
	public struct Priority : ISerializable
	{
		private readonly byte _priorityID;
		private readonly string _name;
		private readonly bool _isActive;

		public Priority(byte priorityID, string name, bool isActive)
		{
			_priorityID = priorityID;
			_name = name;
			_isActive = isActive;
		}

		public byte PriorityID { get { return _priorityID; } }
		public string Name { get { return _name; } }

		private Priority(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_priorityID = info.GetByte("PriorityID");
			_name = info.GetString("Name");
			_isActive = info.GetBoolean("IsActive");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("PriorityID", _priorityID);
			info.AddValue("Name", _name);
			info.AddValue("IsActive", _isActive);
		}
	}
}
