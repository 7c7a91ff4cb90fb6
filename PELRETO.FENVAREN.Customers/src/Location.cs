namespace PELRETO.FENVAREN.Customers
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Text;
   using GALRALIX.LordaLin.SingleMalt.Containment;
   using GALRALIX.LordaLin.SingleMalt.Persistence;
   using GALRALIX.LordaLin.SingleMalt.Validation;
   using PELRETO.FENVAREN.Customers.Data;
   using GALRALIX.LordaLin;

   /// <summary>
   /// Provides an implementation of a <see cref="User.BusinessUnit"/> with <see cref="Type"/>
   /// <see cref="Type_Code.Location"/>. This is quite similar to both <see cref="User.Chain">Chain</see> and
   /// <see cref="User.Person">Person</see>, but unlike both of them, this contains a <see cref="Chain"/> which is a
   /// <see cref="User.BusinessUnit">BusinessUnit</see> also.
   /// </summary>
   [Serializable]
   public sealed class Location : BusinessUnit, IValidating
   {
      #region Fields
      /// <summary>
      /// The additional <i>facility</i> attributes to this <see cref="BusinessUnit" />.
      /// </summary>
      private readonly PELRETO.FENVAREN.Customers.Data.Facility _fields;

      /// <summary>
      /// The persisted Buildings for this Facility.
      /// </summary>
      /// <remarks>
      /// This is the read-only backing list for the
      /// <see cref="Buildings">Buildings property</see>.
      /// </remarks>
      private readonly IList<Building> _buildings;
      #endregion Fields

      #region Methods
      /// <summary>
      /// Loads a <see cref="BusinessUnit"/> which is the specified type of location.
      /// </summary>
      /// <param name="locationBusinessUnitID">The <see cref="Role.BusinessUnitID" />.</param>
      /// <returns>The <see cref="Location"/> business unit.</returns>
      /// <exception cref="ArgumentException">
      /// <paramref name="locationBusinessUnitID"/> is zero or is invalid.
      /// </exception>
      public static Location Load(Int32 locationBusinessUnitID)
      {
         // Zero is rejected before any load happens, which matches the rule enforced by
         // FacilityContext.
         if (locationBusinessUnitID == 0)
            throw new ArgumentException("The location business unit identifier must not be zero.",
                                        "locationBusinessUnitID");

         // A business unit that exists but is not a location comes back null from the cast. It is
         // reported in the same way as an unknown identifier.
         var location = BusinessUnit.Load(locationBusinessUnitID) as Location;

         if (location == null)
         {
            var exception = new ArgumentException("The location business unit identifier is invalid.",
                                                  "locationBusinessUnitID");
            // The rejected identifier is attached to the exception data, because the message
            // itself does not include it.
            exception.Data.Add("locationBusinessUnitID", locationBusinessUnitID);
            throw exception;
         }

         return location;
      }

      /// <summary>
      /// Loads the <see cref="BusinessUnit"/> specified by <paramref name="locationBusinessUnitID"/>,
      /// which is a Location.
      /// </summary>
      /// <param name="locationBusinessUnitID">
      /// The <see cref="BusinessUnit.BusinessUnitID"/> of the instance to load, which must be a Location.
      /// </param>
      /// <param name="personID">
      /// This is ignored.
      /// </param>
      /// <returns>
      /// The business unit with the specified type identifier.
      /// </returns>
      /// <exception cref="ArgumentException">
      /// <paramref name="locationBusinessUnitID" /> is zero or is invalid.
      /// </exception>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "personID", Justification = "This method is obsolete.")]
      [Obsolete("Use the overload without the personID parameter.")]
      public static Location Load(Int32 locationBusinessUnitID, Int32 personID)
      {
         return Load(locationBusinessUnitID);
      }
      #endregion Methods

      #region Search

      /// <summary>
      /// Performs a content search for the specified text.
      /// </summary>
      /// <param name="query">The search string.</param>
      /// <returns>
      /// An <see cref="IEnumerable{T}" /> of the matching <see cref="Location" />s.
      /// </returns>
      /// <remarks>
      /// If the search string is empty or null, this early returns null without querying the database.
      /// </remarks>
      public static IEnumerable<BusinessUnit> LocationSearch(String query)
      {
         // A null query, an empty query, or one that is all whitespace gives null rather than an
         // empty list. Callers must check for null.
         if (query == null || query.TrimEnd().Length == 0)
            return null;

         // The results are materialized right away, so the query runs once, here, and not each
         // time the caller enumerates.
         return PersistenceManager<BusinessUnit>.LoadSet<Facility.SearchIdentifier>(new Facility.SearchIdentifier(query)).ToList();
      }
      #endregion

      /// <summary>
      /// Wraps the a <see cref="Data.Facility"/> and a <see cref="Data.BusinessUnit"/> with a <see cref="Location"/>
      /// so that the runtime has <i>custom</i> validation and items derived from other tables.
      /// </summary>
      /// <param name="fields">The data from the <b>Facility</b> table.</param>
      /// <param name="buFields">The data from the <b>BusinessUnit</b> table.</param>
      /// <param name="parent">The parent business unit. This may be null.</param>
      internal Location(PELRETO.FENVAREN.Customers.Data.Facility fields, PELRETO.FENVAREN.Customers.Data.BusinessUnit buFields, BusinessUnit parent = null)
         : base(buFields, parent)
      {
         _fields = fields;
         // The buildings are assembled once, when the location is built, and wrapped read-only.
         // This makes HasMultipleBuildings safe to read without a further load.
         _buildings = Array.AsReadOnly(Building.Assemble(this).ToArray());
      }

      #region Properties

      #region Basic Properties
      /// <summary>
      /// Gets the five character Platinum identifier.
      /// </summary>
      /// <value>
      /// The PLT.
      /// </value>
      public String PLT { get { return _fields.FacilityPlt; } }

      /// <summary>
      /// Gets the customer-assigned identifier for the facility.
      /// </summary>
      /// <value>
      /// The customer-assigned identifier for the facility.
      /// </value>
      public String CustomerID { get { return _fields.CustomerFacilityID; } }

      /// <summary>
      /// Gets the date when the facility was activated.
      /// </summary>
      /// <value>
      /// The activation date.
      /// </value>
      public DateTime? ActivationDate { get { return _fields.ActivationDate; } }

      /// <summary>
      /// Gets the date when the facility went "live".
      /// </summary>
      /// <value>
      /// The rollout date.
      /// </value>
      public DateTime? RolloutDate { get { return _fields.RolloutDate; } }

      /// <summary>Gets the city.</summary>
      /// <value>The city.</value>
      private String City { get { return _fields.City; } }

      /// <summary>Gets the state code.</summary>
      /// <value>The state code.</value>
      private String StateCode { get { return _fields.StateCode; } }

      /// <summary>Gets the zip code.</summary>
      /// <value>The zip code.</value>
      private String ZipCode { get { return _fields.ZipCode; } }

      /// <summary>Gets the phone area code.</summary>
      /// <value>The phone area code.</value>
      private String PhoneAreaCode { get { return _fields.PhoneAreaCode; } }

      /// <summary>Gets the phone after area code.</summary>
      /// <value>The phone after area code.</value>
      private String PhoneAfterAreaCode { get { return _fields.PhoneAfterAreaCode; } }
      #endregion Basic Properties

      /// <summary>Gets the buildings of this business unit.</summary>
      /// <value>
      /// The buildings.
      /// </value>
      public IEnumerable<Building> Buildings { get { return _buildings; } }

      /// <summary>
      /// Gets a value indicating whether this instance has multiple buildings. This property requires that the buildings
      /// are loaded.
      /// </summary>
      /// <value>
      ///   <c>True</c> if this instance has multiple buildings; otherwise, <c>false</c>.
      /// </value>
      /// <exception cref="InvalidOperationException">The set of buildings for this facility are not loaded.</exception>
      public Boolean HasMultipleBuildings
      {
         get
         {
            // The constructor always assigns this list, so this guard only matters if the list
            // could be null.
            if (_buildings == null)
               throw new InvalidOperationException("The set of buildings for this facility are not loaded.");

            return _buildings.Count > 1;
         }
      }

      /// <summary>
      /// Gets the city state zip5.
      /// </summary>
      /// <value>
      /// The city, ", " literal, state code, " " literal, and zip5.
      /// </value>
      public String AddressLineCity
      {
         get
         {
            var buffer = new StringBuilder();

            // The address line is all or nothing. If city, state or zip is missing, the result is
            // an empty string, never a partial address.
            if (!String.IsNullOrEmpty(City) && !String.IsNullOrEmpty(StateCode) && !String.IsNullOrEmpty(ZipCode))
            {
               buffer.Append(City).Append(", ").Append(StateCode).Append(" ");

               // We'll default to truncating to 5, if there's a value.
               buffer.Append(ZipCode.Substring(0, Math.Min(ZipCode.Length, 5)));
            }

            return buffer.ToString();
         }
      }

      /// <summary>
      /// Gets the phone.
      /// </summary>
      /// <value>
      /// The phone.
      /// </value>
      public String Phone
      {
         get
         {
            var buffer = new StringBuilder();

            if (!String.IsNullOrEmpty(PhoneAreaCode))
               buffer.Append("(").Append(PhoneAreaCode).Append(") ");

            if (!String.IsNullOrEmpty(PhoneAfterAreaCode))
            {
               // A number of 7 or more characters is split 3-4 and anything past the seventh
               // character is dropped, so "5551234" becomes "555-1234". A shorter number is
               // appended without change.
               if (PhoneAfterAreaCode.Length >= 7)
                  buffer.Append(PhoneAfterAreaCode.Substring(0, 3)).Append("-").Append(PhoneAfterAreaCode.Substring(3, 4));
               else
                  buffer.Append(PhoneAfterAreaCode);
            }

            return buffer.ToString();
         }
      }

      #region Dashboard (View-Specific) Properties
      /// <summary>
      /// Gets the last sign in timestamp.
      /// </summary>
      /// <value>
      /// The last sign in timestamp.
      /// </value>
      public DateTime? LastSignInTimestamp
      {
         get
         {
            // Reading dashboard-only fields checks first that the dashboard data was loaded.
            VerifyDashboardDataIsAvailable();
            return _fields.LastSignInTimestamp;
         }
      }

      /// <summary>
      /// Gets the time of the last sign in in days ago.
      /// </summary>
      /// <value>
      /// Null or the time of the last sign in in days ago.
      /// </value>
      public Int32? LastSignInDaysAgo
      {
         get
         {
            if (!LastSignInTimestamp.HasValue)
               return null;

            // Only calendar days are compared, with the time of day dropped, so a sign-in late
            // yesterday still gives 1. A timestamp in the future gives a negative number.
            return DateTime.Today.Subtract(LastSignInTimestamp.Value.Date).Days;
         }
      }
      
      /// <summary>
      /// Gets a friendly textual version of "days ago."
      /// </summary>
      /// <value>
      /// "Today" or "Yesterday" or "[value] days ago" or "Never" if the <see cref="LastSignInDaysAgo"/> is null.
      /// </value>
      public String LastSignInDescription
      {
         get
         {
            var daysAgo = LastSignInDaysAgo;

            if (!daysAgo.HasValue)
               return "Never";

            switch (daysAgo.Value)
            {
               case 0: return "Today";
               case 1: return "Yesterday";
               // Negative counts also land here, for example "-1 days ago".
               default: return daysAgo + " days ago";
            }
         }
      }

      /// <summary>
      /// Gets the first name of the last person to sign in.
      /// </summary>
      /// <value>
      /// Null or the last person to sign in.
      /// </value>
      private String LastSignInFirstName
      {
         get
         {
            VerifyDashboardDataIsAvailable();
            return _fields.LastSignInFirstName;
         }
      }
      /// <summary>
      /// Gets the last name of the last person to sign in.
      /// </summary>
      /// <value>
      /// Null or the last person to sign in.
      /// </value>
      private String LastSignInLastName
      {
         get
         {
            VerifyDashboardDataIsAvailable();
            return _fields.LastSignInLastName;
         }
      }

      /// <summary>
      /// Gets the last sign in name.
      /// </summary>
      /// <value>
      /// "{LastSignInFirstName} {LastSignInLastName}".
      /// </value>
      public String LastSignInName
      {
         get
         {
            // The result is never null. If both names are null, it is a single space.
            return LastSignInFirstName + " " + LastSignInLastName;
         }
      }
      #endregion Dashboard (View-Specific) Properties
      #endregion Properties

      #region IValidating Members

      #region IValidating Implementation

      /// <summary>
      /// The validation manager.
      /// </summary>
      [NonSerialized]
      private IValidating _validationManager;

      /// <summary>
      /// Gets the validation manager.
      /// </summary>
      /// <value>The validation manager.</value>
      private IValidating ValidationManager
      {
         get
         {
            // The rules are built once, on first use. The field is not serialized, so a
            // deserialized instance builds its rules again here.
            return _validationManager
                   ?? (_validationManager =
                       new ValidationManager(
                          new Rule(this, "The Platinum identifier must not be blank.", PltIsNotBlank, "PLT"),
                          new Rule(this, "The Platinum identifier must be exactly five characters.", PltIsExactlyFiveCharacters, "PLT"),
                          new Rule(this, "The last sign-in first and last names must both be populated or both be null.", LastSignInNameIsConsistent, "IsDashboardDataLoaded", "LastSignInFirstName", "LastSignInLastName"),
                          new Rule(this, "The last sign-in timestamp and name must both be populated or both be null.", LastSignInIsConsistent, "IsDashboardDataLoaded", "LastSignInName", "LastSignInTimestamp")
                          )
                       );
         }
      }

      /// <summary>
      /// Returns a value indicating whether this instance is valid.
      /// </summary>
      /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
      Boolean IValidating.IsValid { get { return base.ValidationManager.IsValid && ValidationManager.IsValid; } }

      /// <summary>
      /// Gets an <see cref="IEnumerable{T}"/> of this instance's <see cref="Rule"/>s.
      /// </summary>
      /// <value>
      /// A collection of <see cref="Rule"/>s that may or may not be broken.
      /// </value>
      IEnumerable<Rule> IValidating.Rules
      {
         get { return base.ValidationManager.Rules.Concat(ValidationManager.Rules); }
      }
      #endregion IValidating Members

      #region Rules
      /// <summary>Returns a value indicating whether the <see cref="PLT"/> is not blank.</summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      private Boolean PltIsNotBlank()
      {
         return PLT != null && PLT.TrimEnd().Length > 0;
      }

      /// <summary>Returns a value indicating whether the trimmed <see cref="PLT"/> is exactly five characters.</summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>The PLT is required to be exactly five characters.</remarks>
      private Boolean PltIsExactlyFiveCharacters()
      {
         return PltIsNotBlank() && (PLT.Trim().Length == 5);
      }

      /// <summary>
      /// Returns a value indicating whether the last sign-in first name and last name are both populated or both null.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>
      /// This only applies when the dashboard data is loaded.
      /// </remarks>
      private Boolean LastSignInNameIsConsistent()
      {
         // Name consistency is only checked when dashboard data is loaded, because reading the
         // names otherwise goes through the dashboard availability check.
         return !IsDashboardDataLoaded || ((LastSignInFirstName == null) == (LastSignInLastName == null));
      }

      /// <summary>
      /// Returns a value indicating whether the last sign-in name is null while the sign-in timestamp is strictly populated or null
      /// vice versa.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>If the dashboard data is loaded, the last sign-in names and
      /// <see cref="LastSignInTimestamp"/> must both be populated or both be <b>null</b>.</remarks>
      private Boolean LastSignInIsConsistent()
      {
         // LastSignInName is never null, so the underlying first and last names are checked
         // against the timestamp instead.
         return !IsDashboardDataLoaded || ((LastSignInFirstName == null && LastSignInLastName == null) == !LastSignInTimestamp.HasValue);
      }
      #endregion Rules
      #endregion IValidating Members

      #region Context Management

      /// <summary>
      /// Gets the facility that owns the current the <see cref="Location" />.
      /// </summary>
      /// <value>
      /// The current <see cref="Location"/> or null when there is no current <see cref="FacilityContext"/>.
      /// </value>
      public static Location Current
      {
         get
         {
            var current = FacilityContext.Current;
            // The provider resolves the location for the current facility, loading it by
            // identifier when needed.
            return current == null ? null : current.Get(ContextProvider);
         }
      }

      /// <summary>
      /// Provides access to an inversion of control facility for <see cref="Facility"/>.
      /// </summary>
      private static readonly ContextProvider<FacilityContext, Location> ContextProvider = new ContextProvider<FacilityContext, Location>(context => Load(context.ID), (context, entity) => context.ID == entity.BusinessUnitID, true);

      /// <summary>
      /// Gets a new <see cref="FacilityContext"/> for this location.
      /// </summary>
      /// <returns>
      /// A <see cref="FacilityContext" /> for the <see cref="BusinessUnit.BusinessUnitID"/> of this location.
      /// </returns>
      public FacilityContext Context
      {
         // Each read builds a new context, and it throws if BusinessUnitID is zero.
         get { return new FacilityContext(BusinessUnitID); }
      }
      #endregion Context Management
   }
}
