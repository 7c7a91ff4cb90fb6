/*
 * Serves the cached work order codes to the persistence layer as one list, while DataManager has
 * it installed as the loader for Codes.
 */
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.WorkOrders.Data;

namespace AndroidFENVAREN.Services.Cache
{
    public class LocalWorkOrderCodesLoader : ILoader<Codes.Identifier>
	{
		private readonly LocalDataContext localData;

		public LocalWorkOrderCodesLoader(LocalDataContext localData)
        {
            this.localData = localData;
        }

		/// <summary>
		/// Ignores criteria and options. It returns the cached categories as they are, followed by
		/// statuses and then priorities, which are rebuilt from their byte keys and names with
		/// false as the third argument.
		/// </summary>
		public IEnumerable<object> Load(Codes.Identifier criteria, PersistenceOptions options)
        {
            var codes = new List<object>();
            codes.AddRange(localData.WorkOrderCategories.Cast<object>());
			codes.AddRange(localData.WorkOrderStatuses.Select(kvp => new Status(kvp.Key, kvp.Value, false)).Cast<object>());
			codes.AddRange(localData.WorkOrderPriorities.Select(kvp => new Priority(kvp.Key, kvp.Value, false)).Cast<object>());

			return codes;                
		}
	}
}
