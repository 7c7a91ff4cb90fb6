/*
 * Shows the current location's work orders, filtered by the type passed in the starting intent and
 * grouped into sections by assignee, and runs the options menu for navigation, sync and logout.
 * OnCreate checks that data is loaded, wires list clicks and builds the list. The list is rebuilt
 * whenever a child activity returns a result. A 30-second timer, started in OnStart and stopped in
 * OnPause, invalidates the menu so the sync item's title can show the age of the cached context. A
 * broadcast receiver turns a work-order-assigned push into a notification that opens the order
 * when it is loaded for a logged-in user, or the login screen otherwise.
 */
using System;
using System.Linq;
using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Utility;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.WorkOrders;
using System.Timers;

using ActivityFlags = Android.Content.ActivityFlags;

namespace AndroidFENVAREN.UI
{
    [Activity(Label = "FENVAREN", Icon = "@drawable/FENVARENIcon")]
    public class ViewWorkOrdersActivity : FENVARENActivity
    {
		/// <summary>
		/// System.Timers.Timer takes milliseconds, so 30 * 1000 gives a tick every 30 seconds.
		/// </summary>
		private const double UpdateInterval = 30 * 1000;

		/// <summary>
		/// Created once per activity instance. Its Elapsed event fires on a thread-pool thread, not
		/// the UI thread.
		/// </summary>
		private Timer syncTimeTimer;
		
		public ViewWorkOrdersActivity()
		{
			syncTimeTimer = new Timer(UpdateInterval);
			syncTimeTimer.Elapsed += UpdateSyncIndicator;
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            // Fills the menu from the options_menu resource; returning true lets the menu be
            // shown.
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.options_menu, menu);
			return true;
        }
		
		/// <summary>
		/// Runs whenever the menu is invalidated, which OnStart and each timer tick trigger, so the
		/// sync title follows the context's age.
		/// </summary>
		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			var syncMenuItem = menu.FindItem(Resource.Id.syncMenuItem);
			if (syncMenuItem != null)
			{
				// With no known age, the item keeps its resource title. When GetShortText returns
				// null, the plain sync label is used; otherwise the short text is appended in
				// square brackets after the label.
				if (LocationContext.CurrentAge != null)
				{
					var timeSpanText = TimeSpanUtils.GetShortText(LocationContext.CurrentAge);
					var syncItemTitle = (timeSpanText != null)
											? string.Format("{0} [{1}]", GetString(Resource.String.menu_sync), timeSpanText)
											: GetString(Resource.String.menu_sync);
					syncMenuItem.SetTitle(syncItemTitle);
				}
			}
			
