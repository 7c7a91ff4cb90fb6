using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELRETO.FENVAREN.Customers.Data;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Validation;

namespace PELRETO.FENVAREN.Customers
{
	/// <summary>
	///   A business unit.
	/// </summary>
	[Serializable]
	public class BusinessUnit : IBusinessUnitBreadcrumb, INotifyPropertyChanged, IValidating, IEquatable<BusinessUnit>
	{
		/// <summary>
		///   A business unit type.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
		[SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32")]
		[SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
		public enum Type_Code : byte
		{
			/// <summary>
			///   Chain.
			/// </summary>
			Chain = 8,

			/// <summary>
			///   Division.
			/// </summary>
			Division,

			/// <summary>
			///   Region.
			/// </summary>
			Region,

			/// <summary>
			///   Location.
			/// </summary>
			Location
		}

		/// <summary>
		///   The "building" name used for null <see cref="ITaskInstance.Building" /> values,
		///   when formatted using a <see cref="NameFormatter" />.
		/// </summary>
		private const string NullBuildingName = "Campus Task";

		/// <summary>
		///   The underlying data value.
		/// </summary>
		private readonly Data.BusinessUnit _fields;

		/// <summary>
		///   The parent business unit.
		/// </summary>
		private readonly BusinessUnit _parent;

		/// <summary>
		///   The distinct names of the buildings that have task instances associated with this business unit.
		/// </summary>
		private IEnumerable<string> _distinctBuildings;

		/// <summary>
		///   Whether or not to filter by building name.
		/// </summary>
		private bool _useBuildingFilter;

		/// <summary>
		///   The validation manager for this object.
		/// </summary>
		[NonSerialized]
		private IValidating _validationManager;

		static BusinessUnit()
		{
			// The static constructor registers the factory before the type is first used, so the
			// persistence manager can build BusinessUnit instances.
			EntityFactory.Register(new Surrogate());
		}

		internal BusinessUnit(Data.BusinessUnit fields, BusinessUnit parent = null)
		{
			_fields = fields;
			_parent = parent;
		}

		/// <summary>
		///   Load a business unit.
		/// </summary>
		/// <param name="businessUnitID">
		///   The business unit identifier.
		///   If <c>null</c>, the method returns <c>null</c>.
		/// </param>
		/// <param name="isMobile">
		///   Whether or not the mobile web site is requesting the business unit.
		///   If <c>null</c>, no dashboard data will be provided with the business unit.
		/// </param>
		/// <returns>The associated business unit, if found.</returns>
		/// <remarks>
		///   <para>Dashboard data is only loaded when filters are applied.</para>
		/// </remarks>
		public static BusinessUnit Load(int? businessUnitID, bool? isMobile = null)
		{
			// A null identifier returns null without querying the store.
			if (businessUnitID == null)
			{
				return null;
			}

			var criteria = new Data.BusinessUnit.Identifier(businessUnitID.Value);
			var options = new PersistenceOptions();
			// The flag is passed even when null. A null flag means no dashboard data is loaded.
			options.Add("IsMobile", isMobile);
			return PersistenceManager<BusinessUnit>.LoadEntity(criteria, options);
		}

		/// <summary>
		/// Load a business unit.
		/// </summary>
		/// <param name="businessUnitID">The business unit identifier. If <c>null</c>, the method returns <c>null</c>.</param>
		/// <returns>The associated business unit, if found.</returns>
		public static BusinessUnit Load(int? businessUnitID)
		{
			return Load(businessUnitID, null);
		}

		/// <summary>
		///   Load a business unit.
		/// </summary>
		/// <param name="businessUnitID">
		///   The business unit identifier.
		///   If <c>null</c>, the method returns <c>null</c>.
		/// </param>
		/// <param name="personID">
		///   This parameter is ignored.
		/// </param>
		/// <returns>The associated business unit, if found.</returns>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "personID", Justification = "This method is obsolete.")]
		[Obsolete("Remove the personID parameter since that is now a part of the security context.")]
		public static BusinessUnit Load(int? businessUnitID, int personID)
		{
			// personID is ignored.
			return Load(businessUnitID);
		}

		internal static IEnumerable<BusinessUnit> Construct(IEnumerable<Object> data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			// The load context stays open for the whole enumeration so that the repository reads
			// below see the data. It is disposed when the caller finishes or abandons the loop.
			using (var context = new LoadContext(data))
			{
				foreach (var buFields in Repository<Data.BusinessUnit>.All())
				{
					yield return ConstructFromContext(buFields);
				}
			}
		}

		private static BusinessUnit ConstructFromContext(Data.BusinessUnit buFields)
		{
			// The stored byte is cast straight to the enum, so values outside 8 to 11 reach the
			// default branch and yield null entries.
			switch ((Type_Code)buFields.BusinessUnitTypeID)
			{
				case Type_Code.Chain:
					{
						var c = Repository<Data.Chain>.SingleOrDefault(o => o.ChainBusinessUnitID == buFields.BusinessUnitID);
						return (c == null) ? new BusinessUnit(buFields) : new Chain(c, buFields);
					}
				case Type_Code.Division:
					{
						return new Division(buFields);
					}
				case Type_Code.Region:
					{
						return new Region(buFields);
					}
				case Type_Code.Location:
					{
						var f = Repository<Facility>.SingleOrDefault(o => o.FacilityID == buFields.BusinessUnitID);
						return (f == null) ? new BusinessUnit(buFields) : new Location(f, buFields);
					}
				default:
					{
						//
						// Can't throw here without making the dashboard fail.
						//
						return null;
					}
			}
		}

		public static ICollection<BusinessUnit> Assemble()
		{
			var ancestries = Repository<Data.BusinessUnitAncestry>.All().ToList();
			// Null rather than an empty list tells the surrogate to fall back to building units
			// one by one, without parents.
			if (!ancestries.Any())
			{
				return null;
			}

			var list = new List<BusinessUnit>();
			foreach (var buEntity in ancestries)
			{
				// The row is copied to a local so that each lambda below captures this iteration's
				// row rather than the shared loop variable.
				var ancestry = buEntity;
				// Each ancestry row yields one unit for its deepest filled level, wrapped over its
				// ancestors. For example, chain 5, division 12, no region and facility 40 give
				// Location 40, whose parent is Division 12, whose parent is Chain 5. The steps
				// must run chain, division, region, facility because each wraps the previous
				// result as its parent. First throws if the referenced business unit row is
				// absent.
				var bu = Repository<Data.BusinessUnit>.First(o => o.BusinessUnitID == ancestry.ChainID);
				var chain = Repository<Data.Chain>.FirstOrDefault(o => o.ChainBusinessUnitID == ancestry.ChainID);
				var result = (chain != null) ? new Chain(chain, bu) : new BusinessUnit(bu, null);
				if (ancestry.DivisionID != null)
				{
					var division = Repository<Data.BusinessUnit>.First(o => o.BusinessUnitID == ancestry.DivisionID);
					result = new Division(division, result);
				}

				if (ancestry.RegionID != null)
				{
					var region = Repository<Data.BusinessUnit>.First(o => o.BusinessUnitID == ancestry.RegionID);
					result = new Region(region, result);
				}

				if (ancestry.FacilityID != null)
				{
					var location = Repository<Data.BusinessUnit>.First(o => o.BusinessUnitID == ancestry.FacilityID);
					var facility = Repository<Facility>.FirstOrDefault(o => o.FacilityID == ancestry.FacilityID);
					result = (facility != null)
						? new Location(facility, location, result)
						: new BusinessUnit(location, result);
				}

				list.Add(result);
			}

			return list;
		}

		/// <summary>
		///   Search for business units by name.
		/// </summary>
		/// <param name="query">A query.</param>
		/// <returns>Business units.</returns>
		public static IEnumerable<BusinessUnit> Search(string query)
		{
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}

			// A whitespace-only query returns an empty result without querying the store.
			if (String.IsNullOrWhiteSpace(query))
			{
				return new BusinessUnit[0];
			}

			var criteria = new Data.BusinessUnit.FromNameSearchCriteria(query);
			return PersistenceManager<BusinessUnit>.LoadSet(criteria);
		}

		/// <summary>
		///   Gets a hash code for this object.
		/// </summary>
		/// <returns>A hash code.</returns>
		public override int GetHashCode()
		{
			// Identity is the identifier alone. Units of different classes with the same
			// identifier compare equal and hash alike.
			return BusinessUnitID;
		}

		/// <summary>
		///   Determines whether or not a given object is equal to this instance.
		/// </summary>
		/// <param name="obj">The other object.</param>
		/// <returns><c>true</c> if the two objects are equal; otherwise, <c>false</c>.</returns>
		public override bool Equals(Object obj)
		{
			return Equals(obj as BusinessUnit);
		}

		/// <summary>
		///   Determines whether or not a given business unit is equal to this instance.
		/// </summary>
		/// <param name="other">The other business unit.</param>
		/// <returns><c>true</c> if the two business units are equal; otherwise, <c>false</c>.</returns>
		public bool Equals(BusinessUnit other)
		{
			return other != null && other.BusinessUnitID == BusinessUnitID;
		}

		/// <summary>
		///   Converts the value of this instance to its equivalent string representation.
		/// </summary>
		/// <returns>A string representation formatted in a friendly manner.</returns>
		/// <remarks>
		///   <para>Useful for debugging, but otherwise shouldn't be used.</para>
		/// </remarks>
		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "[{0} #{1}] {2}", Type, BusinessUnitID, Name);
		}

