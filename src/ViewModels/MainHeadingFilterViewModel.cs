/*
 * MainHeadingFilterViewModel hands initialization straight to its base class. MainHeadingItemModel
 * is a selectable heading with an id and a name where, as in the detail heading model, only
 * IsSelected notifies bound views of changes.
 */
using NorvoNo.ViewModels.Base;
using System;
using System.Threading.Tasks;

namespace NorvoNo.ViewModels
{
    public class MainHeadingFilterViewModel : ViewModelBase
    {

        public MainHeadingFilterViewModel()
        {
        }
        /// <summary>
        /// Navigation data is passed on to the base unchanged.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
           
            return await base.InitializeAsync(navigationData);
        }

      
    }
     public class MainHeadingItemModel : ViewModelBase
    {
        public MainHeadingItemModel()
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
