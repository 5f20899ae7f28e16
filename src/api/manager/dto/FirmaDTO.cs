/*
 * A flat company record with no behaviour. The using directive sits inside the namespace, so
 * System is imported only within this namespace block.
 */
namespace service.dorlaria.britevan.api.manager.dto
{
    using System;

    public class FirmaDTO
    {
        public int FirmaId { get; set; }
        /// <summary>
        /// FirmaGuid is nullable here, while other classes carry it as a non-nullable Guid or as a
        /// string.
        /// </summary>
        public Guid? FirmaGuid { get; set; }
        public string FirmaAdi { get; set; }
        public string Sehir { get; set; }
        public string Telefon { get; set; }
        public int KullaniciSayisi { get; set; }
        public string Admin { get; set; }
        public string AdminSifre { get; set; }
        public string Mail { get; set; }
        public string Linkedin { get; set; }
        public string Adres { get; set; }
        public string Ulke { get; set; }
        /// <summary>
        /// PersonelSayisi is a string while KullaniciSayisi is an int, so only the latter can be
        /// used numerically without parsing.
        /// </summary>
        public string PersonelSayisi { get; set; }
        public string VergiDairesi { get; set; }
        public string VergiNumarasi { get; set; }
        public string TcKimlikNo { get; set; }
        public string Faks { get; set; }
        public string WebAdresi { get; set; }
        /// <summary>
        /// byte?[] lets each element be null, so it cannot be passed where a byte[] is expected
        /// without converting every element.
        /// </summary>
        public byte?[] FirmaLogo { get; set; }
        public int TotalCount { get; set; }
        public string PlusServisUrl { get; set; }
    }
}
