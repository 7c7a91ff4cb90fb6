/*
 * Public facade over the internal remoting state. Enable and Disable start and stop client-side
 * remoting through PersisterProxy, the cookie members expose its shared container, and the
 * type-mapping calls pass straight through to TypeMapper.
 */
namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Net;
	using System.Reflection;

	public static class RemotingManager {
		public static void Enable(Uri remoteEndpoint, String userAgent, GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat format) {
			// After this returns, PersisterFactory hands out remote proxies for every criteria
			// type that has no explicit loader or saver.
			GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.Initialize(remoteEndpoint, userAgent, format);
		}

		public static void Disable() {
			GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.Terminate();
		}

		public static CookieContainer CookieContainer {
			// ClearCookies, Enable and Disable replace this container rather than emptying it, so
			// a reference a caller keeps goes stale.
			get { return GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.CookieContainer; }
		}

		public static void ClearCookies() {
			GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.ClearCookies();
		}

		public static Boolean IsRemoteClient {
			get { return GALRALIX.LordaLin.SingleMalt.Persistence.Remoting.PersisterProxy.IsEnabled; }
		}

		public static Boolean IsRemoteServer {
			// This build acts only as a client, so both server-side queries answer false.
			get { return false; }
		}

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "newerVersion", Justification = "This parameter is used on the server-side.")]
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "name", Justification = "This parameter is used on the server-side.")]
		public static Boolean IsServingLegacyClient(String name, Version newerVersion) {
			return false;
		}

		public static void RegisterTypeMapping(String @namespace, Assembly assembly) {
			GALRALIX.LordaLin.SingleMalt.Serialization.TypeMapper.RegisterMapping(@namespace, assembly);
		}

		public static Int32 TypeMappingCount() {
			return GALRALIX.LordaLin.SingleMalt.Serialization.TypeMapper.TypeMappingCount();
		}
	}
}
