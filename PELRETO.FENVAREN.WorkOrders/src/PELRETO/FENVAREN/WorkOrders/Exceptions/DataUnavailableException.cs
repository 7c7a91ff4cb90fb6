using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELRETO.FENVAREN.WorkOrders.Exceptions
{

	/// <summary>
	/// The exception that is thrown when there is a failed attempt to retrieve a piece of data that makes sense given the current context, but isn't available, e.g., attempting to create a work order for a building on a customer site that doesn't have an equipment contract.
	/// </summary>
	[Serializable]
	public sealed class DataUnavailableException : InvalidOperationException
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="DataUnavailableException"/> class.
		/// </summary>
		public DataUnavailableException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataUnavailableException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public DataUnavailableException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataUnavailableException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public DataUnavailableException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed to rebuild the exception from serialized data, as the Serializable attribute
		/// implies.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable",
			Justification = "This type is modeled after the base type in the regard that it does not need runtime serialization support.")]
		private DataUnavailableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

	}

}
