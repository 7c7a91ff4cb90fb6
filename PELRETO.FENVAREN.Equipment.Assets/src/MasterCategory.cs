using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>
	/// A category shared by all chains, with the custom attributes its assets carry.
	/// </summary>
	[Serializable]
	internal sealed class MasterCategory
	{
		private readonly Data.MasterCategory _fields;
		private readonly IList<CustomAttribute> _customAttributes;

		private MasterCategory(Data.MasterCategory fields, IEnumerable<CustomAttribute> customAttributes)
		{
			_fields = fields;
			_customAttributes = customAttributes.Where(a => a.MasterCategoryID == fields.MasterCategoryID).ToList();
		}

		/// <summary>
		/// Builds the master categories of the load context and keeps them for the current
		/// operation context, with those of earlier loads that it does not hold (the chain
		/// categories cached from earlier loads refer to them).
		/// </summary>
		internal static void Assemble()
		{
			var customAttributes = CustomAttribute.Assemble().ToList();
			var all = Repository<Data.MasterCategory>.Select(f => new MasterCategory(f, customAttributes)).ToList();
			var earlier = OperationContext<List<MasterCategory>>.Item;
			if (earlier != null)
				all.AddRange(earlier.Where(e => all.All(m => m.ID != e.ID)));

			OperationContext<List<MasterCategory>>.Item = all;
			CustomAttribute.RebuildCache(all);
		}

		/// <summary>Returns null for an unknown ID or before any set was assembled.</summary>
		internal static MasterCategory FromID(int id)
		{
			var all = OperationContext<List<MasterCategory>>.Item;

			return all == null ? null : all.FirstOrDefault(m => m.ID == id);
		}

		internal int ID { get { return _fields.MasterCategoryID; } }

		internal CategoryType Type { get { return (CategoryType)_fields.CategoryType; } }

		internal IEnumerable<CustomAttribute> CustomAttributes { get { return _customAttributes; } }
	}
}
