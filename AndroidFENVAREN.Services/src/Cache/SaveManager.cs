/*
 * Keeps a queue of unsent work order and task saves in one private file and passes each save to
 * PersistenceManager. AddSave takes a snapshot of an item's identifier and state, replaces any
 * queued entry for the same item, writes the queue and sends it at once. Each save callback treats
 * null result options as a failure and leaves the entry queued. For work orders, the callback
 * first refreshes matching in-memory work orders. It then dequeues the entry only if its data
 * still matches what was sent. Every operation reads the whole file, changes it and writes it all
 * back.
 */
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Context = Android.Content.Context;
using Android.Util;

using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using GALRALIX.LordaLin.SingleMalt.Serialization;

using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;

namespace AndroidFENVAREN.Services.Cache
{
    public class SaveManager
    {
        /// <summary>
        /// Every method uses this one file name. ClearQueuedSaves writes an empty cache to it.
        /// </summary>
        const string SaveQueueFile = "SaveQueue.data";

        readonly SaveCacheSerializer saveCacheSerializer;

        public SaveManager ()
        {
            saveCacheSerializer = new SaveCacheSerializer ();
        }

        public void AddSave (Context context, Ticket workOrder)
        {
            Log.Debug ("SaveManager", "Add work order [{0}] save", workOrder.TicketID);

            // Identifier and State are read through IStateful.
            IStateful<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier> statefulWorkOrder = workOrder;
            // ToList fixes which objects make up this save at the moment it is queued.
            WorkOrderSave save = new WorkOrderSave () {
                Identifier = statefulWorkOrder.Identifier,
                Data = statefulWorkOrder.State.ToList (),
                IsNewID = workOrder.IsNewID,
                TicketID = workOrder.TicketID
            };
            Log.Debug ("SaveManager", "Work order save has {0} objects", save.Data.Count);

            Log.Debug ("SaveManager", "Looking for duplicates in queue");
            // The queue comes back empty if the file is missing or cannot be read.
            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);

            //Remove previous builds of the version
            List<WorkOrderSave> duplicates = saveCache.WorkOrderSaves.Where (s => s.TicketID == save.TicketID).ToList();
            // Entries are matched on TicketID, the offline ID, so each ticket keeps one queued
            // save. For example, if TicketIDs 5 and 7 are queued and 5 is added, the queue ends
            // with 7 and the new 5. The ToList above is needed so that removing items does not
            // change the sequence being enumerated.
            foreach (WorkOrderSave duplicate in duplicates) {
                Log.Debug ("SaveManager", "Remove queue duplicate [{0}:{1}]", save.TicketID, duplicate.TicketID);
                saveCache.WorkOrderSaves.Remove (duplicate);
            }

            saveCache.WorkOrderSaves.Add (save);
            Log.Debug ("SaveManager", "Save updated queue");
            // The queue is written before the send, so the save is still on file if its callback
            // never reports success.
            saveCacheSerializer.SerializeData (context, SaveQueueFile, saveCache);

            SendToSynchronizationManager (context, save);
        }

        public void AddSave (Context context, TaskInstance taskInstance)
        {
            Log.Debug ("SaveManager", "Add task instance [{0}] save", taskInstance.ID);

            IStateful<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier> statefulTask = taskInstance;
            TaskSave save = new TaskSave () {
                Identifier = statefulTask.Identifier,
                Data = statefulTask.State.ToList ()
            };
            Log.Debug ("SaveManager", "Task object count: {0}", save.Data.Count);

            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);

            //Remove previous builds of the task
            List<TaskSave> duplicates = saveCache.TaskSaves.Where (s => s.Identifier == save.Identifier).ToList();
            // Tasks are matched on their whole Identifier, since TaskSave has no separate offline
            // ID.
            foreach (TaskSave duplicate in duplicates) {
                saveCache.TaskSaves.Remove (duplicate);
            }

            saveCache.TaskSaves.Add (save);
            saveCacheSerializer.SerializeData (context, SaveQueueFile, saveCache);

