/*
 * Keeps a template ID, a template question ID and a name, and implements ISerializable so a
 * formatter can write them by key and restore them through the private constructor.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	[Serializable]
	public sealed class TemplateQuestion : ISerializable
	{
	    public TemplateQuestion() { }

		#region Public Properties

		public int LogTemplateID { get; set; }

		public int LogTemplateQuestionID { get; set; }

		public string Name { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The key strings here must match those in GetObjectData exactly; they are case-sensitive.
		/// </summary>
		private TemplateQuestion(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogTemplateID = info.GetInt32("LogTemplateID");
			LogTemplateQuestionID = info.GetInt32("LogTemplateQuestionID");
			Name = info.GetString("Name");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogTemplateID", LogTemplateID);
			info.AddValue("LogTemplateQuestionID", LogTemplateQuestionID);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}
