using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELRETO.FENVAREN.Equipment
{
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Threading;
	using Data;
	using GALRALIX.Data.ChangeTracking;
	using GALRALIX.LordaLin.SingleMalt.Containment;
	using GALRALIX.LordaLin.SingleMalt.Lifetime;
	using GALRALIX.LordaLin.SingleMalt.Persistence;
	using Customers;

	/// <summary>
	/// Represents a piece of equipment located in a building.
	/// </summary>
	[Serializable]
	[Persistent]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
		Justification = "FUTURE: Move the export-to-Excel stuff into a nested class to avoid this warning.")]
	public sealed class Asset : Product, IStateful<Data.Asset.Identifier>, IStateful, IPersistable
	{
		/// <summary>
		/// Serves as the mutator delegate for IStateful implementations.
		/// </summary>
		/// <param name="value1">First value.</param>
		/// <param name="value2">Second value.</param>
		private delegate void RefAction<T1, in T2>(ref T1 value1, T2 value2);

		/// <summary>
		/// Represents the current status of the asset.
		/// </summary>
		public enum StatusCode : byte
		{
			/// <summary>
			/// The asset is not presently in-use.
			/// </summary>
			NotInUse = 0,

			/// <summary>
			/// The asset is in-use.
			/// </summary>
			InUse = 1,

			/// <summary>
			/// The asset has been retired.
			/// </summary>
			Retired = 2
		}

		/// <summary>
		/// Ownership status for assets.
		/// </summary>
		public enum OwnershipStatus : byte
		{
			/// <summary>
			/// Indicates that the asset leased.
			/// </summary>
			Leased = 0,

			/// <summary>
			/// Indicates that the asset is owned.
			/// </summary>
			Owned = 1
		}

		/// <summary>
		/// The underlying asset data.
		/// </summary>
		private Data.Asset _fields;

		/// <summary>
		/// The old field data, for mutation purposes.
		/// </summary>
		private Data.Asset _oldFields;

		/// <summary>
		/// The building.
		/// </summary>
		private Building _building;

		/// <summary>
		/// The attributes.
		/// </summary>
		private readonly AssetAttributeCollection _attributes;

		/// <summary>
		/// The repair suites bound to this asset.
		/// </summary>
		private readonly BindingList<Repair> _repairs;

		/// <summary>
		/// Indicates whether this asset corresponds to an existing or new database entry.
		/// </summary>
		private bool _isNewID;

		/// <summary>
		/// Registers the entity factory for assets.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification = "This is triggered by the dictionary fields.")]
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
			Justification = "This type initializer does other things besides initialize static fields.")]
		static Asset()
		{
			EntityFactory.Register<Asset>(new Surrogate());
		}

		/// <summary>
		/// PELRETO.FENVAREN.Equipment.Asset constructor for existing assets.
		/// </summary>
		private Asset(Product @base, Data.Asset fields, Building building, AssetAttributeCollection attributes,
			IEnumerable<Repair> repairs)
			: base(@base)
		{
			if (@base == null)
			{
				throw new ArgumentNullException("base");
			}
			if (building == null)
			{
				throw new ArgumentNullException("building");
			}
			if (repairs == null)
			{
				throw new ArgumentNullException("repairs");
			}

			// Old and new data start out identical, so an existing asset reports no changes until
			// a field is edited.
			_oldFields = _fields = fields;
			_building = building;

			_repairs = new ParentBindingList<Asset, Repair>(this, repairs);
			_repairs.AddingNew += Repair.AddingNew;

			_attributes = attributes;
			IsNewID = false;
		}

		/// <summary>
		/// PELRETO.FENVAREN.Equipment.Asset constructor for new assets.
		/// </summary>
		private Asset(Data.Asset fields, Building building, Product product, Manufacturer manufacturer)
			: base(product, manufacturer, GetChainID(building))
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			if (building == null)
			{
				throw new ArgumentNullException("building");
			}

			_oldFields = _fields = fields;
			_building = building;

			// A new asset starts with no repairs and with an empty attribute collection created
			// for it.
			_repairs = new ParentBindingList<Asset, Repair>(this, null);
			_repairs.AddingNew += Repair.AddingNew;

			_attributes = AssetAttributeCollection.Create(this);
			IsNewID = true;
		}

		/// <summary>
		/// Finds the identifier of the chain to which the specified building corresponds.
		/// </summary>
		/// <param name="building">A <see cref="PELRETO.FENVAREN.Customers.Building"/> object.</param>
		/// <returns>A integer identifier.</returns>
		private static int? GetChainID(Building building)
		{
			// A building with no location yields no chain. A location without a chain is treated
			// as an error.
			if (building == null)
			{
				throw new ArgumentNullException("building");
			}

			var location = building.Location;

			if (location == null)
			{
				return null;
			}

			var chain = location.ChainBusinessUnit;

			if (chain == null)
			{
				throw new ArgumentException("The facility does not have its chain set.", "building");
			}

			return chain.BusinessUnitID;
		}

		/// <summary>
		/// Constructs a new Asset object with all initial data passed in.
		/// </summary>
		/// <param name="itemID">An integer value identifier.</param>
		/// <returns>An <see cref="PELRETO.FENVAREN.Equipment.Asset"/> object.</returns>
		private static Asset Construct(int itemID)
		{
			var fields = Repository<Data.Asset>.Single(i => i.AssetID == itemID);

			var building = Customers.Building.FromID(fields.BuildingID);

			Data.Product product;
			Manufacturer manufacturer;

			Equipment.Product.PreConstruct(fields.ProductID, out product, out manufacturer);

			// Custom attributes are built only when the load context holds the
			// "IncludeCustomAttributes" flag. Otherwise _attributes stays null, and
			// CustomAttributes throws.
			var includeCustomAttributes = Repository<string>.Any(s => s == "IncludeCustomAttributes");

			var baseProduct = Equipment.Product.Construct(product, GetChainID(building), includeCustomAttributes);

			var attributes = includeCustomAttributes ? AssetAttributeCollection.Assemble(baseProduct, fields.AssetID) : null;

			var repairs = Repair.ConstructForItemID(itemID);

			return new Asset(baseProduct, fields, building, attributes, repairs);
		}

		/// <summary>
		/// Searches for an Asset that corresponds to the specified Item ID.
		/// </summary>
		/// <param name="itemID">Item identification for the asset to return.</param>
		/// <returns>An <see cref="PELRETO.FENVAREN.Equipment.Asset" /> object.</returns>
		public static Asset FromItemID(int itemID)
		{
			// Assets are cached in the repository. A later lookup for the same ID returns the same
			// instance rather than reloading it.
			var result = Repository<Asset>.SingleOrDefault(i => i.ItemID == itemID);

			if (result == null)
			{
				Repository<Asset>.Add(result = Construct(itemID));
			}

			return result;
		}

		/// <summary>
		/// Returns all assets from the context in a new set of asset harness objects.
		/// </summary>
		/// <returns>Content of all assets.</returns>
		public static IList<Asset> ConstructAllFromContext()
		{
			// The cache is cleared first, so every asset is rebuilt from the current context data.
			// Assets without a category are dropped.
			Repository<Asset>.Clear();

			ChainCategory.Assemble();

			return Repository<Data.Asset>.Select(a => FromItemID(a.AssetID)).Where(a => a.HasCategory).ToList();
		}

		public static IList<Asset> Search(int facilityID, int chainID, string description = null, int? buildingID = null,
			string whereLocated = null, string categoryName = null, string makeAndModel = null, string serialNumber = null,
			string idTagNumber = null, bool includeRetired = false, bool includeCustomAttributes = false,
			bool includeRepairs = false, string sortExpression = null, int windowOffset = 0, int? windowSize = 50)
		{
			if (windowOffset < 0)
			{
				throw new ArgumentOutOfRangeException("windowOffset", "The window offset must not be negative.");
			}
			// Comparisons on a null int? are false, so a null window size passes all three checks
			// and means unbounded.
			if (windowSize < 0 && windowSize.HasValue)
			{
				throw new ArgumentOutOfRangeException("windowSize", "The window size must not be negative.");
			}
			// A zero-sized window returns an empty array without touching the repository or the
			// persistence manager.
			if (windowSize == 0 && windowSize.HasValue)
			{
				return new Asset[] { };
			}
			// A window of int.MaxValue is treated as "no limit" and passed on as null, so callers
			// can ask for every row with either value.
			if (windowSize == int.MaxValue && windowSize.HasValue)
			{
				windowSize = null;
			}

			string sortColumn;
			bool sortReverse;

			Product.ParseSortExpression(sortExpression, out sortColumn, out sortReverse);

			// Called for its effect of loading the chain's categories before the search result is
			// built. The return value is discarded.
			Category.FromChain(chainID);

			var criteria = new Data.Asset.FacilitySearchCriteria(facilityID, description, buildingID, whereLocated,
				categoryName, makeAndModel, serialNumber, idTagNumber, includeRetired, includeCustomAttributes, includeRepairs,
				sortColumn, sortReverse, windowOffset + windowSize);

			return PersistenceManager<Asset>.LoadSet(criteria, null).Skip(windowOffset).ToList();
		}

		/// <summary>
		/// Saves this Unit member information to the database.
		/// </summary>
		public void Save()
		{
			IStateful<Data.Asset.Identifier> stateful = this;

			// The IsNew option is taken before saving and cleared only after
			// PersistenceManager.Save returns. If the save throws, the asset stays new.
			var options = new PersistenceOptions {{ "IsNew", IsNewID }};

			PersistenceManager.Save(stateful, options);

			IsNewID = false;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the serial number for this asset.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return _fields.SerialNumber;
			}
			set
			{
				_fields.SerialNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the description for this Unit member.
		/// </summary>
		public string Description
		{
			get
			{
				return _fields.Description;
			}
			set
			{
				_fields.Description = value;
			}
		}

		/// <summary>
		/// Gets the master item (i.e. product model) for this asset.
		/// </summary>
		public Product Product
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The building this asset belongs to.
		/// </summary>
		public Building Building
		{
			get
			{
				return _building;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// Building and ItemID are fixed once the asset has been saved. Save sets IsNewID
				// to false after persisting.
				if (!IsNewID)
				{
					throw new InvalidOperationException("Building cannot be modified for existing assets");
				}

				_building = value;
				_fields.BuildingID = value.ID;
			}
		}

		/// <summary>
		/// Gets or sets the location for this asset.
		/// </summary>
		public string WhereLocated
		{
			get
			{
				return _fields.WhereLocated;
			}
			set
			{
				_fields.WhereLocated = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the unique item identification number.
		/// </summary>
		public int ItemID
		{
			get
			{
				return _fields.AssetID;
			}
			set
			{
				if (!IsNewID)
				{
					throw new InvalidOperationException("Item ID cannot be modified for existing assets");
				}
	
				_fields.AssetID = value;
			}
		}

		/// <summary>
		/// Warranty details for this Unit member.
		/// </summary>
		public string Warranty
		{
			get
			{
				return _fields.WarrantyDetails;
			}
			set
			{
				_fields.WarrantyDetails = value;
			}
		}

		/// <summary>
		/// Notes on this Unit member.
		/// </summary>
		public string Notes
		{
			get
			{
				return _fields.Notes;
			}
			set
			{
				_fields.Notes = value;
			}
		}

		/// <summary>
		/// Gets or sets the IDCompass Tag Number for the asset.
		/// </summary>
		public string IDTagNumber
		{
			get
			{
				return _fields.TagNumber;
			}
			set
			{
				_fields.TagNumber = value;
			}
		}

		/// <summary>
		/// Indicates whether this asset has been tagged.
		/// </summary>
		public bool IsTagged
		{
			get
			{
				return TagID.HasValue;
			}
		}

		/// <summary>
		/// Gets a string suitable for displaying in the header area of the asset inspector.
		/// </summary>
		public string Headings
		{
			get
			{
				return MakeAndModel + Environment.NewLine + Description;
			}
		}

		/// <summary>
		/// Gets a string of information specific to this asset.
		/// </summary>
		public string UniqueDetails
		{
			get
			{
				var result = new StringBuilder();

				if (!String.IsNullOrWhiteSpace(SerialNumber))
				{
					result.AppendLine("Serial #" + SerialNumber);
				}
				if (!String.IsNullOrWhiteSpace(IDTagNumber))
				{
					result.AppendLine("ID Tag #" + IDTagNumber);
				}

				return result.ToString();
			}
		}

		/// <summary>
		/// Indicates whether a new identifier with be used when save operations are performed.
		/// </summary>
		[NonTracked]
		public bool IsNewID
		{
			get
			{
				return _isNewID;
			}
			private set
			{
				_isNewID = value;
			}
		}

		/// <summary>
		/// Gets or sets the current status of the <see cref="PELRETO.FENVAREN.Equipment.Asset" />.
		/// </summary>
		public StatusCode Status
		{
			get
			{
				return (StatusCode)_fields.StatusID;
			}
			set
			{
				_fields.StatusID = (byte)value;
			}
		}

		/// <summary>
		/// Gets whether the asset is presently in-use.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return Status == StatusCode.InUse;
			}
		}

		/// <summary>
		/// Status descriptor for this Unit member.
		/// </summary>
		public string StatusDescription
		{
			get
			{
				switch (Status)
				{
				case StatusCode.NotInUse:
					return "Not In-Use";
				case StatusCode.InUse:
					return "In-Use";
				case StatusCode.Retired:
					return "Retired";
				default:
					return null;
				}
			}
		}

		private short PurchasedYear
		{
			get
			{
				return _fields.PurchasedYear;
			}
			set
			{
				_fields.PurchasedYear = value;
			}
		}

		private byte PurchasedMonth
		{
			get
			{
				return _fields.PurchasedMonth;
			}
			set
			{
				_fields.PurchasedMonth = value;
			}
		}

		private byte PurchasedDay
		{
			get
			{
				return _fields.PurchasedDay;
			}
			set
			{
				_fields.PurchasedDay = value;
			}
		}
		/// <summary>
		/// Quickly determine if the user has recorded the date this
		/// unit member started service if they can't get that information
		/// this property exposes the date this unit member was purchased.
		/// </summary>
		public DateTime? PurchasedWhen
		{
			get
			{
				// A year of 1901 or earlier (including the 0 written when the date is cleared) or
				// a year in the future means "no date". A bad month falls back to 1 January and a
				// bad day to the 1st; for example, year 2010, month 13 gives 2010-01-01. A day
				// between 29 and 31 that the month lacks still reaches the DateTime constructor,
				// which throws.
				if (PurchasedYear <= 1901 || DateTime.Now.Year < PurchasedYear)
				{
					return null;
				}

				if (PurchasedMonth < 1 || 12 < PurchasedMonth)
				{
					return new DateTime(PurchasedYear, 1, 1);
				}

				if (PurchasedDay < 1 || 31 < PurchasedDay)
				{
					return new DateTime(PurchasedYear, PurchasedMonth, 1);
				}

				return new DateTime(PurchasedYear, PurchasedMonth, PurchasedDay);
			}
			set
			{
				if (value != null)
				{
					PurchasedYear = (short)value.Value.Year;
					PurchasedMonth = (byte)value.Value.Month;
					PurchasedDay = (byte)value.Value.Day;
				}
				else
				{
					// Clearing the date only zeroes the year. The getter already treats that as
					// "no date", so month and day are left untouched.
					PurchasedYear = 0;
				}
			}
		}

		/// <summary>
		/// The vendor this asset was purchased from.
		/// </summary>
		public string PurchasedFrom
		{
			get
			{
				return _fields.VendorName;
			}
			set
			{
				_fields.VendorName = value;
			}
		}

		/// <summary>
		/// Gets an optionally lazy-loaded collection of custom attributes for this Unit member.
		/// </summary>
		public IEnumerable<ICustomAttribute> CustomAttributes
		{
			get
			{
				if (_attributes == null)
				{
					throw new InvalidOperationException("Custom attributes were not loaded for this asset.");
				}
				return _attributes.Cast<ICustomAttribute>();
			}
		}

		/// <summary>
		/// The repairs performed on this asset.
		/// </summary>
		public BindingList<Repair> Repairs
		{
			get
			{
				return _repairs;
			}
		}

		/// <summary>
		/// Gets the total cost associated with all repairs performed on this asset.
		/// </summary>
		public decimal TotalRepairCost
		{
			get
			{
				// Only active repairs count. When there are none, the nullable sum gives null,
				// which becomes 0.
				return _repairs.Where(r => r.IsActive).Sum(r => r.Cost) ?? 0;
			}
		}

		/// <summary>
		/// Gets or sets the identifier of the smart tag associated with this asset.
		/// </summary>
		public int? TagID
		{
			get
			{
				return _fields.TagID;
			}
			set
			{
				_fields.TagID = value;
			}
		}

		#endregion

		/// <summary>
		/// Identifies the smart-tag that serves as the primary means of reference between
		/// offline and online data.
		/// </summary>
		/// <param name="tagID">Smart-tag identifier.</param>
		public void Tag(int tagID)
		{
			// Zero is rejected as a tag ID. Tagging saves at once.
			if (tagID == 0)
			{
				throw new ArgumentOutOfRangeException("tagID", tagID, "The tag identifier must not be zero.");
			}

			TagID = tagID;
			Save();
		}

		#region Implementation of IStateful<Identifier>

		Data.Asset.Identifier IStateful<Data.Asset.Identifier>.Identifier
		{
			get
			{
				return new Data.Asset.Identifier(ItemID);
			}
		}

		#endregion

		#region Implementation of IStateful

		/// <summary>
		/// Stores the identifier for the next new asset when offline so conflicts
		/// do not arise when multiple assets need to be created.
		/// </summary>
		private static int _offlineAssetID = Int32.MaxValue;

		#region Mutator and check maps

		/// <summary>
		/// Convert.ChangeType with the invariant culture, so a string such as "3" becomes a byte or
		/// short regardless of device locale. It throws on null for value types and on out-of-range
		/// or unparsable values.
		/// </summary>
		private static T Coerce<T>(object value)
		{
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Null or unparsable input yields null rather than throwing, so a cleared or malformed tag
		/// ID becomes "no tag".
		/// </summary>
		private static int? CoerceNullableInt(object value)
		{
			if (value == null)
			{
				return null;
			}

			int temp;

			if (!int.TryParse(value.ToString(), out temp))
			{
				return null;
			}

			return temp;
		}

		/// <summary>
		/// Keys are matched case-insensitively. A new tracked field must be added to both
		/// FieldChecks and Mutators, and to both New maps, under the same name, or it will either
		/// go unreported or be rejected with "invalid property".
		/// </summary>
		private static readonly IDictionary<string, Func<Data.Asset, object>> FieldChecks =
			new Dictionary<string, Func<Data.Asset, object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Description", f => f.Description },
				{ "IDTagNum", f => f.TagNumber },
				{ "LOTOInstructions", f => f.LotoInstructions },
				{ "Notes", f => f.Notes },
				{ "OwnershipStatus", f => f.OwnershipStatusID },
				{ "PurchasedDay", f => f.PurchasedDay },
				{ "PurchasedFrom", f => f.VendorName },
				{ "PurchasedMonth", f => f.PurchasedMonth },
				{ "PurchasedYear", f => f.PurchasedYear },
				{ "SerialNumber", f => f.SerialNumber },
				{ "Status", f => f.StatusID },
				{ "WarrantyDetails", f => f.WarrantyDetails },
				{ "WhereLocated", f => f.WhereLocated },
				{ "AssetTagID", f => f.TagID }
			};

		private static readonly IDictionary<string, RefAction<Data.Asset, object>> Mutators =
			new Dictionary<string, RefAction<Data.Asset, object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Description", (ref Data.Asset f, object value) => f.Description = Coerce<string>(value) },
				{ "IDTagNum", (ref Data.Asset f, object value) => f.TagNumber = Coerce<string>(value) },
				{ "LOTOInstructions", (ref Data.Asset f, object value) => f.LotoInstructions = Coerce<string>(value) },
				{ "Notes", (ref Data.Asset f, object value) => f.Notes = Coerce<string>(value) },
				{ "OwnershipStatus", (ref Data.Asset f, object value) => f.OwnershipStatusID = Coerce<byte>(value) },
				{ "PurchasedDay", (ref Data.Asset f, object value) => f.PurchasedDay = Coerce<byte>(value) },
				{ "PurchasedFrom", (ref Data.Asset f, object value) => f.VendorName = Coerce<string>(value) },
				{ "PurchasedMonth", (ref Data.Asset f, object value) => f.PurchasedMonth = Coerce<byte>(value) },
				{ "PurchasedYear", (ref Data.Asset f, object value) => f.PurchasedYear = Coerce<short>(value) },
				{ "SerialNumber", (ref Data.Asset f, object value) => f.SerialNumber = Coerce<string>(value) },
				{ "Status", (ref Data.Asset f, object value) => f.StatusID = Coerce<byte>(value) },
				{ "WarrantyDetails", (ref Data.Asset f, object value) => f.WarrantyDetails = Coerce<string>(value) },
				{ "WhereLocated", (ref Data.Asset f, object value) => f.WhereLocated = Coerce<string>(value) },
				{ "AssetTagID", (ref Data.Asset f, object value) => f.TagID = CoerceNullableInt(value) }
			};

		private static readonly IDictionary<string, Func<Data.Asset, object>> NewFieldChecks =
			new Dictionary<string, Func<Data.Asset, object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "MasterItemID", f => f.ProductID },
				{ "BuildingID", f => f.BuildingID },
				{ "Status", f => f.StatusID },
				{ "OwnershipStatus", f => f.OwnershipStatusID },
				{ "Description", f => f.Description },
				{ "SerialNumber", f => f.SerialNumber },
				{ "PurchasedFrom", f => f.VendorName },
				{ "PurchasedMonth", f => f.PurchasedMonth },
				{ "PurchasedDay", f => f.PurchasedDay },
				{ "PurchasedYear", f => f.PurchasedYear },
				{ "WarrantyDetails", f => f.WarrantyDetails },
				{ "WhereLocated", f => f.WhereLocated },
				{ "Notes", f => f.Notes },
				{ "IDTagNum", f => f.TagNumber },
				{ "LOTOInstructions", f => f.LotoInstructions },
				{ "AssetTagID", f => f.TagID }
			};

		private static readonly IDictionary<string, RefAction<Data.Asset, object>> NewMutators =
			new Dictionary<string, RefAction<Data.Asset, object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "MasterItemID", (ref Data.Asset f, object value) => f.ProductID = Coerce<int>(value) },
				{ "BuildingID", (ref Data.Asset f, object value) => f.BuildingID = Coerce<int>(value) },
				{ "Description", (ref Data.Asset f, object value) => f.Description = Coerce<string>(value) },
				{ "IDTagNum", (ref Data.Asset f, object value) => f.TagNumber = Coerce<string>(value) },
				{ "LOTOInstructions", (ref Data.Asset f, object value) => f.LotoInstructions = Coerce<string>(value) },
				{ "Notes", (ref Data.Asset f, object value) => f.Notes = Coerce<string>(value) },
				{ "OwnershipStatus", (ref Data.Asset f, object value) => f.OwnershipStatusID = Coerce<byte>(value) },
				{ "PurchasedDay", (ref Data.Asset f, object value) => f.PurchasedDay = Coerce<byte>(value) },
				{ "PurchasedFrom", (ref Data.Asset f, object value) => f.VendorName = Coerce<string>(value) },
				{ "PurchasedMonth", (ref Data.Asset f, object value) => f.PurchasedMonth = Coerce<byte>(value) },
				{ "PurchasedYear", (ref Data.Asset f, object value) => f.PurchasedYear = Coerce<short>(value) },
				{ "SerialNumber", (ref Data.Asset f, object value) => f.SerialNumber = Coerce<string>(value) },
				{ "Status", (ref Data.Asset f, object value) => f.StatusID = Coerce<byte>(value) },
				{ "WarrantyDetails", (ref Data.Asset f, object value) => f.WarrantyDetails = Coerce<string>(value) },
				{ "WhereLocated", (ref Data.Asset f, object value) => f.WhereLocated = Coerce<string>(value) },
				{ "AssetTagID", (ref Data.Asset f, object value) => f.TagID = CoerceNullableInt(value) }
			};

		#endregion

		/// <summary>
		/// Reading this property has a side effect: it sets _oldFields to _fields. A second read
		/// therefore reports no modifications until the fields change again.
		/// </summary>
		IEnumerable<object> IStateful.State
		{
			get
			{
				var newState = new List<object>();

				// Iterate through fields.

				foreach (var test in NewFieldChecks)
				{
					// New assets report every field as an insertion. Existing assets report only
					// the fields whose old and new values differ by Equals, so boxed values of the
					// same type compare by value.
					if (IsNewID)
					{
						var field = test.Value(_fields);

						newState.Add(FieldChange.CreateForInsertion(test.Key, field));
					}
					else
					{
						// Compare the fields and return the change only if there was a change.

						var oldField = test.Value(_oldFields);
						var newField = test.Value(_fields);

						// Test for a change.

						if (!Equals(oldField, newField))
						{
							newState.Add(FieldChange.CreateForModification(test.Key, oldField, newField));
						}
					}
				}

				// Update the current data.

				_oldFields = _fields;

				// The identifier is part of the state information.

				newState.Add(new Data.Asset.Identifier(ItemID));

				if (_attributes != null)
				{
					newState.AddRange(_attributes.State);
				}

				return newState;
			}
			set
			{
				// The load context exposes the supplied state objects through the Repository
				// queries below. Every step that reads Repository must stay inside this using
				// block.
				using (new LoadContext(value))
				{
					// The supplied state information, not including the identifier, reflects the entire
					// state of the asset. Construct a new instance of the underlying data and provide it
					// with the supplied identifier.

					if (Repository<Data.Asset.Identifier>.Count == 1)
					{
						var identifier = Repository<Data.Asset.Identifier>.Single();

						_fields = new Data.Asset(identifier.AssetID, _fields.ProductID, _fields.ScheduleID, _fields.BuildingID,
							_fields.StatusID, _fields.OwnershipStatusID, _fields.Description, _fields.SerialNumber, _fields.VendorName,
							_fields.PurchasedDay, _fields.PurchasedMonth, _fields.PurchasedYear, _fields.WarrantyDetails, _fields.WhereLocated,
							_fields.Notes, _fields.TagNumber, _fields.LotoInstructions, _fields.TagID);
					}

					// Secondly, iterate through all state information minus the identifier; likely field changes.

					foreach (var change in Repository<FieldChange>.Where(c => !c.IsChild))
					{
						RefAction<Data.Asset, object> mutator;

						// New assets accept the wider NewMutators set, which includes MasterItemID
						// and BuildingID. Existing assets reject those two names and throw, so
						// product and building cannot be changed through synchronisation.
						if (IsNewID)
						{
							if (!NewMutators.TryGetValue(change.Name, out mutator))
							{
								var exception = new InvalidOperationException("An attempt was made to edit an invalid property.");

								exception.Data.Add("PropertyName", change.Name);

								throw exception;
							}
						}
						else
						{
							if (!Mutators.TryGetValue(change.Name, out mutator))
							{
								var exception = new InvalidOperationException("An attempt was made to edit an invalid property.");

								exception.Data.Add("PropertyName", change.Name);

								throw exception;
							}
							// For existing assets the old value is applied to _oldFields as well,
							// so the next read of State compares against the server's view and
							// does not report this incoming change again.
							mutator(ref _oldFields, change.NewValue);
						}

						mutator(ref _fields, change.NewValue);
					}

					// Finally, iterate through any attributes that are available.

					if (_attributes != null)
					{
						// Attribute state is handed over only when at least one field change came
						// in. Otherwise the attributes receive null.
						_attributes.State = Repository<FieldChange>.Any() ? value : null;
					}

					// Adjust pending saves so we can effectively mask the identity swap.

					SynchronizationManager.TransformPendingSaveOperations(new Data.Asset.Identifier(
						_oldFields.AssetID), new Data.Asset.Identifier(ItemID));
					SynchronizationManager.TransformPendingSaveOperations<Data.Asset.Identifier>(IdentifierTransformer);
				}
			}
		}

		/// <summary>
		/// Maps any identifier that carries the old AssetID onto the current one and leaves every
		/// other identifier unchanged.
		/// </summary>
		private Data.Asset.Identifier IdentifierTransformer(Data.Asset.Identifier identifier)
		{
			return identifier.AssetID == _oldFields.AssetID ?
				new Data.Asset.Identifier(_fields.AssetID) : identifier;
		}

		#endregion

		/// <summary>
		/// Creates a new asset of the specified product in the specified building.
		/// </summary>
		public static Asset Create(Manufacturer manufacturer, Product product, Building building)
		{
			if (manufacturer == null)
			{
				throw new ArgumentNullException("manufacturer");
			}
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			if (building == null)
			{
				throw new ArgumentNullException("building");
			}

			// Offline IDs count down from Int32.MaxValue, so the first new asset gets 2147483646,
			// the next 2147483645, and so on. Interlocked.Decrement keeps two concurrent creations
			// from receiving the same number. The state setter later swaps this temporary ID for
			// the one supplied with the loaded identifier.
			var fields = new Data.Asset(Interlocked.Decrement(ref _offlineAssetID), product.ID, null, building.ID,
				(byte)StatusCode.InUse, (byte)Equipment.Asset.OwnershipStatus.Owned, String.Empty, String.Empty, String.Empty,
				0, 0, 0, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, null);

			return new Asset(fields, building, product, manufacturer);
		}

		/// <summary>
		/// Constructs assets from loaded state information.
		/// </summary>
		private sealed class Surrogate : IEntityFactory<Asset>
		{
			[SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "dummy",
				Justification = "This local is only present to ensure that the context facility is available.")]
			public ICollection<Asset> ConstructAll(IEnumerable<object> data, PersistenceOptions options)
			{
				if (options == null)
				{
					throw new ArgumentNullException("options");
				}

				using (new LoadContext(data))
				{
					if (Repository<Data.MasterCategory>.Any())
					{
						ChainCategory.Assemble();
					}

					// Results are ordered by the SortOrder row supplied for each asset.
					// SingleOrDefault yields null when an asset has no sort row, so .SortOrdinal
					// would then throw.
					return Repository<Data.Asset>.Select(a => FromItemID(a.AssetID))
						.OrderBy(a => Repository<Data.Asset.SortOrder>.SingleOrDefault(so => so.AssetID == a.ItemID).SortOrdinal)
						.Where(a => a.HasCategory)
						.ToList();
				}
			}
		}
	}
}
