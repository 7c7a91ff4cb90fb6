/*
 * Byte-backed work order status, internal by default, where only Closed, at 3, is named.
 */
namespace AndroidFENVAREN.UI.Model
{
    enum WorkOrderStatus : byte
    {
        Closed = 3
    }
}
