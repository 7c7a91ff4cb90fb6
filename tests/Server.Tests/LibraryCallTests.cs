/*
 * Calls library search, count, history, preference, asset and account operations against the
 * shared server fixture and checks the results against the seeded data. Several tests save and
 * then reload, and some clear repository caches first so that the data is built again instead of
 * being taken from memory.
 */
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.AccountInfo;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment;
using PELRETO.FENVAREN.Scheduling;
using PELRETO.FENVAREN.WorkOrders;
using Xunit;

namespace Server.Tests
{
	/// <summary>The library calls the app itself doesn't make, each against the stand-in's store.</summary>
	[Collection("server")]
	public class LibraryCallTests
	{
		private readonly ServerFixture _server;

		public LibraryCallTests(ServerFixture server)
		{
			_server = server;
		}

		/// <summary>
		/// Position 0 uses window size 0, and the expected results show that this returns every
		/// match. Other positions use a window of one: position 2 of the descending list 8004,
		/// 8003, 8001 gives 8003. The total counts every match, whatever the window.
		/// </summary>
		[Theory]
		[InlineData("ticket", 0, new[] { 8004, 8003, 8001 }, 3)]
		[InlineData("ticket", 2, new[] { 8003 }, 3)]
		[InlineData("cooler", 0, new[] { 8002 }, 1)]
		[InlineData("category", 0, new[] { 8003 }, 1)]
		[InlineData("assigned", 0, new[] { 8002, 8001 }, 2)]
		[InlineData("due", 0, new[] { 8002, 8001 }, 2)]
		public void TicketSearchFiltersAndPages(string filter, int position, int[] expected, int total)
		{
			_server.SignIn("ann", "ann-pass");
			var criteria = new Ticket.SearchCriteria(1001) { SortIsAscending = false, WindowPosition = position, WindowSize = position == 0 ? 0 : 1 };
			// Exactly one filter is set in each case.
			if (filter == "ticket")
				criteria.InitiatedByPersonID = 501;
			if (filter == "cooler")
				criteria.TitleFilter = "cooler";
			if (filter == "category")
				criteria.CategoryFilter = "electric";
			if (filter == "assigned")
				criteria.AssignedToFilter = "stone";
			if (filter == "due")
				criteria.DueDateTimeframe = eDueDateTimeframe.Next7Days;
			int count;
			var found = Ticket.Search(criteria, true, out count);
			// SortIsAscending false gives the work orders in descending ID order.
			Assert.Equal(expected, found.Select(t => t.WorkOrderID.Value));
			Assert.Equal(total, count);
		}

		[Fact]
		public void OpenCountAndHistoryOfAWorkOrder()
		{
			_server.SignIn("cara", "cara-pass");
			// Location 1002 starts with one open work order. Setting status 3 leaves none open,
			// and history records this as Status=Closed.
			Assert.Equal(1, Ticket.GetOpenCount(1002));
			var ticket = Ticket.Load(8005, 1002);
			ticket.Title = "Parking lot sign bent";
			ticket.Stakeholders.Add(new Stakeholder("owner@harbor.example"));
			// Two separate saves give two history entries: the title and stakeholder change first,
			// then the status change.
			ticket.Save();
			ticket.StatusID = 3;
			ticket.Save();
			Assert.Equal(0, Ticket.GetOpenCount(1002));
			// The seed row, as made by its creator, then each save with its child rows.
			var history = Ticket.Load(8005, 1002).History.Select(c => c.Transaction.WhoID + ":" + string.Join(",", c.Changes.Select(f => f.Name + "=" + f.NewValue.ToString().Trim()))).ToList();
			Assert.Equal(new[] { "503:Status=Closed", "503:Title=Parking lot sign bent,Stakeholders=owner@harbor.example" }, history.Take(2));
			Assert.StartsWith("503:Title=Parking lot sign down,", history[2]);
		}

		[Fact]
		public void PreferencesAreReadBack()
		{
			_server.SignIn("cara", "cara-pass");
			// The one-argument Load gives the signed-in user's preferences, and the later
			// two-argument Load reads person 503's preferences at 1002.
			var preferences = Preferences.Load(1002);
			Assert.Equal(503, preferences.PersonID);
			preferences.UserWantsEmailOnAssignmentClosure = true;
			preferences.LocationStakeholders.Add(new Stakeholder("owner@harbor.example"));
			preferences.Save();
			var saved = Preferences.Load(503, 1002);
			Assert.True(saved.UserWantsEmailOnAssignmentClosure);
			Assert.Equal(new[] { "owner@harbor.example" }, saved.LocationStakeholders.Select(s => s.EmailAddress));
		}

