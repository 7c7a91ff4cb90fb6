/*
 * Checks the asset domain type built from the seeded context: its derived texts, purchase date,
 * status, attributes and repairs. It also checks how a save response in State updates fields and
 * nested attributes, and refuses a change it can't apply. A new asset must report the inserts for
 * its attributes in State only once.
 */
using System;
using System.Linq;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using Xunit;
using E = PELRETO.FENVAREN.Equipment.Data;

namespace Domain.Tests
{
	public class AssetTests
	{
		[Fact]
		public void AnAssetShowsItsDetailsAttributesAndRepairs()
		{
			var asset = Seed.Context().Assets.Single();

			Assert.Equal("Main", asset.Building.Name);
			Assert.Equal("Basement", asset.WhereLocated);
			Assert.Equal("Acme: X100", asset.MakeAndModel);
			Assert.Equal("Acme: X100" + Environment.NewLine + "Boiler", asset.Headings);
			// Each detail line ends with a newline, the last one too.
			Assert.Equal("Serial #SN1" + Environment.NewLine + "ID Tag #T9" + Environment.NewLine, asset.UniqueDetails);
			Assert.Equal("In-Use", asset.StatusDescription);
			Assert.Equal("Heating", asset.Category.Name);
			Assert.Equal(new DateTime(2010, 6, 15), asset.PurchasedWhen);
			var attribute = Assert.Single(asset.CustomAttributes);
			Assert.Equal(("Voltage", "220", "110"), (attribute.Name, attribute.Value, attribute.DefaultValue));
			Assert.NotNull(attribute.CustomAttributeType);
			Assert.Equal(2, asset.Repairs.Count);
			// The total is taken over the two seeded repairs.
			Assert.Equal(100m, asset.TotalRepairCost);

			// AddNew returns an active repair and adds it to Repairs at once.
			var repair = asset.Repairs.AddNew();
			Assert.True(repair.IsActive);
			Assert.Equal(3, asset.Repairs.Count);
		}

		[Fact]
		public void PurchaseDatesFallBackAndUnloadedAttributesAreRefused()
		{
			// Adds a second asset that has only a purchase year, 2001, and passes a loading option
			// under the name "IncludeCustomAttributes".
			var context = Seed.Context(d => "IncludeCustomAttributes".Equals(d), new E.Asset(31, 20, null, Seed.Main, 2, 1, "Old", "", "", 0, 13, 2001, "", "", "", "", "", null));
			var old = context.Assets.Single(a => a.ItemID == 31);

			Assert.Equal(2, context.Assets.Count);
			Assert.Equal(new DateTime(2001, 1, 1), old.PurchasedWhen);
			Assert.Equal("Retired", old.StatusDescription);
			// This asset's attributes were not loaded, so reading them throws instead of returning
			// an empty list.
			Assert.Throws<InvalidOperationException>(() => old.CustomAttributes);
		}

		[Fact]
		public void ASaveResponseUpdatesTheFieldsAndAttributes()
		{
			var asset = Seed.Context().Assets.Single();
			IStateful stateful = asset;

			// A save response: a plain field change and a change nested under attribute 0 of
			// Attributes.
			stateful.State = new object[]
			{
				FieldChange.CreateForModification("Notes", "", "Checked"),
				FieldChange.CreateForModification("Value", "220", "230").NestChild("Attributes", "0")
			};

			Assert.Equal("Checked", asset.Notes);
			Assert.Equal("230", asset.CustomAttributes.Single().Value);
			// A change to BuildingID can't be applied and throws.
			Assert.Throws<InvalidOperationException>(() => stateful.State = new object[] { FieldChange.CreateForModification("BuildingID", 100, 101) });
		}

		[Fact]
		public void ANewAssetInsertsItsAttributesOnce()
		{
			var existing = Seed.Context().Assets.Single();
			IStateful asset = PELRETO.FENVAREN.Equipment.Asset.Create(existing.Manufacturer, existing.Product, existing.Building);

			// Child changes are written as "Attributes$index$member", with an empty old value for
			// an insert.
			var attributes = asset.State.OfType<FieldChange>().Where(c => c.IsChild).Select(c => c.Name + ":" + c.OldValue + ">" + c.NewValue);
			Assert.Equal(new[] { "Attributes$0$CustomSpecID:>60", "Attributes$0$Value:>110" }, attributes);
			// A second read of State yields no child changes, so the attributes are inserted only
			// once.
			Assert.Empty(asset.State.OfType<FieldChange>().Where(c => c.IsChild));
		}
	}
}
