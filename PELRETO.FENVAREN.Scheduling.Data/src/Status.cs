/*
 * Status is an immutable byte ID with a name, compared by StatusID alone through Equals, the
 * operators and GetHashCode, with Name ignored. ISerializable writes both fields in GetObjectData,
 * and the private constructor reads them back under the same keys.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	[Serializable]
	public struct Status : ISerializable
	{
		private readonly byte _statusID;
		private readonly string _name;

		public Status(byte statusID, string name)
		{
			_statusID = statusID;
			_name = name;
		}

		public byte StatusID
		{
			get { return _statusID; }
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Byte IDs from 0 to 255 map to distinct hashes.
		/// </summary>
		public override int GetHashCode()
		{
            return StatusID;
		}

		public override bool Equals(object obj)
		{
			var binder = obj as Status?;

			return binder.HasValue && Equals(binder.Value);
		}

		/// <summary>
		/// Two statuses with the same ID but different names are equal, so new Status(2, "A") ==
		/// new Status(2, "B") is true.
		/// </summary>
		public bool Equals(Status other)
		{
            return other.StatusID == StatusID;
        }

		public static bool operator ==(Status left, Status right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Status left, Status right)
		{
			return !left.Equals(right);
		}

		private Status(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

			this._statusID = info.GetByte("StatusID");
			this._name = info.GetString("Name");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

            info.AddValue("StatusID", StatusID);
			info.AddValue("Name", Name);
		}
	}
}
