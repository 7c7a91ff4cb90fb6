/*
 * Hands out thread-safe, decreasing integer IDs for offline entities; after SetIdentifier(100),
 * Next returns 99, then 98.
 */
namespace GALRALIX.LordaLin.SingleMalt.Lifetime {
	using System;
	using System.Threading;

	public static class OfflineIdentifier {
		public static Int32 Next() {
			return Interlocked.Decrement(ref OfflineIdentifier._offlineID);
		}

		public static void SetIdentifier(Int32 last) {
			OfflineIdentifier._offlineID = last;
		}

		private static Int32 _offlineID = Int32.MaxValue;
	}
}
