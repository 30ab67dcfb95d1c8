/*
 * Holds one author's id and name with a selection flag; only IsSelected raises change
 * notification, so later id or name changes do not update bindings.
 */
using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    public class AuthorItemModel: ViewModelBase
    {
        private bool isselected;
        public int AuthorId { get; set; }
        public string AuthorName { get; set; }

        public bool IsSelected
        {
            get => isselected;
            set
            {
                isselected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
