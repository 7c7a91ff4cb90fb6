/*
 * Links a product to a custom attribute and supplies a read-only default value for it. Identity
 * and the hash use the product and attribute IDs; the default value is ignored. Serialization
 * writes three fixed keys that the deserialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification="Custom attributes are a FENVAREN business entity distinct from the System.Attribute class in the BCL.")]
	public struct ProductAttribute : IEquatable<ProductAttribute>, ISerializable
	{
		private readonly int _productID;
		private readonly int _customAttributeID;
		/// <summary>
		/// Unlike AssetAttribute's Value, this field is readonly and has no setter, so the default
		/// never changes after construction.
		/// </summary>
		private readonly string _defaultValue;

		public ProductAttribute(int productID, int customAttributeID, string defaultValue)
		{
			_productID = productID;
			_customAttributeID = customAttributeID;
			_defaultValue = defaultValue;
		}

		public int ProductID
		{
			get { return _productID; }
		}

		public int CustomAttributeID
		{
			get { return _customAttributeID; }
		}

		public string DefaultValue
		{
			get { return _defaultValue; }
		}

		public override bool Equals(object obj)
		{
			var objectAsProductAttribute = obj as ProductAttribute?;
			return objectAsProductAttribute.HasValue && Equals(objectAsProductAttribute.Value);
		}

		public bool Equals(ProductAttribute other)
		{
			// DefaultValue is ignored, so two entries for the same product and attribute are equal
			// even if their defaults differ.
			return other.ProductID == this.ProductID && other.CustomAttributeID == this.CustomAttributeID;
		}

		public override int GetHashCode()
		{
			// Example: product 9 and attribute 4 give 9 ^ 4 = 13. Equal pairs always share a hash.
			return this.ProductID ^ this.CustomAttributeID;
		}

		public static bool operator ==(ProductAttribute left, ProductAttribute right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(ProductAttribute left, ProductAttribute right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			// The text shows only the two IDs and leaves out DefaultValue, for example "[Product
			// #9 Custom Attribute #4]".
			return "[Product #" + ProductID + " Custom Attribute #" + CustomAttributeID + "]";
		}

		/// <summary>
		/// This constructor is internal rather than private, so other code in this assembly can
		/// also build an instance from a SerializationInfo. It reads the same three keys that
		/// GetObjectData writes.
		/// </summary>
		internal ProductAttribute(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_productID = info.GetInt32("ProductID");
			_customAttributeID = info.GetInt32("CustomAttributeID");
			_defaultValue = info.GetString("DefaultValue");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("ProductID", _productID);
			info.AddValue("CustomAttributeID", _customAttributeID);
			info.AddValue("DefaultValue", _defaultValue);
		}
	}
}
