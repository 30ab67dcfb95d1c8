/*
 * Posts a new order to the shop API's orders endpoint through ShopApiClient, which adds the stored
 * token and gives null when the request fails.
 */
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Order;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels;

namespace NorvoNo.Services.Order
{
    public class OrderInfoService : IOrderInfoService
    {
        private readonly ISettingsService _settingsService;

        public OrderInfoService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public Task<OrderResponse> CreateOrder(CreateOrderInfoModel order)
        {
            // Only these five fields of the model go into the JSON body, under their own property
            // names.
            return ShopApiClient.PostAsync<OrderResponse>(_settingsService, "api/orders", new
            {
                order.UserId,
                order.Products,
                order.BillingAddId,
                order.ShippingAddId,
                order.CouponCode
            });
        }
    }
}
