/*
 * Models a ticket's category as a value of three kinds: the single None value (identifier 0, null
 * name), custom categories (identifier 0, free-text name), and predefined categories (nonzero
 * identifier) built from Codes.Categories by the nested Predefined class. Get and Set map a
 * category to and from a ticket's nullable CategoryID and CustomCategoryName pair. Key and Parse
 * round-trip a category through a UI string such as "None", "Custom" or "5". GetAvailable
 * assembles the choice list, and equality compares identifier plus custom description, so separate
 * instances with matching values are equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GALRALIX.Data.ChangeTracking;
using PELRETO.FENVAREN.WorkOrders.Data;

namespace PELRETO.FENVAREN.WorkOrders
{
	[ImmutableObject(true)]
	[Serializable]
	public class Category : IEquatable<Category>
	{
		/// <summary>
		/// Identifier 0 keeps this from being predefined, and its null name is what tells it apart
		/// from a custom category.
		/// </summary>
		public static readonly Category None = new Category(new Data.Category(0, null, true));

		[ImmutableObject(true)]
		[Serializable]
		private sealed class Predefined : Category
		{
			/// <summary>
			/// Built once, on first use of Predefined; the constructor rejects any entry with a
			/// zero identifier or a blank name.
			/// </summary>
			private static readonly IEnumerable<Predefined> All = Codes.Categories.Select(c => new Predefined(c)).ToList();

			private Predefined(Data.Category fields)
				: base(fields)
			{
				if (fields.CategoryID == 0)
					throw new ArgumentException("The category identifier must not be zero.", "fields");
				if (fields.Name == null)
					throw new ArgumentException("The name must not be null.", "fields");
				if (fields.Name.TrimEnd().Length == 0)
					throw new ArgumentException("The name must not be blank.", "fields");
			}

			private static bool TryLookup(Byte id, out Category result)
			{
				// SingleOrDefault throws if two predefined entries share an identifier, so
				// identifiers in Codes.Categories must be unique.
				result = All.SingleOrDefault(p => p.ID == id);

				return (result != null);
			}

			internal static Category Lookup(Byte id)
			{
				Category result;

				if (!TryLookup(id, out result))
					throw new ArgumentOutOfRangeException("id", id, "The category identifier was not found.");

				return result;
			}

			internal static bool TryParse(String key, out Category result)
			{
				Byte id;

				// A key such as "5" parses to byte 5 and must then match a predefined entry; "256"
				// or "abc" fail Byte.TryParse and give false.
				if (Byte.TryParse(key, out id) && TryLookup(id, out result))
					return true;

				result = null;

				return false;
			}

			internal static IEnumerable<Category> GetAvailable(Category existing)
			{
				// Inactive entries are left out unless one is the category already chosen, so a
				// ticket keeps its inactive category in its own list.
				return All.Where(p => p.IsActive || p == existing).OrderBy(p => p.Description).Cast<Category>();
			}

			public override string Selection
			{
				get { return this.Description; }
			}

			public override String ToString()
			{
				return (this.Description ?? String.Empty);
			}
		}

		public const String CustomKey = "Custom";
		private const String NullKey = "None";
		/// <summary>
		/// Its empty description differs from None's null one, so Union in GetAvailable keeps both.
		/// </summary>
		private static readonly Category CustomPrototype = CreateCustom(String.Empty);
		private const String DefaultCustomDescription = "Other";

		private readonly Data.Category _fields;

		private Category(Data.Category fields)
		{
			_fields = fields;

			// Runs after the field is set, so a Data.Category with a nonzero identifier can only
			// be wrapped by Predefined.
			if (!(this is Predefined) && !IsCustom)
				throw new ArgumentException("The category identifier may only be set on predefined categories.");
		}

		private static Category CreateCustom(String description)
		{
			if (description == null)
				throw new ArgumentNullException("description");

			return new Category(new Data.Category(0, description, true));
		}

		internal static Category Get(ref Data.Ticket ticket)
		{
			if (ticket.CategoryID == null)
			{
				if (ticket.CustomCategoryName == null)
					return Category.None;

				return CreateCustom(ticket.CustomCategoryName);
			}

			return Predefined.Lookup(ticket.CategoryID.Value);
		}

		internal void Set(ref Data.Ticket ticket)
		{
			// Custom and None write a null CategoryID, predefined ones a null CustomCategoryName;
			// Get reads this same pair back.
			ticket.CategoryID = this.ID;
			ticket.CustomCategoryName = this.CustomDescription;
		}

		private Byte? ID
		{
			// Identifier 0 is stored as 0 but exposed as null, which is what IsCustom tests.
			get { return ((_fields.CategoryID == 0) ? (Byte?) null : _fields.CategoryID); }
		}

		public Boolean IsCustom
		{
			get { return !this.ID.HasValue; }
		}

		public Boolean IsNone
		{
			get { return this.IsCustom && (this.CustomDescription == null); }
		}

		public String Description
		{
			get { return _fields.Name; }
		}

		private String CustomDescription
		{
			get { return (this.IsCustom ? this.Description : null); }
		}

		public String EditableCustomDescription
		{
			get { return GetCustomDescriptionForUI(this.CustomDescription); }
		}

		private Boolean IsActive
		{
			get { return _fields.IsActive; }
		}

		public String Key
		{
			// Gives "None", "Custom" or the identifier in decimal, the same forms Parse accepts.
			get { return (this.IsCustom ? (this.IsNone ? NullKey : CustomKey) : this.ID.ToString()); }
		}

		public virtual String Selection
		{
			get { return (this.IsNone ? NullKey : "Other..."); }
		}

		public Boolean Equals(Category other)
		{
			// Predefined instances match by identifier alone since their custom description is
			// null; custom ones match by text, so two custom categories named "Other" are equal.
			return ((other != null) && (this.ID == other.ID) && (this.CustomDescription == other.CustomDescription));
		}

		public override Boolean Equals(Object obj)
		{
			return this.Equals(obj as Category);
		}

		public static Boolean operator ==(Category lhs, Category rhs)
		{
			return (ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals(rhs));
		}

		public static Boolean operator !=(Category lhs, Category rhs)
		{
			return !(lhs == rhs);
		}

		public override Int32 GetHashCode()
		{
			// A null ID hashes to 0, so None and the empty custom prototype share a hash (that of
			// an empty string) yet stay unequal.
			return (this.ID.GetHashCode() ^ (this.CustomDescription ?? String.Empty).GetHashCode());
		}

		public override String ToString()
		{
			return (this.CustomDescription ?? String.Empty);
		}

		private static String GetCustomDescriptionForUI(String customDescription)
		{
			// Maps the stored default text back to an empty edit box, undoing
			// SaveCustomDescriptionFromUI.
			if (customDescription == DefaultCustomDescription)
				return String.Empty;

			return customDescription;
		}

		private static String SaveCustomDescriptionFromUI(String value)
		{
			if (value != null)
				value = value.Replace("\n", String.Empty).Replace("\r", String.Empty);

			// Whitespace-only text, e.g. " \r\n" which becomes " " once line breaks are removed,
			// is stored as "Other"; null passes through and makes CreateCustom throw.
			if ((value != null) && (value.Trim().Length == 0))
				return DefaultCustomDescription;

			return value;
		}

		public static Category Parse(String key, String description)
		{
			if (key == CustomKey)
				return CreateCustom(SaveCustomDescriptionFromUI(description));

			if (key == NullKey)
				return Category.None;

			Category result;

			if (Predefined.TryParse(key, out result))
				return result;

			throw new ArgumentException("The category key could not be parsed.");
		}

		internal static IEnumerable<Category> GetAvailable(Category existing)
		{
			if (existing == null)
				throw new ArgumentNullException("existing");

			var standard = Predefined.GetAvailable(existing);

			// Order is None, then the sorted predefined entries, then the custom prototype; Union
			// drops any later duplicate by Equals.
			return Enumerable.Union(Enumerable.Union<Category>(new[] { Category.None }, standard), new[] { CustomPrototype });
		}
	}
}
