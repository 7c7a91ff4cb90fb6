/*
 * Category is an immutable value pairing a byte ID with a name, and its identity is the ID alone.
 * Equality, the operators and the hash all use CategoryID and ignore Name. It serializes through
 * ISerializable, writing both fields under keys that the private constructor reads back, so the
 * two sets of keys must stay matched.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace PELRETO.FENVAREN.Scheduling.Data
{
	[Serializable]
	public struct Category : IEquatable<Category>, ISerializable
	{
		private readonly byte _categoryID;
		private readonly string _name;

		public Category(byte categoryID, string name)
		{
			_categoryID = categoryID;
			_name = name;
		}

		public byte CategoryID
		{
			get { return _categoryID; }
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The byte widens to an int from 0 to 255, so each ID gets its own hash.
		/// </summary>
		public override int GetHashCode()
		{
            return CategoryID;
		}

		public override bool Equals(object obj)
		{
			var binder = obj as Category?;

			return binder.HasValue && Equals(binder.Value);
		}

		/// <summary>
		/// Name is not compared, so new Category(3, "A") equals new Category(3, "B").
		/// </summary>
		public bool Equals(Category other)
		{
            return other.CategoryID == CategoryID;
        }

		public static bool operator ==(Category left, Category right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Category left, Category right)
		{
			return !left.Equals(right);
		}

		private Category(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

			this._categoryID = info.GetByte("CategoryID");
			this._name = info.GetString("Name");
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
				throw new ArgumentNullException("info");

            info.AddValue("CategoryID", CategoryID);
			info.AddValue("Name", Name);
		}
	}
}
