/*
 * Adds a key/value pair to an exception's Data dictionary, turning non-serializable keys or values
 * into their ToString text, and returns the same exception for chaining.
 */
using System;

namespace AndroidFENVAREN.Services.Utility
{
	public static class ExceptionExtensions
	{

		public static T Annotate<T>(this T ex, object key, object value) where T : Exception
		{
			// A null exception or key leaves everything unchanged.
			if (ex == null || key == null)
			{
				return ex;
			}

			if (!(key.GetType().IsSerializable))
			{
				key = key.ToString();
			}

			if (value != null && !(value.GetType().IsSerializable))
			{
				value = value.ToString();
			}

			ex.Data[key] = value;

			return ex;
		}
	}
}
