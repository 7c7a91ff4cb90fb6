/*
 * Represents the value one asset holds for one custom attribute. Identity rests on the two IDs
 * alone: equality, the operators and the hash all ignore the string value, so two instances with
 * different values still compare equal. The struct round-trips through ISerializable, where
 * GetObjectData writes three fixed keys and the private constructor reads the same keys back.
 */
using System;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification="Custom attributes are a FENVAREN business entity distinct from the System.Attribute class in the BCL.")]
	public struct AssetAttribute : IEquatable<AssetAttribute>, ISerializable
	{
		private readonly int _assetID;
		private readonly int _customAttributeID;
		/// <summary>
		/// This is the only field that is not readonly, so the Value setter can change it. Because
		/// this is a struct, an assignment changes only the copy it is made on.
		/// </summary>
		private string _value;

		public AssetAttribute(int assetID, int customAttributeID, string value)
		{
			_assetID = assetID;
			_customAttributeID = customAttributeID;
			_value = value;
		}

		public int AssetID
		{
			get { return _assetID; }
		}

		public int CustomAttributeID
		{
			get { return _customAttributeID; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public override bool Equals(object obj)
		{
			// The nullable cast yields null when obj is null or any other type, so Equals(object)
			// then returns false without throwing.
			var objectAsAssetAttribute = obj as AssetAttribute?;
			return objectAsAssetAttribute.HasValue && Equals(objectAsAssetAttribute.Value);
		}

		public bool Equals(AssetAttribute other)
		{
			return other.AssetID == this.AssetID && other.CustomAttributeID == this.CustomAttributeID;
		}

		public override int GetHashCode()
		{
			// Equal instances share both IDs and therefore always get the same hash. For example,
			// AssetID 5 and CustomAttributeID 3 give 5 ^ 3 = 6.
			return this.AssetID ^ this.CustomAttributeID;
		}

		public static bool operator ==(AssetAttribute left, AssetAttribute right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(AssetAttribute left, AssetAttribute right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			// Unlike equality, this text includes Value; a null Value adds nothing, so the result
			// ends in "] ".
			return "[Asset #" + AssetID + " Custom Attribute #" + CustomAttributeID + "] " + Value;
		}

		/// <summary>
		/// Runtime serialization calls this constructor. Each key must match one written by
		/// GetObjectData, or the Get call throws.
		/// </summary>
		private AssetAttribute(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			_assetID = info.GetInt32("AssetID");
			_customAttributeID = info.GetInt32("CustomAttributeID");
			_value = info.GetString("Value");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("AssetID", _assetID);
			info.AddValue("CustomAttributeID", _customAttributeID);
			info.AddValue("Value", _value);
		}
	}
}
