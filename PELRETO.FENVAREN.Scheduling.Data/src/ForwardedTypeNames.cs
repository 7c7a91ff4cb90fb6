using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	/// <summary>
	/// The wire name TaskInstanceDetail writes for itself; the reader revives a TaskInstanceDetail.
	/// </summary>
	[TypeNameForwardedTo(typeof(TaskInstanceDetail))]
	public static class TaskInstanceShared
	{
	}

	/// <summary>
	/// The 2011 wire name of TaskInstanceAsset; the reader revives a TaskInstanceAsset.
	/// </summary>
	[TypeNameForwardedTo(typeof(TaskInstanceAsset))]
	public static class TaskInstanceItem
	{
	}

	/// <summary>
	/// The 2011 wire name of TaskInstanceBuilding; the reader revives a TaskInstanceBuilding.
	/// </summary>
	[TypeNameForwardedTo(typeof(TaskInstanceBuilding))]
	public static class TaskInstanceProcedure
	{
	}
}
