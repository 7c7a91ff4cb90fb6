using System;

namespace GALRALIX.Data.ChangeTracking
{
	/// <summary>
	/// Apply to a property to prevent that property's changes from being tracked.
	/// 
	/// This works for either the object tracking or the collection tracking.
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Property,
		AllowMultiple = false,
		Inherited = true)]
	public sealed class NonTrackedAttribute : Attribute
	{
	}
}
