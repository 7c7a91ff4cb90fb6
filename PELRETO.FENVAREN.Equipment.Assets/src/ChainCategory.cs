using System;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment.Data;
using CategoryData = PELRETO.FENVAREN.Equipment.Data.Category;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     Describes a type of asset or mrchandise, as associated with a business chain.
    /// </summary>
    [Serializable, Persistent]
    internal sealed class ChainCategory : Category
    {
        private readonly MasterCategory _master;
        private readonly CategoryData _fields;

        /// <summary>
        /// Registers the surrogate so the persistence layer constructs chain categories through it.
        /// </summary>
        static ChainCategory()
        {
            EntityFactory.Register(new Surrogate());
        }

        /// <summary>
        ///     Iniitalizes a new instance of the <see cref="ChainCategory"/> class.
        /// </summary>
        /// <param name="fields">The database fields for the category.</param>
        /// <param name="masterLink">
        ///     A structure containing the master catgory identifier to associate with the chain category.
        ///     This identifier must not be null, and the master category itself must not be a virtual entity.
        /// </param>
        /// <remarks>
        ///     This constructor is used by the repository to activate entities based on query results.
        /// </remarks>
        private ChainCategory(ref CategoryData fields, MasterCatToChainCat masterLink)
        {
            if (fields.CategoryID == 0)
                throw new ArgumentOutOfRangeException("fields", "The category identifier must not be zero.");

            _fields = fields;
            // Inferred dependency: the master cateogry set must already be loaded.
            _master = MasterCategory.FromID(masterLink.MasterCategoryID);

            // Only active categories that are not already cached are added, so loading the same
            // set twice does not duplicate entries.
            if (IsActive && (FromID(ID) == null))
                Repository<ChainCategory>.Add(this);
        }

        internal static void LoadFromChain(int chainID)
        {
            PersistenceManager<ChainCategory>.LoadSet(new CategoryData.FromChainCriteria(chainID));
        }

        /// <summary>
        ///     Finds all category definitions and buils them.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
            MessageId = "PELRETO.FENVAREN.Equipment.ChainCategory",
            Justification = "The entity adds itself to the repository upon construction.")]
        internal static void Assemble()
        {
            // Master categories must exist before construction, because the constructor resolves
            // its master by ID.
            MasterCategory.Assemble();

            // The results are discarded because each constructor registers itself in the
            // repository.
            Repository<CategoryData>.ForEach(c => new ChainCategory(ref c,
                                                                    Repository<MasterCatToChainCat>.FirstOrDefault(
                                                                        mccc => mccc.CategoryID == c.CategoryID)));
        }

        /// <summary>
        ///     Finds a category definition by its unique identifier.
        /// </summary>
        private static ChainCategory FromID(int id)
        {
            return Repository<ChainCategory>.FirstOrDefault(c => c.ID == id);
        }

        /// <summary>
        /// Returns null when the chain has no category for that master.
        /// </summary>
        internal static ChainCategory FromMasterCategoryID(int masterCategoryID, int chainID)
        {
            return
                Repository<ChainCategory>.FirstOrDefault(
                    c => c.Master.ID == masterCategoryID && c.ChainID == chainID);
        }

        private int ID
        {
            get { return _fields.CategoryID; }
        }

        /// <summary>
        ///     Gets the name of the inventory category.
        /// </summary>
        public override string Name
        {
            get { return _fields.Name; }
        }

        internal int ChainID
        {
            get { return _fields.ChainBusinessUnitID; }
        }

        internal override MasterCategory Master
        {
            get { return _master; }
        }

        private bool IsActive
        {
            // A category whose master cannot be found is treated as inactive, and so is any status
            // other than 1.
            get { return _fields.Status == 1 && (Master != null); }
        }

        /// <summary>
        ///     A persistent definition needed for the repository.
        /// </summary>
        private sealed class Surrogate : IEntityFactory<ChainCategory>
        {
            public System.Collections.Generic.ICollection<ChainCategory> ConstructAll(
                System.Collections.Generic.IEnumerable<object> data, PersistenceOptions options)
            {
                // The load context wraps the incoming data so the repository queries inside read
                // from it during construction.
                using (new LoadContext(data))
                {
                    MasterCategory.Assemble();
                    // SingleOrDefault throws if a category has more than one master link; every
                    // category is returned, while only active ones are cached.
                    return
                        Repository<CategoryData>.Select(
                            fields =>
                            new ChainCategory(ref fields,
                                              Repository<MasterCatToChainCat>.SingleOrDefault(
                                                  mccc => mccc.CategoryID == fields.CategoryID)))
                            .ToList();
                }
            }
        }
    }
}
