namespace NorvoNo.Validations
{
    /// <summary>
    /// A check on a value, with the message shown when the check fails.
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
