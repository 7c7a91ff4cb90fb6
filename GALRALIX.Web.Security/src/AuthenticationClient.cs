using System;
using System.Globalization;
using System.Net;

namespace GALRALIX.Web.Security
{
    /// <summary>
    /// A convenience class to provide easy client-based authentication access.
    /// </summary>
    public static class AuthenticationClient
    {
        /// <summary>
        /// Attempts to log onto a site.
        /// </summary>
        /// <param name="uri">The URI of the authentication service endpoint.</param>
        /// <param name="userName">The user's login username.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="userAgent">The user agent header to associate with the client.</param>
        /// <param name="cookieContainer">A <c>CookieContainer</c> to use for the transaction.</param>
        /// <param name="createPersistentSession">
        /// If <c>true</c>, the site should create a persistent sign-on session; otherwise
        /// to create an transient sign-on session.
        /// </param>
        /// <param name="errorMessage">Receives an error message if the attempt failed. Can be <c>null</c> without regard to the return value.</param>
        /// <param name="requestStatus">Returns the result status code of the request.</param>
        /// <returns><c>true</c> if the attempt was successful; otherwise <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="uri"/>, <paramref name="userName"/>, or <paramref name="password"/> is <c>null</c>.</exception>
        public static Boolean TryLogOn(Uri uri, String userName, String password, String userAgent, CookieContainer cookieContainer, Boolean createPersistentSession, out String errorMessage, out HttpStatusCode requestStatus)
        {
            // userAgent and cookieContainer are not checked here; a null cookie container leaves
            // the request without cookies, so any session cookie the server sets is lost.
            if (uri == null) throw new ArgumentNullException("uri");
            if (userName == null) throw new ArgumentNullException("userName");
            if (password == null) throw new ArgumentNullException("password");

            String salt;

            // The salt comes from a GET on the endpoint itself, with no query, cookies or user
            // agent. It is fetched fresh on every attempt, so the hash sent below is only good
            // against this salt.
            using (var client = new WebClient { BaseAddress = uri.AbsoluteUri })
                salt = client.DownloadString(String.Empty);

            // A second client is used so that the salt request carries none of the query
            // parameters set below.
            using (var client = new WebClient { BaseAddress = uri.AbsoluteUri })
            {
                client.QueryString["userName"] = userName;
                // The salt is sent back with the hash, so the server can check the hash against
                // the salt it issued.
                client.QueryString["salt"] = salt;
                // The invariant culture keeps the value as "True" or "False" whatever the device
                // culture is.
                client.QueryString["createPersistentSession"] = createPersistentSession.ToString(CultureInfo.InvariantCulture);
                client.CookieContainer = cookieContainer;
                client.Headers[HttpRequestHeader.UserAgent] = userAgent;

                // Cryptography.HashPassword upper-cases the password by default, so the server
                // must hash the same way. Only 401, 503 and 412 replies return false; other HTTP
                // errors and network failures throw.
                return client.TryUploadString(String.Empty, Cryptography.HashPassword(password, salt), out requestStatus, out errorMessage);
            }
        }

        /// <summary>
        /// Logs onto a site.
        /// </summary>
        /// <param name="uri">The URI of the authentication service endpoint.</param>
        /// <param name="userName">The user's login username.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="userAgent">The user agent header to associate with the client.</param>
        /// <param name="cookieContainer">A <c>CookieContainer</c> to use for the transaction.</param>
        /// <param name="createPersistentSession">
        /// If <c>true</c>, the site should create a persistent sign-on session;
        /// otherwise false (default) to create an transient sign-on session.
        /// </param>
        /// <exception cref="InvalidOperationException">Occurs when the authentication failed.</exception>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="uri"/>, <paramref name="userName"/>, or <paramref name="password"/> is <c>null</c>.</exception>
        public static void LogOn(Uri uri, String userName, String password, String userAgent, CookieContainer cookieContainer, Boolean createPersistentSession = false)
        {
            String errorMessage;
            HttpStatusCode requestStatus;

            // A null errorMessage still gives a message here, because string concatenation treats
            // null as empty.
            if (!TryLogOn(uri, userName, password, userAgent, cookieContainer, createPersistentSession, out errorMessage, out requestStatus))
                throw new InvalidOperationException("Authentication failed: " + errorMessage);
        }

        /// <summary>
        /// Attempts to logs off from a site.
        /// </summary>
        /// <param name="uri">The URI of the site logout endpoint.</param>
        /// <param name="userAgent">The user agent header to associate with the client.</param>
        /// <param name="cookieContainer">A <c>CookieContainer</c> to use for the transaction.</param>
        /// <exception cref="ArgumentNullException">Occurs when <paramref name="uri"/> is <c>null</c>.</exception>
        public static void LogOff(Uri uri, String userAgent, CookieContainer cookieContainer)
        {
            // Only uri is checked; userAgent and cookieContainer may be null.
            if (uri == null) throw new ArgumentNullException("uri");
            
            using (var client = new WebClient { BaseAddress = uri.AbsoluteUri })
            {
                client.CookieContainer = cookieContainer;
                client.Headers[HttpRequestHeader.UserAgent] = userAgent;

                HttpStatusCode statusCode;
                String errorMessage;

                // The result is ignored: a 401, 503 or 412 from the logout endpoint passes
                // silently, while other errors still throw. The cookie container must be the one
                // used at log-on, or the server sees no session.
                client.TryUploadString("logout", String.Empty, out statusCode, out errorMessage);
            }
        }

        /// <summary>
        /// Asks the service to reset the password for userName. Returns false with the server's
        /// message on 401, 503 or 412 and throws on other failures. No cookies are sent.
        /// </summary>
        public static Boolean TryResetPassword(Uri uri, String userName, String userAgent, out String errorMessage)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            if (userName == null) throw new ArgumentNullException("userName");

            using (var client = new WebClient { BaseAddress = uri.AbsoluteUri })
            {
                client.QueryString["userName"] = userName;
                client.Headers[HttpRequestHeader.UserAgent] = userAgent;

                HttpStatusCode statusCode;

                return client.TryUploadString("ResetPassword", String.Empty, out statusCode, out errorMessage);
            }
        }
    }
}
