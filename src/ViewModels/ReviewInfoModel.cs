using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// One review of a book; CreatedAt is already formatted for display.
    /// </summary>
    public class ReviewInfoModel : ViewModelBase
    {
        public string Name { get; set; }
        public string Subject { get; set; }
        public string CreatedAt { get; set; }
        public string Review { get; set; }
    }
}
