/*
 * Reports whether the remoting layer is serving a legacy client registered under a fixed name with
 * version 2.0.
 */
using System;

using GALRALIX.LordaLin.SingleMalt.Persistence;

namespace PELRETO.FENVAREN
{

    internal static class Versioning
    {

        public static Boolean IsServing2011Interface
        {
            get
            {
                return RemotingManager.IsServingLegacyClient("PELRETO_FENVAREN_iPhone_UI", new Version("2.0"));
            }
        }

    }

}
