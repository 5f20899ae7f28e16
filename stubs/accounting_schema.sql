-- STAND-IN: the accounting database's tables (SQL Server) as the TDS stand-in
-- (stubs/tds_stub.py) keeps them in SQLite. Only the tables and columns that the service reads
-- and writes. Codes are text, as SQL Server hands them back; BIT columns hold 0/1.

CREATE TABLE STOKLAR (
    sto_RECno INTEGER PRIMARY KEY,
    sto_kod NVARCHAR(25) NOT NULL,
    sto_isim NVARCHAR(127),
    sto_kisa_ismi NVARCHAR(25),
    sto_yabanci_isim NVARCHAR(127),
    sto_birim1_ad NVARCHAR(10), sto_birim1_katsayi FLOAT, sto_birim1_agirlik FLOAT, sto_birim1_en FLOAT,
    sto_birim1_boy FLOAT, sto_birim1_yukseklik FLOAT, sto_birim1_dara FLOAT,
    sto_birim2_ad NVARCHAR(10), sto_birim2_katsayi FLOAT, sto_birim2_agirlik FLOAT, sto_birim2_en FLOAT,
    sto_birim2_boy FLOAT, sto_birim2_yukseklik FLOAT, sto_birim2_dara FLOAT,
    sto_birim3_ad NVARCHAR(10), sto_birim3_katsayi FLOAT, sto_birim3_agirlik FLOAT, sto_birim3_en FLOAT,
    sto_birim3_boy FLOAT, sto_birim3_yukseklik FLOAT, sto_birim3_dara FLOAT,
    sto_birim4_ad NVARCHAR(10), sto_birim4_katsayi FLOAT, sto_birim4_agirlik FLOAT, sto_birim4_en FLOAT,
    sto_birim4_boy FLOAT, sto_birim4_yukseklik FLOAT, sto_birim4_dara FLOAT,
    sto_perakende_vergi FLOAT DEFAULT 0,
    sto_toptan_vergi FLOAT DEFAULT 0,
    sto_yer_kod NVARCHAR(25),
    sto_alt_grup_no NVARCHAR(25),
    sto_kategori_kodu NVARCHAR(25),
    sto_urun_sorkod NVARCHAR(25),
    sto_anagrup_kod NVARCHAR(25),
    sto_uretici_kodu NVARCHAR(25),
    sto_sektor_kodu NVARCHAR(25),
    sto_reyon_kodu NVARCHAR(25),
    sto_muhgrup_kodu NVARCHAR(25),
    sto_ambalaj_kodu NVARCHAR(25),
    sto_marka_kodu NVARCHAR(25),
    sto_beden_kodu NVARCHAR(25),
    sto_renk_kodu NVARCHAR(25),
    sto_model_kodu NVARCHAR(25),
    sto_sezon_kodu NVARCHAR(25),
    sto_hammadde_kodu NVARCHAR(25),
    sto_webe_gonderilecek_fl BIT DEFAULT 0,
    sto_special3 NVARCHAR(4)
);

CREATE TABLE STOKLAR_USER (RecID_RECno INTEGER PRIMARY KEY, Kategori_2 NVARCHAR(50));
CREATE TABLE STOK_MARKALARI (mrk_RECno INTEGER PRIMARY KEY, mrk_kod NVARCHAR(25), mrk_ismi NVARCHAR(50));
CREATE TABLE BARKOD_TANIMLARI (bar_RECno INTEGER PRIMARY KEY, bar_kodu NVARCHAR(50), bar_stokkodu NVARCHAR(25), bar_master BIT DEFAULT 0);
CREATE TABLE STOK_SATIS_FIYAT_LISTE_TANIMLARI (sfl_RECno INTEGER PRIMARY KEY, sfl_sirano INT, sfl_aciklama NVARCHAR(50));
CREATE TABLE STOK_SATIS_FIYAT_LISTELERI (sfiyat_RECno INTEGER PRIMARY KEY, sfiyat_stokkod NVARCHAR(25), sfiyat_listesirano INT, sfiyat_fiyati FLOAT);
CREATE TABLE STOK_URETICILERI (urt_RECno INTEGER PRIMARY KEY, urt_kod NVARCHAR(25), urt_ismi NVARCHAR(50));
CREATE TABLE STOK_ANA_GRUPLARI (san_RECno INTEGER PRIMARY KEY, san_kod NVARCHAR(25), san_isim NVARCHAR(50));
CREATE TABLE STOK_ALT_GRUPLARI (sta_RECno INTEGER PRIMARY KEY, sta_kod NVARCHAR(25), sta_isim NVARCHAR(50));
CREATE TABLE STOK_REYONLARI (ryn_RECno INTEGER PRIMARY KEY, ryn_kod NVARCHAR(25), ryn_ismi NVARCHAR(50));
CREATE TABLE STOK_SEKTORLERI (sktr_RECno INTEGER PRIMARY KEY, sktr_kod NVARCHAR(25), sktr_ismi NVARCHAR(50));
CREATE TABLE STOK_KATEGORILERI (ktg_RECno INTEGER PRIMARY KEY, ktg_kod NVARCHAR(25), ktg_isim NVARCHAR(50));

-- Stock movements: sth_tip 0 = in, 1 = out; fn_DepodakiMiktar sums them up to a date.
CREATE TABLE STOK_HAREKETLERI (
    sth_RECno INTEGER PRIMARY KEY,
    sth_stok_kod NVARCHAR(25),
    sth_tarih DATETIME,
    sth_tip INT,
    sth_depo_no INT,
    sth_miktar FLOAT
);

CREATE TABLE CARI_HESAPLAR (
    cari_RECno INTEGER PRIMARY KEY,
    cari_kod NVARCHAR(25) NOT NULL UNIQUE,
    cari_unvan1 NVARCHAR(127),
    cari_tip NVARCHAR(4),
    cari_EMail NVARCHAR(127),
    cari_CepTel NVARCHAR(20),
    cari_tckimlikno NVARCHAR(15),
    cari_vdaire_adi NVARCHAR(50),
    cari_vdaire_no NVARCHAR(15),
    cari_grup_kodu NVARCHAR(25),
    cari_aciklama2 NVARCHAR(50),
    cari_aciklama3 NVARCHAR(50)
);

CREATE TABLE CARI_HESAP_ADRESLERI (
    adr_RECno INTEGER PRIMARY KEY,
    adr_cari_kod NVARCHAR(25) NOT NULL,
    adr_adres_no INT,
    adr_cadde NVARCHAR(127),
    adr_ilce NVARCHAR(50),
    adr_il NVARCHAR(50),
    adr_ulke NVARCHAR(50),
    adr_tel NVARCHAR(20)
);

CREATE TABLE SIPARISLER (
    sip_RECno INTEGER PRIMARY KEY,
    sip_tarih DATETIME,
    sip_evrakno_seri NVARCHAR(20),
    sip_evrakno_sira INT,
    sip_satirno INT,
    sip_belgeno NVARCHAR(50),
    sip_musteri_kod NVARCHAR(25),
    sip_stok_kod NVARCHAR(25) NOT NULL,
    sip_miktar FLOAT,
    sip_b_fiyat FLOAT,
    sip_tutar FLOAT,
    sip_iskonto_1 FLOAT,
    sip_depono INT,
    sip_kalem_turu INT,
    sip_aciklama NVARCHAR(127)
);
