/*
 * Combines a set of rules into one IsValid that is true only when every rule is valid, recomputing
 * whenever a rule reports an IsValid change. Like Rule, it notifies listeners only when the
 * combined value flips.
 */
namespace GALRALIX.LordaLin.SingleMalt.Validation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public sealed class ValidationManager : IValidating, INotifyPropertyChanged
    {
        private static readonly Rule[] EmptyRuleArray = new Rule[0];

        private readonly Rule[] _rules;

        private bool _isValid;

        public ValidationManager(params Rule[] rules)
        {
            // Null or no rules give an empty array, and All over an empty sequence is true, so the
            // manager starts valid.
            _rules = rules ?? EmptyRuleArray;

            // Hook up the rules to detect when they change.
            foreach (var rule in _rules)
                rule.PropertyChanged += RulePropertyChanged;

            // Evaluates after the subscriptions so IsValid reflects the rules' current states from
            // construction on.
            Evaluate();
        }

        public IEnumerable<Rule> Rules
        {
            get { return _rules; }
        }

        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                bool oldValue = _isValid;
                _isValid = value;
                if (_isValid != oldValue)
                    RaisePropertyChanged("IsValid");
            }
        }

        private void Evaluate()
        {
            IsValid = Rules.All(r => r.IsValid);
        }

        private void RulePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // A null or empty name is treated as "everything changed"; other names are ignored
            // unless they match IsValid case-insensitively.
            if (String.IsNullOrEmpty(e.PropertyName) ||
                (String.Equals(e.PropertyName, "IsValid", StringComparison.OrdinalIgnoreCase)))
                Evaluate();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads the validity of any IValidating, rejecting null.
        /// </summary>
        public static bool Validate(IValidating entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            return entity.IsValid;
        }
    }
}