		/// <summary>
		/// Division and region labels can be renamed per chain. They fall back to the level name
		/// when the chain gives none.
		/// </summary>
		private static string TypeNameImpl(Chain chain, Type_Code type)
		{
			if (chain == null && (type == Type_Code.Division || type == Type_Code.Region))
			{
				throw new ArgumentNullException("chain");
			}

			switch (type)
			{
				case Type_Code.Chain:
					{
						return "Chain";
					}
				case Type_Code.Division:
					{
						return chain.DivisionTypeName ?? "Division";
					}
				case Type_Code.Region:
					{
						return chain.RegionTypeName ?? "Region";
					}
				case Type_Code.Location:
					{
						return "Location";
					}
				default:
					{
						throw new InvalidOperationException("An unexpected type code was encountered.");
					}
			}
		}

		/// <summary>
		///   Gets the business unit's identifier.
		/// </summary>
		public int BusinessUnitID
		{
			get { return _fields.BusinessUnitID; }
		}

		/// <summary>
		///   Gets the business unit's name.
		/// </summary>
		public string Name
		{
			get { return _fields.Name; }
		}

		/// <summary>
		///   Gets the business unit's type.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public Type_Code Type
		{
			get { return (Type_Code)_fields.BusinessUnitTypeID; }
		}

