/*
 * ProgramFeature pairs an int program ID with a name and treats the ID as its identity: equality,
 * the operators and the hash compare ProgramID only. Its nested Identifier wraps a single int in
 * the same way. Both types serialize through ISerializable. Each writes its fields in
 * GetObjectData under keys that its private constructor reads back, so a key renamed on one side
 * breaks deserialization.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	[Serializable]
	public struct ProgramFeature : IEquatable<ProgramFeature>, ISerializable
	{
		private readonly int _programID;
		private readonly string _name;

		public ProgramFeature(int programID, string name)
		{
			_programID = programID;
			_name = name;
		}

		public int ProgramID
		{
			get { return _programID; }
		}

		public string Name
		{
			get { return _name; }
		}

		public override int GetHashCode()
		{
            // The ID itself is the hash, so a negative ID gives a negative hash, which hashing
            // collections accept.
            return ProgramID;
		}

		public override bool Equals(object obj)
		{
			// The is test rejects null and other types before unboxing, so the cast cannot fail.
			return (obj is ProgramFeature) && Equals((ProgramFeature)obj);
		}

		public bool Equals(ProgramFeature other)
		{
            return other.ProgramID == ProgramID;
        }

		public static bool operator ==(ProgramFeature lhs, ProgramFeature rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(ProgramFeature lhs, ProgramFeature rhs)
		{
			return !lhs.Equals(rhs);
		}

		private ProgramFeature(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

			this._programID = info.GetInt32("ProgramID");
			this._name = info.GetString("Name");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

            info.AddValue("ProgramID", this._programID);
			info.AddValue("Name", this._name);
		}

		/// <summary>
		/// Identifier carries one int, Dummy, which alone decides its equality and hash, and it is
		/// serialized under the key Dummy.
		/// </summary>
		[Serializable]
		public struct Identifier : IEquatable<Identifier>, ISerializable
		{
			private readonly int _dummy;

			public Identifier(int dummy)
			{
				_dummy = dummy;
			}

			public int Dummy
			{
				get { return _dummy; }
			}

			private Identifier(SerializationInfo info, StreamingContext context)
			{
				if (ReferenceEquals(info, null))
					throw new ArgumentNullException("info");

				this._dummy = info.GetInt32("Dummy");
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (ReferenceEquals(info, null))
					throw new ArgumentNullException("info");

                info.AddValue("Dummy", this._dummy);
			}

			public override int GetHashCode()
			{
		        return Dummy;
			}

			/// <summary>
			/// This follows the same pattern as the outer Equals: it tests the type first, then
			/// unboxes and compares Dummy.
			/// </summary>
			public override bool Equals(object obj)
			{
				return (obj is Identifier) && Equals((Identifier)obj);
			}

			public bool Equals(Identifier other)
			{
                return other.Dummy == Dummy;
            }

			public static bool operator ==(Identifier lhs, Identifier rhs)
			{
				return lhs.Equals(rhs);
			}

			public static bool operator !=(Identifier lhs, Identifier rhs)
			{
				return !lhs.Equals(rhs);
			}
		}
	}
}
