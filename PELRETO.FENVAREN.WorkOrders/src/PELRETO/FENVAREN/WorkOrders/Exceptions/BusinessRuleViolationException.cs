using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Exceptions
{

	/// <summary>
	/// The exception that is thrown when an object is constructed or a method is invoked that violates a business rule.
	/// </summary>
	[Serializable]
	public sealed class BusinessRuleViolationException : InvalidOperationException
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="BusinessRuleViolationException"/> class.
		/// </summary>
		public BusinessRuleViolationException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BusinessRuleViolationException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public BusinessRuleViolationException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BusinessRuleViolationException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public BusinessRuleViolationException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Needed to rebuild the exception from serialized data, as the Serializable attribute
		/// implies.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable",
			Justification = "This type is modeled after the base type in the regard that it does not need runtime serialization support.")]
		private BusinessRuleViolationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

	}

}
