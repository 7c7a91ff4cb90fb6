using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment.Data;
using CategoryData = PELRETO.FENVAREN.Equipment.Data.Category;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     Defines a category of inventory items.
    /// </summary>
    [Serializable]
    public abstract class Category
    {
        /// <summary>
        ///     Gets the name of the category. Names may not be unique.
        /// </summary>
        public abstract string Name { get; }

        internal abstract MasterCategory Master { get; }

        /// <summary>
        ///     Gets custom attributes defined for all assets using this category.
        /// </summary>
        public IEnumerable<ICustomAttribute> CustomAttributes
        {
            // Every chain category shares the attribute set of its master category.
            get { return Master.CustomAttributes.Cast<ICustomAttribute>(); }
        }

        /// <summary>
        ///     Gets the categories available to a given business chain for assets.
        /// </summary>
        /// <param name="chainID">The business unit ID for the chain to query.</param>
        /// <param name="typeFilter">If not null, categories must be of this type to be assembled and returned.</param>
        /// <returns>A list of categories applicable to the specified chain.</returns>
        /// <remarks>
        ///     As a side-effect, this method will cause all of the requested chain's categories to be loaded from the
        ///     database.
        /// </remarks>
        public static IEnumerable<Category> FromChain(int chainID, CategoryType? typeFilter = default(CategoryType?))
        {
            // Zero is not accepted as a filter value; a null filter means no filtering by type.
            if (typeFilter.HasValue && (typeFilter.Value == 0))
                throw new ArgumentException("The type filter must not be zero.", "typeFilter");

            // The chain's categories are loaded only when none for that chain are cached yet, so
            // later database changes are not picked up.
            if (!Repository<ChainCategory>.Any(c => c.ChainID == chainID))
                ChainCategory.LoadFromChain(chainID);

            // Materialized with ToArray so the result does not change if the repository changes
            // afterwards.
            return
                Repository<ChainCategory>.Where(
                    c =>
                    c.ChainID == chainID && (!typeFilter.HasValue || c.Master.Type == typeFilter)).Cast<Category>().
                    ToArray();
        }

        /// <summary>
        ///     Gets the categories available to the current location's chain.
        /// </summary>
        /// <returns>A list of the categories applicable to the current location's chain.</returns>
        /// <remarks>
        ///     This is a convenience wrapper for the <see cref="FromChain" /> method.
        /// </remarks>
        public static IEnumerable<Category> FromCurrentChain()
        {
            // Assumes the current location is a business unit; any other location makes the cast
            // throw.
            return FromChain(Location.Current.ChainBusinessUnit.BusinessUnitID);
        }

        /// <summary>
        ///     Gets categories of a given type available to the current location's chain.
        /// </summary>
        /// <param name="typeFilter">Only categories of this type will be returned.</param>
        /// <returns>A list of the categories applicable to the current location's chain and with the specified type.</returns>
        /// <remarks>
        ///     This is a convenience wrapper for the <see cref="FromChain" /> method.
        /// </remarks>
        public static IEnumerable<Category> FromCurrentChain(CategoryType typeFilter)
        {
            return FromChain(Location.Current.ChainBusinessUnit.BusinessUnitID, typeFilter);
        }
    }
}
