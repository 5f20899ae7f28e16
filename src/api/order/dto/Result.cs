/*
 * Carries only a status text.
 */
namespace service.dorlaria.britevan.api.order.dto
{
    public class Result
    {
        public string status { get; set; }
    }
}
