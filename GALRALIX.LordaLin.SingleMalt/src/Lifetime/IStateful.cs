namespace GALRALIX.LordaLin.SingleMalt.Lifetime
{
    using System.Collections.Generic;

    /// <summary>
    /// A stateful type that uses an <see cref="IEnumerable{T}"/> of objects for state.
    /// </summary>
    public interface IStateful
    {
        /// <summary>
        /// Gets or sets the state of this instance.
        /// </summary>
        /// <value>Current state of this instance.</value>
        /// <remarks>
        /// <para>Stateful objects can safely expose public setters if necessary, as setting this property
        /// does not have the same semantics as setting, for instance, a <i>Status</i>.
        /// However, state should ideally be read-only.</para>
        /// </remarks>
        IEnumerable<object> State
        {
            // The state is a plain sequence of objects; the getter may be enumerated more than
            // once by callers.
            get;
            set;
        }
    }
}
