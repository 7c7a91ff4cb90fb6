/*
 * One work order detail row: typed id, display name, current text value.
 */
namespace AndroidFENVAREN.UI.Model
{
    public class WorkOrderDetailItem
    {
        public WorkOrderDetailItemIds Id { get; set; }

        public string Name { get; set; }

        public string CurrentValue { get; set; }
    }
}
