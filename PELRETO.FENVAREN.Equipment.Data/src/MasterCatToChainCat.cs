/*
 * Links a master category ID to a category ID and carries a status byte. Equality and the hash use
 * the two IDs, so status is ignored. Serialization chooses between two key sets on
 * Versioning.IsServing2011Interface: underscore field names when the flag is set, property names
 * otherwise. The reader and writer must see the same flag value.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	public struct MasterCatToChainCat : ISerializable
	{
		private readonly int _masterCategoryID;
		private readonly int _categoryID;
		private readonly byte _status;

		public MasterCatToChainCat(int masterCategoryID, int categoryID, byte status)
		{
			_masterCategoryID = masterCategoryID;
			_categoryID = categoryID;
			_status = status;
		}

		public int MasterCategoryID
		{
			get { return _masterCategoryID; }
		}

		public int CategoryID
		{
			get { return _categoryID; }
		}

		public byte Status
		{
			get { return _status; }
		}

		public override bool Equals(object obj)
		{
			// The type test guards the unboxing cast, so null or another type gives false.
			return obj is MasterCatToChainCat && Equals((MasterCatToChainCat)obj);
		}

		public bool Equals(MasterCatToChainCat other)
		{
			return other.MasterCategoryID == this.MasterCategoryID
				&& other.CategoryID == this.CategoryID;
		}

		public override int GetHashCode()
		{
			// Example: master 12 and category 10 give 12 ^ 10 = 6. Status plays no part in the
			// hash, as in Equals.
			return this.MasterCategoryID ^ this.CategoryID;
		}

		public static bool operator ==(MasterCatToChainCat lhs, MasterCatToChainCat rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(MasterCatToChainCat lhs, MasterCatToChainCat rhs)
		{
			return !lhs.Equals(rhs);
		}

		#region Serialization

		private MasterCatToChainCat(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Keys must match the corresponding branch of GetObjectData.
			if (Versioning.IsServing2011Interface)
			{
				_masterCategoryID = info.GetInt32("_masterCategoryID");
				_categoryID = info.GetInt32("_categoryID");
				_status = info.GetByte("_status");
			}
			else
			{
				_masterCategoryID = info.GetInt32("MasterCategoryID");
				_categoryID = info.GetInt32("CategoryID");
				_status = info.GetByte("Status");
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// This branch writes keys that copy the private field names, including the leading
			// underscore. The constructor's matching branch reads exactly those names.
			if (Versioning.IsServing2011Interface)
			{
				info.AddValue("_masterCategoryID", _masterCategoryID);
				info.AddValue("_categoryID", _categoryID);
				info.AddValue("_status", _status);
			}
			else
			{
				info.AddValue("MasterCategoryID", _masterCategoryID);
				info.AddValue("CategoryID", _categoryID);
				info.AddValue("Status", _status);
			}
		}
		#endregion Serialization
	}
}
