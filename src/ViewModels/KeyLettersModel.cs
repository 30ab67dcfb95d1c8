using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// One letter of the A to Z filter; IsSelectedLetter raises change notifications.
    /// </summary>
    public class KeyLettersModel : ViewModelBase
    {
        private bool isSelectedLetter;

        public string Letter { get; set; }

        public bool IsSelectedLetter
        {
            get => isSelectedLetter;
            set
            {
                isSelectedLetter = value;
                OnPropertyChanged(nameof(IsSelectedLetter));
            }
        }
    }
}
