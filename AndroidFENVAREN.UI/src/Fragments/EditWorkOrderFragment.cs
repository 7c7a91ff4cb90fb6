/*
 * Shows one of three levels of a work order editor, chosen by the ListItemID and Position
 * arguments: the order's fields, the rows of its time log or material costs, or the fields of one
 * entry. The Ticket comes from the host activity in OnActivityCreated, and every later step reads
 * it, so BindData must not run before that. A click either pushes a new instance of this fragment
 * with narrower arguments onto the back stack through Open, or fills a Bundle with the field's
 * name, its current text and a row position and shows the dialog that matches the field. BindData
 * rebuilds the adapter from the Ticket every time it runs, so a changed value shows once it is
 * called again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services.Utility;
using AndroidFENVAREN.UI.Adapters;
using AndroidFENVAREN.UI.Model;

using PELRETO.FENVAREN.Logbook;
using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.UI.Fragments
{
    /// <summary>
    /// The work order form hosted by EditWorkOrderActivity. Without a ListItemID it lists the order's
    /// fields; with Hours or Material it lists the time log or material costs (row 0 adds an entry),
    /// and with a Position as well the fields of that one entry. Each field opens the dialog for its
    /// kind; the answer goes to the activity, which sets it and calls BindData.
    /// </summary>
    public class EditWorkOrderFragment : ListFragment, IDataBoundFragment
    {
        /// <summary>
        /// Taken from the host activity in OnActivityCreated. BindData and OnListItemClick read it,
        /// and CreateLogEntry and CreateMaterialCost add entries to it.
        /// </summary>
        private Ticket workOrder;
        /// <summary>
        /// The rows of the last field list BindData built, in adapter order, which OnListItemClick
        /// indexes with the clicked row. BindData does not set it while the hours or materials rows
        /// are shown, and OnListItemClick returns before reaching it in that case.
        /// </summary>
        private IList<WorkOrderDetailItem> items;

        private WorkOrderDetailItemIds ListItemId
        {
            // With no arguments, or no ListItemID among them, this is 0. BindData and
            // OnListItemClick treat every ID other than Hours and Material as the order's field
            // list.
            get { return Arguments == null ? 0 : (WorkOrderDetailItemIds)Arguments.GetLong("ListItemID"); }
        }

        private int Position
        {
            // -1 means a list level. At 0 or above it is the row clicked in the hours or materials
            // list: row 0 is the entry just added, and row n is the entry at index n-1.
            get { return Arguments == null ? -1 : Arguments.GetInt("Position", -1); }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The cast throws InvalidCastException when the host activity does not implement
            // IWorkOrderActivity.
            workOrder = ((IWorkOrderActivity)Activity).WorkOrder;
            BindData();
        }

        public void BindData()
        {
            int position = Position;
            // At a list level the adapter gets the whole time log or cost list, and no items are
            // built.
            if (position < 0 && ListItemId == WorkOrderDetailItemIds.Hours)
            {
                ListAdapter = new WorkOrderHoursAdapter(Activity, workOrder.TimeLog);
                return;
            }
            if (position < 0 && ListItemId == WorkOrderDetailItemIds.Material)
            {
                ListAdapter = new WorkOrderMaterialsAdapter(Activity, workOrder.MaterialCosts);
                return;
            }

            // Reached for one entry (Position 0 or more) or for the order's fields. A Position
            // given with an ID other than Hours or Material also lands in default.
            switch (ListItemId)
            {
                case WorkOrderDetailItemIds.Hours:
                {
                    // Row 0 of the hours list stands for the entry it just added, the last one.
                    var entry = workOrder.TimeLog[position == 0 ? workOrder.TimeLog.Count - 1 : position - 1];
                    items = new List<WorkOrderDetailItem>
                    {
                        Item(WorkOrderDetailItemIds.HoursHour, "Hours", entry.HoursComponent.ToString()),
                        Item(WorkOrderDetailItemIds.HoursMinute, "Minutes", entry.MinutesComponent.ToString()),
                        Item(WorkOrderDetailItemIds.HoursPerson, "Person", entry.Who)
                    };
                    break;
                }

                case WorkOrderDetailItemIds.Material:
                {
                    // This uses the same row mapping as the hours case. With three costs, row 0
                    // gives index 2, the cost CreateMaterialCost just added, and row 2 gives index
                    // 1. Row 0 relies on that add having run first.
                    var entry = workOrder.MaterialCosts[position == 0 ? workOrder.MaterialCosts.Count - 1 : position - 1];
                    items = new List<WorkOrderDetailItem>
                    {
                        Item(WorkOrderDetailItemIds.MaterialCost, "Cost", entry.Cost.ToString()),
                        Item(WorkOrderDetailItemIds.MaterialFor, "Material For", entry.Title)
                    };
                    break;
                }

                default:
                    // The top level. Each Item's ID later picks the dialog in OnListItemClick, and
                    // its text becomes the dialog's starting answer. Hours show at most two
                    // decimals (2.5 stays 2.5, 3 shows 3, 1.256 shows 1.26), and material cost
                    // shows as currency in the current culture.
                    items = new List<WorkOrderDetailItem>
                    {
                        Item(WorkOrderDetailItemIds.Title, "Title", workOrder.Title),
                        Item(WorkOrderDetailItemIds.RoomArea, "Room/Area", workOrder.ApartmentOrRoomNumber),
                        Item(WorkOrderDetailItemIds.DueDate, "Due", workOrder.DueDate_Desc),
                        Item(WorkOrderDetailItemIds.Priority, "Priority", workOrder.Priority_Desc),
                        Item(WorkOrderDetailItemIds.AssignedTo, "Assigned To", ContactHelper.AssignedToUserName(workOrder)),
                        Item(WorkOrderDetailItemIds.Status, "Status", workOrder.Status_Desc),
                        Item(WorkOrderDetailItemIds.OpenDate, "Opened", workOrder.CreatedWhen.ToShortDateString()),
                        Item(WorkOrderDetailItemIds.InitiatedBy, "Initiated By", ContactHelper.GetContactName(workOrder.CreatedWho)),
                        Item(WorkOrderDetailItemIds.Description, "Description", workOrder.Description),
                        Item(WorkOrderDetailItemIds.Location, "Location", workOrder.WhereLocated),
                        Item(WorkOrderDetailItemIds.Category, "Category", workOrder.Category.Description),
                        Item(WorkOrderDetailItemIds.WorkOrderNr, "Work Order #", Convert.ToString(workOrder.WorkOrderID)),
                        Item(WorkOrderDetailItemIds.ReferenceNr, "Reference #", workOrder.CustomerReferenceNumber),
                        Item(WorkOrderDetailItemIds.Comments, "Comments", workOrder.StatusComments),
                        Item(WorkOrderDetailItemIds.Hours, "Hours", workOrder.TotalHoursSpent.ToString("0.##")),
                        Item(WorkOrderDetailItemIds.Material, "Materials", workOrder.TotalMaterialCost.ToString("C"))
                    };
                    break;
            }

            // OnListItemClick casts the row id to WorkOrderDetailItemIds, so this adapter must
            // report each item's Id as its row id.
            ListAdapter = new EditWorkOrderAdapter(Activity, items);
        }

        /// <summary>
        /// Each click ends one of three ways: it pushes a list or entry level, shows an edit
        /// dialog, or does nothing for a read-only field.
        /// </summary>
        public override void OnListItemClick(ListView listView, View view, int position, long id)
        {
            var arguments = new Bundle();

            // A row of the hours or materials list (row 0 adds an entry) and the Hours and
            // Materials fields open the next level on the back stack.
            if (Position < 0 && (ListItemId == WorkOrderDetailItemIds.Hours || ListItemId == WorkOrderDetailItemIds.Material))
            {
                // Row 0 first appends a new entry, so the entry level's BindData finds it as the
                // last element.
                if (position == 0 && ListItemId == WorkOrderDetailItemIds.Hours)
                    workOrder.CreateLogEntry();
                else if (position == 0)
                    workOrder.CreateMaterialCost();

                // The list row is passed, not the entry index; BindData converts it.
                arguments.PutLong("ListItemID", (long)ListItemId);
                arguments.PutInt("Position", position);
                Open(arguments);
                return;
            }

            var itemId = (WorkOrderDetailItemIds)id;
            // The top-level Hours and Materials fields open their list level. No Position is put,
            // so it reads -1 there.
            if (itemId == WorkOrderDetailItemIds.Hours || itemId == WorkOrderDetailItemIds.Material)
            {
                arguments.PutLong("ListItemID", id);
                Open(arguments);
                return;
            }

            // items holds the rows of the level now shown, so the clicked row indexes it directly,
            // both at the top level and at an entry level.
            var item = items[position];
            arguments.PutString("QuestionShortText", item.Name);
            arguments.PutString("QuestionText", item.Name);
            arguments.PutString("Answer", item.CurrentValue ?? string.Empty);
            arguments.PutInt("FragmentId", Id);
            arguments.PutLong("ListItemID", id);
            // The activity reads Position as the row of the hours or materials list.
            arguments.PutInt("Position", Position < 0 ? position : Position);

            AnswerSetDialogFragment dlg;
            switch (itemId)
            {
                // Opened date, initiator and order number cannot be edited: the click returns and
                // the filled Bundle is dropped.
                case WorkOrderDetailItemIds.OpenDate:
                case WorkOrderDetailItemIds.InitiatedBy:
                case WorkOrderDetailItemIds.WorkOrderNr:
                    return;

                case WorkOrderDetailItemIds.DueDate:
                {
                    // An order with no due date opens the picker on today's date.
                    DateTime dueDate = workOrder.DueDate ?? DateTime.Now;
                    arguments.PutInt("Year", dueDate.Year);
                    arguments.PutInt("Month", dueDate.Month);
                    arguments.PutInt("Day", dueDate.Day);
                    dlg = new DatePickerDialogFragment();
                    break;
                }

                case WorkOrderDetailItemIds.Priority:
                case WorkOrderDetailItemIds.Status:
                case WorkOrderDetailItemIds.Category:
                case WorkOrderDetailItemIds.AssignedTo:
                case WorkOrderDetailItemIds.HoursPerson:
                {
                    // The activity maps the chosen text, or for people its index, back to a value.
                    IEnumerable<string> options;
                    // Priority and status offer the values of Codes.Priorities or Codes.Statuses,
                    // and category offers the keys of the helper's map. People (the assigned user
                    // or an hour entry's person) come from the values of the assignable users.
                    // ToArray fixes the order the dialog lists them in.
                    if (itemId == WorkOrderDetailItemIds.Priority)
                        options = Codes.Priorities.Values;
                    else if (itemId == WorkOrderDetailItemIds.Status)
                        options = Codes.Statuses.Values;
                    else if (itemId == WorkOrderDetailItemIds.Category)
                        options = WorkOrderHelper.GetCategoryOptions(workOrder).Keys;
                    else
                        options = WorkOrderAssignmentService.GetUsersForAssignment().Values;

                    arguments.PutStringArray("AnswerOptions", options.ToArray());
                    dlg = new MultipleChoiceDialogFragment();
                    break;
                }

                case WorkOrderDetailItemIds.Description:
                case WorkOrderDetailItemIds.Comments:
                    // TypeCode tells the text dialog which input to offer: multi-line for
                    // description and comments, numeric for hours, minutes and cost, and single
                    // line for every other field.
                    arguments.PutInt("TypeCode", (int)Question.Type_Code.TextMultiLine);
                    dlg = new TextInputDialogFragment();
                    break;

                case WorkOrderDetailItemIds.HoursHour:
                case WorkOrderDetailItemIds.HoursMinute:
                case WorkOrderDetailItemIds.MaterialCost:
                    arguments.PutInt("TypeCode", (int)Question.Type_Code.Numeric);
                    dlg = new TextInputDialogFragment();
                    break;

                default:
                    arguments.PutInt("TypeCode", (int)Question.Type_Code.TextSingleLine);
                    dlg = new TextInputDialogFragment();
                    break;
            }

            dlg.Arguments = arguments;
            dlg.Show(FragmentManager, "EditDialog");
        }

        /// <summary>
        /// Replaces whatever EditContainer holds with a new fragment for the given arguments and
        /// records the change on the back stack, so Back returns to the previous level.
        /// </summary>
        private void Open(Bundle arguments)
        {
            var fragment = new EditWorkOrderFragment { Arguments = arguments };
            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.EditContainer, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        private static WorkOrderDetailItem Item(WorkOrderDetailItemIds id, string name, string value)
        {
            return new WorkOrderDetailItem { Id = id, Name = name, CurrentValue = value };
        }
    }
}
