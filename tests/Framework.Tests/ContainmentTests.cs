/*
 * Tests containment. LoadContext fills Repository<T> only for its scope, while types marked
 * [Persistent] stay afterwards. Session items are kept by name and by type, and ValidationManager
 * rules are evaluated again after the entity changes.
 */
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Validation;
using Xunit;

namespace Framework.Tests
{
	/// <summary>
	/// The attribute makes its instances outlive the LoadContext that loaded them, as the first
	/// test checks.
	/// </summary>
	[Persistent]
	public sealed class Shared
	{
	}

	public class ContainmentTests
	{
		[Fact]
		public void LoadContextFillsRepositoriesForItsScope()
		{
			var shared = new Shared();
			// Objects go into repositories by runtime type: two Items, one string and one Shared.
			using (new LoadContext(new object[] { new Item(1, "a"), new Item(2, "b"), "text", shared }))
			{
				Assert.Equal(2, Repository<Item>.Count);
				Assert.Equal("b", Repository<Item>.Single(i => i.ID == 2).Name);
				Assert.Equal("text", Repository<string>.Single());
			}

			// Disposing the context empties the non-persistent repositories.
			Assert.False(Repository<Item>.Any());
			Assert.Same(shared, Repository<Shared>.Single());
			// Cleared so the Shared instance does not reach later tests.
			Repository<Shared>.Clear();
		}

		[Fact]
		public void SessionItemsAreKeptByNameAndByType()
		{
			SessionContext.SetItem("FacilityID", 12);
			var item = new Item(3, "c");
			SessionContext<Item>.Item = item;

			Assert.Equal(12, SessionContext.GetItem<int>("FacilityID"));
			// Asking for a string under a key that holds an int gives null rather than throwing.
			Assert.Null(SessionContext.GetItem<string>("FacilityID"));
			Assert.Same(item, SessionContext<Item>.Item);
			// The session item is also seen as the operation item.
			Assert.Same(item, OperationContext<Item>.Item);
			// Resets the static slot for later tests.
			SessionContext<Item>.Item = null;
		}

		[Fact]
		public void RulesFollowTheEntity()
		{
			var item = new Item(4, "");
			var rules = new ValidationManager(
				new Rule(item, "The name must not be blank.", () => item.Name.Length > 0, "Name"),
				new Rule(item, "The identifier must not be zero.", () => item.ID != 0, "ID"));

			// The blank name fails its rule and ID 4 passes, so validation fails.
			Assert.False(ValidationManager.Validate(rules));
			item.Name = "Boiler";
			// IsValid evaluates the rules again against the renamed item.
			Assert.True(rules.IsValid);
		}
	}
}
