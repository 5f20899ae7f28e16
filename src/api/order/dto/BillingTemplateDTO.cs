/*
 * Amount fields for the record identified by id and orderId. Every amount is a non-nullable
 * decimal that reads 0 when unset, except installmentChargeWithVat, which is text.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class BillingTemplateDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public decimal dueAmount { get; set; }
        public string installmentChargeWithVat { get; set; }
        public decimal originalPrice { get; set; }
        public decimal sellerInvoiceAmount { get; set; }
        public decimal totalMallDiscountPrice { get; set; }
        public decimal totalSellerDiscount { get; set; }
        public decimal totalServiceItemOriginalPrice { get; set; }
    }
}
