namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>The kind of a master category, as stored in its CategoryType byte.</summary>
	public enum CategoryType : byte
	{
	}
}
