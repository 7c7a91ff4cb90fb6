using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// A collection of <see cref="T:Changeset" />s.
	/// </summary>
	[Serializable]
	[ImmutableObject(true)]
	public sealed class ChangesetCollection : IEnumerable<Changeset>, ICloneable
	{
		readonly ICollection<Changeset> _changesets;

		ChangesetCollection(IEnumerable<Changeset> changesets)
		{
			if (changesets == null)
				throw new ArgumentNullException("changesets");

			// The changesets are copied into a new list, so a lazy query from Create is evaluated
			// once, here.
			_changesets = new List<Changeset>(changesets);
		}

		/// <summary>
		/// Creates a changeset collection from a complete snapshot collection.
		/// </summary>
		/// <typeparam name="T">The type of entity stored in the history.</typeparam>
		/// <param name="history">A list of all the snapshots, corresponding to the same entity,
		/// that describe that entity's history.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public static ChangesetCollection Create<T>(IEnumerable<Snapshot<T>> history)
			where T : class, System.IEquatable<T>
		{
			if (history == null)
				throw new ArgumentNullException("history");

			// The history is enumerated several times below, so it is materialized once here so
			// that a lazy source is not re-run.
			history = history.ToList();

			// Transactions come from both ends of every snapshot, so a save that only retired a
			// version still gets its own changeset. Union drops duplicates, so a transaction that
			// retires one version and creates the next appears once. Null and Transaction.Never
			// are left out because they mark an open end, not a save.
			IOrderedEnumerable<Transaction> transactions = (
				from t in
				history.Select(h => h.CreatedTransaction).Union(
					history.Select(h => h.RetiredTransaction))
				where t != null && t != Transaction.Never
				orderby t descending
				select t);

			// Each change is keyed by its transaction, and the query below filters the whole list
			// once per transaction.
			var ungroupedChanges = FindChanges(history);

			return new ChangesetCollection(
				transactions.Select(t => new Changeset(
					transaction: t,
					changes: ungroupedChanges.Where(c => c.Key == t).Select(c => c.Value)
				)));
		}

		/// <summary>
		/// Finds the field-level changes between the specified snapshots.
		/// </summary>
		/// <param name="snapshots">The snapshots.</param>
		/// <returns>A collection of field-level changes.</returns>
		private static IEnumerable<KeyValuePair<Transaction, FieldChange>> FindChanges<T>(IEnumerable<Snapshot<T>> snapshots)
			where T : class, System.IEquatable<T>
		{
			if (snapshots == null)
				throw new ArgumentNullException("snapshots");

			var changes = new List<KeyValuePair<Transaction, FieldChange>>();

			// Snapshots are ordered by creation before grouping, so within each entity group index
			// i is always the version just before i + 1.
			var orderedSnapshots = (from s in snapshots
									orderby s.CreatedTransaction
									select s);

			// Bail now if there are no snapshots.
			if (!orderedSnapshots.Any())
				return changes;

			// We will use this several times.
			var snapshotsByEntityIdentity = (from s in orderedSnapshots
											group s by s.Entity).ToList();

			// For each property on T, for each identity of T,
			foreach (var propertyInfo in typeof(T).GetProperties())
			{
				// Properties marked NonTracked never produce a change, in any snapshot.
				if (propertyInfo.GetCustomAttributes(typeof(NonTrackedAttribute), true).Length > 0)
					continue;

				string propertyName = propertyInfo.Name;
				// The DisplayName text, when present, replaces the property name in every change
				// message.
				var displayNames = propertyInfo.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
				if (displayNames.Length > 0)
					propertyName = ((System.ComponentModel.DisplayNameAttribute)displayNames[0]).DisplayName;

				foreach (var identity in snapshotsByEntityIdentity)
				{
					var current = identity
						.ToArray();
					// Each group holds at least one snapshot, so lastIndex is never negative and
					// values[0] always exists.
					int lastIndex = current.Length - 1;

					var values = current
						.Select(o => propertyInfo.GetValue(o.Entity, null)) // Get a raw version of the property
						.ToArray();

					// Check for insertion.
					object oldValue = values[0];
					// A first value that is null or prints as an empty string is not reported as
					// added.
					if (oldValue != null && !string.IsNullOrEmpty(oldValue.ToString()))
					{
						changes.Add(new KeyValuePair<Transaction, FieldChange>(
							current[0].CreatedTransaction,
							new FieldChange(propertyName, oldValue, isDeletion: false)));
					}

					// Check for update, or removal followed by insertion.
					for (int i = 0; i < lastIndex; ++i)
					{
						oldValue = values[i];
						object newValue = values[i + 1];

						// When one version is retired by the same transaction that creates the
						// next one, it is an edit. A gap between the two means the entity was
						// deleted and later recreated, so a removal and a re-add are both
						// recorded.
						if (current[i].RetiredTransaction == current[i + 1].CreatedTransaction)
						{
							// Updated
							if (!object.Equals(oldValue, newValue))
							{
								changes.Add(new KeyValuePair<Transaction, FieldChange>(
									key: current[i + 1].CreatedTransaction,
									value: new FieldChange(propertyName, oldValue, newValue)));
							}
						}
						else
						{
							// Removed
							changes.Add(new KeyValuePair<Transaction, FieldChange>(
								key: current[i].RetiredTransaction,
								value: new FieldChange(propertyName, oldValue, isDeletion: true)));
							// Re-added
							changes.Add(new KeyValuePair<Transaction, FieldChange>(
								key: current[i + 1].CreatedTransaction,
								value: new FieldChange(propertyName, newValue, isDeletion: false)));
						}
					}

					// Check for deletion.
					oldValue = values[lastIndex];
					// A last version that is still open (retired by Never) is the live state, so
					// no deletion is reported for it.
					if (current[lastIndex].RetiredTransaction != Transaction.Never)
					{
						changes.Add(new KeyValuePair<Transaction, FieldChange>(
							current[lastIndex].RetiredTransaction,
							new FieldChange(propertyName, oldValue, isDeletion: true)));
					}
				}
			}
			return changes;
		}

		/// <summary>
		/// Formats all of the changes in a descriptive way for displaying users.
		/// </summary>
		/// <returns>A <see langword="string" />.</returns>
		public override string ToString()
		{
			var sb = new StringBuilder();

			foreach (Changeset t in _changesets)
			{
				sb.Append(t);
			}

			return sb.ToString();
		}

		#region IEnumerable<Changeset> Members

		IEnumerator<Changeset> IEnumerable<Changeset>.GetEnumerator()
		{
			return _changesets.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Changeset>)this).GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>A new instance equal to this one.</returns>
		public ChangesetCollection Clone()
		{
			// The new instance gets its own list but shares the same Changeset objects.
			return new ChangesetCollection(_changesets);
		}

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion
	}
}
