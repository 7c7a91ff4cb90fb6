namespace GALRALIX.LordaLin.SingleMalt.Validation
{
    using System.Collections.Generic;

    /// <summary>
    /// An object that is capable of checking its state for validity.
    /// </summary>
    public interface IValidating
    {
        /// <summary>
        /// Gets a value indicating whether the current state of the instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if the object properties are valid; otherwise <c>false</c>.
        /// </value>
        bool IsValid
        {
            // Implementations judge the current state each time this is read, so the result can
            // change after any property is set.
            get;
        }

        /// <summary>
        /// Gets all validation rules that apply to this instance.
        /// </summary>
        /// <value>The rules on the object, if any.</value>
        IEnumerable<Rule> Rules
        {
            get;
        }
    }
}
