/*
 * Loads every ProgramFeature record once, on first read, into a static map from program ID to name
 * that later reads reuse.
 */
using System.Linq;
using System.Collections.Generic;

using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Scheduling.Data;

namespace PELRETO.FENVAREN.Scheduling
{
	public static class Codes
	{
		public static IDictionary<int, string> ProgramFeatures
		{
			get { return _programs ??
				(_programs = PersistenceManager.LoadData<ProgramFeature.Identifier>()
				.OfType<ProgramFeature>()
				.ToDictionary(s => s.ProgramID, s => s.Name)); }
		}

		private static IDictionary<int, string> _programs;
	}
}
