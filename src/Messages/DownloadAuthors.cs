namespace NorvoNo.Messages
{
    /// <summary>
    /// Asks for the master data download (sent as "DownloadAuthors").
    /// </summary>
    public class DownloadAuthors
    {
    }
}
