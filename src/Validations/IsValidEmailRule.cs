using System.Text.RegularExpressions;

namespace NorvoNo.Validations
{
    /// <summary>
    /// Passes when the value's text looks like an email address (name@domain.tld).
    /// </summary>
    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        private static readonly Regex _emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            return _emailRegex.IsMatch(value.ToString().Trim());
        }
    }
}