            // The task entry stays in the file until its callback dequeues it.
            SendToSynchronizationManager (context, save);
        }

        /// <summary>
        /// Each call returns a fresh read of the file. Changes made to the returned object are not
        /// stored unless it is written back.
        /// </summary>
        public SaveCache GetQueuedSaves (Context context)
        {
            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);
            return saveCache;
        }

        /// <summary>
        /// The IsNewID flag goes to PersistenceManager as the "IsNew" option.
        /// </summary>
        void SendToSynchronizationManager (Context context, WorkOrderSave save)
        {
            PersistenceOptions options = new PersistenceOptions () {
                {"IsNew", save.IsNewID}
            };
            string sentData = SentForm (save.Data);

            // The lambda gets the returned data and options. If the options are null, it returns
            // before touching memory or the queue, so the entry waits for a resend.
            PersistenceManager.Save<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier> (save.Identifier, save.Data, (resultData, resultOptions) => {
                // Ticket.Identifier is a struct, so a result without an identifier gives the default
                // identifier, and the log line below reads its TicketID as 0.
                PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier newIdentifier = resultData.OfType<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier>().FirstOrDefault();

                Log.Debug ("SaveCallback", "Saved work order Id: {0}, Offline ID: {1}", newIdentifier.TicketID, save.TicketID);
                if (resultOptions == null) {
                    Log.Error ("SaveCallback", "Save must have failed, result options are null");
                    return;
                }

                //Update memory context
                Log.Debug ("SaveCallback", "Update LocationContext work order {0}", save.TicketID);
                // A work order is matched on either its queued identifier or the one in the
                // result. This finds it whether it still holds the offline identifier or already
                // holds the returned one.
                var matches = from wo in LocationContext.Current.WorkOrders.Cast<IStateful<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier>>()
                              where wo.Identifier == save.Identifier || wo.Identifier == newIdentifier
                              select wo;

                foreach (IStateful<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier> match in matches) {
                    Log.Debug ("SaveCallback", "Found work order {0}, updating state", match.Identifier.TicketID);
                    // Each match gets the returned data as its whole state.
                    match.State = resultData;
                }

                Log.Debug ("SaveCallback", "Dequeue work order {0}", save.TicketID);
                // The queue entry is dropped only after memory has been updated.
                DequeueSave (context, save, sentData);
            }, options);
        }

        /// <summary>
        /// Unlike the work order version, this sends no options and changes no in-memory objects.
        /// It only dequeues once the result options are not null.
        /// </summary>
        void SendToSynchronizationManager (Context context, TaskSave save)
        {
            string sentData = SentForm (save.Data);
            PersistenceManager.Save<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier> (save.Identifier, save.Data, (resultData, resultOptions) => {
                Log.Debug ("SaveCallback", "Saved task instance Id: {0}", save.Identifier.TaskInstanceID);
                if (resultOptions == null) {
                    Log.Error ("SaveCallback", "Save must have failed, result options are null");
                    return;
                }

                Log.Debug ("SaveCallback", "Dequeue task instance {0}", save.Identifier.TaskInstanceID);
                DequeueSave (context, save, sentData);
            });
        }

        /// <summary>
        /// The data as text, taken when a save is sent and before the identifiers in it are
        /// replaced, so its callback dequeues only that save and not a newer edit of the same item.
        /// </summary>
        static string SentForm (List<object> data)
        {
            // Comparing these strings depends on the formatter writing identical data as identical
            // text. A new formatter is made on each call.
            return FormatterBase.Create (GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat.Json).Serialize (data);
        }

        /// <summary>
        /// Removes the entries with this TicketID and the data that was sent; one queued after this
        /// send began stays until its own send is confirmed.
        /// </summary>
        void DequeueSave (Context context, WorkOrderSave save, string sentData)
        {
            Log.Debug ("SaveManager", "Load work order queue");
            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);

            //Remove the save that was sent
            List<WorkOrderSave> duplicates = saveCache.WorkOrderSaves.Where (s => s.TicketID == save.TicketID && SentForm (s.Data) == sentData).ToList();
            // For example, save A is sent, then the user edits again and AddSave replaces A with B
            // under the same TicketID. When A's callback runs, B's text differs from A's, so B
            // stays queued for its own send.
            foreach (WorkOrderSave duplicate in duplicates) {
                Log.Debug ("SaveManager", "Remove queued save [{0}:{1}]", save.TicketID, duplicate.TicketID);
                saveCache.WorkOrderSaves.Remove (duplicate);
            }

            // The file is rewritten even when nothing matched.
            saveCacheSerializer.SerializeData (context, SaveQueueFile, saveCache);
            Log.Debug ("SaveManager", "Save work order queue");
        }

        void DequeueSave (Context context, TaskSave save, string sentData)
        {
            Log.Debug ("SaveManager", "Load task queue");
            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);

            //Remove the save that was sent
            List<TaskSave> duplicates = saveCache.TaskSaves.Where (s => s.Identifier == save.Identifier && SentForm (s.Data) == sentData).ToList();

            // Only entries with the same Identifier and the same sent text are removed.
            foreach (TaskSave duplicate in duplicates) {
                Log.Debug ("SaveManager", "Remove queued save: {0}", save.Identifier.TaskInstanceID);
                saveCache.TaskSaves.Remove (duplicate);
            }

            // As with work orders, the queue is written back whether or not anything was removed.
            saveCacheSerializer.SerializeData (context, SaveQueueFile, saveCache);
            Log.Debug ("SaveManager", "Save task queue");
        }

        /// <summary>
        /// An empty cache is written rather than the file being deleted, so RetrieveData still
        /// finds a file.
        /// </summary>
        public void ClearQueuedSaves (Context context)
        {
            Log.Debug ("SaveManager", "Clear save queue");
            SaveCache saveCache = new SaveCache ();
            saveCacheSerializer.SerializeData (context, SaveQueueFile, saveCache);
        }

        /// <summary>
        /// Every queued entry is sent again, and none is removed here. Calling this twice before
        /// the callbacks run sends each save twice.
        /// </summary>
        public void SendQueuedSavesToSynchronizationManager (Context context)
        {
            SaveCache saveCache = saveCacheSerializer.RetrieveData (context, SaveQueueFile);

            // This loop walks a cache read once. DequeueSave reads its own copy from the file, so
            // a callback never changes the list being enumerated here.
            foreach (WorkOrderSave workOrderSave in saveCache.WorkOrderSaves) {
                SendToSynchronizationManager (context, workOrderSave);
            }

            foreach (TaskSave taskSave in saveCache.TaskSaves) {
                SendToSynchronizationManager (context, taskSave);
            }
        }
    }
}
