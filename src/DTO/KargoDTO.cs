/*
 * Holds two int bounds and a decimal Price. Nothing here checks that MinValue does not exceed
 * MaxValue.
 */
namespace service.dorlaria.britevan.DTO
{
    public class KargoDTO
    {
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public decimal Price { get; set; }

    }
}
