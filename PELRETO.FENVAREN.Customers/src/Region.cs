/*
 * A sealed, serializable business unit variant that adds no members of its own.
 */
namespace PELRETO.FENVAREN.Customers
{
    using System;
    
    using PELRETO.FENVAREN.Customers.Data;

    [Serializable]
    public sealed class Region : BusinessUnit
    {
        #region Constructors
        /// <summary>
        /// Only this assembly can create regions; the fields and the optional parent, null by
        /// default, go straight to the base.
        /// </summary>
        internal Region(Data.BusinessUnit fields, BusinessUnit parent = null)
            : base(fields, parent)
        {
        }
        #endregion
    }
}
