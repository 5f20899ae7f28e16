/*
 * Bakiye is an int, so a fractional amount cannot be held here.
 */
namespace service.dorlaria.britevan.DTO
{
    public class StokBakiyeDTO
    {
        public int ItemRef { get; set; }
        public string StokKodu { get; set; }
        public int Bakiye { get; set; }
    }
}
