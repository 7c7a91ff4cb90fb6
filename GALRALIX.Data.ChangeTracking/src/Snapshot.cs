using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// Represents a snapshot of an entity at various points in time.
	/// </summary>
	/// <typeparam name="T">The type of entity that was captured.</typeparam>
	[Serializable]
	[ImmutableObject(true)]
	public sealed class Snapshot<T> : System.Runtime.Serialization.ISerializable
		where T : System.IEquatable<T>
	{
		private readonly Transaction _createdTransaction;
		private readonly Transaction _retiredTransaction;
		private readonly T _entity;

		/// <summary>
		/// Constructs a new instance with the specified values.
		/// </summary>
		/// <param name="createdTransactionID">The ID of the transaction that created this state.</param>
		/// <param name="createdWhoID">The ID of the user account who created.</param>
		/// <param name="createdWhoFirstName">Typically the first name of the user account who created.</param>
		/// <param name="createdWhoLastName">Typically the last name of the user account who created</param>
		/// <param name="createdWhenUtc">The date and time of creation in UTC (GMT) time.</param>
		/// <param name="retiredTransactionID">The ID of the transaction that retired this state.</param>
		/// <param name="retiredWhoID">The ID of the user account who retired.</param>
		/// <param name="retiredWhoFirstName">Typically the first name of the user account who retired.</param>
		/// <param name="retiredWhoLastName">Typically the last name of the user account who retired</param>
		/// <param name="retiredWhenUtc">The date and time of retirement in UTC (GMT) time.</param>
		/// <param name="entity">The state of the entity at the time of creation.</param>
		public Snapshot(
			long createdTransactionID,
			DateTime createdWhenUtc,
			int createdWhoID,
			string createdWhoFirstName,
			string createdWhoLastName,
			long retiredTransactionID,
			DateTime retiredWhenUtc,
			int retiredWhoID,
			string retiredWhoFirstName,
			string retiredWhoLastName,
			T entity)
			: this(
				Transaction.Create(createdTransactionID, createdWhenUtc, createdWhoID, createdWhoFirstName, createdWhoLastName),
				Transaction.Create(retiredTransactionID, retiredWhenUtc, retiredWhoID, retiredWhoFirstName, retiredWhoLastName),
				entity)
		{
		}

		/// <summary>
		/// Constructs a new instance with the specified values.
		/// </summary>
		/// <param name="createdTransaction">The transaction that created this state.</param>
		/// <param name="retiredTransaction">The transaction that retired this state.</param>
		/// <param name="entity">The state of the entity at the moment of transition between
		/// <paramref name="createdTransaction">the created transaction</paramref> and
		/// <paramref name="retiredTransaction">the retired transaction</paramref>.</param>
		public Snapshot(Transaction createdTransaction, Transaction retiredTransaction, T entity)
		{
			// All three arguments are required. An open-ended version must be retired by
			// Transaction.Never rather than null.
			if (createdTransaction == null)
				throw new ArgumentNullException("createdTransaction");
			if (retiredTransaction == null)
				throw new ArgumentNullException("retiredTransaction");
			if (entity == null)
				throw new ArgumentNullException("entity");

			_createdTransaction = createdTransaction;
			_retiredTransaction = retiredTransaction;
			_entity = entity;
		}

		/// <summary>
		/// Gets the transaction that created this version of the entity.
		/// </summary>
		/// <value>The <see cref="T:Transaction" /> that describes the creation.</value>
		public Transaction CreatedTransaction
		{
			get { return _createdTransaction; }
		}


		/// <summary>
		/// Gets the transaction that retired (overwrote or deleted) this
		/// version of the entity.
		/// </summary>
		/// <value>The <see cref="T:Transaction" /> that describes the retirement.</value>
		public Transaction RetiredTransaction
		{
			get { return _retiredTransaction; }
		}

		/// <summary>
		/// Gets the entity captured at the state at <see cref="P:GALRALIX.Data.ChangeTracking.Snapshot`1.CreatedTransaction" />.
		/// </summary>
		/// <value>An entity instance, of type <typeparamref name="T"/>, with the specified state.</value>
		public T Entity
		{
			get { return _entity; }
		}

		#region ISerializable Members

		[SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources", Justification = "This pattern is recommended by MSDN.")]
		private Snapshot(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			_createdTransaction = (Transaction)info.GetValue("CreatedTransaction", typeof(Transaction));
			_retiredTransaction = (Transaction)info.GetValue("RetiredTransaction", typeof(Transaction));
			// The entity goes through the same SerializationInfo, so T must itself be serializable
			// for the snapshot to round-trip.
			_entity = (T)info.GetValue("Entity", typeof(T));
		}

		void System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("CreatedTransaction", _createdTransaction);
			info.AddValue("RetiredTransaction", _retiredTransaction);
			info.AddValue("Entity", _entity);
		}

		#endregion
	}

	/// <summary>
	/// Provides static factory methods for creating snapshots.
	/// </summary>
	public static class Snapshot
	{
		/// <summary>
		/// Creates a new snapshot.
		/// </summary>
		/// <typeparam name="T">The type of entity to capture the state of.</typeparam>
		/// <param name="createdTransaction">The transaction that created this state.</param>
		/// <param name="retiredTransaction">The transaction that retired this state.</param>
		/// <param name="entity">The state of the entity at the moment of transition between
		/// <paramref name="createdTransaction">the created transaction</paramref> and
		/// <paramref name="retiredTransaction">the retired transaction</paramref>.</param>
		/// <returns>The snapshot of the state of the entity.</returns>
		public static Snapshot<T> Create<T>(Transaction createdTransaction, Transaction retiredTransaction, T entity)
			where T : System.IEquatable<T>
		{
			return new Snapshot<T>(createdTransaction, retiredTransaction, entity);
		}

		/// <summary>
		/// Creates a new snapshot that is transformed from an existing one by applying the specified transformation.
		/// </summary>
		/// <typeparam name="TNew">The type of entity to capture the state of.</typeparam>
		/// <typeparam name="TOld">The type of entity to capture the state of.</typeparam>
		/// <param name="original">The original snapshot.</param>
		/// <param name="transformer">The transformer function.</param>
		/// <returns>The snapshot of the state of the entity after the transformation is applied.</returns>
		public static Snapshot<TNew> Create<TNew, TOld>(Snapshot<TOld> original, Func<TOld, TNew> transformer)
			where TNew : System.IEquatable<TNew>
			where TOld : System.IEquatable<TOld>
		{
			if (original == null)
				throw new ArgumentNullException("original");
			if (transformer == null)
				throw new ArgumentNullException("transformer");

			// The transaction pair is carried over unchanged, and only the entity is replaced by
			// the transformer's result. A null result throws in the constructor.
			return new Snapshot<TNew>(original.CreatedTransaction, original.RetiredTransaction, transformer(original.Entity));
		}

		/// <summary>
		/// Adds the versions of sub-entities to the versions of their parents. A parent version is
		/// split, on a clone of its entity, at every transaction inside it that creates or retires a
		/// child version, so that each resulting version holds exactly the child versions alive
		/// from its start and the history shows the children's changes under their own transactions.
		/// </summary>
		/// <typeparam name="TParent">The type of the parent entity.</typeparam>
		/// <typeparam name="TChild">The type of the child entity.</typeparam>
		/// <param name="parents">The versions of the parent.</param>
		/// <param name="children">The versions of the children.</param>
		/// <param name="attach">Adds a child to a parent entity.</param>
		/// <returns>The parent versions, split where needed, with their children attached.</returns>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public static IList<Snapshot<TParent>> Stitch<TParent, TChild>(IEnumerable<Snapshot<TParent>> parents, IEnumerable<Snapshot<TChild>> children, Action<TParent, TChild> attach)
			where TParent : System.IEquatable<TParent>, ICloneable
			where TChild : System.IEquatable<TChild>
		{
			if (parents == null)
				throw new ArgumentNullException("parents");
			if (children == null)
				throw new ArgumentNullException("children");
			if (attach == null)
				throw new ArgumentNullException("attach");

			var childList = children.ToList();
			var result = new List<Snapshot<TParent>>();
			foreach (var parent in parents)
			{
				var starts = new[] { parent.CreatedTransaction }.Concat(
					childList.SelectMany(c => new[] { c.CreatedTransaction, c.RetiredTransaction })
						.Where(t => t > parent.CreatedTransaction && t < parent.RetiredTransaction)
						.Distinct()
						.OrderBy(t => t))
					.ToList();
				// Clones are taken before any child is attached to the parent's own entity.
				var entities = starts.Select((t, i) => i == 0 ? parent.Entity : (TParent)parent.Entity.Clone()).ToList();
				for (int i = 0; i < starts.Count; ++i)
				{
					var start = starts[i];
					foreach (var child in childList.Where(c => c.CreatedTransaction <= start && start < c.RetiredTransaction))
						attach(entities[i], child.Entity);
					result.Add(new Snapshot<TParent>(start, i + 1 < starts.Count ? starts[i + 1] : parent.RetiredTransaction, entities[i]));
				}
			}
			return result;
		}
	}
}
