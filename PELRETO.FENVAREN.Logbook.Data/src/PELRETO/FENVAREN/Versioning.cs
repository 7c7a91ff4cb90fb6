using System;
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace PELRETO.FENVAREN
{
  /// <summary>
  /// Provides information about the client interface version being served.
  /// </summary>
  internal static class Versioning
  {
    /// <summary>
    /// Gets whether the current request is being served to a legacy client interface.
    /// </summary>
    /// <value><see langword="true" /> if a legacy client interface is being served, otherwise <see langword="false" />.</value>
    public static bool IsServing2011Interface
    {
      get
      {
        // Evaluated on every access, so each serialize and deserialize call checks the request
        // currently being served.
        return RemotingManager.IsServingLegacyClient("PELRETO_FENVAREN_iPhone_UI", new Version(2, 0));
      }
    }
  }
}
