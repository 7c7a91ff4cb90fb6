/*
 * Holds the current user's session data and the service endpoint addresses in one shared instance,
 * which is created the first time Current is read. IsLoaded stays false until something reads
 * Current, and ResetState and UpdateAccountInfo both read it themselves. UpdateAccountInfo copies
 * an account record into the instance and derives the work-order access level. A null record, like
 * ResetState, returns the user fields to their defaults.
 */
using System.Collections.Generic;
using PELRETO.FENVAREN.AccountInfo;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.Services.Utility
{
	public class ApplicationState
	{
		#region Singleton

		static ApplicationState instance = null;

		public ApplicationState()
		{
			this.FacilityContacts = new Dictionary<int, FacilityContact>();
		}

		public static ApplicationState Current
		{
			get
			{
				if (instance == null)
				{
					instance = new ApplicationState();
				}

				return instance;
			}
		}

		public static bool IsLoaded
		{
			get { return instance != null; }
		}

		#endregion

		#region Properties

		#region Service Endpoints

		public string AuthenticationEndpoint { get; set; }

		public string DataEndpoint { get; set; }

		public string ErrorEndpoint { get; set; }

		#endregion

		#region Current User

		public int PersonId { get; set; }

		public string Username { get; set; }

		public bool IsLoggedIn { get; set; }

		public int BusinessUnitID { get; set; }

		public string FullName { get; set; }

		public WorkOrderAccess WorkOrderAccessLevel { get; set; }

		public bool WorkOrdersOnly { get; set; }

		public bool IsFenvarenUser { get; set; }

		public bool HasMobileAccess { get; set; }

		public bool IsLinkedToLocation { get; set; }

		/// <summary>
		/// Keyed by PersonID and created only in the constructor; the other methods clear and
		/// refill it in place.
		/// </summary>
		public IDictionary<int, FacilityContact> FacilityContacts { get; private set; }

		#endregion

		#endregion

		#region State Management

		/// <summary>
		/// Leaves the three endpoint properties unchanged.
		/// </summary>
		public static void ResetState()
		{
			Current.IsFenvarenUser = false;
			Current.HasMobileAccess = false;
			Current.PersonId = 0;
			Current.Username = null;
			Current.IsLoggedIn = false;
			Current.BusinessUnitID = 0;
			Current.FacilityContacts.Clear();
			Current.FullName = null;
			Current.WorkOrderAccessLevel = WorkOrderAccess.None;
			Current.WorkOrdersOnly = false;
			Current.IsLinkedToLocation = false;
		}

		public static void UpdateAccountInfo(AccountInformation accountInfo)
		{
			if (accountInfo == null)
			{
				ResetState();
				return;
			}

			// Username, IsLoggedIn and BusinessUnitID are not set here and keep their previous
			// values.
			ApplicationState.Current.PersonId = accountInfo.PersonId;
			ApplicationState.Current.FullName = accountInfo.FullName;
			ApplicationState.Current.IsFenvarenUser = accountInfo.IsFenvarenUser;
			ApplicationState.Current.HasMobileAccess = accountInfo.HasMobileAccess;
			ApplicationState.Current.IsLinkedToLocation = accountInfo.IsLinkedToLocation;
			// Cleared first so contacts from a previous account do not remain; Add throws if the
			// account lists the same PersonID twice.
			ApplicationState.Current.FacilityContacts.Clear();
			foreach (var contact in accountInfo.FacilityContacts)
			{
				Current.FacilityContacts.Add(contact.PersonID, contact);
			}
			ApplicationState.Current.WorkOrdersOnly = accountInfo.WorkOrdersOnly;

			// HasWOAccess gives ReadWriteEdit; otherwise the level depends on
			// LocationContext.Current.WorkOrders at call time, e.g. 3 work orders gives ReadOnly
			// and 0 gives None.
			if (accountInfo.HasWOAccess)
			{
				ApplicationState.Current.WorkOrderAccessLevel = WorkOrderAccess.ReadWriteEdit;
			}
			else
			{
				if (LocationContext.Current.WorkOrders.Count > 0)
				{
					ApplicationState.Current.WorkOrderAccessLevel = WorkOrderAccess.ReadOnly;
				}
				else
				{
					ApplicationState.Current.WorkOrderAccessLevel = WorkOrderAccess.None;
				}
			}
		}

		#endregion
	}
}
