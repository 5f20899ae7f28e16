/*
 * A flat stock record with only auto-properties. It holds identity, three OlcuBirim names, two
 * Pay/Payda pairs, SatisKdvOran and AlisKdvOran, three barcodes, grouping codes, four SatisFiyat
 * and four AlisFiyat values, currency data and several bool flags. Amounts that may be absent are
 * nullable decimals. The currency type codes and flags are non-nullable, so an unset one reads as
 * 0 or false.
 */
namespace service.dorlaria.britevan.DTO
{
    public class StokSabitDTO
    {
        public int LogicalRef { get; set; }
        public string StokKodu { get; set; }
        public string StokAdi { get; set; }
        /// <summary>
        /// DepoKodu is nullable, so a record can exist without any DepoKodu value at all.
        /// </summary>
        public int? DepoKodu { get; set; }
        public string OlcuBirim1 { get; set; }
        public string OlcuBirim2 { get; set; }
        public string OlcuBirim3 { get; set; }
        /// <summary>
        /// Each Pay/Payda pair is stored as two separate nullable decimals. Nothing here guards
        /// against null or zero before a caller combines them.
        /// </summary>
        public decimal? Pay1 { get; set; }
        public decimal? Payda1 { get; set; }
        public decimal? Pay2 { get; set; }
        public decimal? Payda2 { get; set; }
        public decimal? SatisKdvOran { get; set; }
        public decimal? AlisKdvOran { get; set; }
        public string Barkod1 { get; set; }
        public string Barkod2 { get; set; }
        public string Barkod3 { get; set; }
        public string UreticiKodu { get; set; }
        public string GrupKodu { get; set; }
        public string Kod1 { get; set; }
        public string Kod2 { get; set; }
        public string Kod3 { get; set; }
        public string Kod4 { get; set; }
        public string Kod5 { get; set; }
        public decimal? SatisFiyat1 { get; set; }
        public decimal? SatisFiyat2 { get; set; }
        public decimal? SatisFiyat3 { get; set; }
        public decimal? SatisFiyat4 { get; set; }
        public decimal? AlisFiyat1 { get; set; }
        public decimal? AlisFiyat2 { get; set; }
        public decimal? AlisFiyat3 { get; set; }
        public decimal? AlisFiyat4 { get; set; }
        /// <summary>
        /// DovizAlisTipi and DovizSatisTipi are plain ints, so when unset they read 0, while their
        /// prices stay null.
        /// </summary>
        public int DovizAlisTipi { get; set; }
        public decimal? DovizAlisFiyat { get; set; }
        public int DovizSatisTipi { get; set; }
        public decimal? DovizSatisFiyat { get; set; }
        /// <summary>
        /// GirisSeri, CikisSeri, SeriBakiye, MiktarKadarSeri and TartiliUrun all default to false
        /// on a new instance.
        /// </summary>
        public bool GirisSeri { get; set; }
        public bool CikisSeri { get; set; }
        public bool SeriBakiye { get; set; }
        public bool MiktarKadarSeri { get; set; }
        public bool TartiliUrun { get; set; }
        public string OncekiKodu { get; set; }
        public string IngilizceAdi { get; set; }
        public decimal? NakliyeTutari { get; set; }
        /// <summary>
        /// Aktif defaults to false, so a freshly built instance is inactive unless set.
        /// </summary>
        public bool Aktif { get; set; }
    }
}
