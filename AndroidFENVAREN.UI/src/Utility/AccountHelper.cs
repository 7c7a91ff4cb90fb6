using System;
using System.Linq;
using System.Net;
using Android.App;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace AndroidFENVAREN.UI.Utility
{
    /// <summary>
    /// Various utility methods for operations pertaining to the user account.
    /// </summary>
    public class AccountHelper
    {
        /// <summary>
        /// Check synchronization services for a LostSession exception.
        /// </summary>
        /// <param name="context">The activity context</param>
        /// <returns>False if a lost session was detected; otherwise true.</returns>
        public static bool VerifySession(Activity context)
        {
            return VerifySession(context, null);
        }

        /// <summary>
        /// Check synchronization services for a LostSession exception 
        /// and include the exception that led to this operation.
        /// </summary>
        /// <param name="context">The activity context</param>
        /// <param name="ex">The exception that led to the verify session event</param>
        /// <returns>False if a lost session was detected; otherwise true.</returns>
        public static bool VerifySession(Activity context, Exception ex)
        {
            // RemoveExceptions drains the stored exceptions, so a second call will not report the
            // same ones.
            var synchexceptions = SynchronizationManager.RemoveExceptions().ToList();
            if (ex != null)
            {
                synchexceptions.Add(ex);
            }

            // One lost-session exception among them is enough to fail the check.
            var hassyncwithlostsessionexception = synchexceptions.Any(IsLossSessionException);
            if (hassyncwithlostsessionexception)
            {
                return false;
            }

            return true;
        }

        public static bool IsLossSessionException(Exception ex)
        {
            var webex = ex as WebException;
            // Only a protocol error carrying a 401 Unauthorized response counts as a lost session;
            // any other exception returns false.
            return webex != null && webex.Status == WebExceptionStatus.ProtocolError && 
                ((HttpWebResponse) webex.Response).StatusCode == HttpStatusCode.Unauthorized;
        }
    }
}
