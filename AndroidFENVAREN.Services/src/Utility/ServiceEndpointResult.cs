/*
 * Carries the endpoint addresses from InitializationClient; IsValid is true only when the user
 * agent and all three endpoints are non-blank.
 */
namespace AndroidFENVAREN.Services.Utility
{
	public class ServiceEndpointResult
	{
		public string UserAgent { get; set; }

		public string Authentication { get; set; }

		public string Data { get; set; }

		public string Error { get; set; }

		public bool IsValid()
		{
			return !string.IsNullOrWhiteSpace(UserAgent)
				&& !string.IsNullOrWhiteSpace(Authentication)
				&& !string.IsNullOrWhiteSpace(Data)
				&& !string.IsNullOrWhiteSpace(Error);
		}
	}
}
