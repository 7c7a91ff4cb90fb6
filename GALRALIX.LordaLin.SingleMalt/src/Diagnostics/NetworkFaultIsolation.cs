namespace GALRALIX.LordaLin.SingleMalt.Diagnostics {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Net;
	using System.Net.Http;
	using System.Net.Sockets;

	/// <summary>
	/// Separates network connectivity failures from other errors so callers can decide whether to
	/// retry later or surface the fault.
	/// </summary>
	public static class NetworkFaultIsolation {
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The purpose of this method is fault isolation.")]
		public static bool TryCommunicate(Action code, out Exception exception, out bool isConnectivityFailure) {
			if (code == null) {
				throw new ArgumentNullException("code");
			}
			try {
				code();
				exception = null;
				isConnectivityFailure = false;
				return true;
			}
			catch (Exception ex) {
				exception = ex;
				isConnectivityFailure = NetworkFaultIsolation.IsConnectivityException(ex);
				return false;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The purpose of this method is fault isolation.")]
		public static bool TryCommunicate(Action code) {
			if (code == null) {
				throw new ArgumentNullException("code");
			}
			try {
				code();
				return true;
			}
			catch (Exception ex) {
				if (NetworkFaultIsolation.IsConnectivityException(ex)) {
					return false;
				}
				throw;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "FUTURE: Eliminate redundant casts after adding the remaining cases.")]
		public static bool IsConnectivityException(Exception ex) {
			if (ex == null) {
				throw new ArgumentNullException("ex");
			}
			// This nested case must be checked before the one below, since its inner exception is
			// an IOException rather than a SocketException.
			if (ex is WebException && ex.InnerException is IOException && ex.InnerException.InnerException is SocketException) {
				// "The underlying connection was closed: An unexpected error occurred on a receive."
				return true;
			}
			if (ex is WebException && ex.InnerException is SocketException) {
				// "Unable to connect to the remote server"
				return true;
			}
			if (ex is WebException && ex.InnerException is HttpRequestException && (ex.InnerException.InnerException is SocketException || ex.InnerException.InnerException is IOException)) {
				// "Connection refused", "Name or service not known", "The response ended prematurely"
				return true;
			}
			if (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.Timeout) {
				// "The operation has timed out."
				return true;
			}
			if (ex is WebException && ex.Message.Contains("The request timed out")) {
				// The request timed out
				return true;
			}
			if (ex is WebException && ex.Message.Contains("Error: NameResolutionFailure")) {
				return true;
			}
			if (ex is SocketException) {
				// "No such host is known"
				// "A connection attempt failed because the connected party did not properly respond after a period, or established connection failed because connected host has failed to respond"
				return true;
			}
			return false;
		}
	}
}
