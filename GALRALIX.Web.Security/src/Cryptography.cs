using System;
using System.Security.Cryptography;
using System.Text;

namespace GALRALIX.Web.Security
{
	/// <summary>
	/// Methods for computing cryptographic hashes of data.
	/// </summary>
	internal static class Cryptography
	{
		/// <summary>
		/// Computes the hash of a string value and returns it as a base-64 string.
		/// This is useful for printable values like passwords.
		/// </summary>
		/// <param name="value">The value to encode.</param>
		/// <returns>The encoded value.</returns>
		/// <exception cref="ArgumentNullException">Occurs when <paramref name="value"/> is <c>null</c>.</exception>
		static String HashStringToBase64String(String value)
		{
		    // The UTF-8 bytes are hashed with SHA-256, so the result is always 44 base-64
		    // characters: 32 bytes, padded with one "=".
		    if (value == null) throw new ArgumentNullException("value");

			using (var sha256 = new SHA256Managed())
				return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(value)));
		}

		/// <summary>
		/// Computes the hash of the concatenation of a salt, base-64 encoded, and a string value,
		/// also base-64 encoded, and then base-64 encodes the result.
		/// </summary>
		/// <param name="value">The value to encode, e.g. a UTF-8 encoded password.</param>
		/// <param name="base64Salt">The UTF-8 encoded salt, prepended to <paramref name="value"/>.</param>
		/// <returns>The encoded value.</returns>
		/// <exception cref="ArgumentNullException">Occurs when <paramref name="base64Salt"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Occurs when <paramref name="base64Salt"/> is an empty string.</exception>
		static String HashStringToBase64StringWithSalt(String value, String base64Salt)
		{
            // An empty salt is refused, so the outer hash always covers some salt text ahead of
            // the inner hash.
            if (base64Salt == null) throw new ArgumentNullException("base64Salt");
            if (base64Salt.Length == 0) throw new ArgumentException("The base-64 salt value must not be blank.", "base64Salt");

			// The salt string is joined as text, not decoded from base-64. The server must join
			// the same two strings in this order.
			return HashStringToBase64String(base64Salt + value);
		}

		/// <summary>
		/// Hashes a password.
		/// </summary>
		/// <param name="password">The password to hash.</param>
		/// <param name="base64Salt">The base-64 encoded salt value.</param>
		/// <param name="isCaseSensitive"><c>true</c> to hash the body of the password as-is; or <c>false</c> to upper-case it first with culture-invariant rules.</param>
		/// <returns>The hashed password, ready to send to the server.</returns>
		/// <exception cref="ArgumentNullException">Occurs when <paramref name="password"/> is <c>null</c>, or when <paramref name="base64Salt"/> is <c>null</c>.</exception>
		/// <remarks>
		/// The data transmitted to the server should be the UTF-8 encoded result of this function as a <c>String</c> object.
		/// </remarks>
		public static String HashPassword(String password, String base64Salt, Boolean isCaseSensitive = false)
		{
            if (password == null) throw new ArgumentNullException("password");
            if (base64Salt == null) throw new ArgumentNullException("base64Salt");

		    // By default "Secret" and "SECRET" hash alike. ToUpperInvariant keeps the result the
		    // same across device cultures.
		    if (!isCaseSensitive)
				password = password.ToUpperInvariant();

			// The password is hashed twice: first alone, then as salt + first hash. The server can
			// therefore keep only the inner hash and still check a reply to any salt it issues.
			return HashStringToBase64StringWithSalt(HashStringToBase64String(password), base64Salt);
		}
	}
}
