namespace PELRETO.FENVAREN.Customers
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;
   using GALRALIX.LordaLin.SingleMalt.Validation;
   using PELRETO.FENVAREN.Customers.Data;

   /// <summary>
   /// Provides an implementation of a <see cref="BusinessUnit"/> with <see cref="Type"/>
   /// <see cref="Type_Code.Chain"/>. This is quite similar to both <see cref="User.Location">Location</see> and
   /// <see cref="User.Person">Person</see>, but there are no "business unit" constraints. That is, there is no way to
   /// have a chain "contained" by any available <see cref="User.BusinessUnit">BusinessUnit</see>. For example, a
   /// chain may contain a location, but there is no way to have a chain (directly) contained by the root of the
   /// business hierarchy.
   /// </summary>
   [Serializable]
   public sealed class Chain : BusinessUnit, IValidating
   {
      /// <summary>
      /// These are the "user-facing" types of chains. The FENVAREN database includes many more <c>BusinessUnitTypeID</c>
      /// values.
      /// </summary>
      /// <remarks>
      /// Please keep this enumerated type "aligned" with the database table,
      /// <b><c>BusinessUnitType</c></b>.
      /// </remarks>
      public enum Type_Code : byte
      {
#pragma warning disable 1591

         // ReSharper disable InconsistentNaming
         // These are constants for the builder, and so they must have FXCop and Resharper warnings suppressed.
         Customer = 0,
         /// <summary>
         /// These numeric values are cast straight from the ChainTypeID column, so renumbering them
         /// changes how stored chains are read.
         /// </summary>
         Demo = 1,
         Internal = 2,
         Test = 3
         // ReSharper restore InconsistentNaming
#pragma warning restore 1591
      }

      /// <summary>
      /// The additional <i>chain</i> attributes to this <see cref="BusinessUnit"/>.
      /// </summary>
      private readonly PELRETO.FENVAREN.Customers.Data.Chain _fields;

      /// <summary>
      /// Initializes a new instance of the <see cref="Chain"/> class which basically wraps the
      /// <see cref="T:PELRETO.FENVAREN.Customers.Data.Chain"/> data in "user" terms and adds custom checks and validation.
      /// </summary>
      /// <param name="fields">The data from the <b>Chain</b> table.</param>
      /// <param name="buFields">The data from the <b>BusinessUnit</b> table.</param>
      internal Chain(PELRETO.FENVAREN.Customers.Data.Chain fields, PELRETO.FENVAREN.Customers.Data.BusinessUnit buFields)
         : base(buFields, null)
      {
         // The base class gets a null parent because a chain is never contained by another
         // business unit.
         _fields = fields;
      }

      #region Properties
      /// <summary>
      /// Gets the type of this <see cref="BusinessUnit"/>.
      /// </summary>
      /// <value>
      /// A <see cref="Chain.Type_Code"/>.
      /// </value>
      [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
      public new Chain.Type_Code Type { get { return (Chain.Type_Code)_fields.ChainTypeID; } }

      /// <summary>
      /// Gets the five character Platinum identifier.
      /// </summary>
      /// <value>
      /// The PLT.
      /// </value>
      public String PLT { get { return _fields.ChainPlt; } }

      /// <summary>
      /// Gets a value indicating whether this group of businesses has divisions.
      /// </summary>
      /// <value>
      ///   <c>True</c> if this instance has divisions; otherwise, <c>false</c>.
      /// </value>
      public Boolean HasDivisions { get { return _fields.HasDivisions; } }

      /// <summary>
      /// Gets a value indicating whether this group of businesses has regions. This implies there are divisions.
      /// </summary>
      /// <value>
      ///   <c>True</c> if this instance has regions; otherwise, <c>false</c>.
      /// </value>
      public Boolean HasRegions { get { return _fields.HasRegions; } }

      /// <summary>
      /// Gets the custom alias for a division instance.
      /// </summary>
      /// <value>
      /// The name of an entity in the division level of this group of businesses.
      /// </value>
      public String DivisionTypeName { get { return _fields.CustomDivisionTypeName; } }

      /// <summary>
      /// Gets the custom alias for a region instance.
      /// </summary>
      /// <value>
      /// The name of an entity in the region level of this group of businesses.
      /// </value>
      public String RegionTypeName { get { return _fields.CustomRegionTypeName; } }

      /// <summary>
      /// Gets the customer service representative identifier.
      /// </summary>
      /// <value>
      /// The person identifier of the person who services these businesses.
      /// </value>
      public Int32? CustomerServiceRepID
      {
         get { return _fields.CustomerServiceSpecialistID; }
      }

      /// <summary>
      /// Gets the sales representative identifier.
      /// </summary>
      /// <value>
      /// The person identifier of the person who sells to these businesses.
      /// </value>
      public Int32? SalesRepID
      {
         get { return _fields.SalesSpecialistID; }
      }
      #endregion Properties

      #region IValidating Members
      /// <summary>
      /// The validation manager.
      /// </summary>
      private IValidating _validationManager;

      /// <summary>
      /// Gets the validation manager.
      /// </summary>
      /// <value>The validation manager.</value>
      private IValidating ValidationManager
      {
         get
         {
            // The rules are built once, on first use, and then cached for this instance. Each rule
            // names the properties it covers so that failures can be tied to those fields.
            return _validationManager
                   ?? (_validationManager =
                       new ValidationManager(
                          new Rule(this, "The PLT must not be blank.", PltMustNotBeBlank, "PLT"),
                          new Rule(this, "The PLT must be exactly five characters.", PltMustBeExactlyFiveCharacters, "PLT"),
                          new Rule(this, "Regions require divisions.", RegionsRequireDivisions, "HasDivisions", "HasRegions"),
                          new Rule(this, "A custom alias for divisions requires divisions to be enabled.", DivisionTypeNameRequiresDivisions, "HasDivisions", "DivisionTypeName"),
                          new Rule(this, "A custom alias for regions requires regions to be enabled.", RegionTypeNameRequiresRegions, "HasRegions", "RegionTypeName"),
                          new Rule(this, "The customer service representative identifier must not be zero.", CustomerServiceRepIsRequired, "CustomerServiceRepID"),
                          new Rule(this, "The sales representative identifier must not be zero.", SalesRepIsRequired, "SalesRepID")
                          ));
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
         // Base-class rules come first, and this chain's own rules follow them.
         get { return base.ValidationManager.Rules.Concat(ValidationManager.Rules); }
      }
      #endregion IValidating Members

      #region Rules
      /// <summary>Returns a value indicating whether the <see cref="PLT"/> is not blank.</summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      private Boolean PltMustNotBeBlank()
      {
         // Only trailing whitespace is ignored, so a PLT made up entirely of spaces counts as
         // blank.
         return PLT != null && PLT.TrimEnd().Length > 0;
      }

      /// <summary>Returns a value indicating whether the trimmed <see cref="PLT"/> is exactly five characters.</summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>The PLT is required to be exactly five characters.</remarks>
      private Boolean PltMustBeExactlyFiveCharacters()
      {
         // This rule checks blankness first, so it never dereferences a null PLT. A blank PLT
         // breaks both rules. Leading and trailing spaces are trimmed before counting, so "AB12 "
         // has only 4 characters after trimming and fails.
         return PltMustNotBeBlank() && (PLT.Trim().Length == 5);
      }

      /// <summary>Returns a value indicating whether the instance does not have regions or has divisions enabled.</summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>Regions require divisions.</remarks>
      private Boolean RegionsRequireDivisions()
      {
         // The only invalid combination is regions without divisions. For example, HasRegions true
         // with HasDivisions false fails.
         return HasDivisions || !HasRegions;
      }

      /// <summary>
      /// Returns a value indicating whether the custom division level name is either null or divisions are enabled.
      /// </summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>A custom divisions alias requires divisions to be enabled.</remarks>
      private Boolean DivisionTypeNameRequiresDivisions()
      {
         // An empty alias still counts as an alias. Only null is allowed when divisions are off.
         return HasDivisions || DivisionTypeName == null;
      }

      /// <summary>
      /// Returns a value indicating whether the custom region level name is either null or regions are enabled.
      /// </summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>A custom regions alias requires regions to be enabled.</remarks>
      private Boolean RegionTypeNameRequiresRegions()
      {
         return HasRegions || RegionTypeName == null;
      }

      /// <summary>
      /// Returns a value indicating whether the customer service representative identifier is not zero or is null.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>The customer service representative identifier must not be zero.</remarks>
      private Boolean CustomerServiceRepIsRequired()
      {
         var value = CustomerServiceRepID;
         // Null means no representative is assigned, and that passes. Only an explicit zero fails
         // this rule.
         return value != 0 || !value.HasValue;
      }

      /// <summary>
      /// Returns a value indicating whether the sales representative identifier is not zero or is null.
      /// </summary>
      /// <returns>
      ///   <c>true</c> if the method is valid; otherwise, <c>false</c>.
      /// </returns>
      /// <remarks>The sales representative identifier must not be zero.</remarks>
      private Boolean SalesRepIsRequired()
      {
         var value = SalesRepID;
         // Null is allowed here as well, and only a value of zero fails the rule.
         return value != 0 || !value.HasValue;
      }
      #endregion Rules
   }
}
