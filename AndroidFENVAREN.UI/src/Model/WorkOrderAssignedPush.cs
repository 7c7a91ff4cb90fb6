/*
 * Holds an action name and a work order id for assignment.
 */
namespace AndroidFENVAREN.UI.Model
{
    public class WorkOrderAssignedPush
    {
        public string action { get; set; }
        public int workOrderId { get; set; }
    }
}
