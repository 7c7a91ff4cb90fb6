/*
 * Defines a read-only category record whose identity is only its CategoryID, plus two small keyed
 * values: an identifier wrapping a category ID and a criteria value wrapping a chain ID. Category
 * and FromChainCriteria read and write themselves through ISerializable. When writing, Category
 * picks its key names from Versioning.IsServing2011Interface: underscore-prefixed names when it is
 * true, plain names otherwise. Its reading constructor reads only the plain names.
 */
using System;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
    [Serializable]
    public struct Category
        : IEquatable<Category>, ISerializable
    {
        /// <summary>
        /// Sole field used by Equals and GetHashCode; the other fields never affect comparisons.
        /// </summary>
        private readonly int _categoryID;
        /// <summary>
        /// The only nullable field, so it is read through the nullable helper rather than GetInt32.
        /// </summary>
        private readonly int? _parentCategoryID;
        private readonly byte _categoryType;
        private readonly byte _status;
        private readonly int _chainBusinessUnitID;
        private readonly string _name;

        /// <summary>
        /// Stores each argument unchanged with no checks; all fields are readonly, so a Category
        /// cannot change after this runs.
        /// </summary>
        public Category(
            int categoryID,
            int? parentCategoryID,
            byte categoryType,
            byte status,
            int chainBusinessUnitID,
            string name
            )
        {
            _categoryID = categoryID;
            _parentCategoryID = parentCategoryID;
            _categoryType = categoryType;
            _status = status;
            _chainBusinessUnitID = chainBusinessUnitID;
            _name = name;
        }

        public int CategoryID { get { return _categoryID; } }

        public int? ParentCategoryID { get { return _parentCategoryID; } }

        public byte CategoryType { get { return _categoryType; } }

        public byte Status { get { return _status; } }

        public int ChainBusinessUnitID { get { return _chainBusinessUnitID; } }

        public string Name { get { return _name; } }

        public override bool Equals(object obj)
        {
            // The is test fails for null and for any other type, so those return false before the
            // unboxing cast is reached.
            return obj is Category && Equals((Category)obj);
        }

        public bool Equals(Category other)
        {
            // Compares only CategoryID: Category(5, null, 1, 1, 9, "Pumps") equals Category(5, 2,
            // 0, 0, 3, "Fans").
            return other.CategoryID == CategoryID;
        }

        public override int GetHashCode()
        {
            // Returns the ID itself, which keeps hashing consistent with Equals, since equal IDs
            // always give equal hashes.
            return CategoryID;
        }

        public static bool operator ==(
            Category lhs,
            Category rhs
            )
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(
            Category lhs,
            Category rhs
            )
        {
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Called by the formatter when reading; a key missing from SerializationInfo makes its
        /// getter throw a SerializationException.
        /// </summary>
        private Category(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException("info");

            _categoryID = info.GetInt32("CategoryID");
            _parentCategoryID = info.GetNullableInt32("ParentCategoryID");
            _categoryType = info.GetByte("CategoryType");
            _status = info.GetByte("Status");
            _chainBusinessUnitID = info.GetInt32("ChainBusinessUnitID");
            _name = info.GetString("Name");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException("info");

            // The flag is evaluated on every call, so the same instance can be written under
            // different key names depending on what the flag reports at that moment.
            if (Versioning.IsServing2011Interface)
            {
                // Writes the same six values as the other branch, only under underscore-prefixed
                // keys that mirror the field names.
                info.AddValue("_categoryID", _categoryID);
                info.AddValue("_parentCategoryID", _parentCategoryID);
                info.AddValue("_categoryType", _categoryType);
                info.AddValue("_status", _status);
                info.AddValue("_chainBusinessUnitID", _chainBusinessUnitID);
                info.AddValue("_name", _name);
            }
            else
            {
                // These plain keys are the ones the reading constructor above expects.
                info.AddValue("CategoryID", _categoryID);
                info.AddValue("ParentCategoryID", _parentCategoryID);
                info.AddValue("CategoryType", _categoryType);
                info.AddValue("Status", _status);
                info.AddValue("ChainBusinessUnitID", _chainBusinessUnitID);
                info.AddValue("Name", _name);
            }
        }

        /// <summary>
        /// Not marked Serializable, unlike the other nested types; it only wraps a category ID for
        /// comparison.
        /// </summary>
        public struct Identifier
            : IEquatable<Identifier>
        {
            private readonly int _categoryID;

            public Identifier(int categoryID)
            {
                _categoryID = categoryID;
            }

            public int CategoryID { get { return _categoryID; } }

            public override int GetHashCode()
            {
                return CategoryID;
            }

            public override bool Equals(object obj)
            {
                // A nullable as-cast gives null for a null argument or any boxed value that is not
                // an Identifier, so Equals returns false instead of throwing.
                var value = obj as Identifier?;
                return value != null && Equals(value.Value);
            }

            public bool Equals(Identifier other)
            {
                return other.CategoryID == CategoryID;
            }

            public static bool operator ==(Identifier left, Identifier right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Identifier left, Identifier right)
            {
                return !left.Equals(right);
            }
        }

        [Serializable]
        public struct FromChainCriteria
            : IEquatable<FromChainCriteria>, ISerializable
        {
            private readonly int _chainID;

            public FromChainCriteria(int chainID)
            {
                _chainID = chainID;
            }

            public int ChainID { get { return _chainID; } }

            public override int GetHashCode()
            {
                return ChainID;
            }

            public override bool Equals(object obj)
            {
                var value = obj as FromChainCriteria?;
                return value != null && Equals(value.Value);
            }

            public bool Equals(FromChainCriteria other)
            {
                return other.ChainID == ChainID;
            }

            public static bool operator ==(FromChainCriteria left, FromChainCriteria right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(FromChainCriteria left, FromChainCriteria right)
            {
                return !left.Equals(right);
            }

            private FromChainCriteria(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                // The key matches the one written in GetObjectData; the chain ID is the only
                // state.
                _chainID = info.GetInt32("ChainID");
            }

            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                if (info == null) 
                    throw new ArgumentNullException("info");

                info.AddValue("ChainID", _chainID);
            }
        }
    }
}
