namespace GALRALIX.LordaLin.SingleMalt.Persistence {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using GALRALIX.LordaLin.SingleMalt.Serialization;

	/// <summary>
	/// Named options that travel with a load or save, in the query of a remote request, and come
	/// back replaced by the options the server returns.
	/// </summary>
	[Serializable]
	public sealed class PersistenceOptions : Dictionary<String, Object> {
		/// <summary>
		/// Reads a required option; values read back from JSON or XML are converted to T.
		/// </summary>
		public T Get<T>(String key) {
			return (T)FundamentalTypeConverter.CoerceValue(this[key], typeof(T));
		}

		public void Get<T>(String key, out T value) {
			value = this.Get<T>(key);
		}

		public T TryGetOrDefault<T>(String key) {
			Object value;
			return this.TryGetValue(key, out value) ? (T)FundamentalTypeConverter.CoerceValue(value, typeof(T)) : default(T);
		}

		/// <summary>
		/// Overwrites target with source; a null source (no options in the reply) leaves target as it is.
		/// </summary>
		public static void Replace(IDictionary<String, Object> target, IDictionary<String, Object> source) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (source == null || Object.ReferenceEquals(source, target)) {
				return;
			}
			target.Clear();
			foreach (KeyValuePair<String, Object> option in source) {
				target.Add(option);
			}
		}

		/// <summary>
		/// The options as URL query text, for example <c>IsNew=True&amp;ChainID=5</c>.
		/// </summary>
		public override String ToString() {
			return String.Join("&", this.Select(o => Uri.EscapeDataString(o.Key) + "=" + Uri.EscapeDataString(Convert.ToString(o.Value, CultureInfo.InvariantCulture) ?? String.Empty)));
		}
	}
}
