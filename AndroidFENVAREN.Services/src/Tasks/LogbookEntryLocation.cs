/*
 * Holds where a logbook entry sits, as a position, sub-position, asset ID and procedure ID, and
 * moves it through an Android Bundle. ToBundle and the bundle constructor must use the same keys.
 */
using Android.Content;
using Android.OS;

using PELRETO.FENVAREN.WorkOrders.Data;
using PELRETO.FENVAREN.Scheduling.Data;
using PELRETO.FENVAREN.Logbook;

namespace AndroidFENVAREN.Services.Tasks
{
    public class LogbookEntryLocation
    {
        public int Position { get; set; }

        public int SubPosition { get; set; }

        public int AssetId { get; set; }

        public int ProcedureId { get; set; }

		public Bundle ToBundle()
		{
			Bundle bundle = new Bundle();
			bundle.PutInt("OriginalPosition", this.Position);
			bundle.PutInt("SubPosition", this.SubPosition);
			bundle.PutInt("AssetID", this.AssetId);
			bundle.PutInt("ProcedureID", this.ProcedureId);
			return bundle;
		}

		/// <summary>
		/// With this constructor Position and SubPosition start at 0, not -1. The finder then
		/// returns the last record of the entry at index 0.
		/// </summary>
		public LogbookEntryLocation()
		{
		}

		public LogbookEntryLocation(Bundle bundle)
		{
			// A missing position reads as -1, which makes the finder return all entries. A missing
			// ID reads as 0, which means no filter.
			this.Position = bundle.GetInt("OriginalPosition", -1);
			this.SubPosition = bundle.GetInt("SubPosition", -1);
			this.AssetId = bundle.GetInt("AssetID", 0);
			this.ProcedureId = bundle.GetInt("ProcedureID", 0);
		}
    }
}
