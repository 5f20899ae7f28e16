/*
 * Builds an account code from a CariSabitDTO and looks it up in the accounting database. Only when
 * the code is absent does it insert the account row and its first address row, through one
 * InsertTransaction call. An account that already exists is reused as it stands, and its fields
 * are not updated. Every outcome comes back as a DorlariaResult: success carries the code, and any
 * exception is caught, logged and returned as a ServerError result instead of being passed on.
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
    /// Saves order buyers as customer accounts (CARI_HESAPLAR) with one address row
    /// (CARI_HESAP_ADRESLERI) in the accounting database.
    /// </summary>
    public class DorlariaCari
    {
        /// <summary>
        /// The account code is the dorlariaCariKoduOnDegeri prefix followed by cari.CariKodu. An
        /// account that already has that code is reused. On success Description holds the code.
        /// </summary>
        public DorlariaResult CariKartiKaydet(CariSabitDTO cari)
        {
            DorlariaResult dorlariaResult = new DorlariaResult
            {
                State = false,
                Code = StateCode.Informational
            };
            try
            {
                // A null prefix or a null CariKodu concatenates as empty text. For example, prefix
                // "120." and CariKodu "5550001" give "120.5550001". A null cari throws here and
                // ends as a ServerError result.
                string cariKodu = Service1.dorlariaCariKoduOnDegeri + cari.CariKodu;

                var db = new MsSQLDatabase();
                Hashtable parameter = new Hashtable();
                parameter["@cari_kod"] = cariKodu;
                DataTable dt = db.GetDataTable("SELECT cari_kod FROM CARI_HESAPLAR WHERE cari_kod = @cari_kod", parameter);

                // A found code skips straight to success. A second order from the same buyer
                // therefore reuses the account and leaves its stored name, address and tax data
                // unchanged.
                if (dt.Rows.Count == 0)
                {
                    Hashtable cariData = new Hashtable();
                    cariData["@cari_kod"] = cariKodu;
                    cariData["@cari_unvan1"] = cari.CariIsim;
                    cariData["@cari_tip"] = cari.CariTipi;
                    cariData["@cari_EMail"] = cari.Email;
                    cariData["@cari_CepTel"] = cari.CariTelefon;
                    cariData["@cari_tckimlikno"] = cari.TcKimlikNo;
                    cariData["@cari_vdaire_adi"] = cari.VergiDairesi;
                    cariData["@cari_vdaire_no"] = cari.VergiNumarasi;
                    cariData["@cari_grup_kodu"] = cari.GrupKodu;
                    cariData["@cari_aciklama2"] = cari.Acik2;
                    cariData["@cari_aciklama3"] = cari.Acik3;

                    Hashtable adresData = new Hashtable();
                    adresData["@adr_cari_kod"] = cariKodu;
                    // Every new account gets exactly one address, and it is always numbered 1.
                    adresData["@adr_adres_no"] = 1;
                    adresData["@adr_cadde"] = cari.CariAdres;
                    adresData["@adr_ilce"] = cari.CariIlce;
                    adresData["@adr_il"] = cari.CariIl;
                    adresData["@adr_ulke"] = cari.UlkeKodu;
                    adresData["@adr_tel"] = cari.CariTelefon;

                    // Both rows go to a single InsertTransaction call, with the account listed
                    // before its address.
                    var kayit = db.InsertTransaction(new List<InsertList>
                    {
                        new InsertList { TableName = "CARI_HESAPLAR", Data = cariData },
                        new InsertList { TableName = "CARI_HESAP_ADRESLERI", Data = adresData }
                    });
                    // A count of zero or less is treated as failure and thrown, so it ends in the
                    // catch block's ServerError result.
                    if (kayit <= 0)
                        throw new Exception("Cari kaydedilemedi: " + cariKodu);
                }

                dorlariaResult.State = true;
                dorlariaResult.Code = StateCode.Success;
                dorlariaResult.Description = cariKodu;
                // Data holds the code serialized as a JSON string, surrounding quotes included,
                // while Description holds it bare.
                dorlariaResult.Data = JsonConvert.SerializeObject(cariKodu);
            }
            catch (Exception ex)
            {
                dorlariaResult.State = false;
                dorlariaResult.Code = StateCode.ServerError;
                dorlariaResult.Description = ex.Message;
                // Besides the log entry below, Data keeps the whole exception serialized as JSON
                // for the caller.
                dorlariaResult.Data = JsonConvert.SerializeObject(ex);
                Log.LogKaydet(ex.Message, 300, System.Diagnostics.EventLogEntryType.Error);
            }
            return dorlariaResult;
        }
    }
}
