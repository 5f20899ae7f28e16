namespace service.dorlaria.britevan.api.order.dto
{
    /// <summary>
    /// Billing address of an order; gsm also serves as the customer account code.
    /// </summary>
    public class BillingAddressDTO
    {
        public string gsm { get; set; }
        public string fullName { get; set; }
        public string address { get; set; }
        public string district { get; set; }
        public string city { get; set; }
    }
}
