/*
 * Pairs a GrupKodu string with its GrupAciklama string, with no logic.
 */
namespace service.dorlaria.britevan.DTO
{
    public class RaporKodDTO
    {
        public string GrupKodu { get; set; }
        public string GrupAciklama { get; set; }
    }
}