		/// <summary>
		///   Gets the business unit's type name.
		/// </summary>
		public string TypeName
		{
			get { return TypeNameImpl(Chain, Type); }
		}

		/// <summary>
		///   Gets the business unit's parent.
		/// </summary>
		public BusinessUnit Parent
		{
			get { return _parent; }
		}

		/// <summary>
		///   Gets the business unit's parent's identifier,
		///   or <c>null</c> if there is no parent.
		/// </summary>
		public int? ParentBusinessUnitID
		{
			get { return (Parent != null) ? (int?)Parent.BusinessUnitID : null; }
		}

		/// <summary>
		///   Gets the chain associated with this business unit.
		/// </summary>
		public Chain Chain
		{
			// This is null when the top of the ancestry is not a Chain instance.
			get { return (this as Chain) ?? ((Parent != null) ? Parent.Chain : null); }
		}

		/// <summary>
		///   Gets the chain business unit associated with this business unit.
		/// </summary>
		public BusinessUnit ChainBusinessUnit
		{
			// This tests the type code rather than the class, so a chain unit that lacks a Chain
			// record is still found.
			get { return (Type == Type_Code.Chain) ? this : ((Parent != null) ? Parent.ChainBusinessUnit : null); }
		}

		/// <summary>
		///   Gets the division business unit associated with this business unit.
		/// </summary>
		public BusinessUnit DivisionBusinessUnit
		{
			get
			{
				// This relies on the enum order Chain < Division < Region < Location (8 to 11). A
				// chain has no division, and a region or location reaches its division through its
				// parents.
				return (Type < Type_Code.Division) ? null : (Type == Type_Code.Division) ? this : (Parent != null) ? Parent.DivisionBusinessUnit : null;
			}
		}

		/// <summary>
		///   Gets the region business unit associated with this business unit.
		/// </summary>
		public BusinessUnit RegionBusinessUnit
		{
			get { return (Type < Type_Code.Region) ? null : (Type == Type_Code.Region) ? this : ((Parent != null) ? Parent.RegionBusinessUnit : null); }
		}

