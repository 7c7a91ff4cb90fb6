/*
 * Exposes the flag, taken from RemotingManager, that the data structs check to choose their
 * alternate serialization key names.
 */
using System ;
using GALRALIX.LordaLin.SingleMalt.Persistence ;

namespace PELRETO.FENVAREN {
	static class Versioning {
		public static bool IsServing2011Interface
		{
			get { return RemotingManager.IsServingLegacyClient( "PELRETO_FENVAREN_iPhone_UI", new Version( 2, 0 ) ) ; }
		}//IsServing2011Interface
		}//class Versioning
}//namespace PELRETO.FENVAREN
