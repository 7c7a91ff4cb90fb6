/*
 * Links a template revision to a question, using integer IDs and a short sort position.
 * GetObjectData and the private constructor form a matched pair for runtime serialization: one
 * writes each property by name, and the other reads it back by that name. The value types on both
 * sides must agree with the property types.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Summary for [MobileLogTemplateRevisionQuestion]
	/// </summary>
	[Serializable]
	public sealed class TemplateRevisionQuestion : ISerializable
	{
	    public TemplateRevisionQuestion() { }

		#region Public Properties

		public int LogTemplateRevisionID { get; set; }

		public int LogTemplateQuestionID { get; set; }

		public int LogTemplateRevisionQuestionID { get; set; }

		public int LogQuestionID { get; set; }

		public short SortOrder { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Runs only during deserialization; the public parameterless constructor is used
		/// everywhere else.
		/// </summary>
		private TemplateRevisionQuestion(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogTemplateRevisionID = info.GetInt32("LogTemplateRevisionID");
			LogTemplateQuestionID = info.GetInt32("LogTemplateQuestionID");
			LogTemplateRevisionQuestionID = info.GetInt32("LogTemplateRevisionQuestionID");
			LogQuestionID = info.GetInt32("LogQuestionID");
			// SortOrder is a short, so it is read with GetInt16; changing its type means changing
			// both this getter and the value added below, or the read may fail to convert.
			SortOrder = info.GetInt16("SortOrder");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogTemplateRevisionID", LogTemplateRevisionID);
			info.AddValue("LogTemplateQuestionID", LogTemplateQuestionID);
			info.AddValue("LogTemplateRevisionQuestionID", LogTemplateRevisionQuestionID);
			info.AddValue("LogQuestionID", LogQuestionID);
			info.AddValue("SortOrder", SortOrder);
		}

		#endregion
	}
}
