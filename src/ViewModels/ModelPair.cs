using NorvoNo.Models;
using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// One shelf row of up to three books; a missing book is null.
    /// </summary>
    public class ModelPair : ViewModelBase
    {
        public ModelPair(BookInfo item1, BookInfo item2, BookInfo item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public BookInfo Item1 { get; }
        public BookInfo Item2 { get; }
        public BookInfo Item3 { get; }
    }
}
