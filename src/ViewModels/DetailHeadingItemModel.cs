/*
 * A selectable heading with an id and a name; only IsSelected raises a change notification, so
 * bound views update on selection but not on later HeaderId or HeaderName changes.
 */
using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    public class DetailHeadingItemModel : ViewModelBase
    {
        public DetailHeadingItemModel()
        {
        }

        public int HeaderId { get; set; }
        public string HeaderName { get; set; }

        bool isselected;
        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                isselected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
