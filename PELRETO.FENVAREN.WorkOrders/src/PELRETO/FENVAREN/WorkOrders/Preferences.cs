/*
 * Holds one person's email choices and location stakeholder addresses for a facility, loaded and
 * saved through the persistence manager under a person and facility identifier. The static
 * constructor registers Surrogate, which builds an instance by assigning persisted data to its
 * State. The State getter flattens an instance back into the preferences record plus one
 * Data.Stakeholder per address. The setter also fills History from stakeholder snapshots and then
 * rejects a zero person or facility identifier. Clone reuses the same State round trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALRALIX.Data.ChangeTracking;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using Identifier = PELRETO.FENVAREN.WorkOrders.Data.Preferences.Identifier;

namespace PELRETO.FENVAREN.WorkOrders
{
	[Serializable]
	public sealed class Preferences : IPersistable, IStateful<Identifier>, IStateful, IEquatable<Preferences>, ICloneable
	{
		private sealed class Surrogate : IEntityFactory<Preferences>
		{
			public ICollection<Preferences> ConstructAll(IEnumerable<Object> data, PersistenceOptions options)
			{
				// Fields start empty; the State assignment below fills them and runs Validate.
				var result = new Preferences();

				((IStateful) result).State = data;

				return new[] { result };
			}
		}

		static Preferences()
		{
			// Runs before the first static member such as Load is used, so the factory is
			// registered before any load.
			EntityFactory.Register<Preferences>(new Surrogate());
		}

		private Data.Preferences _fields;

		private readonly DescriptiveList<Stakeholder> _locationStakeholders = new DescriptiveList<Stakeholder>();

		private ChangesetCollection _history;

		private Preferences()
		{
		}

		IEnumerable<Object> IStateful.State
		{
			get
			{
				yield return _fields;

				foreach (Stakeholder stakeholder in this.LocationStakeholders)
					yield return new Data.Stakeholder(0, stakeholder.EmailAddress);
			}
			set
			{
				using (new LoadContext(value))
				{
					_fields = Repository<Data.Preferences>.Single();

					// Cleared first so assigning State again replaces the stakeholders instead of
					// appending to them.
					_locationStakeholders.Clear();
					_locationStakeholders.AddRange(Repository<Data.Stakeholder>.Select(s => new Stakeholder(s.EmailAddress)));

					_history = ChangesetCollection.Create(Repository<Snapshot<Data.Stakeholder>>.Select(s => Snapshot.Create(s, e => new Stakeholder(e.EmailAddress))));

					// Runs last, so a zero person or facility identifier throws after the fields
					// have already been replaced.
					Validate();
				}
			}
		}

		Identifier IStateful<Identifier>.Identifier
		{
			get { return new Identifier(_fields.PersonID, _fields.FacilityID); }
		}

		public static Preferences Load(Int32 locationID)
		{
			return Load(0, locationID);
		}

		public static Preferences Load(Int32 personID, Int32 locationID)
		{
			return PersistenceManager<Preferences>.LoadEntity<Identifier>(new Identifier(personID, locationID), null);
		}

		public void Save()
		{
			PersistenceManager.Save<Identifier>(this, null);
		}

		public Boolean Equals(Preferences other)
		{
			// Identity is the person and facility pair only; preferences and stakeholders are not
			// compared.
			return ((other != null) && (other.PersonID == PersonID) && (other.FacilityID == FacilityID));
		}

		public override Boolean Equals(Object obj)
		{
			return this.Equals(obj as Preferences);
		}

		public override Int32 GetHashCode()
		{
			// Hashes PersonID alone, which agrees with Equals since equal instances share it.
			return this.PersonID;
		}

		public override String ToString()
		{
			return ("Person #" + this.PersonID + " at facility #" + this.FacilityID);
		}

		Object ICloneable.Clone()
		{
			var result = (IStateful) new Preferences();

			// Copies by feeding this instance's State to a fresh one, reusing the load path
			// including Validate.
			result.State = ((IStateful) this).State;

			return result;
		}

		[NonTracked]
		public Int32 PersonID
		{
			get { return _fields.PersonID; }
		}

		[NonTracked]
		public Int32 FacilityID
		{
			get { return _fields.FacilityID; }
		}

		[NonTracked]
		public Boolean UserWantsEmailOnAssignment
		{
			get { return _fields.WantsEmailOnAssignment; }
			set { _fields.WantsEmailOnAssignment = value; }
		}

		[NonTracked]
		public Boolean UserWantsEmailOnAssignmentUpdate
		{
			get { return _fields.WantsEmailOnAssignmentUpdate; }
			set { _fields.WantsEmailOnAssignmentUpdate = value; }
		}

		[NonTracked]
		public Boolean UserWantsEmailOnAssignmentClosure
		{
			get { return _fields.WantsEmailOnAssignmentClosure; }
			set { _fields.WantsEmailOnAssignmentClosure = value; }
		}

		[DisplayName("Location Stakeholders")]
		public ICollection<Stakeholder> LocationStakeholders
		{
			get { return _locationStakeholders; }
		}

		[NonTracked]
		public ChangesetCollection History
		{
			get { return _history; }
		}

		private Boolean IsValid
		{
			get { return (_fields.PersonID != 0) && (_fields.FacilityID != 0); }
		}

		private void Validate()
		{
			if (!this.IsValid)
				throw new InvalidOperationException("The person and facility identifiers must both be nonzero.");
		}
	}
}