		/// <summary>
		///   Gets the location business unit associated with this business unit.
		/// </summary>
		public BusinessUnit LocationBusinessUnit
		{
			// Location is the bottom level, so there is no parent to search.
			get { return (Type < Type_Code.Location) ? null : (Type == Type_Code.Location) ? this : null; }
		}

		private IEnumerable<BusinessUnit> ParentHierarchy
		{
			// The result runs from the root down to this unit. For example, Chain, Division,
			// Location gives [Chain, Division, Location].
			get { return (Parent != null) ? Parent.ParentHierarchy.Concat(new[] { this }) : new[] { this }; }
		}

		private Type_Code NextLevelType
		{
			get
			{
				switch (Type)
				{
					case Type_Code.Chain:
						{
							// Levels a chain does not use are skipped, so a chain without
							// divisions goes straight to locations.
							return (Chain != null && Chain.HasDivisions) ? Type_Code.Division : Type_Code.Location;
						}
					case Type_Code.Division:
						{
							return (Chain != null && Chain.HasRegions) ? Type_Code.Region : Type_Code.Location;
						}
					case Type_Code.Region:
						{
							return Type_Code.Location;
						}
					case Type_Code.Location:
						{
							throw new InvalidOperationException("This is the bottom of the business unit hierarchy.");
						}
					default:
						{
							throw new InvalidOperationException("An unexpected type code was encountered.");
						}
				}
			}
		}

