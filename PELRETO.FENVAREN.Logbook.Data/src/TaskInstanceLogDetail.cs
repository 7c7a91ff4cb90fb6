/*
 * Holds a set of integer IDs and revision numbers plus one flag, as a plain settable record that
 * can be saved and rebuilt with runtime serialization. GetObjectData copies every property into
 * the SerializationInfo under its own name, and the private constructor restores them from those
 * names. Adding a property means adding it to both methods under the same key; otherwise it is
 * silently left at its default after a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	[Serializable]
	public sealed class TaskInstanceLogDetail : ISerializable
	{
	    public TaskInstanceLogDetail() { }

		#region Public Properties

		public int TaskID { get; set; }

		public int TaskInstanceLogDetailID { get; set; }

		public int LogbookAssignmentID { get; set; }

		public int LogTemplateID { get; set; }

		public int LogTemplateRevisionID { get; set; }

		public int LogInstanceLayoutID { get; set; }

		public int LogInstanceLayoutRevisionID { get; set; }

		public int LogbookLayoutID { get; set; }

		public int LogbookLayoutRevisionID { get; set; }

		public bool IsAnswerForEach { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Any key absent from info, for example from data written before a property was added,
		/// makes the matching getter throw and the whole object fails to deserialize.
		/// </summary>
		private TaskInstanceLogDetail(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			TaskID = info.GetInt32("TaskID");
			TaskInstanceLogDetailID = info.GetInt32("TaskInstanceLogDetailID");
			LogbookAssignmentID = info.GetInt32("LogbookAssignmentID");
			LogTemplateID = info.GetInt32("LogTemplateID");
			LogTemplateRevisionID = info.GetInt32("LogTemplateRevisionID");
			LogInstanceLayoutID = info.GetInt32("LogInstanceLayoutID");
			LogInstanceLayoutRevisionID = info.GetInt32("LogInstanceLayoutRevisionID");
			LogbookLayoutID = info.GetInt32("LogbookLayoutID");
			LogbookLayoutRevisionID = info.GetInt32("LogbookLayoutRevisionID");
			// GetBoolean matches the bool written by AddValue below.
			IsAnswerForEach = info.GetBoolean("IsAnswerForEach");
		}

		/// <summary>
		/// The order of AddValue calls does not matter to the reader, since the constructor looks
		/// values up by name.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("TaskID", TaskID);
			info.AddValue("TaskInstanceLogDetailID", TaskInstanceLogDetailID);
			info.AddValue("LogbookAssignmentID", LogbookAssignmentID);
			info.AddValue("LogTemplateID", LogTemplateID);
			info.AddValue("LogTemplateRevisionID", LogTemplateRevisionID);
			info.AddValue("LogInstanceLayoutID", LogInstanceLayoutID);
			info.AddValue("LogInstanceLayoutRevisionID", LogInstanceLayoutRevisionID);
			info.AddValue("LogbookLayoutID", LogbookLayoutID);
			info.AddValue("LogbookLayoutRevisionID", LogbookLayoutRevisionID);
			info.AddValue("IsAnswerForEach", IsAnswerForEach);
		}

		#endregion
	}
}
