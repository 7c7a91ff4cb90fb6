using System;
using System.IO;
using System.Linq;
using System.Net;

namespace GALRALIX.Web.Security
{
	/// <summary>
	/// Subclasses WebClient to provide additional functionality
	/// </summary>
	/// <remarks>
	/// The additional functionality this class provies includes:
	/// - <c>Expect100Continue</c> is now disabled by default
	/// - Can accept and forward a <c>CookieContainer</c> object for request/response cookie use
    /// - Can specify an alternative upload method other than the default, e.g. POST or PUT
    /// - Removes the query string cache on each request
	/// </remarks>
	sealed class WebClient : System.Net.WebClient
	{
        /// <summary>
        /// Static constructor: defaults <c>Expect100Continue</c> to false
        /// </summary>
        static WebClient()
        {
            // This is set for the whole process, not just this class. It stops POSTs from waiting
            // for a 100-continue reply, which some servers never send.
            ServicePointManager.Expect100Continue = false;
        }

        public WebClient() 
        {

        }

		/// <summary>
		/// Implements the GetWebRequest method to implement additional functionality.
		/// </summary>
		/// <param name="address">The URI address of the resource.</param>
		/// <returns>A new <c>WebRequest</c> object.</returns>
		protected override WebRequest GetWebRequest(Uri address)
		{
			if (address == null) throw new ArgumentNullException("address");

			// The keys and values are escaped before the collection is cleared. The collection is
			// then filled again with the unescaped originals, so a second request from the same
			// client escapes them only once.
			var queryStringCache = QueryString.Cast<String>()
				.ToDictionary(key => EscapeDataString(key), key => EscapeDataString(QueryString[key] ?? String.Empty));
			QueryString.Clear();
			foreach (var kv in queryStringCache)
				QueryString[UnescapeDataString(kv.Key)] = UnescapeDataString(kv.Value);

			// The rebuilt query replaces any query in the address, so parameters passed in the
			// address itself are dropped.
			address = new UriBuilder(address)
			{
				Query = String.Join("&", queryStringCache.Select(kv => kv.Key + "=" + kv.Value))
			}.Uri;

			var request = base.GetWebRequest(address);

			var httpWebRequest = request as HttpWebRequest;

			// Only HTTP requests take the cookie container. A null container leaves the request
			// without cookies.
			if (httpWebRequest != null)
				httpWebRequest.CookieContainer = CookieContainer;

			return request;
		}

		/// <summary>
		/// Gets or sets the CookieContainer for the web request and web response.
		/// </summary>
		/// <value>The <c>value</c>.</value>
		/// <returns>The <c>CookieContainer</c> to attach to the request and response instances.</returns>
		/// <remarks>
		/// The <c>CookieContainer</c> is used to persist cookies for the transaction chain and to store 
		/// session data for managed sessions. This is mutually exclusive with the <c>Credentials</c> property.
		/// </remarks>
		public CookieContainer CookieContainer { private get; set; }

		public Boolean TryUploadString(String address, String data, out HttpStatusCode statusCode, out String errorMessage)
		{
			try
			{
				UploadString(address, data);
				statusCode = HttpStatusCode.OK;
				errorMessage = null;
				return true;
			}
			catch (WebException ex)
			{
				// Only protocol errors that carry an HTTP response with status 401, 503 or 412
				// become a false return. Everything else is rethrown, and statusCode is left at
				// 500.
				statusCode = HttpStatusCode.InternalServerError;
				if (ex.Status != WebExceptionStatus.ProtocolError) throw;
				var response = ex.Response as HttpWebResponse;
				if (response == null) throw;
				statusCode = response.StatusCode;
				if (statusCode != HttpStatusCode.Unauthorized
					&& statusCode != HttpStatusCode.ServiceUnavailable
					&& statusCode != HttpStatusCode.PreconditionFailed)
					throw;
				var reader = response.GetResponseStream();
				// The whole response body becomes the error message. A null stream gives an empty
				// string.
				errorMessage = reader != null ? new StreamReader(reader).ReadToEnd() : String.Empty;
				return false;
			}
		}

        /// <summary>
        /// Gets or sets the base URI for the subsequent requests.
        /// </summary>
        /// <value>The base URI for subsequent requests.</value>
        public new String BaseAddress
        {
            set
            {
                if (value == null)
                {
                    base.BaseAddress = null;
                    return;
                }

                // The value must be an absolute URI, or the Uri constructor throws. The query is
                // moved into QueryString and the path is kept as the base, so GetWebRequest can
                // escape the query again on each request.
                var baseUri = new Uri(value);

                base.BaseAddress = baseUri.GetLeftPart(UriPartial.Path);

                var query = baseUri.Query;
                if (query.StartsWith("?", StringComparison.Ordinal))
                    query = query.Remove(0, 1);
                // An empty query gives one empty key with an empty value, which the rebuilt query
                // later adds as "=".
                var queryStringParameters = query.Split('&');
                foreach (var queryStringParameter in queryStringParameters.Select(parameter => parameter.Split(new[] { '=' }, 2)))
                    QueryString[UnescapeDataString(queryStringParameter[0])] = queryStringParameter.Length > 1
                        ? UnescapeDataString(queryStringParameter[1])
                        : String.Empty;
            }
        }

		/// <summary>
		/// Wrapper for <c>Uri.EscapeDataString</c> that corrects its known flaw of escaping whitespace as "%20"
		/// instead of "+" as the application/x-www-url-encoded data format specifies.
		/// </summary>
		/// <param name="value">The value to escape.</param>
		/// <returns>The escaped value.</returns>
		/// <exception cref="ArgumentNullException">Occurs when <paramref name="value"/> is <c>null</c>.</exception>
		static String EscapeDataString(String value)
		{
		    if (value == null) throw new ArgumentNullException("value");

		    // For example, "a b" becomes "a+b"; a literal "+" becomes "%2B" first, so it stays
		    // distinct.
		    return Uri.EscapeDataString(value)
                .Replace("%20", "+");
		}

		/// <summary>
		/// Wrapper for <c>Uri.UnescapeDataString</c> that correts for possible "+" characters that are intended to be literal "+"
		/// characters with whitespace, as the application/x-www-url-encoded data format specifies.
		/// </summary>
		/// <param name="value">The value to unescape.</param>
		/// <returns>The unescaped value.</returns>
		/// <exception cref="ArgumentNullException">Occurs when <paramref name="value"/> is <c>null</c>.</exception>
		static String UnescapeDataString(String value)
		{
            if (value == null) throw new ArgumentNullException("value");

			// A "+" is read as a space. A literal plus must arrive as "%2B".
			return Uri.UnescapeDataString(value.Replace("+", "%20"));
		}
	}
}
