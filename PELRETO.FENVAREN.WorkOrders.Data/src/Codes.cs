namespace PELRETO.FENVAREN.WorkOrders.Data
{
	/// <summary>
	/// Carries no data; its Identifier is the criteria that loads every work order code at once.
	/// </summary>
	public struct Codes
	{
		public struct Identifier
		{
		}
	}
}
