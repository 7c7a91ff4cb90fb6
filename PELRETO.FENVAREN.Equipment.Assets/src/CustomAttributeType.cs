using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>The kind of value a custom attribute holds.</summary>
	[Serializable]
	public sealed class CustomAttributeType
	{
		private readonly Data.CustomAttributeType _fields;

		private CustomAttributeType(Data.CustomAttributeType fields)
		{
			_fields = fields;
		}

		/// <summary>
		/// Builds the attribute types of the load context and keeps them for the current operation
		/// context, replacing the previous set.
		/// </summary>
		internal static void Assemble()
		{
			OperationContext<List<CustomAttributeType>>.Item =
				Repository<Data.CustomAttributeType>.Select(f => new CustomAttributeType(f)).ToList();
		}

		/// <summary>Returns null for an unknown ID or before any set was assembled.</summary>
		internal static CustomAttributeType FromID(byte id)
		{
			var all = OperationContext<List<CustomAttributeType>>.Item;

			return all == null ? null : all.FirstOrDefault(t => t._fields.CustomAttributeTypeID == id);
		}
	}
}
