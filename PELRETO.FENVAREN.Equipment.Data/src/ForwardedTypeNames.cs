using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	/// <summary>
	/// The 2011 wire name of Asset; the reader revives an Asset.
	/// </summary>
	[TypeNameForwardedTo(typeof(Asset))]
	public static class Item
	{
	}

	/// <summary>
	/// The 2011 wire name of Manufacturer; the reader revives a Manufacturer.
	/// </summary>
	[TypeNameForwardedTo(typeof(Manufacturer))]
	public static class Manf
	{
	}

	/// <summary>
	/// The 2011 wire name of Product; the reader revives a Product.
	/// </summary>
	[TypeNameForwardedTo(typeof(Product))]
	public static class MasterItem
	{
	}
}
