/*
 * Loads the current LocationContext for a location, either from the copy cached on the device or
 * from the server. The device path rebuilds the context from the cached file and restores cookies.
 * It then passes the cached codes and program features to the persistence layer through loaders
 * that are installed only for the moment, and replays queued saves over the data. The server path
 * refreshes the context, then copies cookies, codes and features into the cached file on a
 * background thread. Both paths end in DataLoaded, which pushes account info and sorts tasks and
 * work orders on LocationContext.Current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using AndroidFENVAREN.Services.Utility;
using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.Scheduling.Data;
using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.WorkOrders.Data;
using Android.Content;
using Context = Android.Content.Context;
using Android.Util;

namespace AndroidFENVAREN.Services.Cache
{
    public class DataManager
    {
        /// <summary>
        /// Used for the cache-exists check and for reading the cached file; the background save in
        /// LoadFromServer writes through its own instance.
        /// </summary>
        private readonly LocationContextSerializer locationContextSerializer;

        public DataManager()
        {
            locationContextSerializer = new LocationContextSerializer();
        }

		/// <summary>
		/// Returns true when a context was loaded from the cache or the server, and false when the
		/// server refresh reported an error other than HTTP 401; a 401 is rethrown instead. The
		/// cache is tried first unless forceFromServer is set. A missing file, unreadable data or a
		/// cached context for another location falls through to the server.
		/// </summary>
		public bool LoadLocationContext(Context context, int locationId, bool forceFromServer)
        {
            Log.Debug("DataManager", "Load Location Context: {0}", locationId);

			var cc = RemotingManager.CookieContainer;

            if (locationContextSerializer.CacheExists(context) && !forceFromServer)
            {
                DateTimeOffset dataTimestamp;
                var locationData = LoadFromDevice(context, locationId, out dataTimestamp);

                if (locationData != null)
                {
                    // The timestamp passed in is the one stored with the cached data, not the
                    // current time.
                    SynchronizedSingleton<LocationContext>.Initialize(
						locationData, 
						LocationContext.Load,
                        dataTimestamp);
					
					DataLoaded ();
					// Queued saves go out once LocationContext is set, as their callbacks update it.
					new SaveManager().SendQueuedSavesToSynchronizationManager(context);

                    return true;
                }
            }
            return LoadFromServer(context, locationId);
        }

        /// <summary>
        /// Returns null when the file holds no data or belongs to another location, which makes the
        /// caller go to the server; dataTimestamp is then UtcNow and the caller ignores it.
        /// </summary>
        private LocationContext LoadFromDevice(Context context, int locationId, out DateTimeOffset dataTimestamp)
        {
            Log.Debug("DataManager", "Load Location Context From Device: {0}", locationId);
            var localDataContext = locationContextSerializer.RetrieveData(context);
            if (localDataContext == null)
            {
                dataTimestamp = DateTimeOffset.UtcNow;
                Log.Debug("DataManager", "Stored context is null");
                return null;
            }

            dataTimestamp = localDataContext.DataTimestamp;

            Log.Debug("DataManager", "Loaded timestamp: {0}", dataTimestamp);
			
			var locationContext = LocationContext.Construct(localDataContext.Data);

            // Example: a cache written for location 12 and a request for 15 give null here, so
            // LoadLocationContext reloads from the server.
            if (locationContext.Location.BusinessUnitID != locationId)
            {
                Log.Debug("DataManager", "Location IDs are not equal");
                return null;
            }
			
            Log.Debug("DataManager", "Load Cookies");
			// Stored cookies are restored only when there is no container or it is empty, so
			// cookies of a session already in memory are kept.
			if(RemotingManager.CookieContainer == null || RemotingManager.CookieContainer.Count == 0)
			{
				RemotingManager.ClearCookies();
				foreach (System.Net.Cookie c in localDataContext.Cookies)
	            {
					// Each restored cookie's expiry is reset to 24 hours from local now, whatever
					// expiry was stored.
					c.Expires = DateTime.Now.AddHours(24);
					RemotingManager.CookieContainer.Add(c);
	            }
			}

			
			Log.Debug("DataManager", "Load Features");
            var programFeatureLoader = new LocalProgramFeaturesLoader(localDataContext);
            // The cached loader is installed only around the Any() call, which makes
            // ProgramFeatures load while it is in place; it is then set back to null.
            PersisterFactory<ProgramFeature.Identifier>.Loader = programFeatureLoader;
            var featuresLoaded = PELRETO.FENVAREN.Scheduling.Codes.ProgramFeatures.Any();
            PersisterFactory<ProgramFeature.Identifier>.Loader = null;

            Log.Debug("DataManager", "Load Codes");
            var codesLoader = new LocalWorkOrderCodesLoader(localDataContext);
            PersisterFactory<PELRETO.FENVAREN.WorkOrders.Data.Codes.Identifier>.Loader = codesLoader;

            // EnsureLoaded runs while the cached codes loader is installed, so the codes come from
            // the file's categories, statuses and priorities.
            PELRETO.FENVAREN.WorkOrders.Codes.EnsureLoaded();
            PersisterFactory<PELRETO.FENVAREN.WorkOrders.Data.Codes.Identifier>.Loader = null;
            var priorities = PELRETO.FENVAREN.WorkOrders.Codes.Priorities;

			Log.Debug("DataManager", "Load Killed Saves");
            var saveManager = new SaveManager();
            // Queued saves are read back, so the loaded data shows edits that have not reached the
            // server yet.
            var saveCache = saveManager.GetQueuedSaves(context);

			Log.Debug("DataManager", "Apply work order saves");
			foreach(var ws in saveCache.WorkOrderSaves)
			{
            	// Matches by identifier; SingleOrDefault throws if the loaded data holds the same
            	// work order twice.
            	var workOrder = locationContext.WorkOrders.Cast<IStateful<PELRETO.FENVAREN.WorkOrders.Data.Ticket.Identifier>>().SingleOrDefault(wo => wo.Identifier == ws.Identifier);
				if (workOrder != null)
				{
		            workOrder.State = ws.Data;
					Log.Debug("DataManager", "Applied changes to work order {0}", workOrder.Identifier.TicketID);
				}
	            else
	            {
	                // A queued work order missing from the loaded data is recreated, given the
	                // saved state and added back, so it is not lost before it reaches the server.
	                workOrder = PELRETO.FENVAREN.WorkOrders.Ticket.Create(locationId, 0);
	                workOrder.State = ws.Data;
					Log.Debug("DataManager", "Re-add work order {0}", ws.TicketID);
					
					var ticket = workOrder as PELRETO.FENVAREN.WorkOrders.Ticket;
					Log.Debug("DataManager", "Recreated ticket {0}", ticket.WorkOrderID);
	                locationContext.WorkOrders.Add(ticket);
	            }
			}
			
			Log.Debug("DataManager", "Apply task saves");
			foreach (var ts in saveCache.TaskSaves)
			{
                // The saved identifier is cast to int to build a TaskInstance identifier. Task
                // saves with no matching task are dropped, not recreated.
                var taskInstance = locationContext.WorkSchedule.Cast<IStateful<PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier>>().SingleOrDefault(wo => wo.Identifier == new PELRETO.FENVAREN.Scheduling.Data.TaskInstance.Identifier((int)ts.Identifier));
				if (taskInstance != null)
				{
		            taskInstance.State = ts.Data;
				}
			}

            return locationContext;
        }

        /// <summary>
        /// Returns false on a non-401 refresh error and true otherwise. The return comes as soon as
        /// the background save has started, not when it has finished.
        /// </summary>
        private bool LoadFromServer(Context context, int locationId)
        {
            Log.Debug("DataManager", "Load Location Context From Server: {0}", locationId);
            //Load data from server
            var exceptions = LocationContext.Refresh(locationId);
            if (exceptions.Any())
			{
				// Only the first reported exception decides the outcome and is logged.
				var ex = exceptions.First();
				
                // A 401 is rethrown so the caller of LoadLocationContext sees the lost session;
                // other errors are only logged.
                if(IsLossSessionException(ex))
				{
					throw ex;
				}
				else
				{
					Log.Error("DataManager", ex.Message);
					Log.Error("DataManager", ex.StackTrace);
					if(ex.InnerException != null)
	                {
	                    Log.Error("DataManager", ex.InnerException.Message);
	                    Log.Error("DataManager", ex.InnerException.StackTrace);
	                }
				    return false;
				}
			}

            // Codes and features are loaded on this thread before the worker starts, so the worker
            // only copies values already in memory.
            PELRETO.FENVAREN.WorkOrders.Codes.EnsureLoaded();
            var featuresLoaded = PELRETO.FENVAREN.Scheduling.Codes.ProgramFeatures.Any();


			// DataLoaded runs and true is returned without waiting for this worker, so the file
			// may be rewritten after the caller continues.
			var storeDataWorker = new BackgroundWorker();
			storeDataWorker.DoWork += (s, e) =>
			{
				Log.Debug("DataManager", "Create local data context");
	            var localDataContext = locationContextSerializer.RetrieveData(context);
	            // With no file there is no cached Data to pair these values with. That is the
	            // case, for example, when LocationContextSurrogate skipped saving for an account
	            // that does not qualify.
	            if (localDataContext == null)
	            {
					Log.Debug("DataManager", "Location data not saved, will bypass saving additional data to device.");
					return;
	            }
	
	            Log.Debug("DataManager", "Store cookies");
	            // Only cookies that apply to the data endpoint URI are stored.
	            var cookies = RemotingManager.CookieContainer.GetCookies(new Uri(ApplicationState.Current.DataEndpoint));
	            localDataContext.Cookies.Clear();
	            foreach (System.Net.Cookie c in cookies)
	            {
	                localDataContext.Cookies.Add(c);
	            }
	
	            Log.Debug("DataManager", "Store codes");
	            // The file still holds the codes and features of the previous load (the surrogate
	            // rewrites only Data), so they are replaced.
	            localDataContext.WorkOrderCategories.Clear();
	            localDataContext.WorkOrderStatuses.Clear();
	            localDataContext.WorkOrderPriorities.Clear();
	            localDataContext.WorkOrderCategories.AddRange(PELRETO.FENVAREN.WorkOrders.Codes.Categories);
	            foreach (var kvp in PELRETO.FENVAREN.WorkOrders.Codes.Statuses)
	            {
	                localDataContext.WorkOrderStatuses.Add(kvp.Key, kvp.Value);
	            }
	            foreach (var kvp in PELRETO.FENVAREN.WorkOrders.Codes.Priorities)
	            {
	                localDataContext.WorkOrderPriorities.Add(kvp.Key, kvp.Value);
	            }
	
	            Log.Debug("DataManager", "Store features");
	            localDataContext.ProgramFeatures.Clear();
	            foreach (var pf in PELRETO.FENVAREN.Scheduling.Codes.ProgramFeatures)
	            {
	                localDataContext.ProgramFeatures.Add(pf.Key, pf.Value);
	            }
	
	            Log.Debug("DataManager", "Save to device");
				// Writes the whole context back, replacing the file that was just read.
				LocationContextSerializer serializer = new LocationContextSerializer();
	            serializer.SerializeData(context, localDataContext);
			};

			storeDataWorker.RunWorkerAsync();
			
			DataLoaded ();
			
			return true;
        }

        /// <summary>
        /// True only for a WebException with ProtocolError status whose HTTP response code is 401.
        /// Example: a 500 response, or a timeout with no protocol status, gives false.
        /// </summary>
        private bool IsLossSessionException(Exception ex)
		{
			WebException wex = ex as WebException;
			return wex != null && wex.Status == WebExceptionStatus.ProtocolError && (int)((HttpWebResponse)wex.Response).StatusCode == 401;
		}
		
		/// <summary>
		/// LocationContext.Current must already be set by the cache or server path before this
		/// runs.
		/// </summary>
		private void DataLoaded()
		{
			Log.Debug("DataManager", "DataLoaded");
			ApplicationState.UpdateAccountInfo (LocationContext.Current.AccountInfo);
			LocationContext.Current.SortTasks();
			LocationContext.Current.SortWorkOrders();
		}
    }
}
