/*
 * Contract for fetching the service endpoint addresses from a server.
 */
using System;

namespace AndroidFENVAREN.Services.Utility
{
	public interface IInitializationClient
	{
		ServiceEndpointResult GetServiceEndpoints(Uri server, string userAgent);
	}
}
