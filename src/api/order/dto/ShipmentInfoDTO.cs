/*
 * Declares no members, so every instance carries no data.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class ShipmentInfoDTO
    {
    }
}
