/*
 * Proxy persister that sends each load or save for a criteria type to the remote endpoint over
 * HTTP, using the shared settings held in PersisterProxy.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence.Remoting {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GALRALIX.LordaLin.SingleMalt.Serialization;

	[Serializable]
	internal sealed class PersisterProxyNet<TCriteria> : PersisterProxy, IPersister<TCriteria> {
		public IEnumerable<Object> Load(TCriteria criteria, PersistenceOptions options) {
			// A null state marks the call as a load, which makes Invoke send a GET.
			return PersisterProxyNet<TCriteria>.Invoke(criteria, null, options);
		}

		public IEnumerable<Object> Save(TCriteria identifier, ICollection<Object> state, PersistenceOptions options) {
			return PersisterProxyNet<TCriteria>.Invoke(identifier, state, options);
		}

		private static IEnumerable<Object> Invoke(Object criteria, ICollection<Object> state, PersistenceOptions options) {
			if (options == null) {
				throw new ArgumentNullException("options");
			}
			using (WebClient client = new WebClient()) {
				client.BaseAddress = PersisterProxy.RemoteAddress;
				// The request is labelled with the format chosen in Initialize.
				client.Headers[System.Net.HttpRequestHeader.ContentType] = ContentType.Format(PersisterProxy.Format);
				client.Headers[System.Net.HttpRequestHeader.UserAgent] = PersisterProxy.UserAgent;
				client.CookieContainer = PersisterProxy.CookieContainer;
				// The criteria becomes the relative path, resolved against BaseAddress; when
				// options are present, their string form is appended after "?".
				String methodAndArguments = UriFormatter.Format(criteria);
				if (options.Any()) {
					methodAndArguments += "?" + options.ToString();
				}
				// Saves POST the serialized state through UploadString and loads GET through
				// DownloadString; both replies go through ParseResult.
				String webResult = (state != null) ? client.UploadString(methodAndArguments, PersisterProxy.Formatter.Serialize(state)) : client.DownloadString(methodAndArguments);

				return PersisterProxy.ParseResult(webResult, options);
			}
		}
	}
}
