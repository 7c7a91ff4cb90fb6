/*
 * Holds one work order's identifier, state data, new-ID flag and offline ticket ID while it waits
 * in the save queue. Custom serialization writes each property by name. Unlike TaskSave, it keeps
 * the identifier as a value of its own type.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

using PELRETO.FENVAREN.WorkOrders.Data;

namespace AndroidFENVAREN.Services.Cache
{
    [Serializable()]
    public class WorkOrderSave : ISerializable
    {
        public Ticket.Identifier Identifier { get; set; }
        public List<object> Data { get; set; }
        /// <summary>
        /// SaveManager passes this flag to PersistenceManager as the "IsNew" option when sending.
        /// </summary>
        public bool IsNewID { get; set; }
        public int TicketID { get; set; } //Offline ID

        public WorkOrderSave ()
        {
        }

        public WorkOrderSave (SerializationInfo info, StreamingContext ctxt)
        {
            // The identifier is read as an object of its own type, not through an int as in
            // TaskSave.
            Identifier = (Ticket.Identifier) info.GetValue("Identifier", typeof(Ticket.Identifier));
            IsNewID = info.GetBoolean ("IsNewID");
            TicketID = info.GetInt32 ("TicketID");

            // Data is written as a List and read back as object[], then turned into a new List.
            object[] dataObjects = (object[]) info.GetValue ("Data", typeof(object[]));
            Data = dataObjects.ToList();
        }

        public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue ("Identifier", Identifier);
            info.AddValue ("Data", Data);
            info.AddValue ("IsNewID", IsNewID);
            info.AddValue ("TicketID", TicketID);
        }
    }
}
