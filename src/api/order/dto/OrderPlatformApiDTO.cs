/*
 * Groups status updates under one platformId and apiId. The list is null until assigned.
 */
using System.Collections.Generic;

namespace service.dorlaria.britevan.api.order.dto
{
    public class OrderPlatformApiDTO
    {
        public int platformId { get; set; }
        public int apiId { get; set; }
        public List<OrderStatusUpdateDTO> OrderStatusUpdates { get; set; }
    }
}
