namespace NorvoNo.Messages
{
    /// <summary>
    /// Sent as "DownloadComplete" when the master data download has ended, whether it worked or not.
    /// </summary>
    public class DownloadComplete
    {
    }
}
