/*
 * Represents one revision as three integer IDs and a flag, serialized by hand. GetObjectData
 * stores each value under its property name, and the private constructor reads them back in the
 * same way.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Class for working with data from the [MobileLogTemplateRevision] table.
	/// </summary>
	[Serializable]
	public sealed class TemplateRevision : ISerializable
	{
	    public TemplateRevision() { }

		#region Public Properties

		public int LogTemplateID { get; set; }

		public int LogTemplateRevisionID { get; set; }

		public int LogbookID { get; set; }

		public bool IsAnswerForEach { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Throws ArgumentNullException before reading, so a null info never reaches the getters.
		/// </summary>
		private TemplateRevision(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogTemplateID = info.GetInt32("LogTemplateID");
			LogTemplateRevisionID = info.GetInt32("LogTemplateRevisionID");
			LogbookID = info.GetInt32("LogbookID");
			IsAnswerForEach = info.GetBoolean("IsAnswerForEach");
		}

		/// <summary>
		/// Every property is written, so a round trip restores the full state.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogTemplateID", LogTemplateID);
			info.AddValue("LogTemplateRevisionID", LogTemplateRevisionID);
			info.AddValue("LogbookID", LogbookID);
			info.AddValue("IsAnswerForEach", IsAnswerForEach);
		}

		#endregion
	}
}
