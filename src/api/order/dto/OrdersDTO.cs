/*
 * An order header with nested arrays for addresses, billing template, buyer and items. Each array
 * may be null or hold several entries, and createDate is non-nullable.
 */
using System;

namespace service.dorlaria.britevan.api.order.dto
{
    public class OrdersDTO
    {
        public int id { get; set; }
        public Guid FirmaGuid { get; set; }
        public string citizenshipId { get; set; }
        public string orderNumber { get; set; }
        public int paymentType { get; set; }
        public int status { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalDiscountAmount { get; set; }
        public string paymentMethod { get; set; }
        public DateTime createDate { get; set; }

        /// <summary>
        /// orjOrderId is a string while id is an int, so the two hold separate identifiers of
        /// possibly different formats.
        /// </summary>
        public string orjOrderId { get; set; }
        public int apiID { get; set; }
        public int platformID { get; set; }

        public BillingAddressDTO[] BillingAddress { get; set; }
        public BillingTemplateDTO[] BillingTemplate { get; set; }
        public BuyerDTO[] Buyer { get; set; }
        public ItemListDTO[] ItemList { get; set; }
        public ShippingAddressDTO[] ShippingAddress { get; set; }
        /// <summary>
        /// shipping_total uses snake_case, unlike the other members, and is a decimal that reads 0
        /// when unset.
        /// </summary>
        public decimal shipping_total { get; set; }
    }
}
