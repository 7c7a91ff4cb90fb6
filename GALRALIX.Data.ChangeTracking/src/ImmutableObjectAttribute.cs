/*
 * Declares a marker attribute, applied to Changeset, ChangesetCollection, FieldChange and
 * Snapshot<T>, whose constructor takes a flag but keeps nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GALRALIX.Data.ChangeTracking
{
	sealed class ImmutableObjectAttribute : System.Attribute
	{
		/// <summary>
		/// The flag is dropped, so reflection can find the attribute but not the value passed to
		/// it.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "isImmutable", Justification = "This parameter is necessary for compatibility with the class in the System.ComponentModel namespace.")]
		public ImmutableObjectAttribute(bool isImmutable)
		{
		}
	}
}
