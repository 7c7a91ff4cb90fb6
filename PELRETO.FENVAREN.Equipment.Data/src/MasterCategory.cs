/*
 * Holds a master category: its ID, category type, status, name and three lockout-related values.
 * Identity is the ID alone for equality, the operators and the hash. Serialization writes all
 * seven fields under one of two key sets, chosen by Versioning.IsServing2011Interface. With the
 * flag set, the keys are underscore field names; otherwise they are property-style names spelled
 * "LOTO". The private constructor must make the same choice to find its keys.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	public struct MasterCategory : IEquatable<MasterCategory>, ISerializable
	{
		private readonly int _masterCategoryID;
		private readonly byte _categoryType;
		private readonly byte _status;
		private readonly string _name;
		/// <summary>
		/// These three lockout values travel with the category but take no part in equality or the
		/// hash.
		/// </summary>
		private readonly bool _lotoEnabled;
		private readonly byte _lotoDisplayFlag;
		private readonly string _lotoEnergySource;

		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag", Justification="This matches the field name in the database.")]
		public MasterCategory(int masterCategoryID, byte categoryType, byte status, string name,
			bool lotoEnabled, byte lotoDisplayFlag, string lotoEnergySource)
		{
			_masterCategoryID = masterCategoryID;
			_categoryType = categoryType;
			_status = status;
			_name = name;
			_lotoEnabled = lotoEnabled;
			_lotoDisplayFlag = lotoDisplayFlag;
			_lotoEnergySource = lotoEnergySource;
		}

		public int MasterCategoryID
		{
			get { return _masterCategoryID; }
		}

		public byte CategoryType
		{
			get { return _categoryType; }
		}

		public byte Status
		{
			get { return _status; }
		}

		public string Name
		{
			get { return _name; }
		}

		public bool LotoEnabled
		{
			get { return _lotoEnabled; }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag", Justification="This matches the field name in the database.")]
		public byte LotoDisplayFlag
		{
			get { return _lotoDisplayFlag; }
		}

		public string LotoEnergySource
		{
			get { return _lotoEnergySource; }
		}

		public override bool Equals(object obj)
		{
			return obj is MasterCategory && Equals((MasterCategory)obj);
		}

		public bool Equals(MasterCategory other)
		{
			// Only the ID is compared, so records that differ in name, status or lockout settings
			// are still equal if they share an ID.
			return other.MasterCategoryID == this.MasterCategoryID;
		}

		public override int GetHashCode()
		{
			// The ID itself serves as the hash, which keeps the hash consistent with ID-only
			// equality.
			return this.MasterCategoryID;
		}

		public static bool operator ==(MasterCategory lhs, MasterCategory rhs)
		{
			return lhs.Equals(rhs);
		}

		public static bool operator !=(MasterCategory lhs, MasterCategory rhs)
		{
			return !lhs.Equals(rhs);
		}

		#region Serialization

		private MasterCategory(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// Keys must match the corresponding branch of GetObjectData exactly, since
			// GetBoolean and GetByte throw on a missing entry.
			if (Versioning.IsServing2011Interface)
			{
				_masterCategoryID = info.GetInt32("_masterCategoryID");
				_categoryType = info.GetByte("_categoryType");
				_status = info.GetByte("_status");
				_name = info.GetString("_name");
				_lotoEnabled = info.GetBoolean("_lotoEnabled");
				_lotoDisplayFlag = info.GetByte("_lotoDisplayFlag");
				_lotoEnergySource = info.GetString("_lotoEnergySource");
			}
			else
			{
				_masterCategoryID = info.GetInt32("MasterCategoryID");
				_categoryType = info.GetByte("CategoryType");
				_status = info.GetByte("Status");
				_name = info.GetString("Name");
				// The non-flag keys spell "LOTO" in capitals, unlike the LotoEnabled property.
				// They must stay character-for-character identical to the keys written in
				// GetObjectData.
				_lotoEnabled = info.GetBoolean("LOTOEnabled");
				_lotoDisplayFlag = info.GetByte("LOTODisplayFlag");
				_lotoEnergySource = info.GetString("LOTOEnergySource");
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			if (Versioning.IsServing2011Interface)
			{
				info.AddValue("_masterCategoryID", _masterCategoryID);
				info.AddValue("_categoryType", _categoryType);
				info.AddValue("_status", _status);
				info.AddValue("_name", _name);
				info.AddValue("_lotoEnabled", _lotoEnabled);
				info.AddValue("_lotoDisplayFlag", _lotoDisplayFlag);
				info.AddValue("_lotoEnergySource", _lotoEnergySource);
			}
			else
			{
				// These key names are the ones read in the else branch of the private constructor.
				// A change to either side alone makes deserialization throw on the missing entry.
				info.AddValue("MasterCategoryID", _masterCategoryID);
				info.AddValue("CategoryType", _categoryType);
				info.AddValue("Status", _status);
				info.AddValue("Name", _name);
				info.AddValue("LOTOEnabled", _lotoEnabled);
				info.AddValue("LOTODisplayFlag", _lotoDisplayFlag);
				info.AddValue("LOTOEnergySource", _lotoEnergySource);
			}
		}
		#endregion Serialization
	}
}
