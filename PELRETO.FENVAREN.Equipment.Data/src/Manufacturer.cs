/*
 * Holds a manufacturer record whose identity is its integer ID alone. Serialization switches on
 * Versioning.IsServing2011Interface, both when writing and when reading. When the flag is set, the
 * data goes out under abbreviated keys and a different recorded type; otherwise it uses keys named
 * after the properties. The nested Identifier wraps only the ID, as a lightweight key. The nested
 * SearchCriteria bundles search parameters and compares all of them, unlike the outer struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	[Serializable]
	public struct Manufacturer : IEquatable<Manufacturer>, ISerializable
	{
		private readonly int _manufacturerID;
		private readonly string _name;
		private readonly string _shortName;
		private readonly string _manufacturerCode;

		public Manufacturer(int manufacturerID, string name, string shortName, string manufacturerCode)
		{
			_manufacturerID = manufacturerID;
			_name = name;
			_shortName = shortName;
			_manufacturerCode = manufacturerCode;
		}

		public int ManufacturerID
		{
			get { return _manufacturerID; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string ShortName
		{
			get { return _shortName; }
		}

		public string ManufacturerCode
		{
			get { return _manufacturerCode; }
		}

		/// <summary>
		/// The hash is the ID itself, which matches equality since only the ID is compared.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ManufacturerID;
		}

		public override bool Equals(object obj)
		{
			var objectAsManufacturer = obj as Manufacturer?;
			return objectAsManufacturer.HasValue && Equals(objectAsManufacturer.Value);
		}

		public bool Equals(Manufacturer other)
		{
			return other.ManufacturerID == this.ManufacturerID;
		}

		public static bool operator ==(Manufacturer left, Manufacturer right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Manufacturer left, Manufacturer right)
		{
			return !left.Equals(right);
		}

		private Manufacturer(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			// The flag is read when deserialization happens, so both sides must have the same
			// setting. Otherwise the keys will not be found and GetInt32 or GetString throws.
			if (Versioning.IsServing2011Interface)
			{
				_manufacturerID = info.GetInt32("ManfID");
				_name = info.GetString("Name");
				_shortName = info.GetString("ShortName");
				_manufacturerCode = info.GetString("DSManfCode");
			}
			else
			{
				_manufacturerID = info.GetInt32("ManufacturerID");
				_name = info.GetString("Name");
				_shortName = info.GetString("ShortName");
				_manufacturerCode = info.GetString("ManufacturerCode");
			}
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			if (Versioning.IsServing2011Interface)
			{
				// SetType makes the formatter record Manf as the type to build on deserialization,
				// instead of Manufacturer. The keys that follow are the ones that type must read.
				info.SetType(typeof(Manf));
				info.AddValue("ManfID", _manufacturerID);
				info.AddValue("Name", _name);
				info.AddValue("ShortName", _shortName);
				info.AddValue("DSManfCode", _manufacturerCode);
			}
			else
			{
				// Without the flag, the type recorded stays Manufacturer, and the keys match the
				// else branch of the private constructor.
				info.AddValue("ManufacturerID", _manufacturerID);
				info.AddValue("Name", _name);
				info.AddValue("ShortName", _shortName);
				info.AddValue("ManufacturerCode", _manufacturerCode);
			}
		}

		/// <summary>
		/// Holds only the manufacturer ID and compares by it, so it can stand in for a full
		/// Manufacturer as a lookup key. It is not marked Serializable.
		/// </summary>
		public struct Identifier : IEquatable<Identifier>
		{
			private readonly int _manufacturerID;

			public Identifier(int manufacturerID)
			{
				_manufacturerID = manufacturerID;
			}

			public int ManufacturerID
			{
				get { return _manufacturerID; }
			}

			public override int GetHashCode()
			{
				return this.ManufacturerID;
			}

			public bool Equals(Manufacturer.Identifier other)
			{
				return other.ManufacturerID == this.ManufacturerID;
			}

			public override bool Equals(object obj)
			{
				var objectAsManufacturerIdentifier = obj as Manufacturer.Identifier?;
				return objectAsManufacturerIdentifier.HasValue && Equals(objectAsManufacturerIdentifier.Value);
			}

			public static bool operator ==(Manufacturer.Identifier left, Manufacturer.Identifier right)
			{
				return left.Equals(right);
			}

			public static bool operator !=(Manufacturer.Identifier left, Manufacturer.Identifier right)
			{
				return !left.Equals(right);
			}
		}

		/// <summary>
		/// Groups a name, an optional chain ID, a category name and a window size for a
		/// manufacturer search. Equality compares all four.
		/// </summary>
		[Serializable]
		public struct SearchCriteria : IEquatable<SearchCriteria>, ISerializable
		{
			private readonly string _name;
			private readonly int? _chainID;
			private readonly string _categoryName;
			private readonly int _windowSize;

			public SearchCriteria(string name, int? chainID, string categoryName, int windowSize)
			{
				_name = name;
				_chainID = chainID;
				_categoryName = categoryName;
				_windowSize = windowSize;
			}

			public string Name
			{
				get { return _name; }
			}

			public int? ChainID
			{
				get { return _chainID; }
			}

			public string CategoryName
			{
				get { return _categoryName; }
			}

			public int WindowSize
			{
				get { return _windowSize; }
			}

			public override int GetHashCode()
			{
				// Only Name feeds the hash, and a null Name hashes as the empty string. This still
				// agrees with Equals, because equal criteria always have equal Names.
				return (this.Name ?? string.Empty).GetHashCode();
			}

			public override bool Equals(object obj)
			{
				// The type test returns false for null or any other type before the unboxing cast,
				// so the cast cannot throw.
				if (!(obj is SearchCriteria))
					return false;
				return Equals((SearchCriteria)obj);
			}

			public bool Equals(SearchCriteria other)
			{
				// String == is ordinal and case-sensitive, and two nulls compare equal. Nullable
				// == treats two null ChainIDs as equal and a null as unequal to any number.
				return other.Name == this.Name
					&& other.ChainID == this.ChainID
					&& other.CategoryName == this.CategoryName
					&& other.WindowSize == this.WindowSize;
			}

			public static bool operator ==(SearchCriteria lhs, SearchCriteria rhs)
			{
				return lhs.Equals(rhs);
			}

			public static bool operator !=(SearchCriteria lhs, SearchCriteria rhs)
			{
				return !lhs.Equals(rhs);
			}

			private SearchCriteria(SerializationInfo info, StreamingContext context)
			{
				if (info == null) throw new ArgumentNullException("info");
				_name = info.GetString("Name");
				// ChainID was written as a boxed nullable, which is a null entry when there is no
				// chain. So it is read with the nullable getter rather than GetInt32.
				_chainID = info.GetNullableInt32("ChainID");
				_categoryName = info.GetString("CategoryName");
				_windowSize = info.GetInt32("WindowSize");
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (info == null) throw new ArgumentNullException("info");
				info.AddValue("Name", _name);
				info.AddValue("ChainID", _chainID);
				info.AddValue("CategoryName", _categoryName);
				info.AddValue("WindowSize", _windowSize);
			}
		}
	}
}
