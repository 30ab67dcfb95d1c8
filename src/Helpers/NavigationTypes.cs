namespace NorvoNo.Helpers
{
    /// <summary>
    /// Where the user came from before sign-in, so sign-in can send them on.
    /// </summary>
    public enum NavigationTypes
    {
        FromReview,
        FromCheckout,
        FromFooterNotification,
        FromFooterBookShelf,
        FromFooterProfile
    }
}
