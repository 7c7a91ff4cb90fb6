using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Equipment.Data;
using ProductAttributeData = PELRETO.FENVAREN.Equipment.Data.ProductAttribute;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     Defines a type of attribute a product using the defining master category may define.
    /// </summary>
    [Serializable]
    internal class ProductAttribute : CustomAttribute
    {
        private readonly ProductAttributeData _fields;

        /// <summary>
        /// A null definition, as from an unknown ID, is rejected here rather than producing a
        /// half-built attribute.
        /// </summary>
        private ProductAttribute(ProductAttributeData fields, CustomAttribute masterCategoryCustomAttribute)
            : base(EnsureNotNull(masterCategoryCustomAttribute))
        {
            _fields = fields;
        }

        /// <summary>
        /// The base copy constructor already rejects a null copy, so this check guards only the
        /// field copy that follows.
        /// </summary>
        protected ProductAttribute(ProductAttribute copy) : base(copy)
        {
            if (copy == null)
                throw new ArgumentNullException("copy");

            _fields = copy._fields;
        }

        /// <summary>
        ///     Gets the default value for the attribute, if any.
        /// </summary>
        public new string DefaultValue
        {
            get { return _fields.DefaultValue; }
        }

        /// <summary>
        ///     Creates a custom attribute for a particular asset of this type.
        /// </summary>
        /// <param name="asset">The asset for which to create the custom attribute.</param>
        /// <returns>A new custom attribute object for this attribute type and the provided asset.</returns>
        public AssetAttribute ProvideValueForAsset(Asset asset)
        {
            if (asset == null)
                throw new ArgumentNullException("asset");

            return AssetAttribute.Create(this, asset);
        }

        /// <summary>
        /// Zero is rejected as a product ID; the query is lazy, so attributes are built when
        /// enumerated and the cache must be filled by then.
        /// </summary>
        internal static IEnumerable<ProductAttribute> Assemble(int productID)
        {
            if (productID == 0)
                throw new ArgumentOutOfRangeException("productID", productID,
                                                      "The product identifier must not be zero.");

            return Repository<ProductAttributeData>.Where(a => a.ProductID == productID).Select(a =>
                                                                                                new ProductAttribute(a,
                                                                                                                     AssembleCustomAttribute
                                                                                                                         (a.
                                                                                                                              CustomAttributeID)));
        }

        /// <summary>
        /// Resolves through the cached lookup; an ID missing from the cache yields null, and the
        /// constructor then throws.
        /// </summary>
        private static CustomAttribute AssembleCustomAttribute(int customAttributeID)
        {
            var current = FromID(customAttributeID);

            return current;
        }

        protected new static ProductAttribute CreateDummy()
        {
            return new ProductAttribute(default(ProductAttributeData), CustomAttribute.CreateDummy());
        }
    }
}
