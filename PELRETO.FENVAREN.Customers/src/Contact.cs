namespace PELRETO.FENVAREN.Customers
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;
   using GALRALIX.LordaLin.SingleMalt.Persistence;
   using PELRETO.FENVAREN.Customers.Data;

   /// <summary>
   /// Provides a facade for accessing Customers contact functionality.
   /// </summary>
   public static class Contact
   {

      /// <summary>
      /// Loads the Dashboard level of the breadcrumb widget and reports the overdue task instances.
      /// </summary>
      /// <param name="businessUnitID">The business unit identifier of the parent. This may be null.</param>
      /// <param name="overdueTaskInstanceCount">An out parameter indicating the number of overdue task instances.</param>
      /// <param name="overdueRegulatoryTICount">An out parameter indicating the number of overdue task instances that have a regulatory occurrence.</param>
      /// <param name="isMobile">A value indicating whether this call is for the mobile view or not.
      /// This is optional, and it defaults to <c>false</c>.</param>
      /// <returns>An enumerable list of businesses available at the Dashboard level.</returns>
      public static IEnumerable<BusinessUnit> LoadDashboard(Int32? businessUnitID, out Int32? overdueTaskInstanceCount, out Int32? overdueRegulatoryTICount, Boolean isMobile = false)
      {
         // The private overload may replace businessUnitID with the parent identifier the
         // persistence layer reports, but this overload does not pass that value on to its caller.
         var businessUnits = LoadDashboard(ref businessUnitID, isMobile);

         // Overdue totals are only reported below the chain level. A null, empty or chain-level
         // result gives null counts, not zero, so callers can tell "not applicable" apart from
         // "none overdue".
         if (businessUnits != null && businessUnits.Any() && businessUnits.First().Type != BusinessUnit.Type_Code.Chain)
         {
            // The sum runs over every child, so each business unit's count adds into the total
            // exactly once, e.g. counts 2, 0 and 5 give 7.
            overdueTaskInstanceCount = businessUnits.Sum(bu => bu.OverdueTaskInstanceCount);
            overdueRegulatoryTICount = businessUnits.Sum(bu => bu.OverdueRegulatoryTICount);
         }
         else
         {
            // Both out parameters must be assigned on every path, and null here means the counts
            // are not meaningful at this level.
            overdueTaskInstanceCount = overdueRegulatoryTICount = null;
         }

         return businessUnits;
      }

      /// <summary>
      /// Loads the Dashboard level of the breadcrumb widget for the mobile view and reports the overdue task instances.
      /// </summary>
      /// <param name="personID">This is ignored.</param>
      /// <param name="businessUnitID">The business unit identifier of the parent. This may be null.</param>
      /// <param name="overdueTaskInstanceCount">An out parameter indicating the number of overdue task instances.</param>
      /// <param name="overdueRegulatoryTICount">An out parameter indicating the number of overdue task instances that have a regulatory occurrence.</param>
      /// <returns>An enumerable list of businesses available at the Dashboard level.</returns>
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "personID", Justification = "This method is obsolete.")]
      [Obsolete("Use the overload without the personID parameter.")]
      public static IEnumerable<BusinessUnit> LoadDashboard(Int32 personID, Int32? businessUnitID, out Int32? overdueTaskInstanceCount, out Int32? overdueRegulatoryTICount)
      {
         // The obsolete overload always asks for the mobile view, which keeps the behaviour of its
         // earlier mobile-only callers.
         return LoadDashboard(businessUnitID, out overdueTaskInstanceCount, out overdueRegulatoryTICount, true);
      }

      /// <summary>
      /// The identifier for the "Other" person. This is used for internal notes, which <b>must</b> specify a
      /// <see cref="Note.CreatorID"/> or <see cref="Note.ModifierID"/>.
      /// </summary>
      /// <value>9999999</value>
      public const Int32 OtherPersonID = 9999999;

      /// <summary>
      /// The identifier for a nonexistent person. This may be used when a <see cref="Note"/> needs a creator, but it
      /// is not known whether the <see cref="ContactContext.PersonID"/> is an actual person in the
      /// <see cref="Person"/> table. For example, this occurs from the Mobile site where there is no security
      /// authentication.
      /// </summary>
      /// <remarks>
      /// <para/>Another option is to invent a <i>Nobody</i> person in the <see cref="Person"/> table and specify that
      /// person's identifier when the person is not readily available to the business logic code.
      /// </remarks>
      /// <value>Null</value>
      [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate")]
      public static readonly Int32? NobodyPersonID = null;

      /// <summary>
      /// Loads the <see cref="BusinessUnit"/>s to display on the Dashboard page of the breadcrumb widget. 
      /// </summary>
      /// <param name="businessUnitID">The business unit identifier of the parent. This may be null.</param>
      /// <param name="isMobile">
      /// This is a <see cref="Nullable{T}"/> of type <see cref="Boolean"/> and it may be null. A value indicating whether this call is for the mobile view or not.
      /// </param>
      /// <returns>An enumerable list of businesses available at the Dashboard level.</returns>
      private static IEnumerable<BusinessUnit> LoadDashboard(ref Int32? businessUnitID, Boolean? isMobile)
      {
         // The options object is used in both directions. It carries IsMobile into the load and
         // carries ParentBusinessUnitID back out of it, so the same instance must be read after
         // LoadSet.
         var persistenceOptions = new PersistenceOptions { { "IsMobile", isMobile } };
         // A null businessUnitID is passed straight to the criteria, which means "load from the
         // top of the hierarchy".
         var children = PersistenceManager<BusinessUnit>.LoadSet<Data.BusinessUnit.FromParentCriteria>(new Data.BusinessUnit.FromParentCriteria(businessUnitID),
                                                                                                  persistenceOptions);

         // The caller's businessUnitID is overwritten by reference with the parent identifier
         // resolved during the load. This read must stay after LoadSet, because the value exists
         // only once the load has run.
         persistenceOptions.Get("ParentBusinessUnitID", out businessUnitID);
         return children;
      }

      /// <summary>
      /// Loads the Dashboard level of the breadcrumb widget.
      /// </summary>
      /// <param name="businessUnitID">The business unit identifier of the parent. This may be null.</param>
      /// <param name="personID">
      /// This value <b>must not</b> be null! The identifier of the
      /// <see cref="Person"/> who is "looking over the shoulder" so that the Business Units are restricted by this
      /// person's <see cref="ContactContext.Security" />.<c>IsAdmin</c> attribute and
      /// <see cref="PELRETO.FENVAREN.Customers.Data.BusinessUnit_Person.IsPrimary">BusinessUnit_Person.IsPrimary flag</see>.
      /// </param>
      /// <param name="breadcrumbs">The breadcrumbs that were loaded.</param>
      /// <param name="initialLevel">The <see cref="BusinessUnit.Type_Code"/> to display. This may be overwritten if there is only a single BU to display one level
      /// below it.</param>
      /// <param name="parentBusinessUnit">This is the most recently loaded business unit.</param>
      /// <param name="autoSelectLocation">The <see cref="BusinessUnit.BusinessUnitID"/> that should be automatically
      /// drilled down into. This returns <c>null</c> except when a single business unit is loaded and it's a
      /// location.</param>
      /// <returns>An enumerable list of businesses available to <paramref name="personID"/> at the
      /// <paramref name="initialLevel"/>.</returns>
      [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "personID", Justification = "This method is obsolete.")]
      [Obsolete("Use the overload without the personID parameter.")]
      public static IEnumerable<BusinessUnit> LoadDashboard(Int32 personID, Int32? businessUnitID, ref BusinessUnit.Type_Code? initialLevel, out BusinessUnit parentBusinessUnit, out IEnumerable<IBusinessUnitBreadcrumb> breadcrumbs, out Int32? autoSelectLocation)
      {
         return LoadDashboard(businessUnitID, ref initialLevel, out parentBusinessUnit, out breadcrumbs,
                              out autoSelectLocation);
      }

      /// <summary>
      /// Loads the Dashboard level of the breadcrumb widget.
      /// </summary>
      /// <param name="businessUnitID">The business unit identifier of the parent. This may be null.</param>
      /// <param name="breadcrumbs">The breadcrumbs that were loaded.</param>
      /// <param name="initialLevel">The <see cref="BusinessUnit.Type_Code"/> to display. This may be overwritten if there is only a single BU to display one level
      /// below it.</param>
      /// <param name="parentBusinessUnit">This is the most recently loaded business unit.</param>
      /// <param name="autoSelectLocation">The <see cref="BusinessUnit.BusinessUnitID"/> that should be automatically
      /// drilled down into. This returns <c>null</c> except when a single business unit is loaded and it's a
      /// location.</param>
      /// <param name="isMobile">A <see cref="Boolean"/> value indicating whether this call is for the mobile view or not. This is optional, but recommended to be set to a value.</param>
      /// <returns>An enumerable list of businesses available to the
      /// <paramref name="initialLevel"/>.</returns>
      public static IEnumerable<BusinessUnit> LoadDashboard(Int32? businessUnitID, ref BusinessUnit.Type_Code? initialLevel, out BusinessUnit parentBusinessUnit, out IEnumerable<IBusinessUnitBreadcrumb> breadcrumbs, out Int32? autoSelectLocation, Boolean? isMobile = null)
      {
         // The identifier is kept as the caller passed it, because the next call may replace
         // businessUnitID with the resolved parent. The breadcrumbs need the original value.
         var originally = businessUnitID;

         // From here on, businessUnitID holds the parent identifier resolved by the load, not the
         // value the caller passed.
         var children = LoadDashboard(ref businessUnitID, isMobile);

         // The parent is loaded from the resolved identifier, so it can differ from the business
         // unit the caller asked for.
         parentBusinessUnit = BusinessUnit.Load(businessUnitID, isMobile);

         // A location is auto-selected only when it is the single child. With zero children,
         // several children, or a single child of another type, the result is null.
         autoSelectLocation = (children.Count() == 1 && children.First().Type == BusinessUnit.Type_Code.Location) ? (Int32?)children.First().BusinessUnitID : null;

         // Build the breadcrumbs
         breadcrumbs = BusinessUnit.GetBreadcrumbs(originally, parentBusinessUnit,
                                                   ref initialLevel, children);

         // children comes from the persistence layer and is enumerated several times above, with
         // Count and First. It is returned as it is.
         return children;
      }
   }
}
