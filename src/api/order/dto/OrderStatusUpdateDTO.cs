/*
 * Pairs siparisId with siparisDurumu, both plain ints that read 0 when unset.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class OrderStatusUpdateDTO
    {
        public int siparisId { get; set; }
        public int siparisDurumu { get; set; }
    }
}
