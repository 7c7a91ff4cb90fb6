using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// Represents a set of changes that were all created by the same transaction.
	/// </summary>
	[Serializable]
	[ImmutableObject(true)]
	public sealed class Changeset
	{
		private readonly Transaction _transaction;
		private readonly ICollection<FieldChange> _changes;

		/// <summary>
		/// Prepares a changeset.
		/// </summary>
		/// <param name="transaction">The transaction that produced the changes.</param>
		/// <param name="changes">
		/// A collection of the changes. This changes may be within an entity, lookup table,
		/// or related entity or lookup table. These may be derived using <see cref="M:GALRALIX.Data.ChangeTracking.FieldChange.NestChild" />.
		/// </param>
		/// <exception cref="T:System.ArgumentException"><paramref name="transaction" /> is <see langword="null" />.</exception>
		/// <exception cref="T:System.ArgumentException"><paramref name="changes" /> is <see langword="null" />.</exception>
		internal Changeset(Transaction transaction, IEnumerable<FieldChange> changes)
		{
			if (transaction == null)
				throw new ArgumentNullException("transaction");
			if (changes == null)
				throw new ArgumentNullException("changes");

			_transaction = transaction;
			// The changes are copied, so later edits to the caller's sequence do not alter this
			// changeset.
			_changes = new List<FieldChange>(changes);
		}

		/// <summary>
		/// Gets the transaction that produced the changes.
		/// </summary>
		/// <value>The transaction that produced the changes.</value>
		public Transaction Transaction
		{
			get { return _transaction; }
		}

		/// <summary>
		/// Gets the changes.
		/// </summary>
		/// <value>The changes.</value>
		public IEnumerable<FieldChange> Changes
		{
			get { return _changes; }
		}

		/// <summary>
		/// Formats the changeset descriptively for displaying to users.
		/// </summary>
		/// <returns>A <see langword="string" />.</returns>
		public override string ToString()
		{
			// The header is the user's first and last name and the invariant-culture UTC time,
			// followed by one bulleted line per change.
			StringBuilder sb = new StringBuilder()
				.Append(Transaction.WhoFirstName)
				.Append(" ")
				.Append(Transaction.WhoLastName)
				.Append(" at ")
				.AppendLine(_transaction.WhenUtc.ToString(CultureInfo.InvariantCulture))
				;
			
			foreach (FieldChange change in _changes)
			{
				sb.AppendLine("* " + change);
			}

			// The trailing blank line separates changesets when ChangesetCollection.ToString
			// concatenates them.
			return sb.AppendLine().ToString();
		}
	}
}
