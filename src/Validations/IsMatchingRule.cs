using System;
using System.Collections.Generic;

namespace NorvoNo.Validations
{
    /// <summary>
    /// Passes when the value equals the one that ValueToMatch gives at the time of the check, as a
    /// confirm password must equal its password.
    /// </summary>
    public class IsMatchingRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public Func<T> ValueToMatch { get; set; }

        public bool Check(T value)
        {
            return EqualityComparer<T>.Default.Equals(value, ValueToMatch());
        }
    }
}
