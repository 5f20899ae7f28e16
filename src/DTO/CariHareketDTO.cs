/*
 * A flat carrier with only auto-properties and no behaviour. The Cari-prefixed identity fields and
 * the single movement's fields sit together on one object, so each instance is one self-contained
 * row.
 */
using System;

namespace service.dorlaria.britevan.DTO
{
    public class CariHareketDTO
    {

        public int CariId { get; set; }
        public string CariKodu { get; set; }
        public string CariUnvan { get; set; }
        public string CariEmail { get; set; }
        public string CariTcNo { get; set; }
        public string CariVergiDairesi { get; set; }
        public string CariVergiNo { get; set; }
        public int CariHareketId { get; set; }
        /// <summary>
        /// Tarih and KayitTarihi are held as text, so nothing here parses or checks a date format.
        /// </summary>
        public string Tarih { get; set; }
        public string BelgeNo { get; set; }
        public string FisTuru { get; set; }
        public string Aciklama { get; set; }
        /// <summary>
        /// Borc, Alacak and Bakiye are nullable, so a missing amount stays null rather than 0, and
        /// a reader must handle null before doing arithmetic.
        /// </summary>
        public decimal? Borc { get; set; }
        public decimal? Alacak { get; set; }
        public decimal? Bakiye { get; set; }
        public string KayitTarihi { get; set; }
        public Guid? CariHareketGuid { get; set; }
    }
}
