namespace GALRALIX.LordaLin.SingleMalt.Containment
{
    using System.Collections.Generic;
    using GALRALIX.LordaLin.SingleMalt.Persistence;

    /// <summary>
    /// Used for handling events on data before it is saved.
    /// </summary>
    /// <param name="data">The data that is about to be saved.</param>
    /// <param name="options">Options regarding how to save the data.</param>
    public delegate void SaveEventHandler(IEnumerable<object> data, PersistenceOptions options);
}
