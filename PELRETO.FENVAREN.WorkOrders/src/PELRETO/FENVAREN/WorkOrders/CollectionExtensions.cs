using Asset = PELRETO.FENVAREN.Equipment.Asset;
using System;
using System.Collections.Generic;
using System.Linq;

using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment;

using PELRETO.FENVAREN.WorkOrders.Data;

namespace PELRETO.FENVAREN.WorkOrders
{

	/// <summary>
	/// Helpers that link work tickets to equipment assets by the asset's ItemID.
	/// </summary>
	public static class CollectionExtensions
	{

		#region Methods

		/// <summary>
		/// Finds all tickets with the specified asset identifier.
		/// </summary>
		public static ICollection<Ticket> FromAssetID(this IEnumerable<Ticket> tickets, Int32 assetID)
		{
			if (tickets == null)
				throw new ArgumentNullException("tickets");

			// Zero is rejected as an asset identifier, so it cannot be used to match unset
			// ItemIDs.
			if (assetID == 0)
				throw new ArgumentOutOfRangeException("assetID", "The asset identifier must not be zero.");

			// Materialized with ToList so the result does not re-enumerate the source or track
			// later changes to it.
			return
			(
				from t in tickets
				where t.ItemID == assetID
				select t
			).ToList();
		}

		/// <summary>
		/// Finds all tickets associated with the asset.
		/// </summary>
		public static ICollection<Ticket> FindTickets(this Asset asset, IEnumerable<Ticket> tickets)
		{
			if (asset == null)
				throw new ArgumentNullException("asset");

			if (tickets == null)
				throw new ArgumentNullException("tickets");

			// Inherits the zero check, so an asset whose ItemID is zero throws
			// ArgumentOutOfRangeException.
			return FromAssetID(tickets, asset.ItemID);
		}

		/// <summary>
		/// Retrieves a collection of tickets with the asset's identifier and business unit selected.
		/// </summary>
		public static ICollection<Ticket> GetTicketArchive(this Asset asset)
		{
			if (asset == null)
				throw new ArgumentNullException("asset");

			// Needs Building and Location to be set on the asset; a null along that chain throws
			// NullReferenceException.
			Ticket.SearchCriteria criteria = new Ticket.SearchCriteria(asset.Building.Location.BusinessUnitID)
			{
				AssetID = asset.ItemID,
				WindowSize = Int32.MaxValue
			};
			
			return Ticket.Search(criteria, true);
		}

		#endregion

	}

}
