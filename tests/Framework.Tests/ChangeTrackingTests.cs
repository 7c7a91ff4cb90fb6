/*
 * Tests Snapshot.Stitch and ChangesetCollection. Versions of a parent and a snapshot of a child
 * added later are merged into one history, listed newest first, with one changeset per
 * transaction.
 */
using System.Linq;
using GALRALIX.Data.ChangeTracking;
using Xunit;

namespace Framework.Tests
{
	public class ChangeTrackingTests
	{
		[Fact]
		public void HistoryOfAnEntityIsBuiltFromItsSnapshotsAndThoseOfItsChildren()
		{
			var t1 = Mappings.Transaction(1, 0);
			var t2 = Mappings.Transaction(2, 10);
			var t3 = Mappings.Transaction(3, 20);
			var parents = new[]
			{
				Snapshot.Create(t1, t2, new Item(5, "Leak")),
				Snapshot.Create(t2, Transaction.Never, new Item(5, "Leak in hall")),
			};
			// The part is added by a transaction of its own, while the second version is live.
			var parts = new[] { Snapshot.Create(t3, Transaction.Never, "valve") };

			// The delegate applies each part to the parent version that was live at the part's
			// transaction.
			var stitched = Snapshot.Stitch(parents, parts, (item, part) => item.Parts.Add(part));
			var history = ChangesetCollection.Create(stitched).ToList();

			// Newest first: t3, which added the part, then t2, which renamed, then t1, which
			// created.
			Assert.Equal(new[] { t3, t2, t1 }, history.Select(c => c.Transaction));
			var added = Assert.Single(history[0].Changes);
			Assert.Equal("Parts", added.Name);
			Assert.Equal("valve", added.NewValue.ToString());
			var renamed = Assert.Single(history[1].Changes);
			Assert.Equal(("Title", "Leak", "Leak in hall"), (renamed.Name, renamed.OldValue, renamed.NewValue));
			// The first version records its Title as a change.
			Assert.Equal(new[] { "Title" }, history[2].Changes.Select(c => c.Name));
			// Stitching leaves the original parent entities without the part.
			Assert.Empty(parents[0].Entity.Parts);
		}
	}
}
