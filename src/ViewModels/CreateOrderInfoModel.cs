/*
 * Carries the data for creating an order: the user, products as id and quantity pairs, billing and
 * shipping address ids, and a coupon code.
 */
using NorvoNo.ViewModels.Base;
using System.Collections.Generic;

namespace NorvoNo.ViewModels
{
    public class CreateOrderInfoModel : ViewModelBase
    {
        public CreateOrderInfoModel()
        {
        }

        public int UserId { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<ProductInfoToPayment> Products { get; set; }
        public int BillingAddId { get; set; }
        public int ShippingAddId { get; set; }
        public string CouponCode { get; set; }

     }


    public class ProductInfoToPayment
    {
        public ProductInfoToPayment()
        {
        }

        public int pid { get; set; }
        public int qty { get; set; }
    }
}
