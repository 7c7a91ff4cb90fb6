namespace GALRALIX.LordaLin.SingleMalt.Persistence.Remoting {
	using System;
	using System.Net;

	/// <summary>
	/// A <see cref="System.Net.WebClient"/> that sends and keeps cookies in a shared container.
	/// The request address, query included, is used as given.
	/// </summary>
	internal sealed class WebClient : System.Net.WebClient {
		public CookieContainer CookieContainer { get; set; }

		protected override WebRequest GetWebRequest(Uri address) {
			WebRequest request = base.GetWebRequest(address);
			HttpWebRequest httpWebRequest = request as HttpWebRequest;
			if (httpWebRequest != null) {
				httpWebRequest.CookieContainer = this.CookieContainer;
			}
			return request;
		}
	}
}
