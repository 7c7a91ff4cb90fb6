using System;

namespace PELRETO.FENVAREN.WorkOrders
{

	/// <summary>
	/// Indicates whether or not a type is immutable, i.e., has only read-only properties.
	/// </summary>
	internal sealed class ImmutableObjectAttribute : Attribute
	{

		/// <summary>
		/// Set once by the constructor; the attribute only records the flag and enforces nothing.
		/// </summary>
		private readonly Boolean _isImmutable;

		public ImmutableObjectAttribute(Boolean isImmutable)
		{
			_isImmutable = isImmutable;
		}

		public Boolean IsImmutable
		{
			get
			{
				return _isImmutable;
			}
		}

	}

}
