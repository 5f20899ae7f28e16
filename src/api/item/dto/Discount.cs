/*
 * Holds only an integer discount type.
 */
namespace service.dorlaria.britevan.api.item.dto
{
    public class Discount
    {
        public int type { get; set; }
    }
}
