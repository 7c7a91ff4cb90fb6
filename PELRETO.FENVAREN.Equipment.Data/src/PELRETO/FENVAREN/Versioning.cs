/*
 * Exposes one flag, recomputed on every read, from RemotingManager's legacy-client check for
 * version 2.0.
 */
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace PELRETO.FENVAREN
{
    static class Versioning
    {
        public static bool IsServing2011Interface
        {
            get { return RemotingManager.IsServingLegacyClient( "PELRETO_FENVAREN_iPhone_UI", new System.Version( 2, 0 ) ); }
        }
    }
}
