/*
 * Describes how a text answer is sized and labelled for one question ID, and supports runtime
 * serialization through a private constructor and an explicit GetObjectData that share the same
 * five keys.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Class for working with data from the MobileLogTextQuestion table.
	/// </summary>
	[Serializable]
	public sealed class TextQuestion : ISerializable
	{

	    public TextQuestion() { }

		#region Public Properties

		public int LogQuestionID { get; set; }

		public byte CharacterHeight { get; set; }

		public byte CharacterWidth { get; set; }

		public short MaxLength { get; set; }

		public string AnswerLabel { get; set; }

		#endregion
		
		#region ISerializable Members

		private TextQuestion(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogQuestionID = info.GetInt32("LogQuestionID");
			CharacterHeight = info.GetByte("CharacterHeight");
			CharacterWidth = info.GetByte("CharacterWidth");
			// MaxLength is a short, so it holds at most 32767; the byte size properties hold 0 to
			// 255.
			MaxLength = info.GetInt16("MaxLength");
			AnswerLabel = info.GetString("AnswerLabel");
		}

		/// <summary>
		/// Each value is added with its own type, which the getters in the constructor must request
		/// back.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogQuestionID", LogQuestionID);
			info.AddValue("CharacterHeight", CharacterHeight);
			info.AddValue("CharacterWidth", CharacterWidth);
			info.AddValue("MaxLength", MaxLength);
			info.AddValue("AnswerLabel", AnswerLabel);
		}

		#endregion
	}
}
