/*
 * Attaches a fixed display name to a single enum field. The constructor stores the string once and
 * DisplayName returns it unchanged.
 */
using System;

namespace GALRALIX
{

	/// <summary>
	/// Only one instance is allowed per field, and it is not inherited.
	/// </summary>
	[AttributeUsage(System.AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	internal sealed class EnumDisplayNameAttribute : Attribute
	{

		#region Fields

		private readonly String _displayName;

		#endregion

		#region Constructors

		public EnumDisplayNameAttribute(String displayName)
		{
			_displayName = displayName;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the display name of the field.
		/// </summary>
		public String DisplayName
		{
			get
			{
				return _displayName;
			}
		}

		#endregion

	}

}
