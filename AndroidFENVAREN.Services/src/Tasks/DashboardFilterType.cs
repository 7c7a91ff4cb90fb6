
/*
 * Lists the dashboard filter choices, from no filter through task and work-order views.
 */
namespace AndroidFENVAREN.Services.Tasks
{
	public enum DashboardFilterType
	{
		None,
		ScheduledTasks,
		OverdueTasks,
		RegulatoryRequirementTasks,
		CompletedTasks,
		WorkOrders,
		OverdueWorkOrders,
		CriticalWorkOrders,
		CompletedWorkOrders,
		AddNewWorkOrder
	}
}
