/*
 * Wraps an orders array together with result and pagingData objects; there is no logic, and each
 * member may be null.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class OrderResult
    {
        public Result result { get; set; }
        public OrdersDTO[] orders { get; set; }
        public PagingData pagingData { get; set; }
    }
}
