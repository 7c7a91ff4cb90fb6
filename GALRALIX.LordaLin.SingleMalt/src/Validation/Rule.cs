/*
 * Caches the result of a boolean check that is tied to an entity, and re-runs it when the entity
 * reports that a relevant property changed. A relevant property is one named in the dependent
 * list, compared case-insensitively, or a null or empty name, which stands for all properties. The
 * result is kept in IsValid, which raises its own change notification only when the value flips,
 * so listeners see transitions rather than every evaluation.
 */
namespace GALRALIX.LordaLin.SingleMalt.Validation
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public sealed class Rule : INotifyPropertyChanged
    {
        private static readonly string[] EmptyStringArray = new string[0];

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification="This is for future use.")]
        private readonly string _description;
        private readonly Func<bool> _implementation;
        private readonly string[] _dependentProperties;

        private bool _isValid;

        public Rule(INotifyPropertyChanged entity, string description, Func<bool> implementation, params string[] dependentProperties)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            if (description == null)
                throw new ArgumentNullException("description");
            if (description.Length == 0)
                throw new ArgumentException("The description must not be blank.", "description");
            if (implementation == null)
                throw new ArgumentNullException("implementation");

            _description = description;
            _implementation = implementation;
            // A null params array becomes empty so the Contains check below never sees null; such
            // a rule then re-evaluates only on null or empty property names.
            _dependentProperties = dependentProperties ?? EmptyStringArray;
            // The entity's event now references this rule, so the rule receives notifications for
            // as long as the entity raises them.
            entity.PropertyChanged += Entity_PropertyChanged;

            // Runs the check once at construction; because _isValid starts false, an initial false
            // result raises no notification.
            Evaluate();
        }

        internal bool IsValid
        {
            get { return _isValid; }
            private set
            {
                bool oldValue = _isValid;
                _isValid = value;
                // Setting true over true raises nothing; moving from false to true raises
                // "IsValid" once.
                if (_isValid != oldValue)
                    RaisePropertyChanged("IsValid");
            }
        }

        private void Evaluate()
        {
            IsValid = _implementation();
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (String.IsNullOrEmpty(e.PropertyName) ||
                (_dependentProperties.Contains(e.PropertyName, StringComparer.OrdinalIgnoreCase)))
                Evaluate();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
