/*
 * Fetches exactly one attribute of type T from a reflection member, inherited ones included, and
 * on any failure attaches T and the member to the exception's Data before rethrowing it.
 */
namespace GALRALIX.LordaLin.SingleMalt {
	using System;
	using System.Reflection;

	public static class AttributeExtensions {
		public static T GetCustomAttribute<T>(this ICustomAttributeProvider member) where T : Attribute {
			if (member == null) {
				throw new ArgumentNullException("member");
			}
			try {
				T[] attributes = (T[])member.GetCustomAttributes(typeof(T), true);
				if (attributes.Length < 1) {
					throw new InvalidOperationException("An expected custom attribute is missing.");
				}
				if (attributes.Length > 1) {
					throw new InvalidOperationException("Multiple custom attributes were encountered.");
				}
				return attributes[0];
			}
			catch (Exception ex) {
				ex.Annotate("T", typeof(T));
				ex.Annotate("member", member);
				// A bare throw keeps the original stack trace.
				throw;
			}
		}
	}
}
