using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// Selectable entry of the secondary menu (a category or an author; id 0 is "Any").
    /// </summary>
    public class SecondaryHeaderMenuItemModel : ViewModelBase
    {
        private bool isSelected;

        public int MenuItemId { get; set; }
        public string MenuItemName { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
