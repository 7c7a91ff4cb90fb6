namespace PELRETO.FENVAREN.Customers
{
   using System;
   using GALRALIX.LordaLin.SingleMalt.Containment;
   using PELRETO.FENVAREN.Customers.Data;

   /// <summary>
   /// Declares a context within which some calls must be made such as <see cref="Person.PasswordIsValid"/>.
   /// </summary>
   public sealed class FacilityContext : Context
   {
      /// <summary>
      /// The facility identifier.
      /// </summary>
      private readonly Int32 _id;

      /// <summary>
      /// Initializes a new instance of the <see cref="FacilityContext"/> class.
      /// </summary>
      /// <param name="id">The facility business unit identifier. This must not be zero.</param>
      /// <exception cref="ArgumentOutOfRangeException"><paramref name="id"/> is zero.</exception>
      internal FacilityContext(Int32 id)
      {
         // Zero is rejected because it is reserved to mean "no facility". CurrentID enforces the
         // same rule for the session value.
         if (id == 0)
            throw new ArgumentOutOfRangeException("id", "The facility business unit identifier must not be zero.");

         _id = id;
      }

      #region Properties

      /// <summary>
      /// Gets the facility business unit identifier. This is never zero.
      /// </summary>
      /// <value>
      /// The facility business unit identifier.
      /// </value>
      public Int32 ID { get { return _id; } }

      /// <summary>
      /// Gets the current <see cref="Location.BusinessUnitID"/> of type int? (Nullable(of Int32))
      /// </summary>
      /// <value>
      /// The <see cref="Location.BusinessUnitID"/> of type int? (Nullable(of Int32))
      /// </value>
      /// <exception cref="InvalidOperationException">The facility identifier must not be zero.</exception>
      private static Int32? CurrentID
      {
         get
         {
            // A missing session entry gives null, which means there is no current facility. It is
            // not an error.
            var result = SessionContext.GetItem<Int32?>("FacilityID");

            // A stored zero counts as corrupt session state and throws, so it is never treated as
            // a real facility.
            if (result.HasValue && result.Value == 0)
               throw new InvalidOperationException("The facility identifier must not be zero.");

            return result;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this instance is the current <see cref="FacilityContext.ID" />.
      /// </summary>
      /// <value>
      ///   <c>True</c> if this instance is current; otherwise, <c>false</c>.
      /// </value>
      protected override Boolean IsCurrent
      {
         // The session is read twice here, and each read can throw if the stored identifier is
         // zero.
         get { return ID == CurrentID && CurrentID.HasValue; }
      }

      /// <summary>Gets the current <see cref="Context"/>.</summary>
      /// <value>The current <see cref="FacilityContext"/>.</value>
      public static FacilityContext Current
      {
         get
         {
            // The identifier is checked on the first read, but the session is read again for the
            // constructor. The constructor then throws on zero.
            var identifier = CurrentID;
            return identifier.HasValue ? new FacilityContext(CurrentID.Value) : null;
         }
      }
      #endregion Properties
   }
}
