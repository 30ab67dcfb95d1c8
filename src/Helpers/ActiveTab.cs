namespace NorvoNo.Helpers
{
    /// <summary>
    /// The footer tab that is shown as active.
    /// </summary>
    public enum ActiveTab
    {
        Home,
        Notification,
        BookShelf,
        Profile
    }
}
