/*
 * Persists per-session location values in one private Android shared-preferences file: the chosen
 * business unit ID, whether the location was loaded, and the last offline ID. Each setter opens an
 * editor and commits a single key. Each getter reads that key back with a default when nothing was
 * stored, so callers need no prior write.
 */
using Android.App;
using Android.Content;
using Android.Util;
using GALRALIX.LordaLin.SingleMalt.Serialization;
using AndroidFENVAREN.Services.Utility;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI.Utility
{
    public static class LocationHelper
    {
        /// <summary>
        /// Name of the shared-preferences file that every method here reads and writes.
        /// </summary>
        private const string LocationDetails = "LocationDetails";

        public static void PutSessionLocation(Activity context, int businessUnitID)
        {
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            var editor = pref.Edit();
            editor.PutInt("BusinessUnitID", businessUnitID);
            editor.Commit();
        }

        public static int GetSessionLocation(Activity context)
        {
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            // Returns 0 when no business unit was saved; TombstoneHelper passes this value
            // straight to the location reload.
            return pref.GetInt("BusinessUnitID", 0);
        }

        public static void SetLocationLoaded(Activity context, bool loaded)
        {
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            var editor = pref.Edit();
            editor.PutBoolean("Loaded", loaded);
            editor.Commit();
        }

        public static bool GetLocationLoaded(Activity context)
        {
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            return pref.GetBoolean("Loaded", false);
        }

        public static void SetLastOfflineID(Activity context, int lastID)
        {
            Log.Debug("LocationHelper", "Set last offline ID: {0}", lastID);
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            var editor = pref.Edit();
            editor.PutInt("LastOfflineID", lastID);
            editor.Commit();
        }

        public static int GetLastOfflineID(Activity context)
        {
            var pref = context.GetSharedPreferences(LocationDetails, FileCreationMode.Private);
            // Defaults to 0 until an offline ID has been set.
            int lastID = pref.GetInt("LastOfflineID", 0);
            Log.Debug("LocationHelper", "Get last offline ID: {0}", lastID);
            return lastID;
        }
    }
}
