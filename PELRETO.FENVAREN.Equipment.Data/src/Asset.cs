using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
    /// <summary>
    /// Asset is a mutable struct, so a setter changes only the copy it is called on. Changing a
    /// copy taken from a list leaves the element in the list unchanged.
    /// </summary>
    [Serializable]
    public struct Asset
        : IEquatable<Asset>, ISerializable
    {
        public const string IsNewOption = "IsNew";
        /// <summary>
        /// FacilitySearchCriteria both writes and reads its custom-attribute flag under this
        /// string. Changing the value changes the serialized key on both sides.
        /// </summary>
        public const string OptionIncludeCustomAttributes = "IncludeCustomAttributes";

        private int _assetID;
        private int _productID;
        /// <summary>
        /// The schedule ID has no setter and is assigned only by the constructors.
        /// </summary>
        private readonly int? _scheduleID;
        private int _buildingID;
        private byte _statusID;
        private byte _ownershipStatusID;
        private string _description;
        private string _serialNumber;
        private string _vendorName;
        private byte _purchasedMonth;
        private byte _purchasedDay;
        private short _purchasedYear;
        private string _warrantyDetails;
        private string _whereLocated;
        private string _notes;
        private string _tagNumber;
        private string _lotoInstructions;
        private int? _tagID;

        /// <summary>
        /// In this parameter list the day comes before the month. Positional callers must follow
        /// this order, not the field order.
        /// </summary>
        public Asset(
            int assetID,
            int productID,
            int? scheduleID,
            int buildingID,
            byte statusID,
            byte ownershipStatusID,
            string description,
            string serialNumber,
            string vendorName,
            byte purchasedDay,
            byte purchasedMonth,
            short purchasedYear,
            string warrantyDetails,
            string whereLocated,
            string notes,
            string tagNumber,
            string lotoInstructions,
            int? tagID
            )
        {
            _assetID = assetID;
            _productID = productID;
            _scheduleID = scheduleID;
            _buildingID = buildingID;
            _statusID = statusID;
            _ownershipStatusID = ownershipStatusID;
            _description = description;
            _serialNumber = serialNumber;
            _vendorName = vendorName;
            _purchasedDay = purchasedDay;
            _purchasedMonth = purchasedMonth;
            _purchasedYear = purchasedYear;
            _whereLocated = whereLocated;
            _warrantyDetails = warrantyDetails;
            _notes = notes;
            _tagNumber = tagNumber;
            _lotoInstructions = lotoInstructions;
            _tagID = tagID;
        }

        /// <summary>
        /// Equality and hashing use AssetID only. Changing it on an asset already held as a
        /// dictionary key or set member leaves that entry under the old hash.
        /// </summary>
        public int AssetID { get { return _assetID; } set { _assetID = value; } }

        /// <summary>
        /// The product/master item ID associated to this asset.
        /// </summary>
        /// <remarks>
        /// This value will be 0 if no product exists for this asset.
        /// </remarks>
        public int ProductID { get { return _productID; } set { _productID = value; } }

        /// <summary>
        /// The schedule ID associated to this asset.
        /// </summary>
        /// <remarks>
        /// This value will be null if it has not been set yet.
        /// </remarks>
        public int? ScheduleID { get { return _scheduleID; } }

        /// <summary>
        /// The ID of the building this is asset is associated with.
        /// </summary>
        public int BuildingID { get { return _buildingID; } set { _buildingID = value; } }

        /// <summary>
        /// The identifier for the status of this asset.
        /// </summary>
        public byte StatusID { get { return _statusID; } set { _statusID = value; } }

        /// <summary>
        /// The identifier for the ownership status of this asset.
        /// </summary>
        public byte OwnershipStatusID { get { return _ownershipStatusID; } set { _ownershipStatusID = value; } }

        /// <summary>
        /// The description of the item.
        /// </summary>
        public string Description { get { return _description; } set { _description = value; } }

        /// <summary>
        /// The product serial number for the item.
        /// </summary>
        public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }

        /// <summary>
        /// The vendor where this asset was acquired.
        /// </summary>
        public string VendorName { get { return _vendorName; } set { _vendorName = value; } }

        /// <summary>
        /// The month where this asset was purchased/acquired.
        /// </summary>
        /// <remarks>
        /// This value will be zero if unknown.
        /// </remarks>
        public byte PurchasedMonth { get { return _purchasedMonth; } set { _purchasedMonth = value; } }

        /// <summary>
        /// The day where this asset was purchased/acquired.
        /// </summary>
        /// <remarks>
        /// This value will be zero if unknown.
        /// </remarks>
        public byte PurchasedDay { get { return _purchasedDay; } set { _purchasedDay = value; } }

        /// <summary>
        /// The year where this asset was purchased/acquired.
        /// </summary>
        /// <remarks>
        /// This value will be zero if unknown.
        /// </remarks>
        public short PurchasedYear { get { return _purchasedYear; } set { _purchasedYear = value; } }

        /// <summary>
        /// The warranty details.
        /// </summary>
        public string WarrantyDetails { get { return _warrantyDetails; } set { _warrantyDetails = value; } }

        /// <summary>
        /// The where located details.
        /// </summary>
        public string WhereLocated { get { return _whereLocated; } set { _whereLocated = value; } }

        /// <summary>
        /// The notes.
        /// </summary>
        public string Notes { get { return _notes; } set { _notes = value; } }

        /// <summary>
        /// The tag number for the asset.
        /// </summary>
        public string TagNumber
        {
            get { return _tagNumber; }
            set { _tagNumber = value; }
        }

        /// <summary>
        /// The locked out, tagged out (LOTO) instructions.
        /// </summary>
        public string LotoInstructions { get { return _lotoInstructions; } set { _lotoInstructions = value; } }

        /// <summary>
        /// The ID of the associated tag (if applicable).
        /// </summary>
        public int? TagID { get { return _tagID; } set { _tagID = value; } }

        /// <summary>
        /// The hash is the AssetID, matching the ID-only equality.
        /// </summary>
        public override int GetHashCode()
        {
            return AssetID;
        }

        public override bool Equals(object obj)
        {
            var value = obj as Asset?;
            return value != null && Equals(value.Value);
        }

        public bool Equals(Asset other)
        {
            return other.AssetID == AssetID;
        }

        public static bool operator ==(Asset left, Asset right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Asset left, Asset right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// A null Description just leaves the tail empty. For example, asset 12 with no description
        /// gives "[Asset #12] ".
        /// </summary>
        public override string ToString()
        {
            return "[Asset #" + AssetID + "] " + Description;
        }

        /// <summary>
        /// Reads legacy or current key names depending on the client being served, mirroring
        /// GetObjectData below.
        /// </summary>
        private Asset(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException("info");

            if (Versioning.IsServing2011Interface)
            {
                // The legacy names ItemID, MasterItemID, LocationItemScheduleGroupID,
                // PurchasedFrom and IDTagNum carry AssetID, ProductID, ScheduleID, VendorName and
                // TagNumber.
                _assetID = info.GetInt32("ItemID");
                _productID = info.GetInt32("MasterItemID");
                _scheduleID = info.GetNullableInt32("LocationItemScheduleGroupID");
                _buildingID = info.GetInt32("BuildingID");
                // Legacy payloads use Status and OwnershipStatus where current ones use StatusID
                // and OwnershipStatusID.
                _statusID = info.GetByte("Status");
                _ownershipStatusID = info.GetByte("OwnershipStatus");
                _description = info.GetString("Description");
                _serialNumber = info.GetString("SerialNumber");
                _vendorName = info.GetString("PurchasedFrom");
                _purchasedMonth = info.GetByte("PurchasedMonth");
                _purchasedDay = info.GetByte("PurchasedDay");
                _purchasedYear = info.GetInt16("PurchasedYear");
                _warrantyDetails = info.GetString("WarrantyDetails");
                _whereLocated = info.GetString("WhereLocated");
                _notes = info.GetString("Notes");
                _tagNumber = info.GetString("IDTagNum");
                _lotoInstructions = info.GetString("LOTOInstructions");
                // Legacy payloads carry no tag ID, so it is left null. Their text and date parts
                // are kept exactly as sent, without the empty-string or zero defaults of the other
                // branch.
                _tagID = null;
            }
            else
            {
                _assetID = info.GetInt32("AssetID");
                _productID = info.GetInt32("ProductID");
                _scheduleID = info.GetNullableInt32("ScheduleID");
                _buildingID = info.GetInt32("BuildingID");
                _statusID = info.GetByte("StatusID");
                _ownershipStatusID = info.GetByte("OwnershipStatusID");
                _description = info.GetString("Description");
                // Missing text becomes an empty string here. After a current-format read, every
                // text field except Description is non-null.
                _serialNumber = info.GetString("SerialNumber") ?? String.Empty;
                _vendorName = info.GetString("VendorName") ?? String.Empty;
                // An absent date part becomes 0, the value the properties document as unknown.
                _purchasedMonth = info.GetNullableByte("PurchasedMonth") ?? 0;
                _purchasedDay = info.GetNullableByte("PurchasedDay") ?? 0;
                _purchasedYear = info.GetNullableInt16("PurchasedYear") ?? 0;
                _warrantyDetails = info.GetString("WarrantyDetails") ?? String.Empty;
                _whereLocated = info.GetString("WhereLocated") ?? String.Empty;
                _notes = info.GetString("Notes") ?? String.Empty;
                _tagNumber = info.GetString("TagNumber") ?? String.Empty;
                _lotoInstructions = info.GetString("LOTOInstructions") ?? String.Empty;
                _tagID = info.GetNullableInt32("TagID");
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Legacy clients receive the record as type Item, under the same legacy names the
            // reading constructor expects.
            if (Versioning.IsServing2011Interface)
            {
                // SetType makes the receiving side reconstruct an Item rather than an Asset.
                info.SetType(typeof(Item));
                info.AddValue("ItemID", _assetID);
                info.AddValue("MasterItemID", _productID);
                info.AddValue("LocationItemScheduleGroupID", _scheduleID);
                info.AddValue("BuildingID", _buildingID);
                info.AddValue("Status", _statusID);
                info.AddValue("OwnershipStatus", _ownershipStatusID);
                info.AddValue("Description", _description);
                info.AddValue("SerialNumber", _serialNumber);
                info.AddValue("PurchasedFrom", _vendorName);
                info.AddValue("PurchasedMonth", _purchasedMonth);
                info.AddValue("PurchasedDay", _purchasedDay);
                info.AddValue("PurchasedYear", _purchasedYear);
                info.AddValue("WarrantyDetails", _warrantyDetails);
                info.AddValue("WhereLocated", _whereLocated);
                info.AddValue("Notes", _notes);
                info.AddValue("IDTagNum", _tagNumber);
                info.AddValue("LOTOInstructions", _lotoInstructions);
                // TagID is intentionally ignored.
            }
            else
            {
                // Current clients receive blank text and zero date parts as null, and the reader
                // turns them back into empty strings and 0. For example, a serial number of "  "
                // is written as null and read back as "".
                info.AddValue("AssetID", _assetID);
                info.AddValue("ProductID", _productID);
                info.AddValue("ScheduleID", _scheduleID);
                info.AddValue("BuildingID", _buildingID);
                info.AddValue("StatusID", _statusID);
                info.AddValue("OwnershipStatusID", _ownershipStatusID);
                // Description is sent unchanged, even when blank or null.
                info.AddValue("Description", _description);
                info.AddValue("SerialNumber", ToNullIfWhiteSpace(_serialNumber));
                info.AddValue("VendorName", ToNullIfWhiteSpace(_vendorName));
                // Only zero parts become null. Month 3, day 0, year 0 goes out as 3, null, null.
                info.AddValue( "PurchasedMonth", ToNullIfDefault( _purchasedMonth ) );
                info.AddValue( "PurchasedDay", ToNullIfDefault( _purchasedDay ) );
                info.AddValue( "PurchasedYear", ToNullIfDefault( _purchasedYear ) );
                info.AddValue("WarrantyDetails", ToNullIfWhiteSpace(_warrantyDetails));
                info.AddValue("WhereLocated", ToNullIfWhiteSpace(_whereLocated));
                info.AddValue("Notes", ToNullIfWhiteSpace(_notes));
                info.AddValue("TagNumber", ToNullIfWhiteSpace(_tagNumber));
                info.AddValue("LOTOInstructions", ToNullIfWhiteSpace(_lotoInstructions));
                // The tag ID is sent as is, so null stays null.
                info.AddValue("TagID", _tagID);
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only text become null. Any other text is returned unchanged,
        /// including its surrounding spaces.
        /// </summary>
        private static String ToNullIfWhiteSpace( String optionalText )
        {
            return String.IsNullOrWhiteSpace( optionalText ) ? null : optionalText;
        }

        /// <summary>
        /// Maps the type's default value to null and passes other values through. For example,
        /// month 0 becomes null and month 7 stays 7.
        /// </summary>
        private static T? ToNullIfDefault<T>( T value )
            where T : struct
        {
            // EqualityComparer<T>.Default lets the same helper serve both byte and short fields.
            return EqualityComparer<T>.Default.Equals( value, default(T) ) ? (T?)null : value;
        }

        /// <summary>
        /// Encapsulates an identifier for a <see cref="Asset">device</see>.
        /// </summary>
        [Serializable]
        [Identifier("PELRETO.FENVAREN.Equipment.Asset, PELRETO.FENVAREN.Equipment.Assets, Version=0.0.0.0, Culture=neutral, PublicKeyToken=e3dc26dade2d75c8")]
        public struct Identifier
            : IEquatable<Identifier>, ISerializable
        {
            /// <summary>
            /// Unlike Asset itself, this identifier writes its ID under "AssetID" for every client
            /// version.
            /// </summary>
            private readonly int _assetID;

            /// <summary>
            /// Constructs an instance of the device identifier.
            /// </summary>
            public Identifier(int assetID)
            {
                _assetID = assetID;
            }

            /// <summary>
            /// The ID of the <see cref="Asset">device</see> that cannot be null.
            /// </summary>
            public int AssetID { get { return _assetID; } }

            public override string ToString()
            {
                // Produces text such as "Asset #42", without the brackets that Asset.ToString
                // adds.
                return "Asset #" + AssetID;
            }

            public override int GetHashCode()
            {
                return AssetID;
            }

            public bool Equals(Identifier other)
            {
                return other.AssetID == AssetID;
            }

            public override bool Equals(object obj)
            {
                var value = obj as Identifier?;
                return value != null && Equals(value.Value);
            }

            public static bool operator ==(Identifier left, Identifier right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Identifier left, Identifier right)
            {
                return !left.Equals(right);
            }

            private Identifier(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                _assetID = info.GetInt32("AssetID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                info.AddValue("AssetID", _assetID);
            }
        }

        /// <summary>
        /// Equality compares every criterion, while the hash uses FacilityID only. Criteria that
        /// differ only in their filters share a hash, and equal criteria still hash alike.
        /// </summary>
        [Serializable]
        public struct FacilitySearchCriteria
            : IEquatable<FacilitySearchCriteria>, ISerializable
        {
            private readonly int _facilityID;
            private readonly string _description;
            private readonly int? _buildingID;
            private readonly string _whereLocated;
            private readonly string _categoryName;
            private readonly string _makeAndModel;
            private readonly string _serialNumber;
            private readonly string _tagNumber;
            private readonly bool _includeRetired;
            private readonly bool _includeCustomAttributes;
            private readonly bool _includeRepairs;
            private readonly string _sortField;
            private readonly bool _sortInDescendingOrder;
            /// <summary>
            /// Null and int.MaxValue are distinct values. The constructors default to int.MaxValue,
            /// and only an explicit null stores null.
            /// </summary>
            private readonly int? _windowSize;

            /// <summary>
            /// Constructs a facility asset search criteria.
            /// </summary>
            /// <param name="facilityID">The ID of the facility to get assets for.</param>
            /// <param name="description">The optional description.</param>
            /// <param name="buildingID">The optional building ID.</param>
            /// <param name="whereLocated">The optional where located text to match.</param>
            /// <param name="categoryName">The optional category name.</param>
            /// <param name="makeAndModel">The optional make and model text to match.</param>
            /// <param name="serialNumber">The optional serial number to match.</param>
            /// <param name="tagNumber">The optional tag number to match.</param>
            /// <param name="includeRetired">Optionally include retired assets in results.</param>
            /// <param name="includeCustomAttributes">Optionally include the custom attributes for each asset.</param>
            /// <param name="includeRepairs">Optionally include the repair IDs for each asset.</param>
            /// <param name="sortField">The optional sort field to use.</param>
            /// <param name="sortInDescendingOrder">Whether the sorting should be in descending order.</param>
            /// <param name="windowSize">Limits the number of assets returned in the results.</param>
            public FacilitySearchCriteria(
                int facilityID,
                string description = null,
                int? buildingID = null,
                string whereLocated = null,
                string categoryName = null,
                string makeAndModel = null,
                string serialNumber = null,
                string tagNumber = null,
                bool includeRetired = true,
                bool includeCustomAttributes = true,
                bool includeRepairs = true,
                string sortField = null,
                bool sortInDescendingOrder = false,
                int? windowSize = int.MaxValue
                )
            {
                _facilityID = facilityID;
                _description = description;
                _buildingID = buildingID;
                _whereLocated = whereLocated;
                _categoryName = categoryName;
                _makeAndModel = makeAndModel;
                _serialNumber = serialNumber;
                _tagNumber = tagNumber;
                _includeRetired = includeRetired;
                // For legacy clients, custom attributes and repairs are cleared whatever the
                // caller asks. The check runs when the criteria is built, so it reflects the
                // client being served at that moment.
                _includeCustomAttributes = includeCustomAttributes && !Versioning.IsServing2011Interface;
                _includeRepairs = includeRepairs && !Versioning.IsServing2011Interface;
                _sortField = sortField;
                _sortInDescendingOrder = sortInDescendingOrder;
                _windowSize = windowSize;
            }

            /// <summary>
            /// Constructs a facility asset search criteria.
            /// </summary>
            /// <param name="facilityID">The ID of the facility to get assets for.</param>
            public FacilitySearchCriteria( int facilityID )
            {
                _facilityID = facilityID;
                _description = null;
                _buildingID = null;
                _whereLocated = null;
                _categoryName = null;
                _makeAndModel = null;
                _serialNumber = null;
                _tagNumber = null;
                _includeRetired = true;
                // This constructor applies the same defaults as the optional-parameter
                // constructor, and the two must be kept in step.
                _includeCustomAttributes = !Versioning.IsServing2011Interface;
                _includeRepairs = !Versioning.IsServing2011Interface;
                _sortField = null;
                _sortInDescendingOrder = false;
                _windowSize = int.MaxValue;
            }

            /// <summary>
            /// The ID of the facility to get assets for.
            /// </summary>
            public int FacilityID { get { return _facilityID; } }

            /// <summary>
            /// The optional description of the item; matches the first part by default.
            /// </summary>
            public string Description { get { return _description; } }

            /// <summary>
            /// The optional building ID; default to null (all).
            /// </summary>
            public int? BuildingID { get { return _buildingID; } }

            /// <summary>
            /// The optional where located text to match; default is null (all).
            /// </summary>
            public string WhereLocated { get { return _whereLocated; } }

            /// <summary>
            /// The optional category name.
            /// </summary>
            public string CategoryName { get { return _categoryName; } }

            /// <summary>
            /// The optional make and model text to match; matches the first part by default.
            /// </summary>
            public string MakeAndModel { get { return _makeAndModel; } }

            /// <summary>
            /// The optional serial number to match; default is null (all).
            /// </summary>
            public string SerialNumber { get { return _serialNumber; } }

            /// <summary>
            /// The optional tag number to match; default is null (all).
            /// </summary>
            public string TagNumber { get { return _tagNumber; } }

            /// <summary>
            /// Whether or not to include retired assets in results; default is yes.
            /// </summary>
            public bool IncludeRetired { get { return _includeRetired; } }

            /// <summary>
            /// Whether or not to include the custom attributes for each asset; default is yes.
            /// </summary>
            public bool IncludeCustomAttributes { get { return _includeCustomAttributes; } }

            /// <summary>
            /// Whether or not to include the repair IDs for each asset; default is yes.
            /// </summary>
            public bool IncludeRepairs { get { return _includeRepairs; } }

            /// <summary>
            /// An optional sort field to use; defaults to no explicit sort field (i.e. Sort index is used).
            /// </summary>
            public string SortField { get { return _sortField; } }

            /// <summary>
            /// Whether the sorting should be in descending order; only valid if a sort field is given.
            /// </summary>
            public bool SortInDescendingOrder { get { return _sortInDescendingOrder; } }

            /// <summary>
            /// Limits the number of assets returned in the results; defaults to 2147483647.
            /// </summary>
            public int? WindowSize { get { return _windowSize; } }

            public override int GetHashCode()
            {
                return FacilityID;
            }

            public override bool Equals(object obj)
            {
                // Returns false for null and for other types before the unboxing cast.
                if (!(obj is FacilitySearchCriteria))
                {
                    return false;
                }

                return Equals( (FacilitySearchCriteria)obj );
            }

            public bool Equals(FacilitySearchCriteria other)
            {
                // Text fields compare by value with ==, and null and "" count as different.
                return other.FacilityID == FacilityID
                       && other.Description == Description
                       && other.BuildingID == BuildingID
                       && other.WhereLocated == WhereLocated
                       && other.CategoryName == CategoryName
                       && other.MakeAndModel == MakeAndModel
                       && other.SerialNumber == SerialNumber
                       && other.TagNumber == TagNumber
                       && other.IncludeRetired == IncludeRetired
                       && other.IncludeCustomAttributes == IncludeCustomAttributes
                       && other.IncludeRepairs == IncludeRepairs
                       && other.SortField == SortField
                       && other.SortInDescendingOrder == SortInDescendingOrder
                       && other.WindowSize == WindowSize;
            }

            public static bool operator ==(FacilitySearchCriteria lhs, FacilitySearchCriteria rhs)
            {
                return lhs.Equals(rhs);
            }

            public static bool operator !=(FacilitySearchCriteria lhs, FacilitySearchCriteria rhs)
            {
                return !lhs.Equals(rhs);
            }

            /// <summary>
            /// Flags are restored exactly as stored, and the legacy clearing done in the public
            /// constructors does not run here.
            /// </summary>
            private FacilitySearchCriteria(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                _facilityID = info.GetInt32("FacilityID");
                _description = info.GetString("Description");
                _buildingID = info.GetNullableInt32("BuildingID");
                _whereLocated = info.GetString("WhereLocated");
                _categoryName = info.GetString("CategoryName");
                _makeAndModel = info.GetString("MakeAndModel");
                _serialNumber = info.GetString("SerialNumber");
                _tagNumber = info.GetString("TagNumber");
                _includeRetired = info.GetBoolean("IncludeRetired");
                // The key comes from OptionIncludeCustomAttributes, the same constant the writer
                // uses.
                _includeCustomAttributes = info.GetBoolean(OptionIncludeCustomAttributes);
                _includeRepairs = info.GetBoolean("IncludeRepairs");
                _sortField = info.GetString("SortField");
                _sortInDescendingOrder = info.GetBoolean("SortInDescendingOrder");
                _windowSize = info.GetNullableInt32("WindowSize");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                info.AddValue("FacilityID", _facilityID);
                info.AddValue("Description", _description);
                info.AddValue("BuildingID", _buildingID);
                info.AddValue("WhereLocated", _whereLocated);
                info.AddValue("CategoryName", _categoryName);
                info.AddValue("MakeAndModel", _makeAndModel);
                info.AddValue("SerialNumber", _serialNumber);
                info.AddValue("TagNumber", _tagNumber);
                info.AddValue("IncludeRetired", _includeRetired);
                info.AddValue(OptionIncludeCustomAttributes, _includeCustomAttributes);
                info.AddValue("IncludeRepairs", _includeRepairs);
                info.AddValue("SortField", _sortField);
                info.AddValue("SortInDescendingOrder", _sortInDescendingOrder);
                info.AddValue("WindowSize", _windowSize);
            }
        }

        /// <summary>
        /// Pairs an asset with its position. Equality and hash use AssetID only, so two entries for
        /// the same asset at different ordinals compare equal and a HashSet keeps only the first.
        /// </summary>
        [Serializable]
        public struct SortOrder
            : IEquatable<SortOrder>, ISerializable
        {
            private readonly int _sortOrdinal;
            private readonly int _assetID;

            public SortOrder( int sortOrdinal, int assetID )
            {
                _sortOrdinal = sortOrdinal;
                _assetID = assetID;
            }

            public int SortOrdinal { get { return _sortOrdinal; } }
            public int AssetID { get { return _assetID; } }

            public override int GetHashCode()
            {
                return AssetID;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is SortOrder))
                {
                    return false;
                }

                return Equals( (SortOrder) obj );
            }

            public bool Equals(SortOrder other)
            {
                return other.AssetID == AssetID;
            }

            public static bool operator ==(SortOrder lhs, SortOrder rhs)
            {
                return lhs.Equals(rhs);
            }

            public static bool operator !=(SortOrder lhs, SortOrder rhs)
            {
                return !lhs.Equals(rhs);
            }

            private SortOrder(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                _sortOrdinal = info.GetInt32("SortOrdinal");
                _assetID = info.GetInt32("AssetID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                info.AddValue("SortOrdinal", _sortOrdinal);
                info.AddValue("AssetID", _assetID);
            }
        }
    }
}
