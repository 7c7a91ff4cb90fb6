/*
 * Builds the LocationContext from the raw data objects that the persistence layer supplies. For
 * accounts that qualify, it also writes that raw data into the device cache, keeping the previous
 * file's codes, features and cookies, and replacing only Data, LocationId and the timestamp. After
 * such a save, the queued saves are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidFENVAREN.Services.Utility;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Scheduling.Data;

using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;

using Android.Content;
using Android.Util;
using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.Services.Cache
{
    public class LocationContextSurrogate : IEntityFactory<LocationContext>
    {
        private readonly LocationContextSerializer _locationContextSerializer;
        private readonly Context _context;
        private readonly SaveManager _saveManager;

        public LocationContextSurrogate(Context context)
		{
			_context = context;
			_locationContextSerializer = new LocationContextSerializer();
            _saveManager = new SaveManager();
        }
		
		/// <summary>
		/// Always returns a single-element collection holding the constructed context, whether or
		/// not the data was saved.
		/// </summary>
		public System.Collections.Generic.ICollection<LocationContext> ConstructAll (System.Collections.Generic.IEnumerable<object> data, PersistenceOptions options)
        {
            Log.Debug("LocationContextSurrogate", "Constructing Location Context in Surrogate");
            var locationContext = LocationContext.Construct(data);
            var accountInfo = locationContext.AccountInfo;
            // Only FENVAREN users with mobile access who are linked to a location get an offline copy.
            if ((accountInfo.IsFenvarenUser) && (accountInfo.HasMobileAccess) && (accountInfo.IsLinkedToLocation))
            {
                Log.Debug("LocationContextSurrogate", "Saving data to device");

				// The existing file is reused so its other fields survive. If there is no file or
				// it cannot be read, a fresh empty context is used.
				var localDataContext = _locationContextSerializer.RetrieveData(_context) ?? new LocalDataContext();
                localDataContext.Data.Clear();
				localDataContext.Data.AddRange(data);
                localDataContext.LocationId = locationContext.Location.BusinessUnitID;
                // Stamped with the time of this save, which DataManager later hands to the
                // singleton on a device load.
                localDataContext.DataTimestamp = DateTimeOffset.UtcNow;
                Log.Debug("DataManager", "Storing location _context from: {0}", localDataContext.DataTimestamp);
                _locationContextSerializer.SerializeData(_context, localDataContext);

				// Clearing after storing fresh data means LoadFromDevice will not replay the
				// earlier queued saves over it.
				_saveManager.ClearQueuedSaves(_context);
            }
            return new[] {locationContext};
		}
    }
}
