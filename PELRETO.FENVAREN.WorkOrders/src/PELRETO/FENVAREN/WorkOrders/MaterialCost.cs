using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELRETO.FENVAREN.WorkOrders.Data;
using GALRALIX.LordaLin.SingleMalt.Containment;
using GALRALIX.LordaLin.SingleMalt.Lifetime;

namespace PELRETO.FENVAREN.WorkOrders
{
    /// <summary>
    /// Represnts a declared material cost for a work order.
    /// </summary>
    /// <seealso cref="WorkOrder.MaterialCosts" />
    [Serializable]
    public sealed class MaterialCost : IStateful, IEquatable<MaterialCost>, IComparable<MaterialCost>, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of <see cref="MaterialCost" />.
        /// </summary>
        /// <param name="fields">The fields repository model that is underneath this business model class.</param>
        internal MaterialCost(TicketMaterialCost fields)
        {
            _fields = fields;
        }

        /// <summary>
        /// Not readonly, because ReplaceIdentifiers swaps in a rebuilt record that carries the new
        /// ticket and facility identifiers.
        /// </summary>
        private TicketMaterialCost _fields;

        /// <summary>
        /// Gets the identifier of the <see cref="TicketMaterialCost" /> that this business
        /// object represents.
        /// </summary>
        /// <value>The <see cref="TicketMaterialCost.MaterialCostID" /> of the <see cref="Fields" />.</value>
        public int? MaterialCostID { get { return _fields.MaterialCostID; } }

        /// <summary>
        /// Gets or sets a human-readable title for the declared cost.
        /// </summary>
        /// <value>The value of <see cref="TicketMaterialCost.Title" /> as held by the <see cref="Fields" />.</value>
        public string Title { get { return _fields.Title; } set { _fields.Title = value; } }

        /// <summary>
        /// Gets or sets the declared monetary cost of materials.
        /// </summary>
        /// <value>The value of <see cref="TicketMaterialCost.Cost" /> as held by the <see cref="Fields" />.</value>
        public decimal Cost { get { return _fields.Cost; } set { _fields.Cost = value; } }

        /// <summary>
        /// Gets the identifier of the <see cref="WorkOrders.WorkOrder" /> to which this
        /// material cost is associated.
        /// </summary>
        /// <value>The <see cref="TicketMaterialCost.WorkOrderID" /> of the <see cref="Fields" />.</value>
        public int? WorkOrderID { get { return _fields.WorkOrderID; } }

