/*
 * Carries one buyer's account data into CariKartiKaydet, which copies each property into a
 * parameter of the CARI_HESAPLAR or CARI_HESAP_ADRESLERI insert. CariKodu is only the suffix of
 * the stored code, and CariTelefon fills both the account phone and the address phone.
 */
namespace service.dorlaria.britevan.DTO
{
    /// <summary>
    /// Customer account master data, saved by DorlariaCari.CariKartiKaydet.
    /// </summary>
    public class CariSabitDTO
    {
        public string CariKodu { get; set; }
        public string CariIsim { get; set; }
        public string CariAdres { get; set; }
        public string CariIlce { get; set; }
        public string CariIl { get; set; }
        public string CariTelefon { get; set; }
        public string CariTipi { get; set; }
        public string Email { get; set; }
        public string TcKimlikNo { get; set; }
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
        public string UlkeKodu { get; set; }
        public string Acik2 { get; set; }
        public string Acik3 { get; set; }
        public string GrupKodu { get; set; }
    }
}
