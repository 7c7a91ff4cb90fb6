/*
 * Turns person IDs into display names using the contacts cached in ApplicationState.
 */
using PELRETO.FENVAREN.AccountInfo;
using PELRETO.FENVAREN.Customers;
using PELRETO.FENVAREN.WorkOrders;
using System.Globalization;

namespace AndroidFENVAREN.Services.Utility
{
	public static class ContactHelper
	{
		public static string GetContactName(int personId)
		{
			ApplicationState state = ApplicationState.Current;

			// Falls back to the ID as invariant text, e.g. 42 gives "42" when no cached contact
			// has that ID.
			string personName = personId.ToString(CultureInfo.InvariantCulture);

			if (state.FacilityContacts.ContainsKey(personId))
			{
				personName = state.FacilityContacts[personId].PersonName;
			}

			return personName;
		}

		public static string AssignedToUserName(Ticket t)
		{
			if (t.AssignedTo.HasValue)
			{
				var assignedTo = t.AssignedTo.Value;

				// The special Other ID shows the free-text name, or an empty string if that is
				// blank; a ticket with no assignee shows "Nobody".
				if (assignedTo == Contact.OtherPersonID)
				{
					return (string.IsNullOrWhiteSpace(t.AssignedToOther)
						? string.Empty
						: t.AssignedToOther);
				}

				return ContactHelper.GetContactName(assignedTo);
			}

			return "Nobody";
		}
	}
}
