using NorvoNo.ViewModels;

namespace NorvoNo.Messages
{
    public class AddItemsToCart
    {
        public ProductInfoModel ProductInfoModel { get; set; }

        /// <summary>
        /// True adds the product to the cart, false removes it.
        /// </summary>
        public bool IsAddToCartFunction { get; set; }
    }
}
