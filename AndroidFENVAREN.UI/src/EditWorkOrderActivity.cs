/*
 * Edits one work order ticket held in the shared in-memory list on LocationContext.Current. If the
 * intent's WorkOrderID is -1, a new ticket is created; otherwise an existing ticket is loaded by
 * that ID. For a new ticket, OnCreate adds it to the list at once and sets a "NewWorkOrder" intent
 * extra. That extra then decides whether the Finish menu item shows, whether back and cancel ask
 * for confirmation, and whether OnPause saves. Answers from dialog fragments come into
 * OnAnswerSet, which writes one ticket field per list item ID and then rebinds the calling
 * fragment. Some answers open a follow-up dialog whose result comes back through OnAnswerSet again
 * or through OnReasonGiven. A new ticket is persisted only by the Finish item, and discarding it
 * removes it from the list through OnActivityClosed(1).
 */
#region

#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Cache;
using AndroidFENVAREN.Services.Tasks;
using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Fragments;
using AndroidFENVAREN.UI.Model;
using AndroidFENVAREN.UI.Utility;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.WorkOrders;
using PELRETO.FENVAREN.WorkOrders.Data;
using GALRALIX.LordaLin.SingleMalt;
using Category = PELRETO.FENVAREN.WorkOrders.Category;
using Ticket = PELRETO.FENVAREN.WorkOrders.Ticket;
using Codes = PELRETO.FENVAREN.WorkOrders.Codes;

#endregion

#endregion

namespace AndroidFENVAREN.UI
{
    /// <summary>
    /// Handles adding and modifying work orders.
    /// </summary>
    [Activity(Label = "@string/ModifyWorkOrder")]
    public class EditWorkOrderActivity : FENVARENActivity, IWorkOrderActivity, AnswerSetDialogFragment.IOnAnswerSetListener, PriorityChangeReasonDialogFragment.IOnDialogCloseListener, ConfirmCompleteActivity.IOnConfirmClosed
    {
        /// <summary>
        /// Gets the WorkOrder instance used to display data.
        /// </summary>
        public Ticket WorkOrder { get; private set; }

        /// <summary>
        /// Creates the options menu.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The menu resource is inflated after the base call, and returning true makes the menu
            // display.
            base.OnCreateOptionsMenu(menu);
            var inflater = new MenuInflater(this);
            inflater.Inflate(Resource.Menu.EditWorkOrderOptionsMenu, menu);
            return true;
        }

        /// <summary>
        /// Prepares the options menu.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // The Finish item is hidden unless the ticket is new. The extra defaults to false, so
            // an existing ticket opened without it never shows Finish.
            IMenuItem item = menu.FindItem(Resource.Id.FinishWorkOrderMenuItem);

            if (!Intent.GetBooleanExtra("NewWorkOrder", false))
                item.SetVisible(false);

