/*
 * Holds one task instance's identifier and state data while it waits in the save queue. Custom
 * serialization stores the identifier as an int and the data as a list.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

using PELRETO.FENVAREN.Scheduling.Data;

namespace AndroidFENVAREN.Services.Cache
{
    [Serializable()]
    public class TaskSave : ISerializable
    {
        public TaskInstance.Identifier Identifier { get; set; }
        public List<object> Data { get; set; }

        public TaskSave ()
        {
        }

        public TaskSave (SerializationInfo info, StreamingContext ctxt)
        {
            // The identifier round-trips through int by explicit conversion, matching the cast in
            // GetObjectData.
            Identifier = (TaskInstance.Identifier) info.GetInt32 ("Identifier");

            // Data is written as a List and read back as object[], then turned into a new List.
            object[] dataObjects = (object[]) info.GetValue ("Data", typeof(object[]));
            Data = dataObjects.ToList();
        }

        public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue ("Identifier", (int) Identifier);
            info.AddValue ("Data", Data);
        }
    }
}
