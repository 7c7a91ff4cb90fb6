/*
 * Contract exposing, read-only, the Ticket an implementing activity is working on.
 */
using PELRETO.FENVAREN.WorkOrders;

namespace AndroidFENVAREN.UI
{
    public interface IWorkOrderActivity
    {
        Ticket WorkOrder { get; }
    }
}
