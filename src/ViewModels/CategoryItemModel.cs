/*
 * Holds one category's id and name with a selection flag; only IsSelected raises change
 * notification, so later id or name changes do not update bindings.
 */
using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    public class CategoryItemModel: ViewModelBase
    {
        private bool isselected;
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }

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
