/*
 * Reads stock cards, barcodes, sales prices, warehouse balances and code lookup tables from a SQL
 * Server accounting database through MsSQLDatabase, and packs each list as a JSON string in a
 * DorlariaResult with a state and a code. StokKartiListesibyOledb picks only cards whose
 * sto_special3 is empty, and StokKartiGonderildi writes "A" into that column, so calling it after
 * a card is delivered drops that card from the next list. MiktariDegisenStoklar and SilinenStoklar
 * read flagged rows of CircleStokMiktar, get each balance through GetStokBakiye, then clear the
 * flag, so a flagged row is returned by one successful call. Settings such as the price list
 * names, the warehouse and the group filter are read from static fields on Service1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using RestSharp;
using service.dorlaria.britevan.DTO;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.ServiceProcess;

namespace service.dorlaria.britevan
{
    /// <summary>
    /// Reads product data from the accounting database and returns it as JSON wrapped in a
    /// DorlariaResult. It also marks products and stock-change rows as sent so the next run skips
    /// them. Each method opens its own MsSQLDatabase, so no state is kept between calls.
    /// </summary>
    public class DorlariaStok
    {
        /// <summary>
        /// Returns the code of the master barcode (bar_master = true) for one stock code, or an
        /// empty string when no such row exists or the query fails. Failures are logged with event
        /// id 300 and not rethrown, so a product list still builds, with a blank barcode.
        /// </summary>
        public string GetBarcodeNumber(string stokKodu)
        {
            string BarcodeNumber = "";
            try
            {
                string TableName = "BARKOD_TANIMLARI";

                var db = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                parameter["@bar_stokkodu"] = stokKodu;
                parameter["@bar_master"] = true;
                string query = string.Format(@"SELECT bar_RECno, bar_kodu FROM {0} WHERE bar_stokkodu = @bar_stokkodu AND bar_master = @bar_master", TableName);
                DataTable dt = db.GetDataTable(query, parameter);

                // The query has no ORDER BY, so if several master rows exist for one stock code,
                // the row used is whichever the database returns first.
                if (dt.Rows.Count > 0)
                {
                    var row = dt.Rows[0];
                    // Convert.ToString turns a NULL bar_kodu into an empty string instead of
                    // throwing.
                    BarcodeNumber = Convert.ToString(row["bar_kodu"]);
                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return BarcodeNumber;
        }

        /// <summary>
        /// Resolves a price in two steps. The price list is found by its description (sfl_aciklama)
        /// to get its number (sfl_sirano), then that number and the stock code select the price
        /// from STOK_SATIS_FIYAT_LISTELERI. Returns null when the list or the price row is missing,
        /// or when any step throws. Errors are logged with event id 300 and not rethrown.
        /// </summary>
        public Decimal? GetStokFiyat(string stokKodu, string fiyatListesi)
        {
            Decimal? fiyat = null;
            try
            {
                string TableName = "STOK_SATIS_FIYAT_LISTE_TANIMLARI";

                var db = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                parameter["@sfl_aciklama"] = fiyatListesi;
                // sfl_RECno and sfl_aciklama are selected, but only sfl_sirano is read below.
                string query = string.Format(@"SELECT sfl_RECno, sfl_sirano, sfl_aciklama FROM {0} WHERE sfl_aciklama = @sfl_aciklama", TableName);
                DataTable dt = db.GetDataTable(query, parameter);

                if (dt.Rows.Count > 0)
                {
                    var row = dt.Rows[0];
                    int fiyatListesiNo = Convert.ToInt32(row["sfl_sirano"]);
                    // A new Hashtable, so the second query carries only its own two parameters and
                    // not @sfl_aciklama.
                    parameter = new Hashtable();
                    parameter["@sfiyat_listesirano"] = fiyatListesiNo;
                    parameter["@sfiyat_stokkod"] = stokKodu;
                    query = @"SELECT sfiyat_fiyati FROM STOK_SATIS_FIYAT_LISTELERI WHERE sfiyat_listesirano = @sfiyat_listesirano and sfiyat_stokkod = @sfiyat_stokkod";
                    DataTable dtt = db.GetDataTable(query, parameter);

                    if (dtt.Rows.Count > 0)
                    {
                        // Both conversions use the current culture, so the text written by
                        // ToString parses back to the same value. A NULL price becomes an empty
                        // string, which makes ToDecimal throw a FormatException; the catch below
                        // turns that into a null result.
                        fiyat = Convert.ToDecimal(Convert.ToString(dtt.Rows[0][0]));
                    }
                }


            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return fiyat;
        }

        /// <summary>
        /// Builds the product card list for the web side. Only cards flagged for the web
        /// (sto_webe_gonderilecek_fl = 1) and not yet marked as sent in sto_special3 are read, and
        /// an optional group filter narrows the set further. Each row then triggers one barcode
        /// lookup and two price lookups, each with its own MsSQLDatabase. N cards therefore cost up
        /// to 1 + 5N queries: 100 cards mean up to 501 queries.
        /// </summary>
        public DorlariaResult StokKartiListesibyOledb()
        {
            // Every path below overwrites State and Code, so this Informational default is only a
            // starting value and never what callers receive.
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOKLAR";

                var stoklar = new List<StokSabitDTO>();

                // An empty or NULL sto_special3 marks a card that has not been confirmed as sent.
                // StokKartiGonderildi sets this column to "A".
                var filters = "sto_webe_gonderilecek_fl = 1 AND (sto_special3 IS NULL OR sto_special3 = '')";
                Hashtable filterParameters = new Hashtable();
                // A column name cannot be an SQL parameter, so the configured filter column is
                // written into the query text. Only the value travels as @filtreGrupKoduDegeri,
                // and a null value is sent as an empty string. When the column setting is null or
                // empty, no group filter and no parameter are added.
                if (!string.IsNullOrEmpty(Service1.dorlariaUrunFiltreGrupKoduKolonu))
                {
                    filters += " AND " + Service1.dorlariaUrunFiltreGrupKoduKolonu + " = @filtreGrupKoduDegeri";
                    filterParameters["@filtreGrupKoduDegeri"] = Service1.dorlariaUrunFiltreGrupKoduDegeri ?? "";
                }

                var db = new MsSQLDatabase();

                // {0} is STOKLAR and {1} is the filter built above. The left joins keep cards that
                // have no STOKLAR_USER row or no matching brand. For those cards Kategori_2 and
                // mrk_ismi come back NULL and become empty strings in Kod5 and Kod4.
                string query = string.Format(@"SELECT [sto_RECno]      
                                                        ,[sto_kod]
                                                        ,[sto_isim]
                                                        ,[sto_kisa_ismi]
                                                        ,[sto_yabanci_isim]
                                                        ,[sto_birim1_ad]
                                                        ,[sto_birim1_katsayi]
                                                        ,[sto_birim1_agirlik]
                                                        ,[sto_birim1_en]
                                                        ,[sto_birim1_boy]
                                                        ,[sto_birim1_yukseklik]
                                                        ,[sto_birim1_dara]
                                                        ,[sto_birim2_ad]
                                                        ,[sto_birim2_katsayi]
                                                        ,[sto_birim2_agirlik]
                                                        ,[sto_birim2_en]
                                                        ,[sto_birim2_boy]
                                                        ,[sto_birim2_yukseklik]
                                                        ,[sto_birim2_dara]
                                                        ,[sto_birim3_ad]
                                                        ,[sto_birim3_katsayi]
                                                        ,[sto_birim3_agirlik]
                                                        ,[sto_birim3_en]
                                                        ,[sto_birim3_boy]
                                                        ,[sto_birim3_yukseklik]
                                                        ,[sto_birim3_dara]
                                                        ,[sto_birim4_ad]
                                                        ,[sto_birim4_katsayi]
                                                        ,[sto_birim4_agirlik]
                                                        ,[sto_birim4_en]
                                                        ,[sto_birim4_boy]
                                                        ,[sto_birim4_yukseklik]
                                                        ,[sto_birim4_dara]     
                                                        ,[sto_perakende_vergi]
                                                        ,[sto_toptan_vergi]
                                                        ,[sto_yer_kod]
                                                        ,[sto_alt_grup_no]
                                                        ,[sto_kategori_kodu]
                                                        ,[sto_urun_sorkod]
                                                        ,[sto_alt_grup_no]
                                                        ,[sto_anagrup_kod]
                                                        ,[sto_uretici_kodu]
                                                        ,[sto_sektor_kodu]
                                                        ,[sto_reyon_kodu]
                                                        ,[sto_muhgrup_kodu]
                                                        ,[sto_ambalaj_kodu]
                                                        ,[sto_marka_kodu]
                                                        ,[sto_beden_kodu]
                                                        ,[sto_renk_kodu]
                                                        ,[sto_model_kodu]
                                                        ,[sto_sezon_kodu]
                                                        ,[sto_hammadde_kodu]
                                                        ,[sto_webe_gonderilecek_fl]
                                                        ,STOKLAR_USER.Kategori_2
                                                        ,STOK_MARKALARI.mrk_ismi
                                                    FROM {0} 
                                                    
                                                    left join STOKLAR_USER on {0}.sto_RECno = STOKLAR_USER.RecID_RECno
                                                    left join STOK_MARKALARI on {0}.sto_marka_kodu = mrk_kod
                                                    WHERE {1}", TableName, filters);
                // The overload with parameters is used only when the group filter added one;
                // otherwise the plain query runs.
                DataTable dt = filterParameters.Count > 0 ? db.GetDataTable(query, filterParameters) : db.GetDataTable(query);

                // Maps each row to a StokSabitDTO. Unit names are cut to their first two
                // characters, so "Adet" becomes "Ad" while "KG" stays as it is, and a NULL unit
                // becomes an empty string. IngilizceAdi uses Field<string>, which keeps NULL as
                // null. DepoKodu, Pay, Payda, the currency and freight fields, OncekiKodu and the
                // serial and weighing flags are fixed values, not read from the row. The two sales
                // prices come from the price lists named in Service1.
                stoklar = dt.AsEnumerable().Select(s => new StokSabitDTO
                {
                    LogicalRef = Convert.ToInt32(s["sto_RECno"]),
                    StokKodu = Convert.ToString(s["sto_kod"]),
                    StokAdi = Convert.ToString(s["sto_isim"]),
                    SatisKdvOran = Convert.ToDecimal(s["sto_perakende_vergi"]),
                    AlisKdvOran = Convert.ToDecimal(s["sto_perakende_vergi"]),
                    UreticiKodu = Convert.ToString(s["sto_uretici_kodu"]),
                    GrupKodu = Convert.ToString(s["sto_anagrup_kod"]),
                    Kod1 = Convert.ToString(s["sto_alt_grup_no"]),
                    Kod2 = Convert.ToString(s["sto_marka_kodu"]),
                    Kod3 = Convert.ToString(s["sto_reyon_kodu"]),
                    Kod4 = Convert.ToString(s["mrk_ismi"]),
                    Kod5 = Convert.ToString(s["Kategori_2"]),
                    Barkod1 = GetBarcodeNumber(Convert.ToString(s["sto_kod"])),
                    SatisFiyat1 = GetStokFiyat(Convert.ToString(s["sto_kod"]), Service1.dorlariaUrunSatisFiyatListesi),
                    SatisFiyat2 = GetStokFiyat(Convert.ToString(s["sto_kod"]), Service1.dorlariaUrunIndirimliFiyatListesi),
                    DepoKodu = 0,
                    Aktif = true,
                    IngilizceAdi = s.Field<string>("sto_yabanci_isim"),
                    OlcuBirim1 = Convert.ToString(s["sto_birim1_ad"]).Length > 2 ? Convert.ToString(s["sto_birim1_ad"]).Substring(0, 2) : Convert.ToString(s["sto_birim1_ad"]),
                    OlcuBirim2 = Convert.ToString(s["sto_birim2_ad"]).Length > 2 ? Convert.ToString(s["sto_birim2_ad"]).Substring(0, 2) : Convert.ToString(s["sto_birim2_ad"]),
                    OlcuBirim3 = Convert.ToString(s["sto_birim3_ad"]).Length > 2 ? Convert.ToString(s["sto_birim3_ad"]).Substring(0, 2) : Convert.ToString(s["sto_birim3_ad"]),
                    Pay1 = 0,
                    Pay2 = 0,
                    Payda1 = 0,
                    Payda2 = 0,
                    DovizAlisFiyat = 0,
                    DovizAlisTipi = 0,
                    DovizSatisFiyat = 0,
                    DovizSatisTipi = 0,
                    NakliyeTutari = 0,
                    OncekiKodu = "",
                    TartiliUrun = false,
                    SeriBakiye = false,
                    CikisSeri = false,
                    GirisSeri = false,
                    MiktarKadarSeri = false
                }).ToList();
                // Reached only after ToList has run the lookups for every row. A failure inside
                // GetBarcodeNumber or GetStokFiyat is logged there and leaves a blank barcode or a
                // null price. A conversion error in the mapping itself, such as a NULL
                // sto_perakende_vergi or sto_RECno, skips this block and ends in the catch.
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Stok listesi getirildi.";
                // Data holds the list as a JSON string, so callers must deserialize it as a list
                // of StokSabitDTO. An empty result set gives "[]".
                dorlariaResult.Data = JsonConvert.SerializeObject(stoklar);
            }
            catch (Exception ex)
            {
                // On any error the whole list is discarded: Data carries the serialized exception
                // instead of product JSON, and Description carries the exception message.
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Asks the database function fn_DepodakiMiktar for the quantity of one stock code in
        /// warehouse ambar as of tarih. ambar defaults to -1 and is passed through unchanged; what
        /// that value selects is decided inside the function. The callers in this class run this
        /// method inside a LINQ projection, so one failing stock code aborts their whole list.
        /// </summary>
        public decimal GetStokBakiye(DateTime tarih, string stokKodu, int ambar = -1)
        {
            decimal bakiye = 0;

            try
            {
                var db = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                parameter["@sto_kod"] = stokKodu;
                parameter["@depoKodu"] = ambar; 
                parameter["@tarih"] = tarih;

                // A SELECT without FROM yields a single row, holding the function result in the
                // column BAKIYE.
                string query = @"SELECT dbo.fn_DepodakiMiktar(@sto_kod, @depoKodu, @tarih) AS BAKIYE";
                DataTable dt = db.GetDataTable(query, parameter);

                if (dt.Rows.Count > 0)
                {
                    // If the function returns NULL or text that cannot be parsed, TryParse sets
                    // the balance to 0. A failed read is logged with event id 100, while the
                    // other methods use 300, and rethrown, so it is not taken for a balance of 0.
                    decimal.TryParse(Convert.ToString(dt.Rows[0]["BAKIYE"]), out bakiye);
                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 100, System.Diagnostics.EventLogEntryType.Error);
                throw;
            }

            return bakiye;
        }

        /// <summary>
        /// Returns the current balance of each stock code whose CircleStokMiktar row has
        /// MiktarDegistiMi = 1, then clears that flag for each code returned. Balances are read at
        /// DateTime.Now for the warehouse in Service1.dorlariaDepo. The flags are cleared before
        /// the result reaches the caller. If a successful result is then lost, those codes do not
        /// appear in the next call unless their flag is set to 1 again.
        /// </summary>
        public DorlariaResult MiktariDegisenStoklar()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {

                List<StokBakiyeDTO> liste = new List<StokBakiyeDTO>();

                var db = new MsSQLDatabase();
                
                // SELECT * reads whole rows, but only StokKodu is used below.
                string query = @"SELECT * FROM CircleStokMiktar WHERE MiktarDegistiMi = 1";
                DataTable dt = db.GetDataTable(query);

                // GetStokBakiye rethrows, so one failing balance stops the projection before the
                // flag-clearing loop below. In that case no flag is cleared and all rows come back
                // on the next call. Convert.ToInt32 rounds the decimal balance to the nearest
                // integer, with ties going to the even number: 2.5 becomes 2, 3.5 becomes 4, and
                // 7.4 becomes 7.
                liste = dt.AsEnumerable().Select(c => new StokBakiyeDTO
                {
                    StokKodu = c.Field<string>("StokKodu"),
                    Bakiye = Convert.ToInt32(GetStokBakiye(DateTime.Now, c.Field<string>("StokKodu"), Service1.dorlariaDepo))
                }).ToList();

                // Both tables are replaced inside the loop for each code, so each Update call gets
                // one column to set and one key to match.
                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                liste.ForEach(f => {
                    data = new Hashtable();
                    parameters = new Hashtable();
                    data["@MiktarDegistiMi"] = false;
                    parameters["@StokKodu"] = f.StokKodu;
                    // Each code gets its own Update call. If one call throws partway through, the
                    // codes already cleared stay cleared, while the method reports ServerError and
                    // discards the balances it read.
                    db.Update("CircleStokMiktar", data, parameters);
                });

                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Stok bakiyeleri getirildi.";
                // Data is a JSON array of StokBakiyeDTO with one entry per flagged row, so a stock
                // code that has several flagged rows appears several times.
                dorlariaResult.Data = JsonConvert.SerializeObject(liste);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Marks one stock card as delivered by writing "A" to sto_special3 of the STOKLAR row
        /// whose sto_kod matches. This removes the card from the next StokKartiListesibyOledb
        /// result.
        /// </summary>
        public DorlariaResult StokKartiGonderildi(string stokKodu)
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                var db = new MsSQLDatabase();

                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                parameters["@sto_kod"] = stokKodu;
                data["@sto_special3"] = "A";

                // The count returned by Update decides the outcome. Any positive count is success.
                // Zero, for example for a stock code with no STOKLAR row, is reported as
                // ServerError with "Kayıt yapılamadı." in both Description and Data.
                var kayit = db.Update("STOKLAR", data, parameters);
                if (kayit > 0)
                {
                    dorlariaResult.State = true;
                    dorlariaResult.Code = StateCode.Success;
                    dorlariaResult.Description = "Güncelleme yapıldı...";
                    // Data is the stock code serialized as a quoted JSON string, so ABC-1 becomes
                    // "ABC-1".
                    dorlariaResult.Data = JsonConvert.SerializeObject(stokKodu);
                }
                else
                {
                    dorlariaResult.State = false;
                    dorlariaResult.Code = StateCode.ServerError;
                    dorlariaResult.Description = "Kayıt yapılamadı.";
                    dorlariaResult.Data = JsonConvert.SerializeObject("Kayıt yapılamadı.");
                }


            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Same flow as MiktariDegisenStoklar, but keyed on SilindiMi. It returns the stock codes
        /// whose CircleStokMiktar row has SilindiMi = 1, each with its balance from GetStokBakiye,
        /// then sets SilindiMi back to false for those codes. A failure in any balance lookup
        /// leaves all SilindiMi flags set for the next call.
        /// </summary>
        public DorlariaResult SilinenStoklar()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {

                List<StokBakiyeDTO> liste = new List<StokBakiyeDTO>();

                var db = new MsSQLDatabase();

                string query = @"SELECT * FROM CircleStokMiktar WHERE SilindiMi = 1";
                DataTable dt = db.GetDataTable(query);

                liste = dt.AsEnumerable().Select(c => new StokBakiyeDTO
                {
                    StokKodu = c.Field<string>("StokKodu"),
                    Bakiye = Convert.ToInt32(GetStokBakiye(DateTime.Now, c.Field<string>("StokKodu"), Service1.dorlariaDepo))
                }).ToList();

                Hashtable data = new Hashtable();
                Hashtable parameters = new Hashtable();
                // Only SilindiMi is cleared here. A row flagged in both SilindiMi and
                // MiktarDegistiMi keeps its other flag and is also returned by
                // MiktariDegisenStoklar.
                liste.ForEach(f => {
                    data = new Hashtable();
                    parameters = new Hashtable();
                    data["@SilindiMi"] = false;
                    parameters["@StokKodu"] = f.StokKodu;
                    db.Update("CircleStokMiktar", data, parameters);
                });

                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Silinen stoklar getirildi.";
                // The Description differs from MiktariDegisenStoklar, but Data has the same shape:
                // a list of StokBakiyeDTO.
                dorlariaResult.Data = JsonConvert.SerializeObject(liste);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Lists every row of STOK_URETICILERI as a code and name pair in RaporKodDTO. The six list
        /// methods below follow the same steps and differ only in table and column names. There is
        /// no filter, so the whole table is sent on each call.
        /// </summary>
        public DorlariaResult UreticiKodListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_URETICILERI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT urt_kod, urt_ismi FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                // Field<string> keeps a NULL code or name as null, which JsonConvert writes as
                // null. It throws InvalidCastException if the column is not a text type.
                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("urt_kod"),
                    GrupAciklama = r.Field<string>("urt_ismi")
                }).ToList();
                // An empty table is not an error: the result is still Success, with Data set to
                // "[]".
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the main groups from STOK_ANA_GRUPLARI, using san_kod and san_isim. Product
        /// cards send sto_anagrup_kod in their GrupKodu field.
        /// </summary>
        public DorlariaResult GrupKodListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_ANA_GRUPLARI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT san_kod, san_isim FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("san_kod"),
                    GrupAciklama = r.Field<string>("san_isim")
                }).ToList();
                // All the list methods use this same Description, so callers can tell the lists
                // apart only by the method they called.
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the sub groups from STOK_ALT_GRUPLARI, using sta_kod and sta_isim. Product cards
        /// send sto_alt_grup_no in Kod1.
        /// </summary>
        public DorlariaResult Kod1ListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_ALT_GRUPLARI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT sta_kod, sta_isim FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("sta_kod"),
                    GrupAciklama = r.Field<string>("sta_isim")
                }).ToList();
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the brands from STOK_MARKALARI, using mrk_kod and mrk_ismi.
        /// StokKartiListesibyOledb joins this same table on mrk_kod to fill a card's Kod4 with the
        /// brand name, while the card's Kod2 carries sto_marka_kodu.
        /// </summary>
        public DorlariaResult Kod2ListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_MARKALARI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT mrk_kod, mrk_ismi FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("mrk_kod"),
                    GrupAciklama = r.Field<string>("mrk_ismi")
                }).ToList();
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the rows of STOK_REYONLARI, using ryn_kod and ryn_ismi. Product cards send
        /// sto_reyon_kodu in Kod3.
        /// </summary>
        public DorlariaResult Kod3ListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_REYONLARI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT ryn_kod, ryn_ismi FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("ryn_kod"),
                    GrupAciklama = r.Field<string>("ryn_ismi")
                }).ToList();
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the rows of STOK_SEKTORLERI, using sktr_kod and sktr_ismi, through the same
        /// steps as the lists above.
        /// </summary>
        public DorlariaResult Kod4ListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_SEKTORLERI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT sktr_kod, sktr_ismi FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("sktr_kod"),
                    GrupAciklama = r.Field<string>("sktr_ismi")
                }).ToList();
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }

        /// <summary>
        /// Returns the rows of STOK_KATEGORILERI, using ktg_kod and ktg_isim. Product cards fill
        /// Kod5 from STOKLAR_USER.Kategori_2, not from this table.
        /// </summary>
        public DorlariaResult Kod5ListesiOleDb()
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                string TableName = "STOK_KATEGORILERI";

                var raporKodlari = new List<RaporKodDTO>();

                var db = new MsSQLDatabase();

                string query = string.Format(@"SELECT ktg_kod, ktg_isim FROM {0}", TableName);
                DataTable dt = db.GetDataTable(query);

                raporKodlari = dt.AsEnumerable().Select(r => new RaporKodDTO
                {
                    GrupKodu = r.Field<string>("ktg_kod"),
                    GrupAciklama = r.Field<string>("ktg_isim")
                }).ToList();
                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Rapor Kod listesi getirildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(raporKodlari);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                // As in every method here, the error is logged with event id 300 and returned in
                // the result rather than thrown.
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }
    }
}
