/*
 * Wraps a Data.Procedure record fetched by ID through Repository.Single and looks up its Building
 * once, in the constructor. A Procedure therefore keeps the Building found at construction instead
 * of fetching it on each read.
 */
using System;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Customers;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>A series of actions performed in a building to test its equipment.</summary>
	[Serializable]
	public sealed class Procedure
	{
		private readonly Data.Procedure _fields;
		private readonly Building _building;

		private Procedure(Data.Procedure fields)
		{
			_fields = fields;
			_building = Building.FromID(fields.BuildingID);
		}

		public static Procedure FromProcedureID(int procedureID)
		{
			return new Procedure(Repository<Data.Procedure>.Single(p => p.ProcedureID == procedureID));
		}

		public int ProcedureID { get { return _fields.ProcedureID; } }

		public Building Building { get { return _building; } }
	}
}
