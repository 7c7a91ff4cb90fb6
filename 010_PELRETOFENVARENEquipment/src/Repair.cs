using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using GALRALIX.LordaLin.SingleMalt.Containment;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>Represents a repair performed on an asset.</summary>
	[Serializable]
	public sealed class Repair
	{
		private const byte ActiveStatus = 1;

		/// <summary>Offline repair IDs count down from Int32.MaxValue, as asset IDs do.</summary>
		private static int _offlineRepairID = Int32.MaxValue;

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

			e.NewObject = new Repair(new Data.Repair(0, Interlocked.Decrement(ref _offlineRepairID), asset.ItemID,
				DateTime.Now, String.Empty, null, String.Empty, String.Empty, String.Empty, ActiveStatus,
				SessionContext.GetItem<int>("ctPersonID"), null, DateTime.Now, null, null));
		}

		public bool IsActive { get { return _fields.StatusID == ActiveStatus; } }

		public decimal? Cost { get { return _fields.Cost; } }
	}
}
