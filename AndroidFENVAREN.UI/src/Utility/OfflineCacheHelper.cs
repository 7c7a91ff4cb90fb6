/*
 * Exposes whether a newer LocationContext is available and applies it at once.
 */
using PELRETO.FENVAREN.Customers;
using AndroidFENVAREN.Services.Utility;

namespace AndroidFENVAREN.UI.Utility
{
    public static class OfflineCacheHelper
    {
        public static bool IsUpdateAvailable()
        {
            return LocationContext.IsUpdateAvailable;
        }

        public static void UpdateImmediately()
        {
            // The account info and the lists that get sorted are read from Current only after
            // GetUpdate has run.
            LocationContext.GetUpdate();
            ApplicationState.UpdateAccountInfo(LocationContext.Current.AccountInfo);
            LocationContext curContext = LocationContext.Current;
            curContext.SortTasks();
            curContext.SortWorkOrders();
        }
    }
}
