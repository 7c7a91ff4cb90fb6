/*
 * Holds one question record in six settable properties and carries it through .NET runtime
 * serialization by hand. The explicit GetObjectData writes each property under a string key, and
 * the private constructor later reads the same keys back. The key strings in both methods must
 * stay identical, or data written earlier can no longer be restored.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Class for working with data from the MobileLogQuestion table.
	/// </summary>
	[Serializable]
	public sealed class Question : ISerializable
	{
	    public Question() { }

		#region Public Properties

		public int LogQuestionID { get; set; }

		public int LogQuestionChecksum { get; set; }

		public byte ControlType { get; set; }

		public string QuestionText { get; set; }

		public string ShortQuestion { get; set; }

		public bool IsOptional { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The formatter finds this constructor by reflection, so it can stay private in a sealed
		/// class; a key missing from info makes its getter throw SerializationException.
		/// </summary>
		private Question(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogQuestionID = info.GetInt32("LogQuestionID");
			LogQuestionChecksum = info.GetInt32("LogQuestionChecksum");
			ControlType = info.GetByte("ControlType");
			QuestionText = info.GetString("QuestionText");
			ShortQuestion = info.GetString("ShortQuestion");
			IsOptional = info.GetBoolean("IsOptional");
		}

		/// <summary>
		/// Being an explicit interface member, this is callable only through an ISerializable
		/// reference, which is how formatters reach it.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogQuestionID", LogQuestionID);
			info.AddValue("LogQuestionChecksum", LogQuestionChecksum);
			info.AddValue("ControlType", ControlType);
			info.AddValue("QuestionText", QuestionText);
			info.AddValue("ShortQuestion", ShortQuestion);
			info.AddValue("IsOptional", IsOptional);
		}

		#endregion
	}
}
