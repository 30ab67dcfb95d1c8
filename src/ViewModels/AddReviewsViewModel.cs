/*
 * Collects a subject and text for a review of the product handed in as navigation data, and posts
 * them through the product service. InitializeAsync stores that product. The submit command
 * validates both fields, then sends the user id, the product's node id and the two texts. It
 * reports the service's status and clears the form only on success.
 */
using System;
using System.Threading.Tasks;
using NorvoNo.Services.Products;
using NorvoNo.Services.Settings;
using NorvoNo.Validations;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class AddReviewsViewModel: ViewModelBase
    {
        private ValidatableObject<string> reviewSubject;
        private ValidatableObject<string> reviewContent;
        private readonly IProductService _productService;
        private readonly ISettingsService _settingService;
        /// <summary>
        /// Set only by InitializeAsync. Submit reads its NodeId, which BookDetailsViewModel fills
        /// from its book-details call before it navigates here.
        /// </summary>
        private ProductInfoModel selectedProduct;

        public AddReviewsViewModel(IProductService productService,ISettingsService settingService)
        {
            _productService = productService;
            _settingService = settingService;
            reviewSubject = new ValidatableObject<string>();
            reviewContent = new ValidatableObject<string>();
            ValidateReviewSubjectCommand = new Command(() => ExecuteValidateReviewSubjectCommand(),()=> { return !IsBusy; });
            ValidateReviewContentCommand = new Command(() => ExecuteValidateReviewContentCommand(),()=> { return !IsBusy; });
            SubmitCommand = new Command(async () => await ExecuteSubmitCommand(),()=> { return !IsBusy; });
            AddValidations();
        }

        public ValidatableObject<string> ReviewSubject
        {
            get => reviewSubject;
            set
            {
                reviewSubject = value;
                OnPropertyChanged(nameof(ReviewSubject));
            }
        }
        public ValidatableObject<string> ReviewContent
        {
            get => reviewContent;
            set
            {
                reviewContent = value;
                OnPropertyChanged(nameof(ReviewContent));
            }
        }

        public ProductInfoModel SelectedProduct
        {
            get => selectedProduct;
            set
            {
                selectedProduct = value;
                OnPropertyChanged(nameof(SelectedProduct));
            }
        }

        public Command SubmitCommand { get; }
        public Command ValidateReviewSubjectCommand { get; }
        public Command ValidateReviewContentCommand { get; }
        /// <summary>
        /// The per-field commands call these to show a field's message; only the submit path uses
        /// the returned result.
        /// </summary>
        private bool ExecuteValidateReviewSubjectCommand() => reviewSubject.Validate();
        private bool ExecuteValidateReviewContentCommand() => reviewContent.Validate();

        /// <summary>
        /// Both fields are validated first, so each shows its message, and nothing is sent unless
        /// both pass.
        /// </summary>
        private async Task ExecuteSubmitCommand()
        {
            bool isValidSubject = ExecuteValidateReviewSubjectCommand();
            bool isValidContent = ExecuteValidateReviewContentCommand();
            if (!isValidSubject || !isValidContent)
                return;
            // The user id is converted to an int and the node id to a string, the types SendReview
            // takes.
            int userId = Convert.ToInt32(_settingService.UserId);
            string nodeId = Convert.ToString(SelectedProduct.NodeId);
            string subject = ReviewSubject.Value;
            string review = ReviewContent.Value;
            
            var data = await _productService.SendReview(userId, nodeId, subject,review);
            // Only an exact "Success" status clears the form; any other status leaves the entered
            // text in place and shows the service's message.
            if (data.Status == "Success")
            {
                await Application.Current.MainPage.DisplayAlert("Success", "Review successfully added.","Ok");
                ReviewSubject.Value = string.Empty;
                ReviewContent.Value = string.Empty;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", data.Message, "Ok");
            }
        }

        /// <summary>
        /// Each field gets one not-empty rule; the text given here is what the user sees when that
        /// field fails.
        /// </summary>
        private void AddValidations()
        {
            reviewSubject.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A subject is required." });
            reviewContent.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A review content is required." });
        }

        /// <summary>
        /// Casts navigationData to ProductInfoModel with no guard, so any other non-null type
        /// throws InvalidCastException. Nothing is awaited between raising and clearing IsBusy.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            IsBusy = true;
            SelectedProduct = (ProductInfoModel)navigationData;
            IsBusy = false;
            return await base.InitializeAsync(navigationData);
        }
    }
}
