/*
 * FrequencyUnit is an immutable byte ID with a name, and its identity is the ID alone: Equals, the
 * operators and GetHashCode use FrequencyUnitID and ignore Name. It serializes both fields through
 * ISerializable under the keys that its private constructor reads back, so those keys must stay
 * matched.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	[Serializable]
	public struct FrequencyUnit : ISerializable
	{
		private readonly byte _frequencyUnitID;
		private readonly string _name;

		public FrequencyUnit(byte frequencyUnitID, string name)
		{
			_frequencyUnitID = frequencyUnitID;
			_name = name;
		}

		public byte FrequencyUnitID
		{
			get { return _frequencyUnitID; }
		}

		public string Name
		{
			get { return _name; }
		}

		public override int GetHashCode()
		{
            return FrequencyUnitID;
		}

		public override bool Equals(object obj)
		{
			// A null or non-FrequencyUnit argument gives a null nullable here and so compares
			// unequal.
			var binder = obj as FrequencyUnit?;

			return binder.HasValue && Equals(binder.Value);
		}

		public bool Equals(FrequencyUnit other)
		{
            return other.FrequencyUnitID == FrequencyUnitID;
        }

		public static bool operator ==(FrequencyUnit left, FrequencyUnit right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(FrequencyUnit left, FrequencyUnit right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// The formatter calls this private constructor on deserialization, and a missing key makes
		/// the SerializationInfo getter throw.
		/// </summary>
		private FrequencyUnit(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

			this._frequencyUnitID = info.GetByte("FrequencyUnitID");
			this._name = info.GetString("Name");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

            info.AddValue("FrequencyUnitID", FrequencyUnitID);
			info.AddValue("Name", Name);
		}
	}
}
