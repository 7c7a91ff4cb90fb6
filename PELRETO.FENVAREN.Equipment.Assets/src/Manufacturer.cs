/*
 * Construct uses Repository.Single to fetch the Data.Manufacturer record with the matching ID and
 * wraps it, exposing only its Name.
 */
using System;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>Represents the maker of a product.</summary>
	[Serializable]
	public sealed class Manufacturer
	{
		private readonly Data.Manufacturer _fields;

		private Manufacturer(Data.Manufacturer fields)
		{
			_fields = fields;
		}

		internal static Manufacturer Construct(int manufacturerID)
		{
			return new Manufacturer(Repository<Data.Manufacturer>.Single(m => m.ManufacturerID == manufacturerID));
		}

		public string Name { get { return _fields.Name; } }
	}
}
