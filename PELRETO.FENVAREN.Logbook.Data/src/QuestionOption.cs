/*
 * Holds one answer option and saves or restores its four properties through ISerializable.
 * GetObjectData writes them under fixed names, and the private constructor reads those names back
 * during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Class for working with data from the MobileLogQuestionOption table.
	/// </summary>
	[Serializable]
	public sealed class QuestionOption : ISerializable
	{
	    public QuestionOption() { }

		#region Public Properties

		public int LogQuestionID { get; set; }

		public byte LogQuestionOptionID { get; set; }

		public string Answer { get; set; }

		public byte SortOrder { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Both byte properties are read back with GetByte, matching the byte values GetObjectData
		/// adds, so values stay within 0 to 255.
		/// </summary>
		private QuestionOption(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogQuestionID = info.GetInt32("LogQuestionID");
			LogQuestionOptionID = info.GetByte("LogQuestionOptionID");
			Answer = info.GetString("Answer");
			SortOrder = info.GetByte("SortOrder");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogQuestionID", LogQuestionID);
			info.AddValue("LogQuestionOptionID", LogQuestionOptionID);
			info.AddValue("Answer", Answer);
			info.AddValue("SortOrder", SortOrder);
		}

		#endregion
	}
}
