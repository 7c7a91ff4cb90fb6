using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace PELRETO.FENVAREN.Equipment.Data
{
	/// <summary>
	/// A type of equipment asset stocked and serviced.
	/// </summary>
	[Serializable]
	public struct Product : IEquatable<Product>, ISerializable
	{
		#region Public Constants

		/// <summary>
		/// Name of the option requesting that custom attributes be included.
		/// </summary>
		public const string OptionIncludeCustomAttributes = "IncludeCustomAttributes";

		#endregion Public Constants





		#region Private Fields

		/// <summary>
		/// Primary key. Equality and hashing use this field alone, so two equal products may differ
		/// in every other field.
		/// </summary>
		private readonly int _productID;
		private readonly int _masterCategoryID;
		private readonly string _description;
		private readonly Uri _imageUrl;
		private readonly int _manufacturerID;
		private readonly string _modelNumber;
		private readonly string _modelName;
		private readonly string _webModelNumber;
		/// <summary>
		/// After a read under the 2011 interface this is always null, because that branch never
		/// reads a guid.
		/// </summary>
		private readonly Guid? _productGuid;
		private readonly string _notes;
		private readonly string _warrantyDetails;
		private readonly byte _statusID;
		private readonly bool _isIncludedByDefault;

		#endregion Private Fields





		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Product" /> structure.
		/// </summary>
		public Product(
			int productID,
			int masterCategoryID,
			string description,
			Uri imageUrl,
			int manufacturerID,
			string modelNumber,
			string modelName,
			string webModelNumber,
			Guid? productGuid,
			string notes,
			string warrantyDetails,
			byte statusID,
			bool isIncludedByDefault
		) {
			_productID				= productID;
			_masterCategoryID		= masterCategoryID;
			_description			= description;
			_imageUrl				= imageUrl;
			_manufacturerID			= manufacturerID;
			_modelNumber			= modelNumber;
			_modelName				= modelName;
			_webModelNumber			= webModelNumber;
			_productGuid			= productGuid;
			_notes					= notes;
			_warrantyDetails		= warrantyDetails;
			_statusID				= statusID;
			_isIncludedByDefault	= isIncludedByDefault;
		}

		#endregion Constructors





		#region Public Instance Properties

		/// <summary>
		/// Gets the unique numeric identifier of the entity.
		/// </summary>
		/// <value>
		/// A <see cref="Int32" /> describing a type of electronic equipment that is stocked, or could be
		/// stocked.
		/// </value>
		public int ProductID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _productID;
			}
		}

		/// <summary>
		/// Gets the unique numeric identifier of the master category containing the product.
		/// </summary>
		/// <value>
		/// A <see cref="System.Int32" /> identifying a fixed grouping of products.
		/// </value>
		public int MasterCategoryID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _masterCategoryID;
			}
		}

		/// <summary>
		/// Gets a human readable phrase describing the nature of the product.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> whose value is the manufacturer's specific equipment type name.
		/// </value>
		public string Description
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _description;
			}
		}

		/// <summary>
		/// Gets the absolute URI of a photograph of the product.
		/// </summary>
		/// <value>
		/// A <see cref="Uri" /> addressing an image of this product.
		/// </value>
		public Uri ImageUrl
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _imageUrl;
			}
		}

		/// <summary>
		/// Gets the unique numeric identifier of the manufacturer who makes the product.
		/// </summary>
		/// <value>
		/// A <see cref="Int32" /> identifying a company and distribution channel for this equipment.
		/// </value>
		public int ManufacturerID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _manufacturerID;
			}
		}

		/// <summary>
		/// Gets a identifying code assigned by the manufacturer.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> that is unique and opaque.
		/// </value>
		public string ModelNumber
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _modelNumber;
			}
		}

		/// <summary>
		/// Gets a short, catchy name created by the manufacturer.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> usually used for marketing purposes.
		/// </value>
		public string ModelName
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _modelName;
			}
		}

		/// <summary>
		/// Gets an alternate <see cref="ModelNumber" /> used in queries.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> containing <see cref="ModelNumber" />, but punctuation has been removed.
		/// </value>
		public string WebModelNumber
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _webModelNumber;
			}
		}

		/// <summary>
		/// Gets the unique identifier of the product.
		/// </summary>
		/// <value>
		/// A <see cref="Guid"/> or <b>null</b>.
		/// </value>
		public Guid? ProductGuid
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _productGuid;
			}
		}

		/// <summary>
		/// Gets a miscellaneous comment about the product.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> containing plain text and not HTML.
		/// </value>
		public string Notes
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _notes;
			}
		}

		/// <summary>
		/// Gets text describing the manufacturer's warranty on the product.
		/// </summary>
		/// <value>
		/// A <see cref="String" /> containing plain text and not HTML.
		/// </value>
		public string WarrantyDetails
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _warrantyDetails;
			}
		}

		/// <summary>
		/// Gets the accuracy of the data referencing the product.
		/// </summary>
		/// <value>
		/// A <see cref="System.Byte" /> describing how trustworthy the existence of the product is.
		/// </value>
		public byte StatusID
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _statusID;
			}
		}

		/// <summary>
		/// Serialized as "IncludedByDefault" under the 2011 interface and as "IsIncludedByDefault"
		/// otherwise.
		/// </summary>
		public bool IsIncludedByDefault
		{
			[DebuggerNonUserCode]
			[DebuggerStepThrough]
			get
			{
				return _isIncludedByDefault;
			}
		}

		#endregion Public Instance Properties





		#region Operator Overloads

		/// <summary>
		/// FENVAREN products are best known by their primary keys.
		/// </summary>
		/// <returns>Product ID.</returns>
		public override int GetHashCode()
		{
			// The key doubles as the hash, so equal keys always give equal hashes, as Equals
			// requires. For example, two products with ProductID 42 but different descriptions
			// hash alike.
			return ProductID;
		}

		/// <summary>
		/// Deems two <see cref="Product"/>s equivalent iff their primary keys are the same.
		/// </summary>
		/// <param name="obj">The right hand side of the equal sign.</param>
		/// <returns>
		/// <see langword="true"/> if the left hand side is equivalent to <paramref name="obj"/>; else, <see langword="false" />.
		/// </returns>
		public override bool Equals(object obj)
		{
			// A boxed Product unboxes into the nullable. Null, or any other type, yields null, so
			// the method returns false instead of throwing.
			var other = obj as Product?;
			return other != null && Equals(other.GetValueOrDefault());
		}

		/// <summary>
		/// Deems two <see cref="Product"/>s equivalent iff their primary keys are the same.
		/// </summary>
		/// <param name="other">The right hand side of the equal sign.</param>
		/// <returns>
		/// <see langword="true"/> if the left hand side is equivalent to <paramref name="other"/>; else, <see langword="false" />.
		/// </returns>
		public bool Equals(Product other)
		{
			// Only the key is compared. A copy with edited notes still equals the original, so
			// this can't detect changes.
			return other.ProductID == ProductID;
		}

		#pragma warning disable 1591
		// No documentation necessary for a common little thing.
		public static bool operator ==(Product left, Product right)
		{
			// The operators delegate to Equals and follow the same key-only rule.
			return left.Equals(right);
		}

		public static bool operator !=(Product left, Product right)
		{
			return !left.Equals(right);
		}
		#pragma warning restore 1591

		#endregion Operator Overloads





		#region Serialization Members

		/// <summary>
		/// The constructor used by <see cref="ISerializable"/> during deserialization.
		/// </summary>
		/// <param name="info">The serialized data.</param>
		/// <param name="context">The source of the serialized stream.</param>
		private Product(SerializationInfo info, StreamingContext context) : this()
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// The flag is checked on every call, so the writer and the reader must run under the
			// same setting. If they don't, names such as "MasterItemID" and "ProductID" won't
			// match, and the Get calls throw SerializationException for the missing entry.
			if (Versioning.IsServing2011Interface)
			{
				// Identity
				_productID = info.GetInt32("MasterItemID");
				_masterCategoryID = info.GetInt32("MasterCategoryID");
				// Description
				_description			= info.GetString("Description");
				_imageUrl				= info.GetUri("ImageLink");
				_manufacturerID			= info.GetInt32("ManfID");
				_modelNumber			= info.GetString("ModelNumber");
				_modelName				= info.GetString("ModelName");
				_webModelNumber			= info.GetString("WebModelNumber");
				// The 2011 stream is read with no guid, even though the writer emits one as
				// "DSProductID". A round trip through that interface therefore drops the guid.
				_productGuid			= null;
				_notes					= info.GetString("Notes");
				_warrantyDetails		= info.GetString("WarrantyDetails");
				_statusID				= info.GetByte("Status");
				_isIncludedByDefault	= info.GetBoolean("IncludedByDefault");
			}
			else
			{
				// Identity
				_productID				= info.GetInt32("ProductID");
				_masterCategoryID		= info.GetInt32("MasterCategoryID");
				// Description
				_description			= info.GetString("Description");
				_imageUrl				= info.GetUri("ImageURL");
				_manufacturerID			= info.GetInt32("ManufacturerID");
				_modelNumber			= info.GetString("ModelNumber");
				_modelName				= info.GetString("ModelName");
				_webModelNumber			= info.GetString("WebModelNumber");
				_productGuid			= info.GetNullableGuid("ProductGUID");
				// A null notes entry becomes empty here, which mirrors the writer sending blank
				// text as null. For example, "   " is written as null and comes back as "", not as
				// "   ".
				_notes					= info.GetString("Notes") ?? String.Empty;
				// Same null-to-empty rule as the notes.
				_warrantyDetails		= info.GetString("WarrantyDetails") ?? String.Empty;
				_statusID				= info.GetByte("StatusID");
				_isIncludedByDefault	= info.GetBoolean("IsIncludedByDefault");
			}
		}

		/// <summary>
		/// Called by the .NET Common Language Runtime to serialize the object. This is invoked by calls such as
		/// <c>formatter.Serialize(stream, product)</c>.
		/// </summary>
		/// <param name="info">Receives the serialized data.</param>
		/// <param name="context">The destination of the serialized stream.</param>
		// Required by the ISerializable interface, don't hide it.
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			if (Versioning.IsServing2011Interface)
			{
				// Records MasterItem as the type to construct on the reading side. A 2011 reader
				// builds that type from these values, not a Product.
				info.SetType(typeof(MasterItem));
				// ProductID
				info.AddValue("MasterItemID", _productID);
				// MasterCategoryID
				info.AddValue("MasterCategoryID", _masterCategoryID);
				// Description
				info.AddValue("Description", _description);
				info.SetUri("ImageLink", _imageUrl);
				info.AddValue("ManfID", _manufacturerID);
				info.AddValue("ModelNumber", _modelNumber);
				info.AddValue("ModelName", _modelName);
				info.AddValue("WebModelNumber", _webModelNumber);
				// Written under the 2011 name only. This type's own constructor never reads it
				// back.
				info.AddValue("DSProductID", _productGuid);
				// Under the 2011 interface, text is sent as held, blank or null included; only the
				// current interface blanks it.
				info.AddValue("Notes", _notes);
				info.AddValue("WarrantyDetails", _warrantyDetails);
				info.AddValue("Status", _statusID);
				info.AddValue("IncludedByDefault", _isIncludedByDefault);
			}
			else
			{
				// ProductID
				info.AddValue("ProductID", _productID);
				// MasterCategoryID
				info.AddValue("MasterCategoryID", _masterCategoryID);
				// Description
				info.AddValue("Description", _description);
				info.SetUri("ImageURL", _imageUrl);
				info.AddValue("ManufacturerID", _manufacturerID);
				info.AddValue("ModelNumber", _modelNumber);
				info.AddValue("ModelName", _modelName);
				info.AddValue("WebModelNumber", _webModelNumber);
				info.AddValue("ProductGUID", _productGuid);
				// Only add non-trivial text.
				info.AddValue("Notes", ToNullIfWhiteSpace(_notes));
				info.AddValue("WarrantyDetails", ToNullIfWhiteSpace(_warrantyDetails));
				// Status
				info.AddValue("StatusID", _statusID);
				info.AddValue("IsIncludedByDefault", _isIncludedByDefault);
			}
		}

		/// <summary>
		/// Replaces text that is empty or white space with <see langword="null" />.
		/// </summary>
		/// <param name="optionalText">Text, possibly empty or <see langword="null" />.</param>
		/// <returns><paramref name="optionalText" /> if it has non-whitespace content; else, <see langword="null" />.</returns>
		private static string ToNullIfWhiteSpace(string optionalText)
		{
			// Null, "" and strings of spaces, tabs or newlines all give null. " x " is kept as is,
			// with its spaces.
			if (!String.IsNullOrWhiteSpace(optionalText))
			{
				return optionalText;
			}
			return null;
		}

		#endregion Serialization Members





		#region Supplemental Types

		/// <summary>
		/// Identifier of a catalog item for efficient collection and <see cref="IEquatable{T}" />.
		/// </summary>
		public struct Identifier : IEquatable<Identifier>
		{
			/// <summary>
			/// The only field, so an identifier compares and hashes like the Product with the same
			/// key. Unlike Repair.Identifier, it has no serialization members.
			/// </summary>
			private readonly int _productID;

			/// <summary>
			/// Initializes a new instance of the <see cref="Product.Identifier" /> structure.
			/// </summary>
			/// <param name="productID">Primary key value of the product.</param>
			public Identifier(int productID)
			{
				_productID = productID;
			}

			/// <summary>
			/// Gets the unique numeric identifier of the referenced <see cref="Product" />.
			/// </summary>
			/// <value>
			/// A <see cref="Int32" /> describing a type of electronic equipment that is stocked, or could
			/// be stocked.
			/// </value>
			public int ProductID
			{
				[DebuggerNonUserCode]
				[DebuggerStepThrough]
				get
				{
					return _productID;
				}
			}

			/// <summary>
			/// Required by .NET to support hash based collections.
			/// </summary>
			/// <returns>A distinguishing value sufficient for use in hash tables.</returns>
			public override int GetHashCode()
			{
				return ProductID;
			}

			/// <summary>
			/// Deems two identifiers equivalent iff their primary keys are the same.
			/// </summary>
			/// <param name="other">The right hand side of the equal sign.</param>
			/// <returns>
			/// <see langword="true" /> if the left hand side is equivalent to <paramref name="other" />; otherwise, <see langword="false" />.
			/// </returns>
			/// <remarks>
			/// This overload is required by .NET to support generic equality comparison.
			/// </remarks>
			public bool Equals(Identifier other)
			{
				return other.ProductID == ProductID;
			}

			/// <summary>
			/// Deems two identifiers equivalent iff their primary keys are the same.
			/// </summary>
			/// <param name="obj">The right hand side of the equal sign.</param>
			/// <returns><see langword="true"/> if the left hand side is equivalent to <paramref name="obj"/>; otherwise, <see langword="false" />.</returns>
			public override bool Equals(object obj)
			{
				// Null or a non-Identifier object gives false, as in Product.Equals.
				var castedObj = obj as Identifier?;
				return castedObj != null && Equals(castedObj.Value);
			}

			// No documentation necessary for common operators.
	#pragma warning disable 1591
			public static bool operator ==(Identifier left, Identifier right)
			{
				return left.Equals(right);
			}

			public static bool operator !=(Identifier left, Identifier right)
			{
				return !left.Equals(right);
			}
	#pragma warning restore 1591
		}

		/// <summary>
		/// Search parameters sent as one value. Unlike the entity types, it compares every field
		/// and uses the same entry names whatever interface is served.
		/// </summary>
		[Serializable]
		public struct SearchCriteria :
			IEquatable<SearchCriteria>, ISerializable
		{
			private readonly int _chainID;
			private readonly string _categoryName;
			private readonly string _manufacturerName;
			private readonly string _modelNumber;
			private readonly string _sortField;
			private readonly bool _sortInDescendingOrder;
			/// <summary>
			/// Row count requested. Nothing here checks its range.
			/// </summary>
			private readonly int _windowSize;

			public SearchCriteria(
				int chainID,
				string categoryName,
				string manufacturerName,
				string modelNumber,
				string sortField,
				bool sortInDescendingOrder,
				int windowSize
			) {
				_chainID				= chainID;
				_categoryName			= categoryName;
				_manufacturerName		= manufacturerName;
				_modelNumber			= modelNumber;
				_sortField				= sortField;
				_sortInDescendingOrder	= sortInDescendingOrder;
				_windowSize				= windowSize;
			}

			public int ChainID
			{
				[DebuggerStepThrough]
				get
				{
					return _chainID;
				}
			}

			public string CategoryName
			{
				[DebuggerStepThrough]
				get
				{
					return _categoryName;
				}
			}

			public string ManufacturerName
			{
				[DebuggerStepThrough]
				get
				{
					return _manufacturerName;
				}
			}

			public string ModelNumber
			{
				[DebuggerStepThrough]
				get
				{
					return _modelNumber;
				}
			}

			public string SortField
			{
				[DebuggerStepThrough]
				get
				{
					return _sortField;
				}
			}

			public bool SortInDescendingOrder
			{
				[DebuggerStepThrough]
				get
				{
					return _sortInDescendingOrder;
				}
			}

			/// <value>
			/// An <see cref="int" /> giving the number of rows requested.
			/// </value>
			public int WindowSize
			{
				[DebuggerStepThrough]
				get
				{
					return _windowSize;
				}
			}

			public override int GetHashCode()
			{
				// ChainID alone is a valid hash because Equals also requires equal ChainIDs.
				// Criteria that differ only in sort field or window size share a bucket.
				return ChainID;
			}

			public override bool Equals(object obj)
			{
				if (!(obj is SearchCriteria))
				{
					return false;
				}
				return Equals((SearchCriteria)obj);
			}

			public bool Equals(SearchCriteria other)
			{
				// String comparisons are ordinal and case-sensitive, and null differs from empty.
				// "Dell" versus "dell", or null versus "", makes two criteria unequal.
				return
					other.ChainID == ChainID &&
					other.CategoryName == CategoryName &&
					other.ManufacturerName == ManufacturerName &&
					other.ModelNumber == ModelNumber &&
					other.SortField == SortField &&
					other.SortInDescendingOrder == SortInDescendingOrder &&
					other.WindowSize == WindowSize
				;
			}

			#pragma warning disable 1591
			// No documentation added to operators.
			public static bool operator ==(SearchCriteria lhs, SearchCriteria rhs)
			{
				return lhs.Equals(rhs);
			}

			public static bool operator !=(SearchCriteria lhs, SearchCriteria rhs)
			{
				return !lhs.Equals(rhs);
			}
			#pragma warning restore 1591

			#region Serialization Members

			/// <summary>
			/// The constructor used by <see cref="ISerializable"/> during deserialization.
			/// </summary>
			/// <param name="info">The serialized data.</param>
			/// <param name="context">The source of the serialized stream.</param>
			private SearchCriteria(SerializationInfo info, StreamingContext context) :
				this()
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				// Entry names must match GetObjectData exactly; rename both together. Lookup is by
				// name, so the order of reads doesn't matter.
				_chainID				= info.GetInt32("ChainID");
				_categoryName			= info.GetString("CategoryName");
				_manufacturerName		= info.GetString("ManufacturerName");
				_modelNumber			= info.GetString("ModelNumber");
				_sortField				= info.GetString("SortField");
				_sortInDescendingOrder	= info.GetBoolean("SortInDescendingOrder");
				_windowSize				= info.GetInt32("WindowSize");
			}

			/// <summary>
			/// Called by the .NET Common Language Runtime to serialize the object.
			/// </summary>
			/// <param name="info">Receives the serialized data.</param>
			/// <param name="context">The destination of the serialized stream.</param>
			// Required by the ISerializable interface, don't hide it.
			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				info.AddValue("ChainID", _chainID);
				info.AddValue("CategoryName", _categoryName);
				info.AddValue("ManufacturerName", _manufacturerName);
				info.AddValue("ModelNumber", _modelNumber);
				info.AddValue("SortField", _sortField);
				info.AddValue("SortInDescendingOrder", _sortInDescendingOrder);
				info.AddValue("WindowSize", _windowSize);
			}

			#endregion Serialization Members
		}

		/// <summary>
		/// Position of one product in a sorted result.
		/// </summary>
		[Serializable]
		public struct SortOrder : IEquatable<SortOrder>, ISerializable
		{
			private readonly int _sortOrdinal;
			private readonly int _productID;

			public SortOrder(int sortOrdinal, int productID)
			{
				_sortOrdinal = sortOrdinal;
				_productID   = productID;
			}

			/// <value>
			/// An <see cref="int" /> identifying the product.
			/// </value>
			public int ProductID
			{
				[DebuggerStepThrough]
				get
				{
					return _productID;
				}
			}

			/// <value>
			/// An <see cref="int" /> giving the position of the product in the sort order.
			/// </value>
			public int SortOrdinal
			{
				[DebuggerStepThrough]
				get
				{
					return _sortOrdinal;
				}
			}

			public override int GetHashCode()
			{
				return ProductID;
			}

			public override bool Equals(object obj)
			{
				if (!(obj is SortOrder))
				{
					return false;
				}
				return Equals((SortOrder)obj);
			}

			public bool Equals(SortOrder other)
			{
				// SortOrdinal is ignored. Entries for the same product at positions 1 and 5 are
				// equal, so a hash set keeps only one of them.
				return other.ProductID == ProductID;
			}

			#pragma warning disable 1591
			// No documentation added to operators.
			public static bool operator ==(SortOrder lhs, SortOrder rhs)
			{
				return lhs.Equals(rhs);
			}

			public static bool operator !=(SortOrder lhs, SortOrder rhs)
			{
				return !lhs.Equals(rhs);
			}
			#pragma warning restore 1591

			#region ISerializable Members

			private SortOrder(SerializationInfo info, StreamingContext context)
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				// Same entry names as GetObjectData below. There is no 2011 variant for this type.
				_sortOrdinal =  info.GetInt32("SortOrdinal");
				_productID   =  info.GetInt32("ProductID");
			}

			void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
			{
				if (info == null)
				{
					throw new ArgumentNullException("info");
				}

				info.AddValue("SortOrdinal", _sortOrdinal);
				info.AddValue("ProductID", _productID);
			}

			#endregion
		}
		#endregion Supplemental Types
	} // End of structure
} // End of namespace
