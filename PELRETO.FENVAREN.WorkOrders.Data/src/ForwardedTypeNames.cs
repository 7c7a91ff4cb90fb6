using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// The wire name TicketLogEntry writes for itself; the reader revives a TicketLogEntry.
	/// </summary>
	[TypeNameForwardedTo(typeof(TicketLogEntry))]
	public static class TimeLog
	{
	}

	/// <summary>
	/// The wire name TicketMaterialCost writes for itself; the reader revives a TicketMaterialCost.
	/// </summary>
	[TypeNameForwardedTo(typeof(TicketMaterialCost))]
	public static class MaterialCost
	{
	}
}
