/*
 * Declares the members a custom attribute on assets exposes: its type and name, an editable value,
 * optional display size and length limit, a list of options and a default value.
 */
using System;
using System.Collections.Generic;

namespace PELRETO.FENVAREN.Equipment
{
    /// <summary>
    /// Represents a custom attribute configured on <see cref="IAsset"/>s in the system.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Naming",
        "CA1711:IdentifiersShouldNotHaveIncorrectSuffix",
        Justification = "Custom attributes are a FENVAREN business entity distinct from the System.Attribute class in the BCL.")]
    public interface ICustomAttribute
    {
        CustomAttributeType CustomAttributeType { get; }
        String Name { get; }
        /// <summary>
        /// Value is the only member with a setter, so callers can change it but nothing else.
        /// </summary>
        String Value { get; set; }
        /// <summary>
        /// CharacterWidth, CharacterHeight and MaxLength are nullable, so an implementation may
        /// leave any of them without a value.
        /// </summary>
        Int16? CharacterWidth { get; }
        Int16? CharacterHeight { get; }
        Int16? MaxLength { get; }
        IEnumerable<String> Options { get; }
        String DefaultValue { get; }
    }
}
