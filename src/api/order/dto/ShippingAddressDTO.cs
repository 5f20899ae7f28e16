/*
 * Declares no members, so it holds no address fields.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class ShippingAddressDTO
    {
    }
}
