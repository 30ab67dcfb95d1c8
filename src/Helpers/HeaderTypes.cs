namespace NorvoNo.Helpers
{
    /// <summary>
    /// Main headings of the book list; their names are the heading texts.
    /// </summary>
    public enum HeaderTypes
    {
        Categories,
        Authors,
        Bestselling
    }
}
