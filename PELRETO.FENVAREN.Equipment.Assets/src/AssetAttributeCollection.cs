/*
 * Holds an asset's attribute records in a BindingList and merges their change tracking into one
 * nested state. The getter walks the attributes in list order and nests each child's field changes
 * under "Attributes" and the item's position. The setter groups incoming changes by that position
 * and hands each group back to the matching attribute. The positions stay valid only while the
 * list keeps the order it had when state was read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.Data.ChangeTracking;
using PELRETO.FENVAREN.Equipment.Data;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     A read-only collection of an asset's attributes.
    /// </summary>
    [Serializable]
    internal sealed class AssetAttributeCollection : BindingList<AssetAttribute>, IStateful
    {
        /// <summary>
        /// A single shared instance with no items.
        /// </summary>
        internal static readonly AssetAttributeCollection Empty = new AssetAttributeCollection();

        private const string ParentCollectionName = "Attributes";

        private AssetAttributeCollection(IEnumerable<AssetAttribute> attributes = null)
            : base(ForceReadOnly(attributes))
        {
        }

        private static IList<T> ForceReadOnly<T>(IEnumerable<T> items)
        {
            // Copies the items into a new list, so a lazy query is evaluated here. Null gives an
            // empty list.
            return items == null ? new List<T>() : new List<T>(items);
        }

        public IEnumerable<object> State
        {
            get
            {
                // The child key is the list position as an invariant string, for example "0", "1"
                // and so on.
                var index = 0;
                foreach (var attribute in this)
                {
                    foreach (
                        FieldChange fieldChange in ((IStateful) attribute).State)
                        yield return fieldChange.NestChild(ParentCollectionName,
                                                           index.ToString(CultureInfo.InvariantCulture));
                    ++index;
                }
            }
            set
            {
                // Null is passed on to every attribute, so each accepts its current values as
                // saved.
                if (value == null)
                {
                    foreach (IStateful attribute in this)
                        attribute.State = null;
                    return;
                }

                ILookup<string, FieldChange> changes;
                // If no change is nested under "Attributes", the attributes are left untouched.
                if (!value.OfType<FieldChange>().GroupChildren().TryGetValue(ParentCollectionName, out changes))
                    return;

                foreach (var change in changes)
                    ((IStateful) this[int.Parse(change.Key, CultureInfo.InvariantCulture)]).State = change;
            }
        }

        internal static AssetAttributeCollection Create(Asset asset)
        {
            if (asset == null)
                throw new ArgumentNullException("asset");

            // Each product attribute becomes a new unsaved asset attribute holding the product
            // default, so the first state read reports insertions.
            if (!asset.Product.CustomAttributesAreLoaded)
                throw new InvalidOperationException(
                    "This product cannot be used to create an asset because its custom attributes were not loaded.");

            return new AssetAttributeCollection(from a in asset.Product.CustomAttributes select a.ProvideValueForAsset(asset));
        }

        internal static AssetAttributeCollection Assemble(Product product, int assetID)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (assetID == 0)
                throw new ArgumentOutOfRangeException("assetID", assetID, "The asset identifier must not be zero.");

            // Rows with no matching product attribute are dropped by AssetAttribute.Assemble.
            return new AssetAttributeCollection(AssetAttribute.Assemble(product, assetID));
        }
    }
}
