namespace GALRALIX.LordaLin.SingleMalt.Persistence.Remoting {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using GALRALIX.LordaLin.SingleMalt.Serialization;

	/// <summary>
	/// Writes criteria as a relative request path: the type moniker, then each serialized member,
	/// for example <c>WorkOrders/Ticket.Identifier/FacilityID=12/TicketID=345</c>. Null members are
	/// written with an empty value; dates are ISO 8601, Guids plain. Criteria without serialized members
	/// that write themselves as text (a search text) are written as that text.
	/// </summary>
	internal static class UriFormatter {
		public static String Format(Object criteria) {
			DistilledObject distilled = FundamentalTypeConverter.Distill(criteria) as DistilledObject;
			if (distilled == null) {
				throw new FormatException("The criteria must be an object with serialized members.").Annotate("criteria", criteria);
			}
			TypeMoniker moniker = TypeMoniker.FromType(distilled.OriginalType);
			StringBuilder path = new StringBuilder(Uri.EscapeDataString(moniker.Namespace)).Append('/').Append(Uri.EscapeDataString(moniker.LocalName));
			Boolean hasMembers = false;
			foreach (KeyValuePair<String, Object> member in distilled) {
				hasMembers = true;
				String format = member.Value is DateTime || member.Value is DateTimeOffset ? "O" : null;
				IFormattable formattable = member.Value as IFormattable;
				String value = formattable != null ? formattable.ToString(format, CultureInfo.InvariantCulture) : Convert.ToString(member.Value, CultureInfo.InvariantCulture);
				path.Append('/').Append(Uri.EscapeDataString(member.Key)).Append('=').Append(Uri.EscapeDataString(value ?? String.Empty));
			}
			if (!hasMembers && criteria.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == criteria.GetType()) {
				path.Append('/').Append(Uri.EscapeDataString(criteria.ToString()));
			}
			return path.ToString();
		}
	}
}
