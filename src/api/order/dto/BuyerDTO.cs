/*
 * Buyer details linked by orderId. The identity and tax fields are plain strings, so no format is
 * checked.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class BuyerDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public string email { get; set; }
        public string fullName { get; set; }
        public string taxId { get; set; }
        public string taxOffice { get; set; }
        public string tcId { get; set; }
    }
}
