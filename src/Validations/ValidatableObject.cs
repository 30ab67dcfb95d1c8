using System.Collections.Generic;
using System.Linq;
using NorvoNo.ViewModels.Base;

namespace NorvoNo.Validations
{
    /// <summary>
    /// A value with its validation rules. Validate() sets Errors to the messages of the failed
    /// rules and IsValid to whether none failed; both notify so bound error labels update. IsValid
    /// starts true, so no error shows before the first Validate().
    /// </summary>
    public class ValidatableObject<T> : ExtendedBindableObject
    {
        private readonly List<IValidationRule<T>> _validations;
        private List<string> _errors;
        private T _value;
        private bool _isValid;

        public ValidatableObject()
        {
            _validations = new List<IValidationRule<T>>();
            _errors = new List<string>();
            _isValid = true;
        }

        public List<IValidationRule<T>> Validations => _validations;

        public List<string> Errors
        {
            get => _errors;
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool Validate()
        {
            Errors = _validations
                .Where(rule => !rule.Check(Value))
                .Select(rule => rule.ValidationMessage)
                .ToList();
            IsValid = Errors.Count == 0;

            return IsValid;
        }
    }
}
