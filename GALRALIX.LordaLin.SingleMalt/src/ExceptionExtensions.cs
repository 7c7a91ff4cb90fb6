/*
 * Stores a key/value pair in an exception's Data, converting keys or values that cannot be
 * serialized to strings, and returns the same exception so calls can chain.
 */
namespace GALRALIX.LordaLin.SingleMalt {
	using System;

	public static class ExceptionExtensions {
		public static T Annotate<T>(this T ex, Object key, Object value) where T : System.Exception {
			if (ex == null || key == null) {
				// Short-circuit evaluation.
				return ex;
			}
			if (key.GetType().IsSerializable == false) {
				key = key.ToString();
			}
			if (value != null && value.GetType().IsSerializable == false) {
				value = value.ToString();
			}
			ex.Data[key] = value;
			return ex;
		}
	}
}
