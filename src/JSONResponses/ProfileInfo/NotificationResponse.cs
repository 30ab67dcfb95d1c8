namespace NorvoNo.JSONResponses.ProfileInfo
{
    /// <summary>
    /// One notification of the user, with the fields the notification list shows.
    /// </summary>
    public class NotificationResponse
    {
        public int NotificationId { get; set; }
        public string NotificationCategory { get; set; }
        public string NotificationCategoryIcon { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationDetail { get; set; }
        public string NotificationDetailIcon { get; set; }
        public string NotificationExpireDate { get; set; }
    }
}
