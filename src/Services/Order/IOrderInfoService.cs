using System.Threading.Tasks;
using NorvoNo.JSONResponses.Order;
using NorvoNo.ViewModels;

namespace NorvoNo.Services.Order
{
    public interface IOrderInfoService
    {
        /// <summary>
        /// Stores the order as unpaid and answers its id and the bank page that pays it; null on
        /// failure.
        /// </summary>
        Task<OrderResponse> CreateOrder(CreateOrderInfoModel order);
    }
}