		[Fact]
		public void AssetsAndProductsAreSearchedCreatedAndTagged()
		{
			_server.SignIn("ann", "ann-pass");
			// Assets are built on the buildings of loaded facilities, also where a task load met the buildings first.
			Repository<Building>.Clear();
			TaskInstance.Load(3001);
			Assert.Empty(LocationContext.Refresh(1001));
			Assert.Equal(2, LocationContext.Current.Assets.Count);
			// The searches build their assets afresh, with their attributes.
			Repository<Asset>.Clear();
			Location.Load(1002);
			Assert.Equal(new[] { "Coolers and Freezers", "Fire Extinguishers" }, PELRETO.FENVAREN.Equipment.Category.FromChain(100).Select(c => c.Name).OrderBy(n => n));
			// Asset 6001 has one attribute and 6002 has none, which gives the bare "6002:".
			Assert.Equal(new[] { "6001:Refrigerant=R-448A", "6002:" }, Asset.Search(1001, 100, includeCustomAttributes: true).Select(a => a.ItemID + ":" + string.Join(",", a.CustomAttributes.Select(c => c.Name + "=" + c.Value))).OrderBy(i => i));
			// Offsets 0 and 1 with a window of one each return one asset, and together they must
			// cover both. The results are sorted, so the paging order is not checked.
			Assert.Equal(new[] { 6001, 6002 }, new[] { 0, 1 }.Select(offset => Asset.Search(1001, 100, windowOffset: offset, windowSize: 1).Single().ItemID).OrderBy(i => i));
			// The search must match both the category filter and the make-and-model filter.
			Assert.Equal(6002, Asset.Search(1001, 100, categoryName: "extinguish", makeAndModel: "safeguard").Single().ItemID);
			var product = Product.Search(100, categoryName: "cooler", includeCustomAttributes: true).Single();
			Assert.Equal(5301, product.ID);

			// The new asset uses the cooler product and its maker, and sits in the building of the
			// asset found at location 1002 with whereLocated "produce".
			var asset = Asset.Create(product.Manufacturer, product, Asset.Search(1002, 100, whereLocated: "produce").Single().Building);
			asset.Description = "Deli reach-in cooler";
			// The new asset starts with the product's attribute value, which is then changed
			// before the save.
			Assert.Equal("R-404A", asset.CustomAttributes.Single().Value);
			asset.CustomAttributes.Single().Value = "R-290";
			asset.Save();
			asset.Tag(77);
			// The cache is cleared so the next search reads the asset back from the server.
			Repository<Asset>.Clear();
			var saved = Asset.Search(1002, 100, description: "deli", includeCustomAttributes: true).Single();
			Assert.Equal(asset.ItemID, saved.ItemID);
			// The building, product, tag and changed attribute must all survive the save and the
			// tag call.
			Assert.Equal(new object[] { 2003, 5301, 77, "Refrigerant=R-290" }, new object[] { saved.Building.ID, saved.Product.ID, saved.TagID, saved.CustomAttributes.Select(a => a.Name + "=" + a.Value).Single() });
			// A retired asset is hidden from default searches and appears only with
			// includeRetired.
			saved.Status = Asset.StatusCode.Retired;
			saved.Save();
			Assert.Empty(Asset.Search(1002, 100, description: "deli"));
			Assert.Single(Asset.Search(1002, 100, description: "deli", includeRetired: true));
		}

		/// <summary>
		/// "coast" matches a business unit but no location. The other user sees only one of the two
		/// markets.
		/// </summary>
		[Theory]
		[InlineData("ann", "market", "Portside Market,Riverside Market", "Portside Market,Riverside Market")]
		[InlineData("ann", "coast", "Coastal", "")]
		[InlineData("bob", "market", "Portside Market", "Portside Market")]
		public void BusinessUnitsAndLocationsAreFoundByName(string user, string query, string units, string locations)
		{
			// Every seeded password is the user name followed by "-pass".
			_server.SignIn(user, user + "-pass");
			Assert.Equal(units, string.Join(",", BusinessUnit.Search(query).Select(u => u.Name).OrderBy(n => n)));
			Assert.Equal(locations, string.Join(",", Location.LocationSearch(query).Select(u => u.Name).OrderBy(n => n)));
		}

		[Fact]
		public void AccountInformationIsLoaded()
		{
			_server.SignIn("cara", "cara-pass");
			var account = AccountInformation.Load(1002);
			// Account 1002 is expected to belong to person 503, with both the work-orders-only
			// flag and the location-link flag set.
			Assert.Equal(new object[] { "Cara", 503, true, true }, new object[] { account.FirstName, account.PersonId, account.WorkOrdersOnly, account.IsLinkedToLocation });
			Assert.Equal(new[] { "Ann Lee", "Cara Diaz" }, account.FacilityContacts.Select(c => c.PersonName).OrderBy(n => n));
		}
	}
}
