/*
 * Downloads the server's root resource as JSON and copies its Authentication, Data and Error
 * strings into a ServiceEndpointResult, together with the given user agent.
 */
using System;
using System.Net;
using System.Json;

namespace AndroidFENVAREN.Services.Utility
{
	public class InitializationClient: IInitializationClient
	{
		public ServiceEndpointResult GetServiceEndpoints(Uri server, string userAgent)
		{
			var result = new ServiceEndpointResult();
			result.UserAgent = userAgent;

			using (var client = new WebClient())
			{
				client.BaseAddress = server.AbsoluteUri;
				client.Headers[HttpRequestHeader.Accept] = "application/json";
				client.Headers[HttpRequestHeader.UserAgent] = userAgent;

				// An empty relative address requests BaseAddress itself; network errors from
				// DownloadString propagate to the caller.
				var content = client.DownloadString(string.Empty);

				var json = JsonValue.Parse(content);

				result.Authentication = (string)json["Authentication"];
				result.Data = (string)json["Data"];
				result.Error = (string)json["Error"];
			}

			return result;
		}
	}
}