			return base.OnPrepareOptionsMenu (menu);
		}
		
        /// <summary>
        /// Every branch returns true, even the default after deferring to the base class, so any
        /// selection counts as handled.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.dashboardMenuItem:
                    var goDashboardIntent = new Intent(this, typeof(DashboardActivity));
                    // ClearTop closes activities above an existing dashboard in the task instead
                    // of stacking another copy on top.
                    goDashboardIntent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(goDashboardIntent);
                    break;
                case Resource.Id.createWorkOrderMenuItem:
                    // Creating a work order needs a network connection; offline, only an alert is
                    // shown and nothing is started.
                    if (!NetworkConnectivity.HasNetworkConnection(this))
                    {
                        SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.CreateWorkOrder_Offline_Title), GetString(Resource.String.CreateWorkOrder_Offline_Text));
                    }
                    else
                    {
                        var createWorkOrderIntent = new Intent(this, typeof(FacilitySelectActivity));
                        StartActivity(createWorkOrderIntent);
                    }

                    break;
                case Resource.Id.syncMenuItem:
                    var syncDialog = new ConfirmSyncDialogFragment();
                    syncDialog.Show(SupportFragmentManager, "SyncDialog");
                    break;
                case Resource.Id.helpMenuItem:
                    var goToSupportActivityIntent = new Intent(this, typeof(SupportActivity));
                    StartActivity(goToSupportActivityIntent);
                    break;
                case Resource.Id.logoutMenuItem:
                    var logoutDialog = new LogoutDialogFragment();
                    logoutDialog.Show(SupportFragmentManager, "LogoutDialog");
                    break;
                default:
                    base.OnOptionsItemSelected(item);
                    break;
            }

            return true;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the check returns false, creation stops here, before any layout, title or list
            // is set up.
            if (!TombstoneHelper.VerifyDataLoaded(this, true)) { return; }

            SetContentView(Resource.Layout.ViewWorkOrders);

            Title = GetString(Resource.String.ViewWorkOrders_PageTitle);

            var listView = FindViewById<ListView>(Resource.Id.viewWorkOrderListView);
            listView.ItemClick += WorkOrderListItemClick;

            PopulateWorkOrders();
        }
		
		protected override void OnStart ()
		{
			// Invalidating at start refreshes the sync age right away rather than after the first
			// 30-second tick.
			SupportInvalidateOptionsMenu();
			syncTimeTimer.Start();

			base.OnStart ();
		}
		
		
		protected override void OnPause ()
		{
			// Stopping here halts menu refreshes while the activity is paused; OnStart is where
			// the timer starts again.
			syncTimeTimer.Stop();
			
			base.OnPause ();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Any result from a started activity, including a cancel, triggers a full rebuild, so
            // changes made there show in the list.
            PopulateWorkOrders();
        }

        /// <summary>
        /// Sort and group key. The current user's tickets map to "0", and unassigned ones ("Nobody"
        /// or blank) map to "1", so both sort before names that begin with letters. Every other
        /// ticket is keyed by its assignee's name, giving each person one group.
        /// </summary>
        private static string GetWeightedSortStringFromTicket(Ticket ticketToSort)
        {
            var assignedTo = ContactHelper.AssignedToUserName(ticketToSort);
            if (assignedTo == ApplicationState.Current.FullName)
            {
                return "0";
            }

            if (assignedTo == "Nobody" || string.IsNullOrWhiteSpace(assignedTo))
            {
                return "1";
            }

            return assignedTo;
        }

        private void PopulateWorkOrders()
        {
			// A pending offline-cache update is applied first, with a short toast, before the work
			// orders are read.
			if (OfflineCacheHelper.IsUpdateAvailable())
			{
				Log.Debug(GetType().Name, "Applying context update");
				Toast.MakeText(this, Resource.String.ContextUpdateDetected, ToastLength.Short).Show();
				OfflineCacheHelper.UpdateImmediately();
			}

			Log.Debug("PopulateWorkOrders", "Start");
            // The filter comes from the starting intent; when none was passed, the None filter, which
            // accepts every work order, is used.
            var filterValue = (DashboardFilterType)Intent.GetLongExtra("WorkOrderFilter", (int)DashboardFilterType.None);
            Log.Debug("PopulateWorkOrders", "Get Filter");
            var filter = DashboardFilters.GetWorkOrderFilterForType(filterValue);
            Log.Debug("PopulateWorkOrders", "Apply Filter");
            // ToList evaluates the filter predicate once, so the ordering and grouping below work
            // on a fixed list.
            var filteredWorkOrders = LocationContext.Current.WorkOrders.Where(filter).ToList();

            Log.Debug("PopulateWorkOrders", "Create sectioned adapter");
            var adapter = new SectionedAdapter(this);

            // Ordering before grouping matters, because GroupBy yields groups in the order their
            // keys first appear. Sections therefore run: own tickets, then unassigned, then other
            // assignees by name.
            var grouped = filteredWorkOrders.OrderBy(GetWeightedSortStringFromTicket).GroupBy(GetWeightedSortStringFromTicket);

            foreach (var o in grouped)
            {
                var workOrders = o.ToList();
                Log.Debug("PopulateWorkOrders", "Work order count {0}", workOrders.Count);
                // The section title comes from the group's first ticket. Blank or "Nobody" becomes
                // "Unassigned", and the current user's group shows their own name.
                if (workOrders.Any())
                {
                    var firstWorkOrderInGroup = workOrders.First();
                    var assignedToPersonName = ContactHelper.AssignedToUserName(firstWorkOrderInGroup);
                    var contactSectionTitle = string.IsNullOrWhiteSpace(assignedToPersonName) || assignedToPersonName == "Nobody"
                                                ? "Unassigned"
                                                : assignedToPersonName;

                    Log.Debug("PopulateWorkOrders", "Created section {0}", contactSectionTitle);

                    // Each group becomes its own WorkOrderListAdapter, added as a titled section
                    // in sorted order.
                    var section = new WorkOrderListAdapter(this, workOrders);

                    adapter.AddSection(contactSectionTitle, section);
                }
            }

            var listView = FindViewById<ListView>(Resource.Id.viewWorkOrderListView);
            // Assigning a new adapter replaces the whole list, which is how OnActivityResult
            // refreshes it.
            listView.Adapter = adapter;
            Log.Debug("PopulateWorkOrders", "Complete");
        }

        private void WorkOrderListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Returns quietly when the parent isn't a ListView, its adapter isn't a
            // SectionedAdapter, or the position yields no Ticket.
            var listView = e.Parent as ListView;

            if (listView == null)
            {
                return;
            }

            var adapter = listView.Adapter as SectionedAdapter;

            if (adapter == null)
            {
                return;
            }

            var intent = new Intent(this, typeof(ViewWorkOrderActivity));

            var element = adapter.GetItemAtPosition<Ticket>(e.Position);
            if (element == null)
            {
                return;
            }
            // Only the ticket id travels in the intent, under the WorkOrderID key.
            intent.PutExtra("WorkOrderID", element.TicketID);

            // Started for a result with request code 1 so that returning reaches OnActivityResult;
            // the code itself is never checked.
            StartActivityForResult(intent, 1);
        }

		private void UpdateSyncIndicator(object sender, ElapsedEventArgs e)
		{
			// The timer calls this on a background thread, so the menu invalidation is posted to
			// the UI thread.
			RunOnUiThread(() => SupportInvalidateOptionsMenu());
		}
    }

    [BroadcastReceiver]
    [IntentFilter(new[] { "net.fenvaren.WORK_ORDER_ASSIGNED" })]
    public class WorkOrderAssignedReceiver : BroadcastReceiver
    {
        // Reads the channel and JSON payload from the extras and takes workOrderId from the
        // payload. That id is the text argument, pending intent request code and notification id.
        public override void OnReceive(Context context, Intent intent)
        {
            Log.Debug("WorkOrderAssignedReceiver", "Broadcast received.");

            var pushChannel = intent.Extras.GetString("com.parse.Channel");
            var pushData = intent.Extras.GetString("com.parse.Data");
            
            Log.Debug("WorkOrderAssignedReceiver", string.Format("Channel: {0}, Data: {1}", pushChannel, pushData));

            var workOrderAssignedPush = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.WorkOrderAssignedPush>(pushData);
            int workOrderId = workOrderAssignedPush.workOrderId;
            
            var mBuilder = new Android.Support.V4.App.NotificationCompat.Builder(context);
            mBuilder.SetSmallIcon(Resource.Drawable.FENVARENIcon);
            mBuilder.SetContentTitle(context.GetString(Resource.String.WorkOrderAssignedTitle));
            mBuilder.SetContentText(string.Format(context.GetString(Resource.String.WorkOrderAssignedMessageFormat), workOrderId));
            // Applies all notification defaults; AutoCancel removes the notification once it is
            // tapped.
            mBuilder.SetDefaults((int)NotificationDefaults.All);
            mBuilder.SetAutoCancel(true);
            
            var stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(context);

            // Deep-links only when the user is logged in and the order is among the loaded work
            // orders. It builds a back stack from the dashboard's declared parent chain, then the
            // order view.
            if (ApplicationState.Current.IsLoggedIn &&
                LocationContext.Current != null &&
                LocationContext.Current.WorkOrders.Any(wo => wo.WorkOrderID == workOrderId))
            {
                var workOrderViewActivity = new Intent(context, typeof(ViewWorkOrderActivity));
                workOrderViewActivity.PutExtra("WorkOrderID", workOrderId);
            
                stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof (DashboardActivity)));
                stackBuilder.AddNextIntent(workOrderViewActivity);
            }
            else
            {
                // Otherwise a tap opens the login screen, since the order cannot be shown from the
                // current state.
                stackBuilder.AddNextIntent(new Intent(context, typeof (LoginActivity)));
            }

            // The work order id is the request code, so each work order keeps its own pending
            // intent and UpdateCurrent only refreshes the extras for the same order.
            var resultPendingIntent = stackBuilder.GetPendingIntent(workOrderId, (int)PendingIntentFlags.UpdateCurrent); 
            mBuilder.SetContentIntent(resultPendingIntent);

            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            // With the work order id as the notification id, a second push for the same order
            // replaces the first notification instead of adding another.
            notificationManager.Notify(workOrderId, mBuilder.Build());
        }
    }
}
