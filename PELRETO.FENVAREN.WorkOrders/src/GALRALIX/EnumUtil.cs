using System;
using System.Diagnostics.CodeAnalysis;

namespace GALRALIX
{

	/// <summary>
	/// Provides methods related to enumerations.
	/// This type must be named 'EnumUtil' in order to interoperate with the other Silverlight, WPF, and ASP.NET client-side UI assemblies.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Util",
		Justification = "This must match the name of a class in GALRALIX.Common.dll.")]
	internal static class EnumUtil
	{

		/// <summary>
		/// Gets the description of the raw value of an enumeration, which must contain no white-space, for a communications protocol.
		/// </summary>
		public static String GetDescription<T>(T value)
			where T : struct
		{
			// Returns the declared member name, so a value with no matching member yields null,
			// and combined flag values also yield null.
			return Enum.GetName(typeof(T), value);
		}

		/// <summary>
		/// Gets the display name of the raw value of an enumeration, which must contain no white-space.
		/// </summary>
		public static String GetDisplayName<T>(T value)
			where T : struct
		{
			// Ignores any EnumDisplayNameAttribute on the member and returns the same name as
			// GetDescription.
			return Enum.GetName(typeof(T), value);
		}

		/// <summary>
		/// Tries to parse the specified string into a member of an enumeration.
		/// If successful, the member is returned in the output parameter, otherwise the default member of the enumeration is returned.
		/// </summary>
		public static Boolean TryGetEnumFromDisplayName<T>(String value, out T result)
			where T : struct
		{
			// Parsing is case-sensitive and also accepts numeric strings, so "7" succeeds even
			// when no member has that value.
			return Enum.TryParse(value, out result);
		}

	}

}
