/*
 * Builds the assignee choices for a work order: "Nobody" under -1, then cached contacts whose
 * FacilityID matches the current BusinessUnitID, then "Other" under Contact.OtherPersonID.
 */
using System.Collections.Generic;
using System.Linq;
using PELRETO.FENVAREN.AccountInfo;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.Services.Utility
{
	public class WorkOrderAssignmentService
	{
		public static IDictionary<int, string> GetUsersForAssignment()
		{
			IDictionary<int, string> validUsers;

			validUsers = new Dictionary<int, string>();

			validUsers.Add(-1, "Nobody");

			var state = ApplicationState.Current;

			var fcList = (from fc in state.FacilityContacts.Values
								where fc.FacilityID == state.BusinessUnitID
								select fc);

			foreach (var fc in fcList)
			{
				// Add throws if a contact's ID equals -1 or the Other ID.
				validUsers.Add(fc.PersonID, fc.PersonName);
			}

			validUsers.Add(Contact.OtherPersonID, "Other");

			return validUsers;
		}
	}
}
