/*
 * Tests the dashboard drill-down through the business unit tree. The static constructor installs
 * loaders that answer child and ancestry queries with fixed rows. The test then calls
 * Contact.LoadDashboard twice: first with no parent, then with the division. Each call is checked
 * for the returned units, the parent, the breadcrumbs, the auto-selected facility and the level,
 * which is carried from one call into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Customers;
using Xunit;
using C = PELRETO.FENVAREN.Customers.Data;

namespace Domain.Tests
{
	public class FacilityTreeTests
	{
		/// <summary>
		/// PersisterFactory loaders are static, so once this constructor runs they stay registered
		/// for the rest of the run; the assembly turns off parallel tests in Seed.cs for that
		/// reason.
		/// </summary>
		static FacilityTreeTests()
		{
			// Children of a unit, and a unit with its ancestry, as the server answers them.
			PersisterFactory<C.BusinessUnit.FromParentCriteria>.Loader = new Loader<C.BusinessUnit.FromParentCriteria>((c, o) =>
			{
				// Records the queried parent in the options. When the criteria carries no parent,
				// as on the top-level call, it falls back to Seed.Chain.
				o["ParentBusinessUnitID"] = c.ParentBusinessUnitID ?? Seed.Chain;
				// Only the division has a child, the facility, which comes with its facility row.
				// Every other parent, null included, gets two units with overdue counts 3 and 1.
				return c.ParentBusinessUnitID == Seed.Division
					? new object[] { Seed.Unit(Seed.Facility, "Store 10", 11, 2), Seed.FacilityRow(Seed.Facility) }
					: new object[] { Seed.Unit(Seed.Division, "East", 9, 3), Seed.Unit(3, "West", 9, 1) };
			});
			// The ancestry answer returns the chain, its row with divisions, and the division. The
			// ancestry's division slot is set only when the requested unit is the division itself.
			PersisterFactory<C.BusinessUnit.Identifier>.Loader = new Loader<C.BusinessUnit.Identifier>((c, o) => new object[]
			{
				new C.BusinessUnit(Seed.Chain, "Acme", 8), Seed.ChainRow(true), new C.BusinessUnit(Seed.Division, "East", 9),
				new C.BusinessUnitAncestry(Seed.Chain, c.BusinessUnitID == Seed.Division ? Seed.Division : (int?)null, null, null)
			});
		}

		/// <summary>
		/// Joins crumbs as "Type:Name" with " &gt; " and appends "!" to crumbs that are not
		/// hyperlinks. One string then checks order, names and link flags; for example,
		/// "District:!" is a non-link crumb with an empty name.
		/// </summary>
		static string Crumbs(IEnumerable<IBusinessUnitBreadcrumb> crumbs)
		{
			return string.Join(" > ", crumbs.Select(b => b.TypeName + ":" + b.Name + (b.BreadcrumbIsHyperlink ? "" : "!")));
		}

		[Fact]
		public void TheDashboardDrillsFromTheChainDownToALocation()
		{
			BusinessUnit parent;
			IEnumerable<IBusinessUnitBreadcrumb> crumbs;
			int? autoSelect;
			// Passed by ref: the first call sets it to Division and the second call receives that
			// value.
			BusinessUnit.Type_Code? level = null;

			var divisions = Contact.LoadDashboard(null, ref level, out parent, out crumbs, out autoSelect, true);
			Assert.Equal(new[] { "East", "West" }, divisions.Select(d => d.Name));
			// The two units the loader returns for a null parent carry overdue counts 3 + 1 = 4.
			Assert.Equal(4, divisions.Sum(d => d.OverdueTaskInstanceCount));
			Assert.IsType<Chain>(parent);
			Assert.Null(autoSelect);
			Assert.Equal("District:!", Crumbs(crumbs));
			Assert.Equal(BusinessUnit.Type_Code.Division, level);

			var locations = Contact.LoadDashboard(Seed.Division, ref level, out parent, out crumbs, out autoSelect, true);
			Assert.IsType<Location>(Assert.Single(locations));
			Assert.Equal(Seed.Chain, parent.ChainBusinessUnit.BusinessUnitID);
			// The division's only child is the facility, so it is auto-selected.
			Assert.Equal(Seed.Facility, autoSelect);
			Assert.Equal("District:East > Location:!", Crumbs(crumbs));
		}

		[Fact]
		public void DashboardCountsNeedDashboardData()
		{
			int? overdue, regulatory;

			// This overload reports the summed counts through out parameters: 2 units and 3 + 1 =
			// 4 overdue.
			Assert.Equal(2, Contact.LoadDashboard(null, out overdue, out regulatory, true).Count());
			Assert.Equal(4, overdue);
			Assert.Null(BusinessUnit.Load(null));
			// A unit from BusinessUnit.Load is expected to throw when its overdue count is read,
			// because the count is only filled by the dashboard load.
			Assert.Throws<InvalidOperationException>(() => BusinessUnit.Load(Seed.Chain).OverdueTaskInstanceCount);
		}
	}
}
