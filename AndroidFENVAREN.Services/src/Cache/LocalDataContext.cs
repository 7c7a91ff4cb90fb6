/*
 * Holds what is cached on the device for one location: the raw data objects LocationContext is
 * built from, the time they were fetched, work order codes, program features and session cookies.
 * It implements ISerializable, so GetObjectData writes named values and the (SerializationInfo,
 * StreamingContext) constructor reads them back. The names used in those two methods must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using PELRETO.FENVAREN.WorkOrders.Data;

namespace AndroidFENVAREN.Services.Cache
{
    [Serializable]
    public class LocalDataContext : ISerializable
    {
        /// <summary>
        /// Raw objects passed to LocationContext.Construct; LocationContextSurrogate replaces them
        /// on each save.
        /// </summary>
        public List<object> Data { get; private set; }
        public int LocationId { get; set; }
        public DateTimeOffset DataTimestamp { get; set; }
        public Dictionary<int, string> ProgramFeatures { get; private set; }
        public List<Category> WorkOrderCategories { get; private set; }
        public Dictionary<byte, string> WorkOrderStatuses { get; private set; }
        public Dictionary<byte, string> WorkOrderPriorities { get; private set; }
        public List<System.Net.Cookie> Cookies { get; private set; }

        /// <summary>
        /// Starts every collection empty, so callers can Clear and Add without null checks.
        /// </summary>
        public LocalDataContext()
        {
            this.Data = new List<object> ();
            this.ProgramFeatures = new Dictionary<int, string>();
            this.WorkOrderCategories = new List<Category>();
            this.WorkOrderStatuses = new Dictionary<byte, string>();
            this.WorkOrderPriorities = new Dictionary<byte, string>();
            this.Cookies = new List<Cookie>();
        }

		/// <summary>
		/// Expects every collection to arrive as object[], and dictionaries as arrays of
		/// KeyValuePair entries. A missing name makes GetValue or GetInt32 throw, and a duplicate
		/// key makes ToDictionary throw. RetrieveData catches either and returns null.
		/// </summary>
		public LocalDataContext(SerializationInfo info, StreamingContext ctxt)
        {
            var dataArray = (object[]) info.GetValue("Data", typeof(object[]));
            this.Data = dataArray.ToList ();
            this.LocationId = info.GetInt32("LocationId");
            var dt = info.GetInt64("DataTimestamp");
            // The stored value is UTC ticks, so the result has offset zero. Example: a save at
            // 10:00 +02:00 comes back as 08:00 +00:00, the same instant.
            this.DataTimestamp = new DateTimeOffset(new DateTime(dt, DateTimeKind.Utc));
            var pfs = (object[])info.GetValue("ProgramFeatures", typeof(object[]));
            this.ProgramFeatures = pfs.Cast<KeyValuePair<int, string>>().ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            var woc = (object[]) info.GetValue("WorkOrderCategories", typeof(object[]));
            this.WorkOrderCategories = woc.Cast<Category>().ToList();
            var slist = (object[]) info.GetValue("WorkOrderStatuses", typeof(object[]));
            this.WorkOrderStatuses = slist.Cast<KeyValuePair<byte, string>>().ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            var plist = (object[]) info.GetValue("WorkOrderPriorities", typeof(object[]));
            this.WorkOrderPriorities = plist.Cast<KeyValuePair<byte, string>>().ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            var cookies = (object[]) info.GetValue("Cookies", typeof(object[]));
            this.Cookies = cookies.Cast<Cookie>().ToList();
        }
        
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
			info.AddValue("Data", this.Data);
            info.AddValue("LocationId", this.LocationId);
            // The ticks of the UTC instant are stored, which keeps the moment but drops the
            // original offset.
            info.AddValue("DataTimestamp", this.DataTimestamp.UtcDateTime.Ticks);
            info.AddValue("ProgramFeatures", this.ProgramFeatures);
            info.AddValue("WorkOrderCategories", this.WorkOrderCategories);
            info.AddValue("WorkOrderStatuses", this.WorkOrderStatuses);
            info.AddValue("WorkOrderPriorities", this.WorkOrderPriorities);
            info.AddValue("Cookies", this.Cookies);
        }
    }
}
