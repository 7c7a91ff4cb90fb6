using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// Provides additional methods for working with grouped changes.
	/// </summary>
	public static class FieldChangeExtensions
	{
		/// <summary>
		/// Collects field changes that are part of child (nested) collections
		/// into a single dictionary for each child collection.
		/// </summary>
		/// <param name="fieldChanges">The field changes.</param>
		/// <returns>A dictionary, keyed by the name of each child collection.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Nested generic types are necessary in order to support multiple child collections.")]
		public static IDictionary<string, ILookup<string, FieldChange>> GroupChildren(this IEnumerable<FieldChange> fieldChanges)
		{
			if (fieldChanges == null)
				throw new ArgumentNullException("fieldChanges");

			// Only child changes are kept. They are grouped by collection, then looked up by item
			// ID, with each change renamed to its bare child field name. Top-level field changes
			// are left out of the result entirely.
			return fieldChanges
				.Where(fc => fc.IsChild)
				.GroupBy(fc => fc.ParentCollectionName)
				.Select(grouping =>
					new
					{
						ParentName = grouping.Key,
						Children = grouping.ToLookup(
							fc => fc.CollectionSequenceID,
							fc => fc.ExtractChild()) // Remove the leading collection name segment.
					})
				.ToDictionary(grouping =>
					grouping.ParentName,
					grouping =>
						grouping.Children
					);
		}
	}
}
