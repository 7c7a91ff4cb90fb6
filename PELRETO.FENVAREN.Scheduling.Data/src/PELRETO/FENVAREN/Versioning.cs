/*
 * Exposes one flag by delegating to RemotingManager.IsServingLegacyClient with a fixed client name
 * and version 2.0.
 */
using System;
using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace PELRETO.FENVAREN
{
	internal static class Versioning
	{
		public static bool IsServing2011Interface
		{
			get { return RemotingManager.IsServingLegacyClient("PELRETO_FENVAREN_iPhone_UI", new Version(2, 0)); }
		}
	}
}
