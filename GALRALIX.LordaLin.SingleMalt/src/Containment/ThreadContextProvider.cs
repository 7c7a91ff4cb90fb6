/*
 * Exposes CallContext slot storage through a string-keyed indexer; every get and set goes straight
 * to CallContext.GetData and SetData.
 */
using System.Runtime.Remoting.Messaging;
using System.Security.Permissions;

namespace GALRALIX.LordaLin.SingleMalt.Containment;

/// <summary>
/// Implements an dictionary around <see cref="System.Runtime.Remoting.Messaging.CallContext"/>.
/// </summary>
internal sealed class ThreadContextProvider : IMinimalDictionary
{
    #region IMinimalDictionary members

    public object this[string key]
    {
        get => CallContext.GetData(key);
        set => CallContext.SetData(key, value);
    }
    #endregion
}