        /// <summary>
        /// Deserializes <see cref="MaterialCost" /> instances as they're encoded into a given <paramref name="form" />.
        /// </summary>
        /// <param name="form">A <see cref="NameValueCollection"/> containing the serialized form values.</param>
        /// <returns>
        /// An <see cref="IEnumerable{MaterialCost}" /> containing models of material costs that were
        /// posted from a form.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="form" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="FormatException">
        /// <para><paramref name="form" /> contained material cost fields that were partially populated.</para>
        /// - or -
        /// <para><paramref name="form" /> contained a material cost ID field with a ill-formed or invalid value.</para>
        /// - or -
        /// <para><paramref name="form" /> contained a non-numeric representation of a material cost.</para>
        /// </exception>
        /// <seealso cref="WorkOrder.MaterialCosts" />
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static IEnumerable<MaterialCost> Deserialize(NameValueCollection form)
        {
            // Rows are read from keys shaped like "uiMaterialCost_2_Cost". If Title and Cost are
            // both blank or only whitespace, the row is skipped without error, so a form with no
            // entered rows gives an empty list. The costs returned carry ticket and facility 0
            // until ReplaceIdentifiers is called.
            int dummy;
            if (form == null) throw new ArgumentNullException("form");
            var ret = new List<MaterialCost>();

            // Extract name/value pairs from the form which pertain to material cost infomration.
            // We do this by filtering the collection of keys based on this sequence and format:
            //
            // uiMaterialCost (first segment)
            // 0              (second segment; index within this particular working group)
            // <...>          (third segment; field identifier)
            var fields = from k in form.Cast<string>()
                         where null != k
                         select new { Key = k, Segments = k.Split('_') } into ks
                         where ks.Segments.Length == 3 && ks.Segments[0] == "uiMaterialCost" &&
                             int.TryParse(ks.Segments[1], NumberStyles.Any, CultureInfo.InvariantCulture, out dummy)
                         select new {
                             // The index is any integer and need not start at zero or be
                             // contiguous. A key with more or fewer than two underscores fails the
                             // length check and is ignored.
                             Index = int.Parse(ks.Segments[1], CultureInfo.InvariantCulture),
                             FieldName = ks.Segments[2], FormKey = ks.Key};

            // Now we group each result set by their index. Each index equates to a row in the HTML UI
            // presumably...
            foreach (var rowK in fields.GroupBy(f => f.Index))
            {
                // Before the index coordinates, let's compare this row to the greater collection
                // and ensure that the field identifier for MaterialCostID is present. If it is,
                // then extract the value of the form as the row coordinate number.
                var materialCostFD = rowK.SingleOrDefault(fi => fi.FieldName == "MaterialCostID");
                // Groups come out in the order their first key appears in the form, not sorted by
                // index. If a row names the same field twice, for example "uiMaterialCost_0_Title"
                // and "uiMaterialCost_00_Title", SingleOrDefault throws InvalidOperationException
                // rather than FormatException.
                int? materialCostID = null;
                if (null != materialCostFD)
                {
                    int costID;
                    // This parse uses the current culture and integer style, unlike the invariant
                    // parse of the row index. Only zero is rejected, so negative identifiers pass.
                    if (!int.TryParse(form[materialCostFD.FormKey], out costID))
                        throw new FormatException("The material cost identifier on row #" + rowK.Key +
                            " is not an integer.");
                    if (0 == costID)
                        throw new FormatException("The material cost identifier on row #" + rowK.Key +
                            " is invalid.");
                    materialCostID = costID;
                }

                // Scan for the Title and Cost fields.
                var titleFD = rowK.SingleOrDefault(fi => fi.FieldName == "Title");
                // The Title and Cost keys must both be present even when their values are empty. A
                // missing key is an error, while a present but blank pair only skips the row.
                if (null == titleFD)
                    throw new FormatException("The title field on material cost row #" + rowK.Key + " is missing.");
                var costFD = rowK.SingleOrDefault(fi => fi.FieldName == "Cost");
                if (null == costFD)
                    throw new FormatException("The cost field on material cost row #" + rowK.Key + " is missing.");

                // Siphon the values which were declared in the form and perform checks.
                var title = form[titleFD.FormKey];
                var cost = form[costFD.FormKey];
                // A row counts as entered when either value has non-whitespace text, and from then
                // on both are required.
                if ((null != title && title.Trim() != string.Empty) ||
                    (null != cost && cost.Trim() != string.Empty))
                {
                    if ((null == title || title.Trim() == string.Empty) ||
                        (null == cost || cost.Trim() == string.Empty))
                        throw new FormatException("Material cost row #" + rowK.Key + " is only partially complete.");
                    decimal costValue;
                    // Parsed with the current culture, so the decimal separator follows the device
                    // settings.
                    if (!decimal.TryParse(cost, out costValue))
                        throw new FormatException("The cost on material cost row #" + rowK.Key + " is non-numeric.");
                    // Arguments are ticket, facility, identifier, title, cost. A row without a
                    // MaterialCostID key gets an offline identifier.
                    ret.Add(new MaterialCost(new TicketMaterialCost(
                        0, 0, materialCostID.HasValue ? materialCostID.Value : OfflineIdentifier.Next(), title, costValue)));
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an instance of <see cref="IEnumerable{MaterialCost}" /> where each instance of
        /// <see cref="MaterialCost" /> is associated or authored from the <see cref="TicketMaterialCost" />
        /// fields management repository for a given <paramref name="workOrderID" />.
        /// </summary>
        /// <param name="workOrderID">The work order identifier to locate the material costs for.</param>
        /// <returns>
        /// An <see cref="IEnumerable{MaterialCost}" /> containing instances of <see cref="MaterialCost" />
        /// authored for the associated <see cref="TicketMaterialCost" /> instance for a specified
        /// <paramref name="workOrderID" />.
        /// </returns>
        /// <seealso cref="WorkOrder.MaterialCosts" />
        /// <seealso cref="Repository{TicketMaterialCost}" />
        internal static IEnumerable<MaterialCost> ConstructFromWorkOrderID(int? workOrderID)
        {
            // Deferred query: each enumeration wraps the records in new MaterialCost instances.
            // These match earlier wrappers by identifier, not by reference.
            return from mc in Repository<TicketMaterialCost>.Where(mc => mc.WorkOrderID == workOrderID)
                select new MaterialCost(mc);
        }

        IEnumerable<object> IStateful.State
        {
            // Yields the one fields record. The setter throws, so state can only be read through
            // this interface.
            get { yield return _fields; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Creates a completely <c>new</c> instance of <see cref="MaterialCost" /> for a given
        /// <paramref name="parent" /> <see cref="Ticket" />.
        /// </summary>
        /// <param name="parent">The <see cref="Ticket" /> that this material cost is being created for.</param>
        /// <returns>A <c>new</c> instance of <see cref="MaterialCost" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parent" /> is <c>null</c>.
        /// </exception>
        internal static MaterialCost Create(Ticket parent)
        {
            if (null == parent) throw new ArgumentNullException("parent");
            // Ticket and facility come from parent. The title, the zero cost and the offline
            // identifier are placeholders until edited.
            return new MaterialCost(new TicketMaterialCost(
                parent.TicketID, parent.LocationBusinessUnitID, OfflineIdentifier.Next(), "Unknown Material", 0.0M));
        }

        public bool Equals(MaterialCost other)
        {
            // Only identifiers are compared, so Title and Cost play no part. Two instances without
            // an identifier also compare equal, since null equals null.
            return null != other && other.MaterialCostID == MaterialCostID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MaterialCost);
        }

        public override int GetHashCode()
        {
            // An instance without an identifier hashes by reference; otherwise the identifier
            // itself is the hash.
            return null == MaterialCostID ? base.GetHashCode() : MaterialCostID.Value;
        }

        public override string ToString()
        {
            // Currency format in the current culture, for example "Pipe for $12.50" under en-US.
            return this.Title + " for " + this.Cost.ToString("C", CultureInfo.CurrentCulture);
        }

        object ICloneable.Clone()
        {
            return new MaterialCost(_fields);
        }

        public int CompareTo(MaterialCost other)
        {
            // Every instance sorts after null, and a missing identifier counts as zero. Example:
            // identifiers 5 and 3 give 2, so 5 sorts after 3.
            if (null == other) return int.MaxValue;
            return (MaterialCostID.HasValue ? MaterialCostID.Value : 0) -
                (other.MaterialCostID.HasValue ? other.MaterialCostID.Value : 0);
        }

        public static bool operator ==(MaterialCost lhs, MaterialCost rhs)
        {
            // ReferenceEquals avoids re-entering this operator. Two nulls are equal, and a
            // non-null lhs defers to Equals, which returns false for a null rhs.
            if (ReferenceEquals(lhs, null)) return ReferenceEquals(rhs, null);
            return lhs.Equals(rhs);
        }

        public static bool operator !=(MaterialCost lhs, MaterialCost rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(MaterialCost lhs, MaterialCost rhs)
        {
            // A null operand sorts below any instance. When both instances exist but either lacks
            // an identifier, the result is false, unlike CompareTo, which counts a missing
            // identifier as zero.
            if (ReferenceEquals(rhs, null)) return false;
            if (ReferenceEquals(lhs, null)) return true;

            return lhs.MaterialCostID < rhs.MaterialCostID && lhs.MaterialCostID != null
                && rhs.MaterialCostID != null;
        }

        public static bool operator >(MaterialCost lhs, MaterialCost rhs)
        {
            if (ReferenceEquals(lhs, null)) return false;
            if (ReferenceEquals(rhs, null)) return true;

            return lhs.MaterialCostID > rhs.MaterialCostID && lhs.MaterialCostID != null
                && rhs.MaterialCostID != null;
        }

        public static bool operator <=(MaterialCost lhs, MaterialCost rhs)
        {
            // A null lhs is less than or equal to anything, including another null.
            if (ReferenceEquals(lhs, null)) return true;
            if (ReferenceEquals(rhs, null)) return false;

            return lhs.MaterialCostID <= rhs.MaterialCostID && lhs.MaterialCostID != null
                && rhs.MaterialCostID != null;
        }

        public static bool operator >=(MaterialCost lhs, MaterialCost rhs)
        {
            // Anything, including null, is greater than or equal to a null rhs.
            if (ReferenceEquals(rhs, null)) return true;
            if (ReferenceEquals(lhs, null)) return false;

            return lhs.MaterialCostID >= rhs.MaterialCostID && lhs.MaterialCostID != null
                && rhs.MaterialCostID != null;
        }

        /// <summary>
        /// For completely <c>new</c> material costs, this method should be used to replace the
        /// negative offline identifier with new facility and ticket identifiers.
        /// </summary>
        /// <param name="facilityID">The ID of the parent work order ticket's facility.</param>
        /// <param name="ticketID">The ID of the parent work order ticket.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="facilityID" /> is zero.</para>
        /// - or -
        /// <para><paramref name="ticketID" /> is zero.</para>
        /// </exception>
        /// <returns>The <see cref="MaterialCost" /> instance, for method call chaining.</returns>
        internal MaterialCost ReplaceIdentifiers(int facilityID, int ticketID)
        {
            // Only zero is rejected; negative identifiers pass.
            if (facilityID == 0) throw new ArgumentOutOfRangeException("facilityID", facilityID,
                "The facility identifier must not be zero.");
            if (ticketID == 0) throw new ArgumentOutOfRangeException("ticketID", ticketID,
                "The ticket identifier must not be zero.");
            // The identifier, title and cost carry over unchanged; only ticket and facility take
            // the new values.
            _fields = new TicketMaterialCost(ticketID, facilityID, _fields.MaterialCostID,
                _fields.Title, _fields.Cost);
            return this;
        }
    }
}
