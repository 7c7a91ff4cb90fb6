using System;
using System.Collections.Generic;
using System.Linq;
using GALRALIX.LordaLin.SingleMalt.Containment;
using PELRETO.FENVAREN.Equipment.Data;
using CustomAttributeData = PELRETO.FENVAREN.Equipment.Data.CustomAttribute;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    ///     Defines a type of asset attribute there may be.
    /// </summary>
    [Serializable]
    internal class CustomAttribute : ICustomAttribute
    {
        private readonly CustomAttributeData _fields;
        private readonly IList<CustomAttributeOption> _options;

        /// <summary>
        /// Both constructors funnel here; the options are copied into a new list, so later changes
        /// to the source sequence do not affect this attribute.
        /// </summary>
        private CustomAttribute(CustomAttributeData fields, IEnumerable<CustomAttributeOption> options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            _fields = fields;
            _options = options.ToList();
        }

        /// <summary>
        /// Shares the source's fields and option list with the new instance, which lets a derived
        /// attribute expose the same definition it was built from.
        /// </summary>
        protected CustomAttribute(CustomAttribute source)
            : this(EnsureNotNull(source)._fields, EnsureNotNull(source)._options)
        {
        }

        /// <summary>
        /// Helper usable inside constructor initializers, where a null check cannot be written as a
        /// statement before the base call.
        /// </summary>
        protected static T EnsureNotNull<T>(T value) where T : class
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return value;
        }

        /// <summary>
        /// Builds an attribute with default fields and no options, so every identifier reads as
        /// zero and Options is empty.
        /// </summary>
        protected static CustomAttribute CreateDummy()
        {
            return new CustomAttribute(default(CustomAttributeData), new CustomAttributeOption[0]);
        }

        internal int ID
        {
            get { return _fields.CustomAttributeID; }
        }

        internal int MasterCategoryID
        {
            get { return _fields.MasterCategoryID; }
        }

        /// <summary>
        ///     Gets the master category with which the attribute is associated.
        /// </summary>
        public MasterCategory MasterCategory
        {
            get { return MasterCategory.FromID(MasterCategoryID); }
        }

        private byte CustomAttributeTypeID
        {
            get { return _fields.CustomAttributeTypeID; }
        }

        /// <summary>
        ///     Gets the type of value associated to the attribute.
        /// </summary>
        public CustomAttributeType CustomAttributeType
        {
            get { return CustomAttributeType.FromID(CustomAttributeTypeID); }
        }

        /// <summary>
        ///     Gets the name of the attribute.
        /// </summary>
        public string Name
        {
            get { return _fields.Name; }
        }

        /// <summary>
        ///     Gets the width, measured in character cells, of the text box representing the attribute, as needed.
        /// </summary>
        public Int16? CharacterWidth
        {
            get { return _fields.CharacterWidth; }
        }

        /// <summary>
        ///     Gets the height, measured in character lines, of the text box representing the attribute, as needed.
        /// </summary>
        public Int16? CharacterHeight
        {
            get { return _fields.CharacterHeight; }
        }

        /// <summary>
        ///     Gets the maximum possible length, as specified by the attribute definition, of the attribute value.
        /// </summary>
        /// <remarks>
        ///     That value may be bounded internally by the type of the attribute.
        /// </remarks>
        public Int16? MaxLength
        {
            get { return _fields.MaxLength; }
        }

        /// <summary>
        ///     Gets the set of possible values for the attribute.
        /// </summary>
        public IEnumerable<string> Options
        {
            // Deferred projection: the values are read from the option list each time this is
            // enumerated.
            get { return _options.Select(o => o.Value); }
        }

        /// <summary>
        ///     Gets the default value for the attribute.
        /// </summary>
        public string DefaultValue
        {
            // CustomAttributeOption is a struct; with no option flagged as default, FirstOrDefault
            // gives the default option, whose Value is null.
            get { return _options.FirstOrDefault(o => o.IsDefault).Value; }
        }

        /// <summary>
        /// Only the per-asset attribute carries a value, so the definition refuses both reads and
        /// writes.
        /// </summary>
        string ICustomAttribute.Value
        {
            get { throw new NotSupportedException("Custom attribute values are set per-asset."); }
            set { throw new NotSupportedException("Custom attribute values are set per-asset."); }
        }

        /// <summary>
        /// Replaces the lookup used by FromID for the current operation context; a duplicate
        /// attribute ID across categories makes ToDictionary throw.
        /// </summary>
        internal static void RebuildCache(ICollection<MasterCategory> masterCategories)
        {
            if (masterCategories == null)
                throw new ArgumentNullException("masterCategories");

            OperationContext<Dictionary<int, CustomAttribute>>.Item =
                masterCategories.SelectMany(mc => mc.CustomAttributes).ToDictionary(ca => ca.ID);
        }

        /// <summary>
        /// Returns null for an unknown ID; RebuildCache must run first in the same context so the
        /// dictionary exists.
        /// </summary>
        internal static CustomAttribute FromID(int id)
        {
            CustomAttribute attr;
            return OperationContext<Dictionary<int, CustomAttribute>>.Item.TryGetValue(id, out attr) ? attr : null;
        }

        /// <summary>
        /// Attribute types are assembled first so CustomAttributeType lookups work for the
        /// attributes built here.
        /// </summary>
        internal static IEnumerable<CustomAttribute> Assemble()
        {
            CustomAttributeType.Assemble();

            return Repository<CustomAttributeData>.Select(a => new CustomAttribute(a,
                                                                                   Repository<CustomAttributeOption>.Where(
                                                                                       o =>
                                                                                       o.CustomAttributeID ==
                                                                                       a.CustomAttributeID)));
        }
    }
}