            // This runs again after OnCreate calls SupportInvalidateOptionsMenu, by which point
            // the NewWorkOrder extra has already been set for a new ticket.
            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// On Press of the hardware back button.
        /// </summary>
        public override void OnBackPressed()
        {
            // For a new ticket with nothing on the fragment back stack, back does not leave
            // straight away; a confirmation dialog is shown instead. With back stack entries, the
            // base call pops them as usual.
            if (Intent.GetBooleanExtra("NewWorkOrder", false) && this.SupportFragmentManager.BackStackEntryCount == 0)
            {
                var fragment = new ConfirmCompleteActivity();
                fragment.Arguments = new Bundle();
                // Request ID 1 is the value OnActivityClosed treats as a discard, which removes
                // the unsaved ticket from the shared list.
                fragment.Arguments.PutInt("RequestID", 1); //Back Button or Cancel options menu selection.
                fragment.Show(SupportFragmentManager, "ConfirmDialog");
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Handles menu item selection.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every branch ends by returning true, including the default, which still lets the
            // base class handle the item first.
            switch (item.ItemId)
            {
                case Resource.Id.CancelWorkOrderMenuItem:
                    // A new ticket was already added to the shared list in OnCreate. Discarding
                    // therefore returns to the dashboard with ClearTop and calls
                    // OnActivityClosed(1) to remove that ticket, so an unsaved entry does not
                    // remain.
                    if (this.Intent.GetBooleanExtra("NewWorkOrder", false))
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetTitle(Resource.String.Confirm);
                        builder.SetMessage(GetString(Resource.String.ConfirmCancelEditWorkOrderText));
                        builder.SetPositiveButton(Resource.String.DiscardText, (s, e) =>
                                                                                   {
                                                                                       var finishedIntent = new Intent(this, typeof(DashboardActivity));
                                                                                       finishedIntent.SetFlags(ActivityFlags.ClearTop);
                                                                                       StartActivity(finishedIntent);
                                                                                       OnActivityClosed(1);
                                                                                   });
                        // The negative button has an empty handler, so the dialog just closes and
                        // editing continues.
                        builder.SetNegativeButton(Resource.String.Cancel, (s, e) =>
                                                                              {
                                                                              });
                        builder.Create().Show();
                    }
                    else
                    {
                        // An existing ticket leaves without a prompt, because OnPause saves its
                        // edits whenever the activity pauses.
                        var finishedIntent = new Intent(this, typeof(DashboardActivity));
                        finishedIntent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(finishedIntent);
                    }

                    break;
                // Finish is only visible for new tickets. It refuses to save until both the title
                // and the room or area are non-empty, showing an alert and keeping the screen
                // open.
                case Resource.Id.FinishWorkOrderMenuItem:
                    //Ensure the task title was filled in
                    if (string.IsNullOrEmpty(WorkOrder.Title))
                    {
                        SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.IncompleteFormTitle),
                                                       GetString(Resource.String.TaskNotFilledInText));
                        return true;
                    }

