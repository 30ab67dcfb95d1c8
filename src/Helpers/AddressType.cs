namespace NorvoNo.Helpers
{
    /// <summary>
    /// Kind of a saved address. The members are the server's words, lower case, so ToString()
    /// gives what the API sends and expects.
    /// </summary>
    public enum AddressType
    {
        billing,
        shipping
    }
}
