namespace GALRALIX.LordaLin.SingleMalt.Persistence
{
    /// <summary>
    /// An object that is capable of syncing with a remote data store.
    /// </summary>
    public interface IPersistable
    {
        /// <summary>
        /// Pushes the state of this instance to the remote data store.
        /// </summary>
        void Save();
    }
}
