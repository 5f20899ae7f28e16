/*
 * One order line with no behaviour. Money and quantity are decimals, the two dates are nullable
 * DateTime values, and ShipmentInfo is an array of the member-less ShipmentInfoDTO.
 */
using System;

namespace service.dorlaria.britevan.api.order.dto
{
    public class ItemListDTO
    {
        public int id { get; set; }
        public int orderId { get; set; }
        public int productId { get; set; }
        public DateTime? approvedDate { get; set; }
        public decimal commission { get; set; }
        public int deliveryFeeType { get; set; }
        public decimal dueAmount { get; set; }
        /// <summary>
        /// installmentChargeWithVAT is text, unlike the decimal amounts around it, so it needs
        /// parsing before any arithmetic.
        /// </summary>
        public string installmentChargeWithVAT { get; set; }
        public decimal mallDiscount { get; set; }
        public decimal price { get; set; }
        public string productName { get; set; }
        public string productSellerCode { get; set; }
        /// <summary>
        /// quantity is decimal here but int in QuantityUpdate. An explicit cast truncates toward
        /// zero, so 2.5 becomes 2.
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// rejectReason is typed object and may hold any value or null.
        /// </summary>
        public object rejectReason { get; set; }
        public decimal sellerCouponDiscount { get; set; }
        public decimal sellerDiscount { get; set; }
        public decimal sellerInvoiceAmount { get; set; }
        public string sellerStockCode { get; set; }
        public string shipmenCompanyCampaignNumber { get; set; }
        public DateTime? shippingDate { get; set; }
        public int status { get; set; }
        public decimal totalMallDiscountPrice { get; set; }
        public int version { get; set; }
        public ShipmentInfoDTO[] ShipmentInfo { get; set; }
        /// <summary>
        /// ErpKod is a string that is not set from any other member here, so it stays null unless a
        /// caller assigns it.
        /// </summary>
        public string ErpKod { get; set; }
    }
}
