using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace PELRETO.FENVAREN.WorkOrders.Exceptions
{

	/// <summary>
	/// The exception that is thrown when there is a failed attempt to retrieve a piece of data that makes no sense in the current context, e.g., retrieving a contract ID while assigned to a construction project, even though the data exists in the database.
	/// </summary>
	[Serializable]
	public sealed class DataNotApplicableException : InvalidOperationException
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="DataNotApplicableException"/> class.
		/// </summary>
		public DataNotApplicableException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataNotApplicableException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public DataNotApplicableException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataNotApplicableException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public DataNotApplicableException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed to rebuild the exception from serialized data, as the Serializable attribute
		/// implies.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable",
			Justification = "This type is modeled after the base type in the regard that it does not need runtime serialization support.")]
		private DataNotApplicableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

	}

}
