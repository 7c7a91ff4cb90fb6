/*
 * Tracks one asset's value for a custom attribute it inherits from its product definition, and
 * reports the changes that still need saving. Create builds an unsaved record carrying the
 * product's default value, while Assemble rebuilds saved records from the repository. _fields
 * holds the current values and _oldFields the last saved ones. The State getter compares the two,
 * emits field changes and then treats the current values as saved. The State setter loads both
 * snapshots back from a list of field changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.Data.ChangeTracking;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.Equipment.Data;
using AssetAttributeData = PELRETO.FENVAREN.Equipment.Data.AssetAttribute;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     Defines a type of attribute an asset using the defining product may define.
    /// </summary>
    /// <remarks>
    ///     This is a client-process asset. It does not know about its association with any asset other than what the
    ///     contructor requires.
    /// </remarks>
    [Serializable]
    internal sealed class AssetAttribute : ProductAttribute, ICustomAttribute, IStateful
    {
        /// <summary>
        /// Current values; the Value setter edits only this copy, so differences from _oldFields
        /// become pending modifications.
        /// </summary>
        private AssetAttributeData _fields;
        /// <summary>
        /// Last saved values; ID reads its CustomAttributeID, so zero here means the record has
        /// never been saved.
        /// </summary>
        private AssetAttributeData _oldFields;

        private AssetAttribute(AssetAttributeData fields, ProductAttribute @base) : base(@base)
        {
            // Both snapshots start equal, so a record read from storage reports no change until
            // Value is edited.
            _oldFields = _fields = fields;
        }

        internal static AssetAttribute Create(ProductAttribute @base, Asset asset)
        {
            if (@base == null)
                throw new ArgumentNullException("base");
            if (asset == null)
                throw new ArgumentNullException("asset");

            // Uses the product attribute's ID, inherited from the definition, as the custom
            // attribute ID of the new record. Nothing is saved yet, so the old fields stay empty.
            var attribute = new AssetAttribute(new AssetAttributeData(asset.ID, @base.ID, @base.DefaultValue), @base);
            // Clearing the saved snapshot makes ID zero, so the first State read takes the
            // insertion path.
            attribute._oldFields = default(AssetAttributeData);
            return attribute;
        }

        IEnumerable<object> IStateful.State
        {
            get
            {
                // Saved records emit both fields, and only when Value differs. A new record emits
                // both as insertions.
                if (ID != 0)
                {
                    if (_oldFields.Value != _fields.Value)
                    {
                        yield return FieldChange.CreateForModification("CustomSpecID",
                                                                       _oldFields.CustomAttributeID,
                                                                       _fields.CustomAttributeID);

                        yield return FieldChange.CreateForModification("Value", _oldFields.Value, _fields.Value);
                    }
                }
                else
                {
                    yield return FieldChange.CreateForInsertion("CustomSpecID", _fields.CustomAttributeID);
                    yield return FieldChange.CreateForInsertion("Value", _fields.Value);
                }

                // As an iterator, this runs only when enumeration reaches the end. Afterwards the
                // next read of a saved record with an unchanged value yields nothing.
                _oldFields = _fields;
            }
            set
            {
                // A null state means the current values are accepted as saved.
                if (value == null)
                {
                    _oldFields = _fields;
                    return;
                }

                // Fields missing from the changes stay 0 or null in the rebuilt snapshots.
                int newCustomAttributeID = 0, oldCustomAttributeID = 0;
                string newValue = null, oldValue = null;

                foreach (var fieldChange in value.OfType<FieldChange>())
                    switch (fieldChange.Name.ToUpperInvariant())
                    {
                        case "CUSTOMSPECID":
                            newCustomAttributeID = Coerce<int>(fieldChange.NewValue);
                            oldCustomAttributeID = Coerce<int>(fieldChange.OldValue);
                            break;
                        case "VALUE":
                            newValue = Coerce<string>(fieldChange.NewValue);
                            oldValue = Coerce<string>(fieldChange.OldValue);
                            break;
                        default:
                            var exception = new InvalidOperationException("An attempt to save an invalid field was encountered.");
                            exception.Data.Add("Name", fieldChange.Name);
                            throw exception;
                    }

                // AssetID is not part of the change list, so both rebuilt snapshots carry 0 for
                // it.
                _fields = new AssetAttributeData(0, newCustomAttributeID, newValue);
                _oldFields = new AssetAttributeData(0, oldCustomAttributeID, oldValue);
            }
        }

        private static T Coerce<T>(object value)
        {
            // Null gives default(T), for example 0 for int. Otherwise the value is converted with
            // the invariant culture, so "12" becomes 12.
            return value == null ? default(T) : (T) Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This ID is the custom attribute ID of the saved asset record, used by the state to
        /// choose between an insert and a modification.
        /// </summary>
        private int ID
        {
            get { return _oldFields.CustomAttributeID; }
        }

        /// <summary>
        ///     Gets or sets the asset attribute value.
        /// </summary>
        public string Value
        {
            get { return _fields.Value; }
            set { _fields.Value = value; }
        }

        /// <summary>
        /// The query is deferred and only runs when enumerated. Stored rows whose attribute ID
        /// matches none of the product's custom attributes are skipped. If two product attributes
        /// share an ID, SingleOrDefault throws.
        /// </summary>
        internal static IEnumerable<AssetAttribute> Assemble(Product product, int assetID)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (assetID == 0)
                throw new ArgumentOutOfRangeException("assetID", assetID, "The asset identifier must not be zero.");

            return from a in Repository<AssetAttributeData>.Where(a => a.AssetID == assetID)
                   select new {Fields = a, ProductAttribute = product.CustomAttributes.SingleOrDefault(pa => pa.ID == a.CustomAttributeID)}
                   into x where x.ProductAttribute != null
                    select new AssetAttribute(x.Fields, x.ProductAttribute);
        }

        internal new static AssetAttribute CreateDummy()
        {
            return new AssetAttribute(default(AssetAttributeData), ProductAttribute.CreateDummy());
        }

        /// <summary>
        /// Returns the product-level default hidden by ProductAttribute, not the option flagged as
        /// default on the base attribute.
        /// </summary>
        string ICustomAttribute.DefaultValue
        {
            get { return DefaultValue; }
        }
    }
}
