/*
 * Builds read-only product objects from persistence records, each with its manufacturer, master
 * category, an optional chain identifier and an optional list of custom attributes. Search checks
 * its arguments, builds SearchCriteria that ask for offset plus size rows, and passes them to
 * PersistenceManager.LoadSet with ChainID and IncludeCustomAttributes options, then skips the
 * first offset rows. The Surrogate, registered with EntityFactory by the static constructor, turns
 * loaded data into products using those same option keys. The chain category is looked up lazily
 * and cached in the only field that is not readonly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;
using GALRALIX.LordaLin.SingleMalt.Persistence;
using PELRETO.FENVAREN.Equipment.Data;

namespace PELRETO.FENVAREN.Equipment
{
	/// <summary>Represents a product.</summary>
	/// <remarks>
	/// <para>Products are immutable.</para>
	/// </remarks>
	[Serializable]
	public class Product
	{
		static Product()
		{
			// Registration runs in the static constructor, so it happens before the Product type
			// is first used.
			EntityFactory.Register(new Surrogate());
		}

		private sealed class Surrogate : IEntityFactory<Product>
		{
			#region IEntityFactory<Product> Members

			public ICollection<Product> ConstructAll(IEnumerable<object> data, PersistenceOptions options)
			{
				if (null == options)
					throw new ArgumentNullException("options");

				// ToList runs inside the using block, so every product is built and filtered while
				// the LoadContext is still open.
				using (LoadContext lc = new LoadContext(data))
				{
					int chainID = options.Get<int>("ChainID");
					// A missing IncludeCustomAttributes entry falls back to the default, false, so
					// attributes are not loaded.
					bool includeCustomAttributes = options.TryGetOrDefault<bool>("IncludeCustomAttributes");

					// Products are ordered by the SortOrdinal of their matching SortOrder record,
					// and only then filtered. The HasCategory check resolves and caches each
					// product's chain category, and products with no chain category are dropped.
					return Repository<PELRETO.FENVAREN.Equipment.Data.Product>.Select(
						product => Product.Construct(product, chainID, includeCustomAttributes)
					)
						.OrderBy(
							product => Repository<Data.Product.SortOrder>.Single(
								so => so.ProductID == product.ID
							).SortOrdinal
						)
						.Where(product => product.HasCategory)
						.ToList();
				}

			}

			#endregion
		}

		#region Static

		/// <summary>
		/// Fetches the record and manufacturer for an identifier but builds no Product, leaving
		/// that to the caller.
		/// </summary>
		internal static void PreConstruct(int masterItemID, out Data.Product fields, out Manufacturer manufacturer)
		{
			fields = Repository<Data.Product>.Single(
				mi => mi.ProductID == masterItemID
			);
			manufacturer = Manufacturer.Construct(fields.ManufacturerID);
		}

		/// <summary>
		/// When attributes are not requested, null is passed, so CustomAttributesAreLoaded stays
		/// false and CustomAttributes throws.
		/// </summary>
		internal static Product Construct(Data.Product fields, int? chainID, bool includeCustomAttributes)
		{
			return new Product(
				fields, Manufacturer.Construct(fields.ManufacturerID),
				chainID,
				includeCustomAttributes ? ProductAttribute.Assemble(fields.ProductID) : null
			);
		}

		/// <summary>Search for products.</summary>
		/// <param name="chainID">The chain identifier.</param>
		/// <remarks>
		/// <para><paramref name="chainID">chainID</paramref> must not be zero; otherwise an exception is thrown.</para>
		/// </remarks>
		public static IList<Product> Search(
			int chainID,
			string categoryName = null,
			string manufacturerName = null,
			string modelNumber = null,
			bool includeCustomAttributes = false,
			string sortExpression = null,
			int windowOffset = 0,
			int windowSize = 50)
		{
			if (0 == chainID)
				throw new ArgumentOutOfRangeException("chainID", "The chain identifier must not be zero.");
			if (windowOffset < 0)
				throw new ArgumentOutOfRangeException("windowOffset", "The window offset must not be negative.");
			// A negative size falls back to the default of 50 instead of throwing.
			if (windowSize < 0)
				windowSize = 50;

			if (0 == windowSize)
				return new Product[0];
			// With neither a category nor a manufacturer name, nothing is searched and the result
			// is empty, even if a model number is given.
			if (null == categoryName && null == manufacturerName)
				return new Product[0];

			string sortField;
			bool sortInDescendingOrder;
			ParseSortExpression(sortExpression, out sortField, out sortInDescendingOrder);
			Category.FromChain(chainID);

			// The criteria ask for offset plus size rows. For example, offset 100 and size 50 ask
			// for 150 rows, and Skip(100) below leaves at most 50.
			Data.Product.SearchCriteria criteria = new Data.Product.SearchCriteria(
				chainID,
				categoryName,
				manufacturerName,
				modelNumber,
				sortField,
				sortInDescendingOrder,
				windowOffset + windowSize
			);
			PersistenceOptions options = new PersistenceOptions
			{
				{ "ChainID", chainID },
				{ "IncludeCustomAttributes", includeCustomAttributes }
			};

			return PersistenceManager<Product>.LoadSet(criteria, options).Skip(windowOffset).ToList();
		}
		#endregion Static

		internal Product() { }

		/// <summary>
		/// A null chainID is allowed and only zero is rejected. A product with no chain has no
		/// Category.
		/// </summary>
		internal Product(Data.Product fields, Manufacturer manufacturer, int? chainID, IEnumerable<ProductAttribute> productAttributes)
		{
			if (null == manufacturer)
				throw new ArgumentNullException("manufacturer");
			if (0 == chainID)
				throw new ArgumentOutOfRangeException("chainID", "The chain identifier must not be zero.");

			_fields = fields;
			_manufacturer = manufacturer;
			_masterCategory = MasterCategory.FromID(fields.MasterCategoryID);
			_customAttributes = null != productAttributes ? productAttributes.ToList() : null;
			_chainID = chainID;
		}

		/// <summary>
		/// The copy shares the source's attribute list and its cached chain category.
		/// </summary>
		protected Product(Product source)
		{
			if (null == source)
				throw new ArgumentNullException("source");

			_fields = source._fields;
			_manufacturer = source._manufacturer;
			_masterCategory = source._masterCategory;
			_chainID = source._chainID;
			_chainCategory = source._chainCategory;
			_customAttributes = source._customAttributes;
		}

		/// <summary>
		/// Takes a new manufacturer and chain, and resolves the master category again from the
		/// record. The chain category is not copied, so it is looked up again for the new chain on
		/// first use.
		/// </summary>
		internal Product(Product product, Manufacturer manufacturer, int? chainID)
		{
			if (null == product)
				throw new ArgumentNullException("product");
			if (null == manufacturer)
				throw new ArgumentNullException("manufacturer");
			if (0 == chainID)
				throw new ArgumentOutOfRangeException("chainID", "The chain identifier must not be zero.");

			_fields = product._fields;
			_manufacturer = manufacturer;
			_masterCategory = MasterCategory.FromID(_fields.MasterCategoryID);
			_customAttributes = product._customAttributes;
			_chainID = chainID;
		}

		private readonly Data.Product _fields;
		private readonly Manufacturer _manufacturer;
		private readonly MasterCategory _masterCategory;
		private readonly int? _chainID;
		private ChainCategory _chainCategory;
		private readonly IList<ProductAttribute> _customAttributes;

		/// <summary>Gets the identifier of this product.</summary>
		public int ID { get { return _fields.ProductID; } }

		public Manufacturer Manufacturer { get { return _manufacturer; } }

		public string Model { get { return _fields.WebModelNumber; } }

		public string MakeAndModel { get { return Manufacturer.Name + ": " + Model; } }

		public string Description { get { return _fields.Description; } }

		private bool HasMasterCategory { get { return null != _masterCategory; } }

		private MasterCategory MasterCategory
		{
			get
			{
				if (null == _masterCategory)
					throw new InvalidOperationException("The master category is not set.");

				return _masterCategory;
			}
		}

		/// <summary>
		/// Returns the failure instead of throwing it, so HasCategory can test for a category
		/// without raising an exception. The cache is reused only while its ChainID equals this
		/// product's chain.
		/// </summary>
		private Exception CacheChainCategory()
		{
			if (null != _chainCategory && _chainCategory.ChainID == _chainID)
				return null;

			if (!HasMasterCategory)
				return new InvalidOperationException("The master category is not set.");

			if (!_chainID.HasValue)
				return new InvalidOperationException("The chain identifier is not set.");

			ChainCategory chainCategory = ChainCategory.FromMasterCategoryID(MasterCategory.ID, _chainID.Value);
			if (null == chainCategory)
				return new InvalidOperationException("The chain category is not set.");

			_chainCategory = chainCategory;
			return null;
		}

		internal bool HasCategory { get { return null == CacheChainCategory(); } }

		public Category Category
		{
			get
			{
				// When CacheChainCategory returns null, _chainCategory is always set, so a null
				// cache here means failure holds the reason.
				var failure = CacheChainCategory();
				if (null == _chainCategory)
					throw failure;

				return _chainCategory;
			}
		}

		internal bool CustomAttributesAreLoaded { get { return null != _customAttributes; } }

		internal IEnumerable<ProductAttribute> CustomAttributes
		{
			get
			{
				if (null == _customAttributes)
					throw new InvalidOperationException("Custom attributes were not loaded for this product.");

				return _customAttributes;
			}
		}

		/// <summary>Parses a sort expression.</summary>
		/// <remarks>
		/// <para>A sort expression adheres to one of the following forms:</para>
		/// <list type="bullet">
		///		<item><term>FieldName</term></item>
		///		<item><term>FieldName Desc</term></item>
		/// </list>
		/// </remarks>
		protected static void ParseSortExpression(string sortExpression, out string sortField, out bool sortInDescendingOrder)
		{
			sortField = null;
			sortInDescendingOrder = false;

			if (string.IsNullOrWhiteSpace(sortExpression))
				return;
			// Split() with no arguments splits on each whitespace character, so two spaces between
			// words give three parts and the expression is ignored. For example, "Price desc"
			// gives field Price in descending order, "Price asc" gives ascending, and "a b c"
			// leaves sortField null.
			string[] sortExpressionFields = sortExpression.Split();
			if (2 < sortExpressionFields.Length)
				return;

			sortField = sortExpressionFields[0];
			sortInDescendingOrder = 2 == sortExpressionFields.Length
				&& string.Equals(sortExpressionFields[1], "Desc", StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			// For example, this gives "[Product #42] Acme: X100". It reads Manufacturer.Name, so
			// it needs a manufacturer.
			return "[Product #" + ID + "] " + MakeAndModel;
		}
	}
}
