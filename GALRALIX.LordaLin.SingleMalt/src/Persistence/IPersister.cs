namespace GALRALIX.LordaLin.SingleMalt.Persistence
{
    /// <summary>
    /// Both loads and saves objects, as <see cref="ILoader{T}"/> and <see cref="ISaver{T}"/>.
    /// </summary>
    public interface IPersister<TCriteria> : ILoader<TCriteria>, ISaver<TCriteria>
    {
    }
}
