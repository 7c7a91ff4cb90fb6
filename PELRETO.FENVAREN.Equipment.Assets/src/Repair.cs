using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>Represents a repair performed on an asset.</summary>
	[Serializable]
	public sealed class Repair
	{
		private const byte ActiveStatus = 1;

		private readonly Data.Repair _fields;

		private Repair(Data.Repair fields)
		{
			_fields = fields;
		}

		internal static IEnumerable<Repair> ConstructForItemID(int assetID)
		{
			return Repository<Data.Repair>.Where(r => r.AssetID == assetID).Select(r => new Repair(r)).ToList();
		}

		/// <summary>
		/// Supplies the new repair when one is added to an asset's repair list: an active repair
		/// of that asset, entered now by the current person, under an offline ID.
		/// </summary>
		internal static void AddingNew(object sender, AddingNewEventArgs e)
		{
			var asset = ((ParentBindingList<Asset, Repair>)sender).Parent;

			e.NewObject = new Repair(new Data.Repair(0, OfflineIdentifier.Next(), asset.ItemID,
				DateTime.Now, String.Empty, null, String.Empty, String.Empty, String.Empty, ActiveStatus,
				SessionContext.GetItem<int>("ctPersonID"), null, DateTime.Now, null, null));
		}

		public bool IsActive { get { return _fields.StatusID == ActiveStatus; } }

		public decimal? Cost { get { return _fields.Cost; } }
	}
}