                    //Ensure the task room area was filled in
                    if (string.IsNullOrEmpty(WorkOrder.ApartmentOrRoomNumber))
                    {
                        SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.IncompleteFormTitle),
                                                       GetString(Resource.String.RoomAreaNotFilledInText));
                        return true;
                    }

                    // After the save is queued, the next offline identifier is recorded as the
                    // last one used. The shared work order list is then sorted again before the
                    // activity returns Ok to its caller.
                    var saveManager = new SaveManager();
                    saveManager.AddSave(this, WorkOrder);
                    LocationHelper.SetLastOfflineID(this, GALRALIX.LordaLin.SingleMalt.Lifetime.OfflineIdentifier.Next());
                    LocationContext.Current.SortWorkOrders();
                    SetResult(Result.Ok);
                    Finish();
                    break;
                case Resource.Id.SyncMenuItem:
                    // take the user to the SyncActivity
                    ConfirmSyncDialogFragment confirmSync = new ConfirmSyncDialogFragment();
                    confirmSync.Show(SupportFragmentManager, "SyncDialog");
                    break;
                case Resource.Id.HelpMenuItem:
                    // Take the user to the SupportActivity
                    Intent supportIntent = new Intent(this, typeof(SupportActivity));
                    StartActivity(supportIntent);
                    break;
                case Resource.Id.LogoutMenuItem:
                    // take the user to the  LogoutActivity 
                    LogoutDialogFragment logout = new LogoutDialogFragment();
                    logout.Show(SupportFragmentManager, "LogoutDialog");
                    break;
                default:
                    base.OnOptionsItemSelected(item);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Called when the activity is created.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // When TombstoneHelper reports the data is not loaded, the method stops before the
            // layout is set or any ticket is chosen.
            base.OnCreate(savedInstanceState);
            if (!TombstoneHelper.VerifyDataLoaded(this, true))
                return;
            SetContentView(Resource.Layout.EditWorkOrderContainer);
            // A missing extra gives 0, which goes down the lookup branch. Only -1 creates a new
            // ticket.
            var workOrderId = Intent.GetIntExtra("WorkOrderID", 0);
            Log.Debug("EditWorkOrderActivity", "Work Order ID: {0}", workOrderId);
            if (workOrderId == -1)
            {
                Title = GetString(Resource.String.NewWorkOrder);

                // The new ticket is built from the current business unit and person and is added
                // to the shared list right away. That lets later lookups by TicketID, and the
                // discard path, find it there.
                WorkOrder = Ticket.Create(ApplicationState.Current.BusinessUnitID, ApplicationState.Current.PersonId);

                LocationContext.Current.WorkOrders.Add(WorkOrder);
                // Rewriting the extras means later reads of Intent see the real ticket ID and the
                // NewWorkOrder flag. The menu, back, cancel and OnPause logic all depend on that
                // flag.
                Intent.PutExtra("WorkOrderID", WorkOrder.TicketID);
                Intent.PutExtra("NewWorkOrder", true);
            }
            else
            {
                // SingleOrDefault gives null when no ticket matches; the error dialog is then
                // shown and no edit fragment is added. More than one ticket with the same ID would
                // make it throw instead.
                WorkOrder = LocationContext.Current.WorkOrders.SingleOrDefault(ti => ti.TicketID == workOrderId);
                if (WorkOrder == null)
                {
                    SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.Error),
                                                   GetString(Resource.String.ErrorLoadingTaskText));
                    return;
                }
            }
            // The edit fragment is only added on a fresh start. On restore, the fragment manager
            // brings back the earlier fragment itself, and adding another would duplicate it.
            if (savedInstanceState == null)
            {
                var fragment = new EditWorkOrderFragment();
                var tx = SupportFragmentManager.BeginTransaction();
                tx.Add(Resource.Id.EditContainer, fragment, "EditContainer");
                tx.Commit();
            }

            // This forces OnPrepareOptionsMenu to run again, so Finish visibility follows the
            // NewWorkOrder flag just set for a new ticket.
            SupportInvalidateOptionsMenu();
        }

        /// <summary>
        /// Called when the activity is suspended.
        /// </summary>
        protected override void OnPause()
        {
            // New tickets are skipped here because they are only saved through Finish. Existing
            // tickets are queued for saving on every pause.
            base.OnPause();
            if (Intent.GetBooleanExtra("NewWorkOrder", false))
                return;
            var saveManager = new SaveManager();
            saveManager.AddSave(this, WorkOrder);
        }

        /// <summary>
        /// Triggered when an answer set is given for a question.
        /// </summary>
        public void OnAnswerSet(int fragmentId, int position, LogbookEntryLocation logbookLocation, string answer, long id, int answerIndex)
        {
            #region TimeLog Indexes

            // Position 0 maps to the last time log entry; any other position maps to position
            // minus one. With 3 entries, position 0 gives index 2 and position 2 gives index 1.
            // The value is computed for every answer but only used by the hours cases.
            int timeLogIdx = position == 0 ? WorkOrder.TimeLog.Count - 1 : position - 1;

            #endregion

            #region MaterialCosts Indexes

            // This uses the same mapping over MaterialCosts and is only read by the two material
            // cases.
            int materialCostsIdx = position == 0 ? WorkOrder.MaterialCosts.Count - 1 : position - 1;

            #endregion

            try
            {
                // The list item ID selects which ticket field to write. Cases that return skip the
                // rebind at the end. Cases that open a follow-up dialog break normally, so the
                // fragment is rebound with the field not yet changed.
                switch ((WorkOrderDetailItemIds)id)
                {
                    case WorkOrderDetailItemIds.Title:
                        WorkOrder.Title = answer;
                        break;
                    case WorkOrderDetailItemIds.RoomArea:
                        WorkOrder.ApartmentOrRoomNumber = answer;
                        break;
                    case WorkOrderDetailItemIds.DueDate:
                        DateTime dueOn;
                        // A due date that does not parse, including an empty answer, clears the
                        // due date instead of being rejected.
                        if (DateTime.TryParse(answer, out dueOn))
                            WorkOrder.DueDate = dueOn;
                        else
                            WorkOrder.DueDate = null;
                        break;
                    case WorkOrderDetailItemIds.Priority:
                        // If the ticket's current priority is critical, changing it needs a
                        // reason. The new key, fragment ID and position go to the reason dialog,
                        // and OnReasonGiven applies the change later. Otherwise the key is applied
                        // now and any earlier reason is cleared. An answer that matches no
                        // priority value is ignored without a rebind.
                        bool hasOldPriority = WorkOrder.PriorityIsCritical;
                        byte oldPriority = WorkOrder.PriorityID;
                        if (!Codes.Priorities.Any(p => p.Value == answer))
                            return;
                        var value =
                            Codes.Priorities.Single(p => p.Value == answer);
                        if (hasOldPriority)
                        {
                            var bundle = new Bundle();
                            // Bundle stores bytes as signed, so the key is cast here.
                            // OnReasonGiven receives it back as a byte.
                            bundle.PutByte("NewPriority", (sbyte)value.Key);
                            bundle.PutInt("FragmentID", fragmentId);
                            bundle.PutInt("Position", position);
                            var dialog = new PriorityChangeReasonDialogFragment
                                             {
                                                 Arguments = bundle
                                             };
                            dialog.Show(SupportFragmentManager, "PriorityReasonDialog");
                        }
                        else
                        {
                            WorkOrder.PriorityID = value.Key;
                            WorkOrder.PriorityChangeReason = null;
                        }
                        break;
                    case WorkOrderDetailItemIds.AssignedTo:
                        var userOptions = WorkOrderAssignmentService.GetUsersForAssignment();
                        // answerIndex picks from the option keys in enumeration order, so it must
                        // match the order in which the options were shown.
                        int newValue = userOptions.Keys.ToArray()[answerIndex];
                        // Choosing the "other" person opens a text dialog tagged with the
                        // AssignedToOther item ID, prefilled with the current text. Its answer
                        // comes back through that case below.
                        if (newValue == Contact.OtherPersonID)
                        {
                            var otherBundle = new Bundle();
                            otherBundle.PutString("QuestionText", GetString(Resource.String.WhoProblemAssignedOtherQuestion));
                            otherBundle.PutInt("TypeCode", (int)PELRETO.FENVAREN.Logbook.Question.Type_Code.TextSingleLine);
                            otherBundle.PutString("Answer", WorkOrder.AssignedToOther);
                            otherBundle.PutInt("FragmentId", fragmentId);
                            otherBundle.PutLong("ListItemID", (int)WorkOrderDetailItemIds.AssignedToOther);
                            otherBundle.PutInt("Position", position);
                            var textFragment = new TextInputDialogFragment
                                                   {
                                                       Arguments = otherBundle
                                                   };
                            textFragment.Show(SupportFragmentManager, "TextDialog");
                        }
                        else
                        {
                            // A key of zero or less is stored as NobodyPersonID. Any earlier
                            // free-text assignee is cleared.
                            WorkOrder.AssignedTo = newValue > 0 ? newValue : Contact.NobodyPersonID;
                            WorkOrder.AssignedToOther = null;
                        }
                        break;
                    case WorkOrderDetailItemIds.AssignedToOther:
                        WorkOrder.AssignedTo = Contact.OtherPersonID; //Assigned To is always set to A Colleague.
                        WorkOrder.AssignedToOther = answer;
                        break;
                    case WorkOrderDetailItemIds.Status:
                        // A status answer that matches no known status is ignored without a
                        // rebind.
                        if (!Codes.Statuses.Any(p => p.Value == answer))
                            return;
                        var statusValue = Codes.Statuses.Single(p => p.Value == answer);
                        WorkOrder.StatusID = statusValue.Key;
                        break;
                    case WorkOrderDetailItemIds.Description:
                        WorkOrder.Description = answer;
                        break;
                    case WorkOrderDetailItemIds.Comments:
                        WorkOrder.StatusComments = answer;
                        break;
                    case WorkOrderDetailItemIds.Location:
                        WorkOrder.WhereLocated = answer;
                        break;
                    case WorkOrderDetailItemIds.ReferenceNr:
                        WorkOrder.CustomerReferenceNumber = answer;
                        break;
                    case WorkOrderDetailItemIds.Category:
                        var categoryOptions = WorkOrderHelper.GetCategoryOptions(WorkOrder);
                        // The answer text is used as the key into the category options built for
                        // this ticket.
                        var newCategory = categoryOptions[answer];
                        // A custom category other than the none option needs free text. The dialog
                        // is prefilled only when the current category is already custom. Its
                        // answer returns as CategoryOther and is stored through Category.Parse
                        // with "Custom".
                        if (newCategory.IsCustom && !newCategory.IsNone)
                        {
                            string currentCategoryValue = WorkOrder.Category.IsCustom ? WorkOrder.Category.Description : string.Empty;
                            var categoryOtherBundle = new Bundle();
                            categoryOtherBundle.PutString("QuestionText", GetString(Resource.String.WorkOrderDetailCategoryOtherQuestion));
                            categoryOtherBundle.PutInt("TypeCode", (int)PELRETO.FENVAREN.Logbook.Question.Type_Code.TextSingleLine);
                            categoryOtherBundle.PutString("Answer", currentCategoryValue);
                            categoryOtherBundle.PutInt("FragmentId", fragmentId);
                            categoryOtherBundle.PutLong("ListItemID", (int)WorkOrderDetailItemIds.CategoryOther);
                            categoryOtherBundle.PutInt("Position", position);
                            var textFragment = new TextInputDialogFragment
                                                   {
                                                       Arguments = categoryOtherBundle
                                                   };
                            textFragment.Show(SupportFragmentManager, "CategoryOtherDialog");
                        }
                        else
                        {
                            WorkOrder.Category = categoryOptions[answer];
                        }
                        break;
                    case WorkOrderDetailItemIds.CategoryOther:
                        WorkOrder.Category = Category.Parse("Custom", answer);
                        break;
                    case WorkOrderDetailItemIds.HoursHour:
                        var hoursHour = 0;
                        // Hours are rejected when they do not parse or reach
                        // MaxValueForHoursField. Returning here leaves the entry and the fragment
                        // unchanged.
                        if (!int.TryParse(answer, out hoursHour) || (hoursHour >= LogEntry.MaxValueForHoursField))
                            return;
                        var timeLogEntryHours = WorkOrder.TimeLog[timeLogIdx];
                        timeLogEntryHours.HoursComponent = hoursHour;
                        Log.Debug("EditWorkOrderActivity", "Updated hours to {0}", hoursHour);
                        Log.Debug("EditWorkOrderActivity", "Total hours now {0}", timeLogEntryHours.HoursSpent);
                        break;
                    case WorkOrderDetailItemIds.HoursMinute:
                        var hoursMinute = 0;
                        var timeLogEntryMinutes = WorkOrder.TimeLog[timeLogIdx];
                        // The check adds whole hours from the minutes using integer division. For
                        // example, HoursComponent 5 with an answer of 90 checks 5 + 1 = 6 against
                        // the maximum. The minutes themselves are stored exactly as entered.
                        if (!int.TryParse(answer, out hoursMinute) || ((timeLogEntryMinutes.HoursComponent + (hoursMinute / 60)) >= LogEntry.MaxValueForHoursField))
                            return;
                        timeLogEntryMinutes.MinutesComponent = hoursMinute;
                        Log.Debug("EditWorkOrderActivity", "Updated minutes to {0}", hoursMinute);
                        Log.Debug("EditWorkOrderActivity", "Total hours now {0}", timeLogEntryMinutes.HoursSpent);
                        break;
                    case WorkOrderDetailItemIds.HoursPerson:
                        var timeLogUserOptions = WorkOrderAssignmentService.GetUsersForAssignment();
                        // This uses the same index-to-key lookup as AssignedTo. For a normal
                        // person, Who is set to the answer text, not to the person ID.
                        int personId = timeLogUserOptions.Keys.ToArray()[answerIndex];
                        var timeLogEntryWho = WorkOrder.TimeLog[timeLogIdx];
                        // The "other" choice opens a text dialog prefilled with the entry's
                        // current Who. Its answer returns as HoursPersonOther.
                        if (personId == Contact.OtherPersonID)
                        {
                            var personOtherBundle = new Bundle();
                            personOtherBundle.PutString("QuestionText", GetString(Resource.String.HoursPersonOtherQuestion));
                            personOtherBundle.PutInt("TypeCode", (int)PELRETO.FENVAREN.Logbook.Question.Type_Code.TextSingleLine);
                            personOtherBundle.PutString("Answer", timeLogEntryWho.Who);
                            personOtherBundle.PutInt("FragmentId", fragmentId);
                            personOtherBundle.PutLong("ListItemID", (int)WorkOrderDetailItemIds.HoursPersonOther);
                            personOtherBundle.PutInt("Position", position);
                            var textFragment = new TextInputDialogFragment
                                                   {
                                                       Arguments = personOtherBundle
                                                   };
                            textFragment.Show(SupportFragmentManager, "HourPersonOtherDialog");
                        }
                        else
                        {
                            timeLogEntryWho.Who = answer;
                        }
                        break;
                    case WorkOrderDetailItemIds.HoursPersonOther:
                        var timeLogEntryPerson = WorkOrder.TimeLog[timeLogIdx];
                        timeLogEntryPerson.Who = answer;
                        break;
                    case WorkOrderDetailItemIds.MaterialCost:
                        var materialCostValue = WorkOrder.MaterialCosts[materialCostsIdx];
                        decimal matAmountNew;
                        // A cost that does not parse is ignored, leaving the old cost and the
                        // fragment as they were.
                        if (!decimal.TryParse(answer, out matAmountNew))
                            return;
                        materialCostValue.Cost = matAmountNew;
                        break;
                    case WorkOrderDetailItemIds.MaterialFor:
                        var materialRequested = WorkOrder.MaterialCosts[materialCostsIdx];
                        // A blank or whitespace-only answer stores "Unknown Material" as the
                        // title.
                        materialRequested.Title = string.IsNullOrWhiteSpace(answer) ? "Unknown Material" : answer;
                        break;
                    default:
                        return;
                }
                // The fragment that raised the dialog is found by its ID and must implement
                // IDataBoundFragment; it is rebound so it shows the new value.
                var dataBoundFragment = (IDataBoundFragment)SupportFragmentManager.FindFragmentById(fragmentId);
                dataBoundFragment.BindData();
            }
            catch (ArgumentException)
            {
                // Only ArgumentException from the switch or the rebind is turned into this alert.
                // Any field already set before the throw keeps its new value.
                SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.ErrorSettingValueTitle), GetString(Resource.String.ErrorSettingValueText));
            }
        }

        /// <summary>
        /// Handles the event when the user has provide a reason for changing priority.
        /// </summary>
        /// <param name="reason"> </param>
        /// <param name="newPriority"> </param>
        /// <param name="fragmentId"> </param>
        /// <param name="position"> </param>
        public void OnReasonGiven(string reason, byte newPriority, int fragmentId, int position)
        {
            // A blank reason reopens the reason dialog with the same arguments and shows an alert
            // over it, leaving the priority unchanged.
            if (string.IsNullOrWhiteSpace(reason))
            {
                var bundle = new Bundle();
                bundle.PutByte("NewPriority", (sbyte)newPriority);
                bundle.PutInt("FragmentID", fragmentId);
                bundle.PutInt("Position", position);
                var dialog = new PriorityChangeReasonDialogFragment
                                 {
                                     Arguments = bundle
                                 };
                dialog.Show(SupportFragmentManager, "PriorityReasonDialog");
                SimpleAlertDialogFragment.Show(SupportFragmentManager, GetString(Resource.String.IncompleteFormTitle),
                                               GetString(Resource.String.ReasonNotFilledInText));
                return;
            }
            // After the whitespace check above this is always true, so the reason is always stored
            // before the priority changes.
            if (!string.IsNullOrEmpty(reason))
                WorkOrder.PriorityChangeReason = reason;
            WorkOrder.PriorityID = newPriority;
            // Unlike OnAnswerSet, this casts straight to EditWorkOrderFragment instead of going
            // through IDataBoundFragment.
            var fragment = (EditWorkOrderFragment)SupportFragmentManager.FindFragmentById(fragmentId);
            fragment.BindData();
        }

        /// <summary>
        /// Triggered by a closed dialog with a result.
        /// </summary>
        /// <param name="requestId"> </param>
        public void OnActivityClosed(int requestId)
        {
            // Request 1 is the back or cancel discard of a new ticket. Removing the ticket undoes
            // the add made in OnCreate; any other request ID is ignored.
            if (requestId == 1)
            {
                LocationContext.Current.WorkOrders.Remove(WorkOrder);
            }
        }
    }
}
