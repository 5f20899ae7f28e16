/*
 * Four independent string criteria with no behaviour. Nothing requires any of them to be set, so
 * any or all may be null.
 */
namespace service.dorlaria.britevan.DTO
{
    public class CariHareketSorguDTO
    {
        public string CariKodu { get; set; }
        public string Email { get; set; }
        public string TcKimlikNo { get; set; }
        public string VergiNumarasi { get; set; }
    }
}