		private string NextLevelTypeName
		{
			get { return TypeNameImpl(Chain, NextLevelType); }
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		bool IBusinessUnitBreadcrumb.BreadcrumbIsHyperlink
		{
			get { return true; }
		}

		private IEnumerable<IBusinessUnitBreadcrumb> Breadcrumbs
		{
			get
			{
				// Any level above Location gets a trailing non-link crumb naming the next level
				// down. For example, a division in a chain with regions gives [Chain, Division,
				// Region placeholder].
				var array = ParentHierarchy.Cast<IBusinessUnitBreadcrumb>().ToArray();
				if (Type != Type_Code.Location)
				{
					var last = (BusinessUnit)array.Last();
					array = array.Concat(new IBusinessUnitBreadcrumb[]
					{
						new LastBreadcrumb
						{
							Type = last.NextLevelType,
							TypeName = last.NextLevelTypeName
						}
					}).ToArray();
				}

				return array;
			}
		}

		internal static IEnumerable<IBusinessUnitBreadcrumb> GetBreadcrumbs(int? originalBusinessUnitID,
		                                                                    BusinessUnit parent,
		                                                                    ref Type_Code? initialLevel,
		                                                                    IEnumerable<BusinessUnit> descendants)
		{
			//
			// NOTE: This method relies on the fact that the descendants will always
			// be given when navigating *from a chain* down, which is currently
			// the only time when the parent breadcrumbs will be truncated.
			//
			if (parent == null)
			{
				// With no parent there is nothing to walk, so the trail is one non-link crumb
				// named after the enum value "Chain", not a chain-specific name.
				return new IBusinessUnitBreadcrumb[]
				{
					new LastBreadcrumb
					{
						Type = Type_Code.Chain,
						TypeName = Type_Code.Chain.ToString()
					}
				};
			}

			var breadcrumbs = parent.Breadcrumbs;
			if (descendants == null || !descendants.Any())
			{
				return breadcrumbs;
			}

			// With no original unit, the trail collapses to one non-link crumb for the
			// descendants' level. That level is written back through initialLevel, so a later call
			// can trim crumbs above it.
			if (originalBusinessUnitID == null)
			{
				var level = descendants.First().Type;
				var typeName = level.ToString();
				if (breadcrumbs != null)
				{
					// The parent's trail supplies the chain-specific name for that level, for
					// example a custom division name. Otherwise the enum name is kept.
					var breadcrumb = breadcrumbs.FirstOrDefault(bc => bc.Type == level);
					if (breadcrumb != null)
					{
						typeName = breadcrumb.TypeName;
					}
				}

				initialLevel = level;
				return new IBusinessUnitBreadcrumb[]
				{
					new LastBreadcrumb
					{
						Type = level,
						TypeName = typeName
					}
				};
			}

			// A ref parameter cannot be captured by a lambda, so the level is copied first. If
			// initialLevel is null, the lifted comparison bc.Type < null is false for every crumb,
			// so nothing is skipped.
			var l = initialLevel;
			return breadcrumbs.SkipWhile(bc => bc.Type < l).ToArray();
		}

		/// <summary>
		///   Gets whether or not the dashboard data is loaded.
		/// </summary>
		public bool IsDashboardDataLoaded
		{
			get { return _fields.IsDashboardDataLoaded; }
		}

		/// <summary>
		///   Verify that the dashboard data has been loaded into this object.
		/// </summary>
		protected void VerifyDashboardDataIsAvailable()
		{
			if (!IsDashboardDataLoaded)
			{
				throw new InvalidOperationException("The dashboard data has not been loaded.");
			}
		}

		/// <summary>
		///   Gets the count of overdue task instances within the business unit.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The dashboard data has not been loaded.</exception>
		public Int32 OverdueTaskInstanceCount
		{
			get
			{
				VerifyDashboardDataIsAvailable();
				return _fields.OverdueTaskInstanceCount;
			}
		}

		/// <summary>
		/// Gets whether or not the business unit has overdue tasks.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The dashboard data has not been loaded.</exception>
		public Boolean HasOverdueTasks
		{
			// Reading this throws when the dashboard data is not loaded, because it goes through
			// the count getter.
			get { return OverdueTaskInstanceCount != 0; }
		}

		/// <summary>
		///   Gets the overdue task instance count for overdue tasks of type <see cref="Regulatory.Requirement" />.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The dashboard data has not been loaded.</exception>
		public Int32 OverdueRegulatoryTICount
		{
			get
			{
				VerifyDashboardDataIsAvailable();
				return _fields.OverdueRegulatoryTICount;
			}
		}

		/// <summary>
		/// Gets whether or not the business unit has overdue tasks of type <see cref="Regulatory.Requirement" />.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">The dashboard data has not been loaded.</exception>
		public Boolean HasOverdueRegulatoryTasks
		{
			get { return OverdueRegulatoryTICount != 0; }
		}

		/// <summary>
		///   Gets the number of locations within the business unit.
		/// </summary>
		public Int32 LocationCount
		{
			get { return _fields.FacilityCount; }
		}

		/// <summary>
		///   Gets the distinct names of the buildings that have task instances associated with this business unit.
		/// </summary>
		public IEnumerable<string> DistinctBuildingNames
		{
			get
			{
				// The list is built once per instance and cached. The null-building name always
				// comes first, and Union drops duplicates, so a real building with that name
				// appears only once.
				return _distinctBuildings ?? (_distinctBuildings = new[] { NullBuildingName }.Union(
					from building in PersistenceManager.LoadData(new Data.BuildingName.FromBusinessUnitCriteria(BusinessUnitID)).OfType<Data.BuildingName>()
					select building.Name).ToList());
			}
		}

		private string _selectedBuildingName = NullBuildingName;

		/// <summary>
		///   Gets or sets the selected building name.
		/// </summary>
		public string SelectedBuildingName
		{
			get { return _selectedBuildingName; }
			set
			{
				// While the filter is off, assignments are silently ignored. Otherwise the value
				// must be in the building list, and checking it may trigger the building load.
				if (!UseBuildingFilter)
				{
					return;
				}

				if (!DistinctBuildingNames.Contains(value))
				{
					throw new ArgumentOutOfRangeException("value", value, "The building name is invalid.");
				}

				_selectedBuildingName = value;
			}
		}

		/// <summary>
		///   Gets or sets whether or not to filter by building name.
		/// </summary>
		public bool UseBuildingFilter
		{
			get
			{
				return _useBuildingFilter;
			}
			set
			{
				_useBuildingFilter = value;
				RaisePropertyChanged("UseBuildingFilter");
				// The list and the selection are announced only when the filter is turned on, in
				// that order, so bound views can refresh the choices before the current pick. The
				// first notification is raised even if the value did not change.
				if (value)
				{
					RaisePropertyChanged("DistinctBuildingNames");
					RaisePropertyChanged("SelectedBuildingName");
				}
			}
		}

		/// <summary>
		///   Gets the validation manager for this object.
		/// </summary>
		protected IValidating ValidationManager
		{
			get
			{
				// The manager is built on first use. Because the field is not serialized, a
				// deserialized instance rebuilds it here. The trailing names list the properties
				// each rule depends on.
				return _validationManager ?? (_validationManager = new ValidationManager(
					new Rule(this, "The identifier must not be zero.", IdentifierIsNotZero, "BusinessUnitID"),
					new Rule(this, "The name must not be blank.", NameIsNotBlank, "Name"),
					new Rule(this, "Chains must not have parent business units.", ChainsHaveNoParents, "Type", "Parent"),
					new Rule(this, "The overdue task instance count must not be negative.", OverdueTaskInstanceCountIsNotNegative, "IsDashboardDataLoaded", "OverdueTaskInstanceCount"),
					new Rule(this, "The overdue regulatory requirement task instance count must not be negative.", OverdueRegulatoryTaskInstanceCountIsNotNegative, "IsDashboardDataLoaded", "OverdueRegulatoryTICount"),
					new Rule(this, "There cannot be more overdue regulatory requirement task instances than the total number of overdue task instances.", OverdueTICountIncludesRegulatory, "IsDashboardDataLoaded", "OverdueRegulatoryTICount", "OverdueTaskInstanceCount"),
					new Rule(this, "The location count must not be negative.", LocationCountIsNotNegative, "IsDashboardDataLoaded", "LocationCount")));
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Child types can use the protected ValidationManager property to access this functionality.")]
		bool IValidating.IsValid
		{
			get { return ValidationManager.IsValid; }
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Child types can use the protected ValidationManager property to access this functionality.")]
		IEnumerable<Rule> IValidating.Rules
		{
			get { return ValidationManager.Rules; }
		}

		private bool IdentifierIsNotZero()
		{
			return BusinessUnitID != 0;
		}

		private bool NameIsNotBlank()
		{
			// TrimEnd makes a whitespace-only name count as blank.
			return (Name != null) && (Name.TrimEnd().Length > 0);
		}

		private bool ChainsHaveNoParents()
		{
			return (Type != Type_Code.Chain)
				|| (Parent == null);
		}

		private bool OverdueTaskInstanceCountIsNotNegative()
		{
			// Each dashboard rule passes when the data is not loaded, because the count getters
			// would throw rather than return a value.
			return (!IsDashboardDataLoaded) || (OverdueTaskInstanceCount >= 0);
		}

		private bool OverdueRegulatoryTaskInstanceCountIsNotNegative()
		{
			return (!IsDashboardDataLoaded) || (OverdueRegulatoryTICount >= 0);
		}

		private bool OverdueTICountIncludesRegulatory()
		{
			return (!IsDashboardDataLoaded) || (OverdueRegulatoryTICount <= OverdueTaskInstanceCount);
		}

		private bool LocationCountIsNotNegative()
		{
			return (!IsDashboardDataLoaded) || (LocationCount >= 0);
		}

		/// <summary>
		///   Raised when a property value changes.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		///   Raise the <see cref="PropertyChanged" /> event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has been changed.</param>
		private void RaisePropertyChanged(string propertyName)
		{
			// The handler is copied to a local so that an unsubscribe between the null check and
			// the call cannot leave it null.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		///   The result of breadcrumb navigation at offset zero
		///   of a breadcrumb navigation list.
		/// </summary>
		private struct LastBreadcrumb : IBusinessUnitBreadcrumb
		{
			public Int32? ParentBusinessUnitID
			{
				get { return null; }
			}

			public Type_Code Type
			{
				get;
				internal set;
			}

			public String TypeName
			{
				get;
				internal set;
			}

			public String Name
			{
				get { return null; }
			}

			public bool BreadcrumbIsHyperlink
			{
				get { return false; }
			}
		}

		#region Surrogate

		private sealed class Surrogate : IEntityFactory<BusinessUnit>
		{
			public ICollection<BusinessUnit> ConstructAll(IEnumerable<Object> data, PersistenceOptions options)
			{
				using (new LoadContext(data))
				{
					// Both paths read through the repository, so they must run while this load
					// context is open. The fallback can put null entries in the list for unknown
					// type codes.
					return Assemble() ?? Repository<Data.BusinessUnit>.Select(ConstructFromContext).ToList();
				}
			}
		}

		#endregion
	}
}
