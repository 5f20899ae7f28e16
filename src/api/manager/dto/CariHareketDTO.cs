/*
 * Declares the same seventeen properties, with the same names and types, as CariHareketDTO in
 * service.dorlaria.britevan.DTO. One can therefore be copied onto the other member by member, and
 * like that class it has no logic.
 */
using System;

namespace service.dorlaria.britevan.api.manager.dto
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
        /// Tarih and KayitTarihi are strings, so no date parsing happens here.
        /// </summary>
        public string Tarih { get; set; }
        public string BelgeNo { get; set; }
        public string FisTuru { get; set; }
        public string Aciklama { get; set; }
        public decimal? Borc { get; set; }
        public decimal? Alacak { get; set; }
        public decimal? Bakiye { get; set; }
        public string KayitTarihi { get; set; }
        public Guid? CariHareketGuid { get; set; }
    }
}
