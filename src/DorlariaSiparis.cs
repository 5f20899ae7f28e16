/*
 * Writes one order as SIPARISLER rows after two reads. The first is a count by document number
 * that stops duplicates; the second finds the highest sequence number in the order's series. All
 * lines of the order share that sequence number and the parsed date, and a line number counting
 * from 0 tells them apart. The rows go to the database in one InsertTransaction call. Any
 * exception, including a date parse failure or an insert failure, is caught, logged and returned
 * as a ServerError DorlariaResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using service.dorlaria.britevan.DTO;

namespace service.dorlaria.britevan
{
    /// <summary>
    /// Saves imported orders as customer orders (SIPARISLER), one row per line, in one transaction.
    /// </summary>
    public class DorlariaSiparis
    {
        /// <summary>
        /// An order whose document number is already saved answers "Belge zaten var" and writes
        /// nothing. Otherwise every line gets the next sequence number of the series.
        /// </summary>
        public DorlariaResult MusteriSiparisiKaydet(FaturaDTO fatura)
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                var db = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                parameter["@sip_belgeno"] = fatura.FaturaNo;
                DataTable dt = db.GetDataTable("SELECT COUNT(*) AS Adet FROM SIPARISLER WHERE sip_belgeno = @sip_belgeno", parameter);
                // Any positive count ends here with State still false and Code still
                // Informational, which callers can tell apart from the ServerError of a failed
                // save.
                if (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0]["Adet"]) > 0)
                {
                    dorlariaResult.Description = "Belge zaten var";
                    return dorlariaResult;
                }

                parameter = new Hashtable();
                parameter["@sip_evrakno_seri"] = fatura.FatSeriNo;
                dt = db.GetDataTable("SELECT MAX(sip_evrakno_sira) AS SonSira FROM SIPARISLER WHERE sip_evrakno_seri = @sip_evrakno_seri", parameter);
                // MAX over a series with no rows yields NULL, so a new series starts at 1.
                // Otherwise the next number follows, for example a stored maximum of 41 gives 42.
                int sira = dt.Rows.Count > 0 && dt.Rows[0]["SonSira"] != DBNull.Value ? Convert.ToInt32(dt.Rows[0]["SonSira"]) + 1 : 1;

                // Tarih and Saat were written with the current culture, so they are read back with it.
                DateTime tarih = DateTime.Parse(fatura.Tarih + " " + fatura.Saat);

                List<InsertList> satirlar = new List<InsertList>();
                int satirNo = 0;
                foreach (var kalem in fatura.FaturaKalemList)
                {
                    // The amount uses the net price, while sip_b_fiyat keeps the gross one. For
                    // example, 2 units at a net 50 give 100.
                    double tutar = kalem.Miktar * kalem.NetFiyat;
                    Hashtable data = new Hashtable();
                    data["@sip_tarih"] = tarih;
                    data["@sip_evrakno_seri"] = fatura.FatSeriNo;
                    data["@sip_evrakno_sira"] = sira;
                    data["@sip_satirno"] = satirNo++;
                    data["@sip_belgeno"] = fatura.FaturaNo;
                    data["@sip_musteri_kod"] = fatura.CariKodu;
                    data["@sip_stok_kod"] = kalem.StokKodu;
                    data["@sip_miktar"] = kalem.Miktar;
                    data["@sip_b_fiyat"] = kalem.BrutFiyat;
                    data["@sip_tutar"] = tutar;
                    // The order-level rate is a percentage of each line's amount: at rate 5, a
                    // line of 100 gets 5 and a line of 30 gets 1.5.
                    data["@sip_iskonto_1"] = tutar * fatura.GenelIskonto1Oran / 100;
                    data["@sip_depono"] = kalem.DepoKodu;
                    data["@sip_kalem_turu"] = kalem.KalemTuru;
                    data["@sip_aciklama"] = fatura.Aciklama;
                    satirlar.Add(new InsertList { TableName = "SIPARISLER", Data = data });
                }

                // A non-positive count is turned into an exception so that it is reported like any
                // other failure.
                if (db.InsertTransaction(satirlar) <= 0)
                    throw new Exception("Sipariş kaydedilemedi: " + fatura.FaturaNo);

                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = "Sipariş kaydedildi.";
                dorlariaResult.Data = JsonConvert.SerializeObject(fatura.FaturaNo);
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
    }
}
