/*
 * Serves program features from a cached LocalDataContext to the persistence layer while
 * DataManager has it installed as the loader for ProgramFeature identifiers.
 */
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Scheduling.Data;

namespace AndroidFENVAREN.Services.Cache
{
    public class LocalProgramFeaturesLoader : ILoader<ProgramFeature.Identifier>
    {
        private readonly LocalDataContext localData;

        public LocalProgramFeaturesLoader(LocalDataContext localData)
        {
            this.localData = localData;
        }

        /// <summary>
        /// Ignores criteria and options and returns every cached feature, building a new
        /// ProgramFeature from each key and value on every call.
        /// </summary>
        public IEnumerable<object> Load(ProgramFeature.Identifier criteria, PersistenceOptions options)
        {
            return localData.ProgramFeatures.Select(pf => new ProgramFeature(pf.Key, pf.Value)).Cast<object>().ToList();
        }
    }
}
