namespace service.dorlaria.britevan.DTO
{
    /// <summary>
    /// Invoice header with its lines and quick collections, sent as one unit.
    /// </summary>
    public class FaturaDTO
    {
        public string FatSeriNo { get; set; }
        /// <summary>
        /// When true the record is a Z report rather than an ordinary invoice, and ZId identifies
        /// that report.
        /// </summary>
        public bool ZBelgesiMi { get; set; }
        public int ZId { get; set; }
        public string FaturaNo { get; set; }
        public string CariKodu { get; set; }
        public string Tarih { get; set; }
        /// <summary>
        /// Every date here is a string, so the format has to match what the receiving side expects.
        /// </summary>
        public string EntegreTarihi { get; set; }
        public string FiiliTarih { get; set; }
        public string FaturaTipi { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        /// <summary>
        /// Tells whether line prices already include VAT, which changes how those prices are read.
        /// </summary>
        public bool KdvDahilMi { get; set; }
        public string Aciklama { get; set; }
        public string EkAciklama1 { get; set; }
        public string EkAciklama2 { get; set; }
        public string EkAciklama3 { get; set; }
        public string EkAciklama4 { get; set; }
        public string EkAciklama5 { get; set; }
        public string EkAciklama6 { get; set; }
        public string EkAciklama7 { get; set; }
        public string EkAciklama8 { get; set; }
        public string EkAciklama9 { get; set; }
        public string EkAciklama10 { get; set; }
        public string EkAciklama11 { get; set; }
        public string EkAciklama12 { get; set; }
        public string EkAciklama13 { get; set; }
        public string EkAciklama14 { get; set; }
        public string EkAciklama15 { get; set; }
        public string EkAciklama16 { get; set; }
        public string FiyatTarihi { get; set; }
        public string KasaKodu { get; set; }
        public string VadeTarihi { get; set; }
        public bool TahsilatKayitKullan { get; set; }
        /// <summary>
        /// Either array can be null or empty; code reading them must check before it iterates.
        /// </summary>
        public FaturaKalemDTO[] FaturaKalemList { get; set; }
        public HizliTahsilatDTO[] HizliTahsilatList { get; set; }

        /// <summary>
        /// Branch codes for the receiving and issuing warehouses, used when goods move between
        /// branches.
        /// </summary>
        public int DepoGirisSubeKodu { get; set; }
        public int DepoCikisSubeKodu { get; set; }

        /// <summary>
        /// Each of the three general discounts has both a rate and an amount field, and nothing
        /// here keeps the two consistent.
        /// </summary>
        public double GenelIskonto1Oran { get; set; }
        public double GenelIskonto2Oran { get; set; }
        public double GenelIskonto3Oran { get; set; }

        public double GenelIskonto1Tutar { get; set; }
        public double GenelIskonto2Tutar { get; set; }
        public double GenelIskonto3Tutar { get; set; }

        /// <summary>
        /// The time is kept apart from Tarih as a string.
        /// </summary>
        public string Saat { get; set; }
    }

    /// <summary>
    /// One invoice line, identified by stock code and warehouse, with up to six line discount
    /// rates.
    /// </summary>
    public class FaturaKalemDTO
    {
        /// <summary>
        /// Fatura kalemi Id'si.
        /// </summary>
        public int LogicalRef { get; set; }

        /// <summary>
        /// Stok Kodu.
        /// </summary>
        public string StokKodu { get; set; }

        /// <summary>
        /// Giriş depo Kodu.
        /// </summary>
        public int GirisDepoKodu { get; set; }

        /// <summary>
        /// Depo Kodu
        /// </summary>
        public int DepoKodu { get; set; }

        /// <summary>
        /// Stok Miktarı
        /// </summary>
        public double Miktar { get; set; }

        /// <summary>
        /// Satır KDV
        /// </summary>
        public double SatirKdv { get; set; }

        /// <summary>
        /// Net Fiyat
        /// </summary>
        public double NetFiyat { get; set; }

        /// <summary>
        /// Brüt Fiyat
        /// </summary>
        public double BrutFiyat { get; set; }

        /// <summary>
        /// Satır İskonto Oran 1
        /// </summary>
        public double SatirIskonto1Oran { get; set; }

        /// <summary>
        /// Satır İskonto Oran 2
        /// </summary>
        public double SatirIskonto2Oran { get; set; }

        /// <summary>
        /// Satır İskonto Oran 3
        /// </summary>
        public double SatirIskonto3Oran { get; set; }

        /// <summary>
        /// Satır İskonto Oran 4
        /// </summary>
        public double SatirIskonto4Oran { get; set; }

        /// <summary>
        /// Satır İskonto Oran 5
        /// </summary>
        public double SatirIskonto5Oran { get; set; }

        /// <summary>
        /// Satır İskonto Oran 6
        /// </summary>
        public double SatirIskonto6Oran { get; set; }

        /// <summary>
        /// Döviz Tipi
        /// </summary>
        public int DovizTipi { get; set; }

        /// <summary>
        /// Döviz Fiyatı
        /// </summary>
        public double DovizFiyati { get; set; }

        /// <summary>
        /// Yapılandırma Kodu
        /// </summary>
        public string YapilandirmaKodu { get; set; }

        /// <summary>
        /// Serial number entries for this line; their Miktar values are separate from the line's
        /// Miktar.
        /// </summary>
        public FaturaKalemSeriDTO[] FaturaKalemSeriList { get; set; }

        public string StokAdi { get; set; }

        /// <summary>
        /// Unit of measure index; BrCevrim2 and BrCevrim3 hold the conversion factors for the
        /// second and third units.
        /// </summary>
        public int OlcuBirim { get; set; }

        public double BrCevrim2 { get; set; }

        public double BrCevrim3 { get; set; }

        /// <summary>
        /// Line type as an integer code whose values are set by the receiving side.
        /// </summary>
        public int KalemTuru { get; set; }
    }

    /// <summary>
    /// One serial number record for an invoice line, with two serial fields and a quantity.
    /// </summary>
    public class FaturaKalemSeriDTO
    {
        /// <summary>
        /// Seri No
        /// </summary>
        public string SeriNo { get; set; }

        /// <summary>
        /// Seri No 2
        /// </summary>
        public string SeriNo2 { get; set; }

        /// <summary>
        /// Açıklama 1
        /// </summary>
        public string Aciklama1 { get; set; }

        /// <summary>
        /// Açıklama 2
        /// </summary>
        public string Aciklama2 { get; set; }

        /// <summary>
        /// Miktar
        /// </summary>
        public double Miktar { get; set; }
    }

    /// <summary>
    /// Payment collected at invoice time, optionally split into instalments through TaksitSayisi.
    /// </summary>
    public class HizliTahsilatDTO
    {
        /// <summary>
        /// Açıklama
        /// </summary>
        public string Aciklama { get; set; }

        /// <summary>
        /// Satış Sözleşmesi Kodu
        /// </summary>
        public string SozlesmeKodu { get; set; }

        /// <summary>
        /// Tutar
        /// </summary>
        public double Tutar { get; set; }

        /// <summary>
        /// Taksit Sayısı
        /// </summary>
        public int TaksitSayisi { get; set; }

        /// <summary>
        /// Plasiyer Kodu
        /// </summary>
        public string PlasiyerKodu { get; set; }

        /// <summary>
        /// Kart Numara
        /// </summary>
        public string KartNo { get; set; }

        /// <summary>
        /// Proje Kodu
        /// </summary>
        public string ProjeKodu { get; set; }
    }
}
