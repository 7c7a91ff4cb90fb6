/*
 * Work-order permission levels, which ApplicationState sets from account and location data.
 */
namespace AndroidFENVAREN.Services.Utility
{
	public enum WorkOrderAccess
	{
		None = 1,
		ReadOnly,
		ReadWriteEdit
	}
}
