/*
 * Keeps the pending work order and task saves as two lists and serializes them by name. The
 * default constructor starts both lists empty. The serialization constructor rebuilds each list
 * from the stored values and casts every element back to its save type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;

using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.WorkOrders.Data;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.Scheduling.Data;

namespace AndroidFENVAREN.Services.Cache
{
    [Serializable()]
    public class SaveCache : ISerializable
    {
        /// <summary>
        /// The setters are private, so callers change what the lists hold, but only this class
        /// replaces the lists themselves.
        /// </summary>
        public List<WorkOrderSave> WorkOrderSaves { get; private set; }
        public List<TaskSave> TaskSaves { get; private set; }

        public SaveCache ()
        {
            WorkOrderSaves = new List<WorkOrderSave>();
            TaskSaves = new List<TaskSave>();
        }

        public SaveCache (SerializationInfo info, StreamingContext ctxt)
        {
            Android.Util.Log.Debug ("SaveCache", "Constructing from {0} members", info.MemberCount);

            object[] workOrderSaveData = (object[]) info.GetValue ("WorkOrderSaves", typeof(object[]));
            Android.Util.Log.Debug ("SaveCache", "Loaded {0} work orders", workOrderSaveData.Length);

            // Cast<WorkOrderSave> throws as soon as ToList reaches an element that is not a
            // WorkOrderSave.
            WorkOrderSaves = workOrderSaveData.Cast<WorkOrderSave>().ToList();
            Android.Util.Log.Debug ("SaveCache", "Assigned work orders", workOrderSaveData.Length);

            object[] taskSaveData = (object[]) info.GetValue ("TaskSaves", typeof(object[]));
            Android.Util.Log.Debug ("SaveCache", "Loaded {0} tasks", taskSaveData.Length);

            TaskSaves = taskSaveData.Cast<TaskSave>().ToList();
            Android.Util.Log.Debug ("SaveCache", "Assigned tasks", workOrderSaveData.Length);
        }

        public void GetObjectData (SerializationInfo info, StreamingContext ctxt)
        {
            // Each list is written under its own name, and the serialization constructor reads it
            // back under that same name as object[].
            info.AddValue ("WorkOrderSaves", WorkOrderSaves);
            info.AddValue ("TaskSaves", TaskSaves);
        }
    }
}
