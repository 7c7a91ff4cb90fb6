/*
 * Carries an ID, a name and an active flag, and rebuilds them from runtime serialization through a
 * private constructor that mirrors the keys GetObjectData writes.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Logbook.Data
{
	/// <summary>
	/// Class for working with data from the [MobileLogTemplate] table.
	/// </summary>
	[Serializable]
	public sealed class Template : ISerializable
	{
	    public Template() { }

		#region Public Properties

		public int LogTemplateID { get; set; }

		public string Name { get; set; }

		public bool IsActive { get; set; }

		#endregion

		#region ISerializable Members

		private Template(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			LogTemplateID = info.GetInt32("LogTemplateID");
			Name = info.GetString("Name");
			IsActive = info.GetBoolean("IsActive");
		}

		/// <summary>
		/// If Name is null, AddValue stores null and GetString returns null on restore.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");

			info.AddValue("LogTemplateID", LogTemplateID);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
		}

		#endregion
	}
}
