using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidFENVAREN.Services.Utility;
using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using Newtonsoft.Json.Linq;

namespace AndroidFENVAREN.UI.Utility
{
    /// <summary>
    /// Facade around exception reporting to make it easier to integrate.
    /// </summary>
    public class ExceptionManager
    {
        /// <summary>
        /// Report a caught or uncaught exception to the error logger.
        /// </summary>
        /// <param name="ex">exception to report</param>
        /// <param name="context">calling application context</param>
        public static void Report(Exception ex, Context context)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            // Registering a null receiver for the sticky battery broadcast returns the last
            // battery intent without subscribing to further updates.
            var batteryIntent = context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
            var status = batteryIntent.GetIntExtra("status", -1);
            var level = batteryIntent.GetIntExtra("level", -1);
            var scale = batteryIntent.GetIntExtra("scale", -1);
            // Level is divided by scale to give a fraction, so level 45 of scale 100 gives 0.45.
            // The float cast keeps integer division from truncating it to 0.
            var batteryPercent = level / (float) scale;

            /* Annotate the exception so we can paint a more fulfilling picture
             * for our developers.
             */

            ex
                .Annotate("Version", context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName)
                .Annotate("Timestamp", DateTimeOffset.Now.ToString(CultureInfo.InvariantCulture))
                .Annotate("BatteryLevel", batteryPercent)
                .Annotate("BatteryState", Enum.GetName(typeof (BatteryStatus), status))
                .Annotate("Model", Build.Model)
                .Annotate("Name", Build.Product)
                .Annotate("Orientation", context.Resources.Configuration.Orientation)
                .Annotate("SystemName", Build.VERSION.Codename)
                .Annotate("SystemVersion", Build.VERSION.Sdk);

            try
            {
                // The cast means Report needs an Activity as its context; any other Context throws
                // before the submit is attempted.
                SubmitReport(ex, VersionHelper.Version((Activity)context));
            }
            catch
            {
                // Any failure during submission, including the cast, stores the annotated
                // exception so TrySubmitPendingReports can send it later.
                ExceptionStorage.Save(ex, context);
            }
        }

        /// <summary>
        /// This method will try and upload any exceptions that were not able to be uploaded due to connectivity.
        /// </summary>
        /// <param name="purgeRemaining">Purge anything remaining whether it was SENT or not.</param>
        /// <param name="context">calling application context</param>
        public static void TrySubmitPendingReports(bool purgeRemaining, Context context)
        {
            try
            {
                var exceptions = ExceptionStorage.LoadAll(context);

                foreach (var exception in exceptions)
                {
                    // The first failing submission jumps to the catch, and the reports after it in
                    // the list are not sent.
                    SubmitReport(exception, VersionHelper.Version((Activity)context));
                }

                // Files are deleted only once every report was sent, so a failure keeps them all for
                // the next try.
                ExceptionStorage.PurgeAll(context);

                // The files were already purged above, so this second purge only removes exception
                // files written since.
                if (purgeRemaining)
                {
                    ExceptionStorage.PurgeAll(context);
                }
            }
            catch (Exception e)
            {
                // Every failure here is swallowed; the unsent reports stay stored for the next try.
                e.GetType();
            }
        }

        /// <summary>
        /// Serialize an exception and submit it as a report.
        /// </summary>
        /// <param name="ex">object representing the exception we want to report</param>
        /// <param name="userAgent">user agent to send with the request</param>
        private static void SubmitReport(Exception ex, string userAgent)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            // This uses the same JSON formatter settings as ExceptionStorage, so stored reports
            // and live reports share one serialized form.
            var formatter = FormatterBase.Create(SerializationFormat.Json, false);
            var symptom = formatter.Serialize(ex);

            SubmitReport(symptom, userAgent);
        }

        /// <summary>
        /// Report the exception to the error endpoint of the application state,
        /// sending along the cookies of the current session.
        /// </summary>
        /// <param name="exception">serialized exception</param>
        /// <param name="userAgent">user agent to send with the request</param>
        private static void SubmitReport(string exception, string userAgent)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            var endpoint = new Uri(AndroidFENVAREN.Services.Utility.ApplicationState.Current.ErrorEndpoint);
            var request = (HttpWebRequest)WebRequest.Create(endpoint);

            request.Method = "POST";
            request.ContentType = "application/json";
            request.UserAgent = userAgent;
            // An empty Expect value keeps the request from waiting on a 100-Continue handshake
            // before the body is sent.
            request.Expect = string.Empty;

            var sb = new StringBuilder();
            // Only the session cookies that apply to the error endpoint's URI are forwarded.
            var cookies = RemotingManager.CookieContainer.GetCookies(endpoint);
            foreach (var value in cookies)
            {
                // Each cookie is followed by a semicolon, so the header ends with a trailing one.
                sb.Append(string.Format("{0};", value));
            }

            string cookie = sb.ToString();
            request.Headers.Add(HttpRequestHeader.Cookie, cookie);
            byte[] transmitStream = Encoding.UTF8.GetBytes(exception);

            // ContentLength is the number of UTF-8 bytes, not the string length, so any non-ASCII
            // text is counted correctly.
            request.ContentLength = transmitStream.Length;

            var stream = request.GetRequestStream();
            stream.Write(transmitStream, 0, transmitStream.Length);
            stream.Close();

            // Reading the response waits for the server, so an HTTP error status throws here and
            // the report counts as not sent.
            request.GetResponse().Close();
        }
    }
}
