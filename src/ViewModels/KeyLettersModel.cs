using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// One letter of the A to Z filter; IsSelectedLetter raises change notifications.
    /// </summary>
    public class KeyLettersModel : ViewModelBase
    {
        private bool _isSelectedLetter;

        public string Letter { get; set; }

        public bool IsSelectedLetter
        {
            get => _isSelectedLetter;
            set
            {
                _isSelectedLetter = value;
                OnPropertyChanged(nameof(IsSelectedLetter));
            }
        }
    }
}
