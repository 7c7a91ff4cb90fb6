/*
 * Wraps a data-layer building record together with the Location that owns it, and registers each
 * wrapper in a shared Repository so that FromID can return it again. FromID looks first for a
 * registered wrapper, then for a data record, and otherwise uses a default record; a wrapper it
 * creates has no location. Assemble makes a wrapper with a location for each data record, and that
 * constructor drops any location-less wrapper that has the same ID. Equality and hashing use only
 * the ID.
 */
using System;
using System.Collections.Generic;
using GALRALIX.LordaLin.SingleMalt;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Validation;
using PELRETO.FENVAREN.Customers.Data;

namespace PELRETO.FENVAREN.Customers
{
    [Serializable, Persistent]
    public sealed class Building : IEquatable<Building>, System.ComponentModel.INotifyPropertyChanged, IValidating
    {
        /// <summary>
        /// Name and ID are read from this record, and _parent stays null for wrappers created by
        /// FromID.
        /// </summary>
        readonly PELRETO.FENVAREN.Customers.Data.Building _fields;
        readonly Location _parent;

        Building(PELRETO.FENVAREN.Customers.Data.Building fields, Location parent)
        {
            _fields = fields;
            _parent = parent;

            // Registering here lets FromID find this instance on later calls instead of building
            // another wrapper. One that FromID made without a location gives way to this one.
            Repository<Building>.Remove(b => b.ID == fields.BuildingID && b.Location == null);
            Repository<Building>.Add(this);
        }

        public static Building FromID(int id)
        {
            Building building = Repository<Building>.SingleOrDefault(b => b.ID == id);

            if(building == null)
            {
                // When no wrapper is registered, the data repository is searched; if it has no
                // record either, a default record with this ID and the name "Main Building" is
                // used, so a wrapper is returned even for an unknown ID.
                PELRETO.FENVAREN.Customers.Data.Building f = Repository<PELRETO.FENVAREN.Customers.Data.Building>.SingleOrDefault(b => b.BuildingID == id);

                if(f == default(PELRETO.FENVAREN.Customers.Data.Building))
                    f = new PELRETO.FENVAREN.Customers.Data.Building(id, 0, 1, "Main Building");

                building = new Building(f, null);
            }

            if(building == null)
                throw new InvalidOperationException("The building is not loaded.").Annotate("id", id);

            return building;
        }

        internal static IEnumerable<Building> Assemble(Location facility)
        {
            if(facility == null)
                throw new ArgumentNullException("facility");

            return Repository<PELRETO.FENVAREN.Customers.Data.Building>.Select(b => new Building(b, facility));
        }

        /// <summary>
        /// Deserialization does not run the constructor, so the instance registers itself here
        /// instead; unlike the constructor, it does not remove a location-less wrapper with the
        /// same ID.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            Repository<Building>.Add(this);
        }

        public string Name
        {
            get { return _fields.Name; }
        }

        public int ID
        {
            get { return _fields.BuildingID; }
        }

        public static IEnumerable<Building> Current
        {
            get { return Location.Current.Buildings; }
        }

        public Location Location
        {
            get { return _parent; }
        }

        #region Object & Equality

        /// <summary>
        /// The hash and both Equals overloads ignore the location, so a wrapper from FromID(5) and
        /// an assembled wrapper with ID 5 compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Building);
        }

        public bool Equals(Building other)
        {
            return other != null && other.ID == ID;
        }

        /// <summary>
        /// lhs is checked for null first because lhs.Equals would throw on a null reference; two
        /// null operands are equal.
        /// </summary>
        public static bool operator ==(Building lhs, Building rhs)
        {
            if(ReferenceEquals(lhs, null))
                return ReferenceEquals(rhs, null);

            return lhs.Equals(rhs);
        }

        public static bool operator !=(Building lhs, Building rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region IValidatable
        /// <summary>
        /// Because this field is not serialized, it is null after deserialization, and the getter
        /// rebuilds the manager with both rules on first use.
        /// </summary>
        [NonSerialized]
        IValidating _validationManager;

        IValidating ValidationManager
        {
            get { return _validationManager ?? (_validationManager = new ValidationManager(new Rule[] { new Rule(this, "The identifier must not be zero.", IdentifierMustNotBeZero, "ID"), new Rule(this, "The name must not be blank.", NameMustNotBeBlank, "Name") })); }
        }
        bool IValidating.IsValid
        {
            get { return ValidationManager.IsValid; }
        }

        IEnumerable<Rule> IValidating.Rules
        {
            get { return ValidationManager.Rules; }
        }

        bool IdentifierMustNotBeZero()
        {
            return ID != 0;
        }

        bool NameMustNotBeBlank()
        {
            return !String.IsNullOrEmpty(Name);
        }

        /// <summary>
        /// The accessors discard handlers, so subscribers are never notified; the properties here
        /// have only getters.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { } remove { }
        }
        #endregion
    }
}
