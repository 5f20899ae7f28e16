/*
 * Runs as a Windows service that moves data on timers between a local store, reached through
 * DorlariaCari, DorlariaSiparis and DorlariaStok, and several HTTP JSON APIs. OnStart creates one
 * timer for each job switched on in the settings. Each Elapsed handler turns its own timer off and
 * runs the job on a new thread, and the job's finally turns the timer back on, so runs of one job
 * never overlap and the wait is counted from the end of the last run. Getorders pulls orders and
 * passes them to OrderIslem, which saves customers and orders locally and then reports each
 * order's status back through PlatformSiparisOnayla. SendStockItems, SendStockQuantity,
 * SendDeletedStockItems and SendStockGroupCodes push product cards, quantities, deletions and code
 * lists the other way, all through DownloadJson and UploadJson, which log failures and return an
 * empty string instead of throwing.
 */
using service.dorlaria.britevan.api.circle.dto;
using service.dorlaria.britevan.api.item.dto;
using service.dorlaria.britevan.api.order.dto;
using service.dorlaria.britevan.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceProcess;
using System.Timers;

namespace service.dorlaria.britevan
{
    /// <summary>
    /// Static fields are filled once, when the type is first used, and instance fields when the
    /// service object is built, so a change to the settings only takes effect after the process
    /// restarts.
    /// </summary>
    public class Service1 : ServiceBase
    {
        /// <summary>
        /// A job's timer is created only when its setting is "1". Otherwise the field stays null,
        /// which ZamanlayiciDurdur checks for on stop.
        /// </summary>
        System.Timers.Timer _tmrSiparisAktarim;
        System.Timers.Timer _tmrStokKartiAktarim;
        System.Timers.Timer _tmrStokBakiyeAktarim;
        System.Timers.Timer _tmrSilinenStokAktarim;
        System.Timers.Timer _tmrRaporKodAktarim;
        /// <summary>
        /// Created on every start, whatever the settings. It shares its handler with the two-hour
        /// timer so that the code lists go out about 30 seconds after start instead of two hours
        /// later.
        /// </summary>
        System.Timers.Timer _tmrRaporKodAktarimIlkCalisma;

        /// <summary>
        /// The gap between order runs, in minutes. A missing or empty setting gives 1. A value that
        /// is not a whole number makes Convert.ToInt32 throw while the service object is being
        /// built.
        /// </summary>
        int aktarimAralik = string.IsNullOrEmpty(ConfigurationManager.AppSettings["aktarimZamanAralikDk"]) ? 1 : Convert.ToInt32(ConfigurationManager.AppSettings["aktarimZamanAralikDk"]);

        /// <summary>
        /// Base addresses for the item, order and group-code endpoints. DownloadJson and UploadJson
        /// join them to a route as "{base}/{route}".
        /// </summary>
        string apiItemUrl = ConfigurationManager.AppSettings["apiItemUrl"];
        string apiOrderUrl = ConfigurationManager.AppSettings["apiOrderUrl"];
        string apiCircleUrl = ConfigurationManager.AppSettings["apiCircleUrl"];
        string apiManagerUrl = ConfigurationManager.AppSettings["apiManagerUrl"];
        /// <summary>
        /// Sent as network credentials on every WebClientEx request made by DownloadJson,
        /// UploadJson and UpdateJson.
        /// </summary>
        string apiUserName = ConfigurationManager.AppSettings["apiUserName"];
        string apiPassword = ConfigurationManager.AppSettings["apiPassword"];
        /// <summary>
        /// Inserted into every API route. SendStockGroupCodes also parses it with Guid.Parse, so
        /// that job needs it to be a GUID string.
        /// </summary>
        string apiFirmaKey = ConfigurationManager.AppSettings["apiFirmaKey"];
        /// <summary>
        /// Used as DepoKodu on every invoice line and as the store passed to GetStokBakiye. A
        /// missing or empty setting gives 0.
        /// </summary>
        public static int dorlariaDepo = string.IsNullOrEmpty(ConfigurationManager.AppSettings["dorlariaDepo"]) ? 0 : Convert.ToInt32(ConfigurationManager.AppSettings["dorlariaDepo"]);
        /// <summary>
        /// When this is empty, an order's CariKodu is the billing phone number. Otherwise it is the
        /// Description returned by CariKartiKaydet.
        /// </summary>
        public static string dorlariaCariKoduOnDegeri = ConfigurationManager.AppSettings["dorlariaCariKoduOnDegeri"];
        public static string kapidaOdemeDorlariaStokKodu = ConfigurationManager.AppSettings["kapidaOdemeDorlariaStokKodu"];
        public static string kapidaOdemeUcreti = ConfigurationManager.AppSettings["kapidaOdemeUcreti"];
        public static string havaleIndirimOrani = ConfigurationManager.AppSettings["havaleIndirimOrani"];
        /// <summary>
        /// Stock code of the extra invoice line added when an order has a shipping_total above
        /// zero.
        /// </summary>
        public static string kargoDorlariaStokKodu = ConfigurationManager.AppSettings["kargoDorlariaStokKodu"];
        /// <summary>
        /// Every bool setting below is true only for the exact string "1". "true", "yes" or a
        /// missing key all give false.
        /// </summary>
        public static bool circledaGorunsunMu = ConfigurationManager.AppSettings["circledaGorunsunMu"] == "1";
        /// <summary>
        /// "3" picks Barkod3 and "2" picks Barkod2. Any other value, including a missing setting,
        /// picks Barkod1.
        /// </summary>
        public static string gonderilecekBarkodAlani = ConfigurationManager.AppSettings["gonderilecekBarkodAlani"];
        /// <summary>
        /// When set, the product title and subtitle come from IngilizceAdi instead of StokAdi.
        /// </summary>
        public static bool urunIsmiDorlariaStokName2Olsun = ConfigurationManager.AppSettings["urunIsmiDorlariaStokName2Olsun"] == "1";

        public static string dorlariaUrunFiltreGrupKoduKolonu = ConfigurationManager.AppSettings["dorlariaUrunFiltreGrupKoduKolonu"];
        public static string dorlariaUrunFiltreGrupKoduDegeri = ConfigurationManager.AppSettings["dorlariaUrunFiltreGrupKoduDegeri"];
        /// <summary>
        /// Picks the stock column that becomes the product category: "GRUP_KODU" or "KOD_1" to
        /// "KOD_5". Any other value sends an empty category list.
        /// </summary>
        public static string dorlariaUrunKategoriGrupKoduKolonu = ConfigurationManager.AppSettings["dorlariaUrunKategoriGrupKoduKolonu"];
        public static string dorlariaUrunSatisFiyatListesi = ConfigurationManager.AppSettings["dorlariaUrunSatisFiyatListesi"];
        /// <summary>
        /// Must be one of "SatisFiyat1" to "SatisFiyat4". Any other value leaves the product price
        /// at 0.
        /// </summary>
        public static string dorlariaUrunSatisFiyati = ConfigurationManager.AppSettings["dorlariaUrunSatisFiyati"];
        /// <summary>
        /// When set, the chosen sale price is taken to include tax already, so only the markup is
        /// applied. Otherwise the stock's SatisKdvOran is applied first and then the markup.
        /// </summary>
        public static bool dorlariaUrunSatisFiyatiKdvDahilMi = ConfigurationManager.AppSettings["dorlariaUrunSatisFiyatiKdvDahilMi"] == "1";
        /// <summary>
        /// The source of the discounted price: SatisFiyat1 to SatisFiyat4, AlisFiyat1 to
        /// AlisFiyat4, DovizSatisFiyat or DovizAlisFiyat. Any other value gives 0, which the
        /// platform updates send as a null indirimTutar.
        /// </summary>
        public static string dorlariaUrunIndirimliFiyati = ConfigurationManager.AppSettings["dorlariaUrunIndirimliFiyati"];
        public static bool dorlariaUrunIndirimliFiyatiKdvDahilMi = ConfigurationManager.AppSettings["dorlariaUrunIndirimliFiyatiKdvDahilMi"] == "1";
        public static string dorlariaUrunIndirimliFiyatListesi = ConfigurationManager.AppSettings["dorlariaUrunIndirimliFiyatListesi"];
        /// <summary>
        /// Markup percentage for the posted product and the n11 update. It is parsed with
        /// double.TryParse for each stock, so text that is not a number means no markup.
        /// </summary>
        public static string fiyatartisoraniyuzde = ConfigurationManager.AppSettings["fiyatartisoraniyuzde"];
        public static bool dorlariaGenelMuhasebeVarMi = ConfigurationManager.AppSettings["dorlariaGenelMuhasebeVarMi"] == "1";

        public static string N11shipmentTemplate = ConfigurationManager.AppSettings["N11shipmentTemplate"];
        public static int dorlariaStokBakiyeSubeKodu = Convert.ToInt32(ConfigurationManager.AppSettings["dorlariaStokBakiyeSubeKodu"]);

        /// <summary>
        /// Platform and api ids used in the product POST route and in the n11 update.
        /// Convert.ToInt32 gives 0 for a missing key and throws on an empty string.
        /// </summary>
        public static int circlePlatformId = Convert.ToInt32(ConfigurationManager.AppSettings["circlePlatformId"]);
        public static int circleApiId = Convert.ToInt32(ConfigurationManager.AppSettings["circleApiId"]);
        /// <summary>
        /// Folder of the product images. The file sent is resimYolu + "\" + stock code + ".jpg".
        /// </summary>
        public static string resimYolu = ConfigurationManager.AppSettings["resimYolu"];
        /// <summary>
        /// After a product is posted, sends a second price record for the circle platform and api
        /// ids.
        /// </summary>
        public static bool n11OtoSenkranizasyon = ConfigurationManager.AppSettings["n11OtoSenkranizasyon"] == "1";
        public static bool resimAktarim = ConfigurationManager.AppSettings["resimAktarim"] == "1";
        /// <summary>
        /// Only the value "NAKLIYET_TUT" turns on the desi field and the cargo-price lookup, both
        /// based on each stock's NakliyeTutari.
        /// </summary>
        public static string dorlariaDesiAlani = ConfigurationManager.AppSettings["dorlariaDesiAlani"];
        /// <summary>
        /// When set, sends another price record for wooPlatformId and wooApiId, built with the woo
        /// markup and the woo cargo flag.
        /// </summary>
        public static bool wooCommerceOtoSenkranizasyon = ConfigurationManager.AppSettings["wooCommerceOtoSenkranizasyon"] == "1";
        public static int wooPlatformId = Convert.ToInt32(ConfigurationManager.AppSettings["wooPlatformId"]);
        public static int wooApiId = Convert.ToInt32(ConfigurationManager.AppSettings["wooApiId"]);
        public static string wooFiyatartisoraniyuzde = ConfigurationManager.AppSettings["wooFiyatartisoraniyuzde"];
        /// <summary>
        /// These flags add the matching cargoPrice rule to prices above zero. The n11 flag also
        /// governs the prices in the main product POST.
        /// </summary>
        public static bool n11FiyatinaKargoEklensinMi = ConfigurationManager.AppSettings["n11FiyatinaKargoEklensinMi"] == "1";
        public static bool wooFiyatinaKargoEklensinMi = ConfigurationManager.AppSettings["wooFiyatinaKargoEklensinMi"] == "1";
        /// <summary>
        /// Cargo rules written as "min-max=price;min-max=price", such as "0-5=20;6-10=35".
        /// SendStockItems parses them at the start of each run.
        /// </summary>
        public static string cargoPrice = ConfigurationManager.AppSettings["cargoPrice"];

        /// <summary>
        /// Each flag decides whether OnStart creates that job's timer. raporKodAktarim is also
        /// checked in the group-code handler, because the first-run timer is created whatever its
        /// value.
        /// </summary>
        bool siparisOnayAktarim = ConfigurationManager.AppSettings["siparisOnayAktarim"] == "1";
        bool stokKartiAktarim = ConfigurationManager.AppSettings["stokKartiAktarim"] == "1";
        bool stokBakiyeAktarim = ConfigurationManager.AppSettings["stokBakiyeAktarim"] == "1";
        bool silinenStoklarAktarilsin = ConfigurationManager.AppSettings["silinenStoklarAktarilsin"] == "1";
        bool raporKodAktarim = ConfigurationManager.AppSettings["raporKodAktarim"] == "1";

        /// <summary>
        /// One instance of each is shared by all job threads, so runs of different jobs can call
        /// into them at the same time.
        /// </summary>
        DorlariaCari _cari = new DorlariaCari();
        DorlariaSiparis _siparis = new DorlariaSiparis();
        DorlariaStok _stok = new DorlariaStok();

        /// <summary>
        /// Container created by InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Field initializers run before this constructor, so the settings have been read by the
        /// time InitializeComponent runs.
        /// </summary>
        public Service1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every timer is set up the same way: interval, AutoReset, Enabled, Start, and then the
        /// Elapsed handler. No handler can run before OnStart returns, because even the shortest
        /// interval is 10 seconds.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            if (siparisOnayAktarim)
            {
                _tmrSiparisAktarim = new System.Timers.Timer();
                // Minutes to milliseconds. With aktarimAralik 5 the interval is 5 * 1000 * 60 =
                // 300000 ms.
                _tmrSiparisAktarim.Interval = aktarimAralik * 1000 * 60;
                _tmrSiparisAktarim.AutoReset = true;
                _tmrSiparisAktarim.Enabled = true;
                _tmrSiparisAktarim.Start();
                _tmrSiparisAktarim.Elapsed += _tmrSiparisAktarim_Elapsed;
            }

            if (stokKartiAktarim)
            {
                _tmrStokKartiAktarim = new System.Timers.Timer();
                // 10 seconds. The handler turns the timer off and the job turns it back on when it
                // ends, so setting Enabled restarts the countdown. A run that takes 25 s therefore
                // starts the next one about 35 s after it began.
                _tmrStokKartiAktarim.Interval = 1000 * 10;
                _tmrStokKartiAktarim.AutoReset = true;
                _tmrStokKartiAktarim.Enabled = true;
                _tmrStokKartiAktarim.Start();
                _tmrStokKartiAktarim.Elapsed += _tmrStokKartiAktarim_Elapsed;
            }

            if (stokBakiyeAktarim)
            {
                _tmrStokBakiyeAktarim = new System.Timers.Timer();
                // Same 10-second rhythm as the stock-card job, counted from the end of each
                // quantity run.
                _tmrStokBakiyeAktarim.Interval = 1000 * 10;
                _tmrStokBakiyeAktarim.AutoReset = true;
                _tmrStokBakiyeAktarim.Enabled = true;
                _tmrStokBakiyeAktarim.Start();
                _tmrStokBakiyeAktarim.Elapsed += _tmrStokBakiyeAktarim_Elapsed;
            }

            if (silinenStoklarAktarilsin)
            {
                _tmrSilinenStokAktarim = new System.Timers.Timer();
                // Same 10-second rhythm, counted from the end of each deletion run.
                _tmrSilinenStokAktarim.Interval = 1000 * 10;
                _tmrSilinenStokAktarim.AutoReset = true;
                _tmrSilinenStokAktarim.Enabled = true;
                _tmrSilinenStokAktarim.Start();
                _tmrSilinenStokAktarim.Elapsed += _tmrSilinenStokAktarim_Elapsed;
            }
            if (raporKodAktarim)
            {
                _tmrRaporKodAktarim = new System.Timers.Timer();
                // 1000 * 60 * 60 * 2 = 7200000 ms, which is two hours.
                _tmrRaporKodAktarim.Interval = 1000 * 60 * 60 * 2;
                _tmrRaporKodAktarim.AutoReset = true;
                _tmrRaporKodAktarim.Enabled = true;
                _tmrRaporKodAktarim.Start();
                _tmrRaporKodAktarim.Elapsed += _tmrRaporKodAktarim_Elapsed;
            }

            // When raporKodAktarim is set, its first tick turns this timer off, and nothing turns
            // it back on: SendStockGroupCodes re-enables only _tmrRaporKodAktarim. So it runs
            // once, 30 seconds after start.
            _tmrRaporKodAktarimIlkCalisma = new System.Timers.Timer();
            _tmrRaporKodAktarimIlkCalisma.Interval = 1000 * 30;
            _tmrRaporKodAktarimIlkCalisma.AutoReset = true;
            _tmrRaporKodAktarimIlkCalisma.Enabled = true;
            _tmrRaporKodAktarimIlkCalisma.Start();
            // Bound to the same handler as _tmrRaporKodAktarim. OnStop therefore removes that same
            // delegate from it.
            _tmrRaporKodAktarimIlkCalisma.Elapsed += _tmrRaporKodAktarim_Elapsed;
        }

        protected override void OnStop()
        {
            // Each timer is stopped and loses its handler, so no run starts after the stop, even
            // when a run that is still going turns its timer back on in finally. OnStart makes new
            // timers.
            ZamanlayiciDurdur(_tmrSiparisAktarim, _tmrSiparisAktarim_Elapsed);
            ZamanlayiciDurdur(_tmrStokKartiAktarim, _tmrStokKartiAktarim_Elapsed);
            ZamanlayiciDurdur(_tmrStokBakiyeAktarim, _tmrStokBakiyeAktarim_Elapsed);
            ZamanlayiciDurdur(_tmrSilinenStokAktarim, _tmrSilinenStokAktarim_Elapsed);
            ZamanlayiciDurdur(_tmrRaporKodAktarim, _tmrRaporKodAktarim_Elapsed);
            ZamanlayiciDurdur(_tmrRaporKodAktarimIlkCalisma, _tmrRaporKodAktarim_Elapsed);
        }

        /// <summary>
        /// Called once for each timer on stop. A null timer is one that OnStart never created
        /// because its setting was off, and it is skipped.
        /// </summary>
        private void ZamanlayiciDurdur(System.Timers.Timer zamanlayici, ElapsedEventHandler isleyici)
        {
            if (zamanlayici != null)
            {
                zamanlayici.Stop();
                // Removing the handler as well as stopping the timer means a job thread that still
                // sets Enabled = true in its finally cannot start another run.
                zamanlayici.Elapsed -= isleyici;
            }
        }

        /// <summary>
        /// Turning the timer off first keeps it from firing again while the job runs. The work goes
        /// to its own thread so that Elapsed returns at once, and Getorders turns the timer back on
        /// in its finally.
        /// </summary>
        private void _tmrSiparisAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrSiparisAktarim.Enabled = false;
            // A new foreground thread is made for each run. Since the timer stays off until
            // Getorders ends, at most one order run exists at a time.
            System.Threading.Thread t = new System.Threading.Thread(Getorders);
            t.Start();
        }

        /// <summary>
        /// Same pattern as the order handler: the timer stays off until SendStockItems re-enables
        /// it in finally.
        /// </summary>
        private void _tmrStokKartiAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrStokKartiAktarim.Enabled = false;
            System.Threading.Thread t = new System.Threading.Thread(SendStockItems);
            t.Start();
        }

        /// <summary>
        /// Same pattern: SendStockQuantity re-enables this timer in finally.
        /// </summary>
        private void _tmrStokBakiyeAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrStokBakiyeAktarim.Enabled = false;
            System.Threading.Thread t = new System.Threading.Thread(SendStockQuantity);
            t.Start();
        }

        /// <summary>
        /// Same pattern: SendDeletedStockItems re-enables this timer in finally.
        /// </summary>
        private void _tmrSilinenStokAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            _tmrSilinenStokAktarim.Enabled = false;
            System.Threading.Thread t = new System.Threading.Thread(SendDeletedStockItems);
            t.Start();
        }

        /// <summary>
        /// Fired both by the two-hour timer and by the 30-second first-run timer. The flag check
        /// matters because the first-run timer always exists, while _tmrRaporKodAktarim is null
        /// when the flag is off.
        /// </summary>
        private void _tmrRaporKodAktarim_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (raporKodAktarim)
            {
                // Both timers are turned off so that they cannot start a second group-code run at
                // the same time. Only the two-hour timer is turned back on later.
                _tmrRaporKodAktarimIlkCalisma.Enabled = false;
                _tmrRaporKodAktarim.Enabled = false;
                System.Threading.Thread t = new System.Threading.Thread(SendStockGroupCodes);
                t.Start();
            }
        }

        /// <summary>
        /// Sends a GET to "{servisUrl}/{methodName}/{parameter}", so an empty parameter leaves a
        /// trailing "/". On any error it logs under id 101 and returns an empty string; data is
        /// still empty at that point, so the log shows no body.
        /// </summary>
        public string DownloadJson(string servisUrl, string methodName, string parameter = "")
        {
            string data = string.Empty;
            using (var client = new WebClientEx())
            {
                try
                {
                    // 900000 ms is 15 minutes for each request.
                    client.Timeout = 900000;
                    // Setting Credentials right after UseDefaultCredentials replaces the default
                    // credentials, so the request is sent with apiUserName and apiPassword.
                    client.UseDefaultCredentials = true;
                    client.Credentials = new System.Net.NetworkCredential(apiUserName, apiPassword);
                    client.Headers["Content-type"] = "application/json";
                    client.Encoding = System.Text.Encoding.UTF8;
                    // The body is decoded as UTF-8 because Encoding is set before the call.
                    data = client.DownloadString(string.Format("{0}/{1}/{2}", servisUrl, methodName, parameter));
                }
                catch (Exception ex)
                {
                    Log.LogKaydet(ex.Message + " -> Data: " + data, 101, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            // Callers deserialize this value. An empty string makes JsonConvert.DeserializeObject
            // return null, which OrderIslem's own catch then logs.
            return data;
        }

        /// <summary>
        /// POSTs data to "{servisUrl}/{methodName}". A null or empty data sends nothing and returns
        /// an empty string. Errors are logged under id 101 with the body that was sent, and an
        /// empty string is returned.
        /// </summary>
        public string UploadJson(string servisUrl, string methodName, string data)
        {
            string returnData = string.Empty;
            using (var client = new WebClientEx())
            {
                try
                {
                    // All credentials, headers and the URL are set only when there is a body to
                    // send.
                    if (!string.IsNullOrEmpty(data))
                    {
                        client.Timeout = 900000;
                        string url = string.Format("{0}/{1}", servisUrl, methodName);
                        client.Credentials = new System.Net.NetworkCredential(apiUserName, apiPassword);
                        client.Headers["Content-type"] = "application/json";
                        client.Encoding = System.Text.Encoding.UTF8;
                        // Returns the response body as text. The job methods parse it or write it
                        // to the log.
                        returnData = client.UploadString(url, "POST", data);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogKaydet(ex.Message + " -> Data: " + data, 101, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            return returnData;
        }

        /// <summary>
        /// Works like UploadJson but sends the body with the PUT verb. An empty body skips the
        /// request, and an error is logged under id 101 and gives an empty string.
        /// </summary>
        public string UpdateJson(string servisUrl, string methodName, string data)
        {
            string returnData = string.Empty;
            using (var client = new WebClientEx())
            {
                try
                {
                    if (!string.IsNullOrEmpty(data))
                    {
                        client.Timeout = 900000;
                        string url = string.Format("{0}/{1}", servisUrl, methodName);
                        client.Credentials = new System.Net.NetworkCredential(apiUserName, apiPassword);
                        client.Headers["Content-type"] = "application/json";
                        client.Encoding = System.Text.Encoding.UTF8;
                        returnData = client.UploadString(url, "PUT", data);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogKaydet(ex.Message + " -> Data: " + data, 101, System.Diagnostics.EventLogEntryType.Error);
                }
            }
            return returnData;
        }

        /// <summary>
        /// Turns a platform id into the name stored in the customer's Acik2 and the order's
        /// Aciklama. Ids 1 to 9 and 11 to 13 have names. Any other id, 10 among them, gives an
        /// empty string.
        /// </summary>
        private string PlatformAdiBul(int platformId)
        {
            string platformName = "";

            switch (platformId)
            {
                case 1:
                    platformName = "N11";
                    break;
                case 2:
                    platformName = "HEPSİBURADA";
                    break;
                case 3:
                    platformName = "PLATİN MARKET";
                    break;
                case 4:
                    platformName = "OPENCART";
                    break;
                case 5:
                    platformName = "WOOCOMMERCE";
                    break;
                case 6:
                    platformName = "I-MAGAZA";
                    break;
                case 7:
                    platformName = "GİTTİGİDİYOR";
                    break;
                case 8:
                    platformName = "N11PRO";
                    break;
                case 9:
                    platformName = "B2B";
                    break;
                case 11:
                    platformName = "E-PTT";
                    break;
                case 12:
                    platformName = "TRENDYOL";
                    break;
                case 13:
                    platformName = "AMAZON";
                    break;
            }

            return platformName;
        }
        /// <summary>
        /// Fetches one batch of waiting orders (status 2) and one of orders that failed earlier
        /// (status 6) and imports them. The timer is turned back on in finally even when a step
        /// throws.
        /// </summary>
        private void Getorders()
        {
            try
            {
                // The last path segment picks the order status to fetch: 2 here and 6 on the next
                // line. The empty parameter makes the URL end in "/".
                string bekleyenSiparisData = DownloadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/orders/0/10/2", "");
                string hataliSiparisData = DownloadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/orders/0/10/6", "");

                // The two lists are handled on their own. If one download fails, its empty string
                // only makes that OrderIslem call log and return, and the other list is still
                // processed.
                OrderIslem(bekleyenSiparisData);
                OrderIslem(hataliSiparisData);
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 1000, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                _tmrSiparisAktarim.Enabled = true;
            }
        }

        /// <summary>
        /// Saves each order in the batch as a customer card plus an order document, and builds one
        /// status list per (platformID, apiID) pair. Saved orders get status 5 and failed ones
        /// status 6, which Getorders fetches again on the next run. An order with no billing
        /// address or no buyer gets no status at all, so it keeps status 2 and comes back in the
        /// next waiting batch.
        /// </summary>
        private void OrderIslem(string data)
        {
            try
            {
                // An empty or invalid response gives null or throws here. The outer catch logs it
                // under id 9000 and no statuses are sent.
                var deserializedOrder = JsonConvert.DeserializeObject<OrderResult>(data);

                // Only a result whose status is exactly "success" is processed. Any other result
                // is dropped without a log entry.
                if (deserializedOrder.result.status == "success")
                {
                    // Holds one entry per (platformID, apiID) pair, and each entry collects the
                    // status updates for that pair's orders.
                    List<OrderPlatformApiDTO> orderStatus = new List<OrderPlatformApiDTO>();
                    deserializedOrder.orders.ToList().ForEach(f =>
                    {
                        try
                        {
                            // The group is added before any step that can throw, so every later
                            // FirstOrDefault on it, including the one in the catch below, finds an
                            // entry.
                            var onay = orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID);
                            if (onay == null)
                            {
                                orderStatus.Add(new OrderPlatformApiDTO()
                                {
                                    platformId = f.platformID,
                                    apiId = f.apiID,
                                    OrderStatusUpdates = new List<OrderStatusUpdateDTO>()
                                });
                            }

                            // Only the first billing address and the first buyer are used. Any
                            // further entries are ignored.
                            var adres = f.BillingAddress.FirstOrDefault();
                            var kullanici = f.Buyer.FirstOrDefault();

                            if (adres != null && kullanici != null)
                            {
                                // The billing phone number becomes both the customer code and the
                                // phone. TcKimlikNo is a fixed eleven-digit value when taxOffice,
                                // taxId and tcId are all empty. Otherwise it is tcId, even when
                                // tcId is empty and only the tax fields are filled.
                                CariSabitDTO cari = new CariSabitDTO()
                                {
                                    CariKodu = adres.gsm,
                                    CariIsim = adres.fullName,
                                    CariAdres = adres.address,
                                    CariIlce = adres.district,
                                    CariIl = adres.city,
                                    CariTelefon = adres.gsm,
                                    CariTipi = "A",
                                    Email = kullanici.email,
                                    TcKimlikNo = (string.IsNullOrEmpty(kullanici.taxOffice) && string.IsNullOrEmpty(kullanici.taxId) && string.IsNullOrEmpty(kullanici.tcId)) ? "11111111111" : kullanici.tcId,
                                    VergiDairesi = kullanici.taxOffice,
                                    VergiNumarasi = kullanici.taxId,
                                    UlkeKodu = "TR",
                                    Acik2 = PlatformAdiBul(f.platformID),
                                    Acik3 = "Britevan Entegre",
                                    GrupKodu = "İNTERNET"
                                };
                                 // State tells whether the customer card was saved. Description
                                 // carries the customer code that the order uses when
                                 // dorlariaCariKoduOnDegeri is set.
                                 var cariResult = _cari.CariKartiKaydet(cari);
                                var cariKodu = cariResult.Description;
                                if (cariResult.State)
                                {
                                    // Each item becomes one line: ErpKod as the stock code,
                                    // quantity as the amount, and sellerInvoiceAmount as both the
                                    // net and the gross price, with KalemTuru 0.
                                    List<FaturaKalemDTO> faturaKalems = new List<FaturaKalemDTO>();

                                    f.ItemList.ToList().ForEach(s =>
                                    {
                                        FaturaKalemDTO faturaKalem = new FaturaKalemDTO()
                                        {
                                            StokKodu = s.ErpKod,
                                            Miktar = (double)s.quantity,
                                            NetFiyat = (double)s.sellerInvoiceAmount,
                                            BrutFiyat = (double)s.sellerInvoiceAmount,
                                            DepoKodu = dorlariaDepo,
                                            KalemTuru = 0
                                        };
                                        faturaKalems.Add(faturaKalem);
                                    });

                                    // The document number is "C" plus the order id padded with
                                    // zeros to 14 digits. Id 1234 gives "C00000000001234". PadLeft
                                    // does not shorten longer ids. Every date field gets
                                    // createDate as formatted by the current culture.
                                    FaturaDTO fatura = new FaturaDTO()
                                    {
                                        FatSeriNo = "C",
                                        FaturaNo = string.Format("C{0}", Convert.ToString(f.id).PadLeft(14, '0')),
                                        CariKodu = string.IsNullOrEmpty(dorlariaCariKoduOnDegeri) ? adres.gsm : cariKodu,
                                        Tarih = f.createDate.ToShortDateString(),
                                        EntegreTarihi = f.createDate.ToShortDateString(),
                                        FiiliTarih = f.createDate.ToShortDateString(),
                                        FiyatTarihi = f.createDate.ToShortDateString(),
                                        VadeTarihi = f.createDate.ToShortDateString(),
                                        FaturaTipi = "yurtici",
                                        KdvDahilMi = true,
                                        Aciklama = PlatformAdiBul(f.platformID),
                                        Saat = f.createDate.ToLongTimeString()
                                    };

                                    // "bacs" sets an overall discount rate and "cod" adds a fee
                                    // line. Any other method adds nothing. The match is
                                    // case-sensitive.
                                    switch (f.paymentMethod)
                                    {
                                        case "bacs":
                                            fatura.GenelIskonto1Oran = Convert.ToDouble(havaleIndirimOrani);
                                            break;
                                        // The fee line has amount 1, its net price equal to its
                                        // gross price, and KalemTuru 4, like the cargo line below.
                                        case "cod":
                                            FaturaKalemDTO kapidaOdemeKaleni = new FaturaKalemDTO()
                                            {
                                                StokKodu = kapidaOdemeDorlariaStokKodu,
                                                Miktar = 1,
                                                NetFiyat = Convert.ToDouble(kapidaOdemeUcreti),
                                                BrutFiyat = Convert.ToDouble(kapidaOdemeUcreti),
                                                DepoKodu = dorlariaDepo,
                                                KalemTuru = 4
                                            };
                                            faturaKalems.Add(kapidaOdemeKaleni);
                                            break;
                                        default:
                                            break;
                                    }

                                    // A shipping_total of zero or less adds no line. For example,
                                    // 15 adds one line priced 15 with amount 1.
                                    if (f.shipping_total > 0)
                                    {
                                        FaturaKalemDTO kargoKalemi = new FaturaKalemDTO()
                                        {
                                            StokKodu = kargoDorlariaStokKodu,
                                            Miktar = 1,
                                            NetFiyat = Convert.ToDouble(f.shipping_total),
                                            BrutFiyat = Convert.ToDouble(f.shipping_total),
                                            DepoKodu = dorlariaDepo,
                                            KalemTuru = 4
                                        };
                                        faturaKalems.Add(kargoKalemi);
                                    }

                                    // Copied to an array only after the payment and cargo lines,
                                    // so those extra lines go out with the order.
                                    fatura.FaturaKalemList = faturaKalems.ToArray();

                                    var siparisResult = _siparis.MusteriSiparisiKaydet(fatura);

                                    // Status 5 means the order was saved. The only failure also
                                    // counted as 5 is the exact description "Belge zaten var", so
                                    // an order saved on an earlier run but never confirmed gets
                                    // closed too.
                                    if (siparisResult.State)
                                    {
                                        orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO()
                                        {
                                            siparisId = f.id,
                                            siparisDurumu = 5
                                        });
                                    }
                                    else
                                    {
                                        if (siparisResult.Description == "Belge zaten var")
                                        {
                                            orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO()
                                            {
                                                siparisId = f.id,
                                                siparisDurumu = 5
                                            });
                                        }
                                        else
                                        {
                                            // Any other save failure gives status 6, and Getorders
                                            // picks the order up again through its status-6 query.
                                            orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO()
                                            {
                                                siparisId = f.id,
                                                siparisDurumu = 6
                                            });
                                        }
                                    }
                                }
                                else
                                {
                                    // Status 6 is also used when the customer card could not be
                                    // saved, and then no order is attempted.
                                    orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO()
                                    {
                                        siparisId = f.id,
                                        siparisDurumu = 6
                                    });
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while handling this order, such as a bad number
                            // setting or a null ItemList, marks only this order as 6, and the loop
                            // goes on to the next order.
                            orderStatus.FirstOrDefault(q => q.platformId == f.platformID && q.apiId == f.apiID).OrderStatusUpdates.Add(new OrderStatusUpdateDTO()
                            {
                                siparisId = f.id,
                                siparisDurumu = 6
                            });
                        }
                    });

                    // Sent once, after the whole batch is processed, so each group's statuses go
                    // out together.
                    PlatformSiparisOnayla(orderStatus);
                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Sends one POST per platform and api group with that group's status list as a JSON array.
        /// A group whose orders all lacked an address or a buyer still posts an empty array "[]".
        /// </summary>
        private void PlatformSiparisOnayla(List<OrderPlatformApiDTO> orderPlatformApiStatus)
        {
            try
            {
                orderPlatformApiStatus.ForEach(f =>
                {
                    try
                    {
                        var serializedData = JsonConvert.SerializeObject(f.OrderStatusUpdates);
                        // The route carries the platform id and api id, so each group's statuses
                        // go to their own endpoint. A failed post only logs under id 101 inside
                        // UploadJson and does not stop the other groups.
                        UploadJson(apiOrderUrl, "api/firma/" + apiFirmaKey + "/platform-id/" + f.platformId + "/api-id/" + f.apiId + "/order/status/update/", serializedData);
                    }
                    catch (Exception ex)
                    {
                        Log.LogKaydet(ex.Message, 2000, System.Diagnostics.EventLogEntryType.Error);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Reads the stock cards, builds a product for each, posts it to the item API and reads
        /// back the stored product. It then uploads an image and sends price records to one or two
        /// platforms, each of these steps switched on by its own setting. Last, it marks the card
        /// with StokKartiGonderildi. A card fails as a whole only when its build or its POST fails,
        /// and it then stays unmarked.
        /// </summary>
        private void SendStockItems()
        {
            try
            {
                #region Burası platformlara gönderilecek kargo tutarlarını hazırlıyor
                // Example: the rule "6-10=35" splits on '-' into "6" and "10=35", and the second
                // part splits on '=' into "10" and "35", giving Min 6, Max 10, Price 35. Every
                // rule needs both '-' and '='. An empty rule, such as one left by a trailing ';',
                // throws IndexOutOfRangeException, and the outer catch then ends the whole run
                // without sending any card.
                List<KargoDTO> kargoFiyatlari = new List<KargoDTO>();
                if (!string.IsNullOrEmpty(cargoPrice))
                {
                    string[] kargoFiyatKurallari = cargoPrice.Split(';');
                    foreach (var fiyatKurallari in kargoFiyatKurallari)
                    {
                        string minValue = fiyatKurallari.Split('-')[0];
                        string maxValue = fiyatKurallari.Split('-')[1].Split('=')[0];
                        string price = fiyatKurallari.Split('-')[1].Split('=')[1];
                        kargoFiyatlari.Add(new KargoDTO()
                        {
                            MinValue = Convert.ToInt32(minValue),
                            MaxValue = Convert.ToInt32(maxValue),
                            Price = Convert.ToDecimal(price)
                        });
                    }


                }
                #endregion


                // State tells whether the read worked. Data is JSON text, turned into a string and
                // then parsed into the card list.
                var stoklar = _stok.StokKartiListesibyOledb();
                if (stoklar.State)
                {
                    List<StokSabitDTO> stokListesi = JsonConvert.DeserializeObject<List<StokSabitDTO>>(Convert.ToString(stoklar.Data));
                    // Each card has its own try blocks, so a failure on one card does not stop the
                    // cards after it.
                    stokListesi.ForEach(f =>
                    {
                        try
                        {
                            ProductDTO product = new ProductDTO();
                            // Both prices start at 0, so a price setting that matches no column
                            // leaves them at 0.
                            double fiyat = 0;
                            double indirimliFiyat = 0;
                            double fiyatartisyuzdesi;
                            // TryParse uses the current culture. A missing or unparseable markup
                            // gives 0, which means no markup.
                            double.TryParse(fiyatartisoraniyuzde, out fiyatartisyuzdesi);
                            double wooFiyatartisyuzdesi;
                            double.TryParse(wooFiyatartisoraniyuzde, out wooFiyatartisyuzdesi);

                            double satisFiyat1;
                            // Each price column goes through Convert.ToString and TryParse, so a
                            // null column becomes "" and parses as 0.
                            double.TryParse(Convert.ToString(f.SatisFiyat1), out satisFiyat1);
                            double satisFiyat2;
                            double.TryParse(Convert.ToString(f.SatisFiyat2), out satisFiyat2);
                            double satisFiyat3;
                            double.TryParse(Convert.ToString(f.SatisFiyat3), out satisFiyat3);
                            double satisFiyat4;
                            double.TryParse(Convert.ToString(f.SatisFiyat4), out satisFiyat4);

                            double alisFiyat1;
                            double.TryParse(Convert.ToString(f.AlisFiyat1), out alisFiyat1);
                            double alisFiyat2;
                            double.TryParse(Convert.ToString(f.AlisFiyat2), out alisFiyat2);
                            double alisFiyat3;
                            double.TryParse(Convert.ToString(f.AlisFiyat3), out alisFiyat3);
                            double alisFiyat4;
                            double.TryParse(Convert.ToString(f.AlisFiyat4), out alisFiyat4);

                            double dovizSatisFiyat;
                            double.TryParse(Convert.ToString(f.DovizSatisFiyat), out dovizSatisFiyat);
                            double dovizAlisFiyat;
                            double.TryParse(Convert.ToString(f.DovizAlisFiyat), out dovizAlisFiyat);

                            double satisKdvOrani;
                            // The stock's own tax rate, used only when a price is taken without
                            // tax.
                            double.TryParse(Convert.ToString(f.SatisKdvOran), out satisKdvOrani);

                            try
                            {
                                // Picks the sale price column named in the settings. The names
                                // must match exactly, for example "SatisFiyat2".
                                switch (dorlariaUrunSatisFiyati)
                                {
                                    case "SatisFiyat1":
                                        fiyat = satisFiyat1;
                                        break;
                                    case "SatisFiyat2":
                                        fiyat = satisFiyat2;
                                        break;
                                    case "SatisFiyat3":
                                        fiyat = satisFiyat3;
                                        break;
                                    case "SatisFiyat4":
                                        fiyat = satisFiyat4;
                                        break;

                                }

                                switch (dorlariaUrunIndirimliFiyati)
                                {
                                    case "SatisFiyat1":
                                        indirimliFiyat = satisFiyat1;
                                        break;
                                    case "SatisFiyat2":
                                        indirimliFiyat = satisFiyat2;
                                        break;
                                    case "SatisFiyat3":
                                        indirimliFiyat = satisFiyat3;
                                        break;
                                    case "SatisFiyat4":
                                        indirimliFiyat = satisFiyat4;
                                        break;
                                    case "AlisFiyat1":
                                        indirimliFiyat = alisFiyat1;
                                        break;
                                    case "AlisFiyat2":
                                        indirimliFiyat = alisFiyat2;
                                        break;
                                    case "AlisFiyat3":
                                        indirimliFiyat = alisFiyat3;
                                        break;
                                    case "AlisFiyat4":
                                        indirimliFiyat = alisFiyat4;
                                        break;
                                    case "DovizSatisFiyat":
                                        indirimliFiyat = dovizSatisFiyat;
                                        break;
                                    case "DovizAlisFiyat":
                                        indirimliFiyat = dovizAlisFiyat;
                                        break;
                                }

                                // Example with price 100, tax 18 and markup 10: without tax
                                // included, 100 * 1.18 * 1.10 = 129.8. With tax included, 100 *
                                // 1.10 = 110.
                                if (dorlariaUrunSatisFiyatiKdvDahilMi)
                                {
                                    fiyat = fiyat * ((100 + fiyatartisyuzdesi) / 100);
                                }
                                else
                                {
                                    fiyat = fiyat * ((100 + satisKdvOrani) / 100) * ((100 + fiyatartisyuzdesi) / 100);
                                }

                                // The discounted price goes through the same formula, controlled
                                // by its own tax-included flag.
                                if (dorlariaUrunIndirimliFiyatiKdvDahilMi)
                                {
                                    indirimliFiyat = indirimliFiyat * ((100 + fiyatartisyuzdesi) / 100);
                                }
                                else
                                {
                                    indirimliFiyat = indirimliFiyat * ((100 + satisKdvOrani) / 100) * ((100 + fiyatartisyuzdesi) / 100);
                                }


                                // Cargo goes into the posted product's prices only when the n11
                                // flag, the rule list and the desi setting all allow it.
                                if (n11FiyatinaKargoEklensinMi)
                                {
                                    if (kargoFiyatlari.Count > 0)
                                    {
                                        if (dorlariaDesiAlani == "NAKLIYET_TUT")
                                        {
                                            // Both ends of a range are inclusive. With
                                            // "0-5=20;6-10=35", a NakliyeTutari of 7 matches the
                                            // second rule and adds 35. If rules overlap, the first
                                            // one listed wins. A value outside every rule adds
                                            // nothing.
                                            var kargoFiyat = kargoFiyatlari.FirstOrDefault(q => q.MinValue <= f.NakliyeTutari && q.MaxValue >= f.NakliyeTutari);
                                            if (kargoFiyat != null)
                                            {
                                                // Only prices above zero get cargo, so a missing
                                                // discounted price stays 0.
                                                if (fiyat > 0) fiyat = fiyat + (double)kargoFiyat.Price;
                                                if (indirimliFiyat > 0) indirimliFiyat = indirimliFiyat + (double)kargoFiyat.Price;
                                            }
                                        }
                                    }
                                }


                                // price and currencyAmount both hold the sale price and
                                // displayPrice holds the discounted price. The stock item below
                                // repeats these values.
                                product.FirmaGuid = apiFirmaKey;
                                product.currencyAmount = fiyat;
                                product.currencyTypeId = 1;
                                product.displayPrice = indirimliFiyat;
                                product.price = fiyat;
                                product.productSellerCode = f.StokKodu;
                                product.approvalStatusId = "1";
                                product.saleStatusId = 2;
                                // Title and subtitle always come from the same column.
                                product.subtitle = urunIsmiDorlariaStokName2Olsun ? f.IngilizceAdi : f.StokAdi;
                                product.title = urunIsmiDorlariaStokName2Olsun ? f.IngilizceAdi : f.StokAdi;
                                product.CircledaGorunsunmu = circledaGorunsunMu;
                                product.ureticiKodu = f.UreticiKodu;
                                product.grupKodu = f.GrupKodu;
                                product.kod1 = f.Kod1;
                                product.kod2 = f.Kod2;
                                product.kod3 = f.Kod3;
                                product.kod4 = f.Kod4;
                                product.kod5 = f.Kod5;
                                // marka is taken from Kod4 and cinsiyet from UreticiKodu, next to
                                // the raw kod and ureticiKodu fields.
                                product.marka = f.Kod4;
                                product.cinsiyet = f.UreticiKodu;
                                // The fixed HTML text gets Kod4 at {0} through string.Format. Any
                                // literal brace added to this text must be doubled, or Format
                                // throws and the card goes to the build catch.
                                product.description = string.Format(@"<div><b>Sitemizde bulunan tüm </b><b>{0}</b><b>&nbsp;marka ürünler orijinal lisanslıdır. Alacağınız bu ürün 2 yıl garanti kapsamındadır. Siparişiniz, orijinal kutusu ve orijinal garanti belgesi ile anlaşmalı kargo firması (MNG Kargo) tarafından adresinize teslim edilecektir. Saat 16'ya kadar verdiğiniz siparişler aynı gün kargoya verilmektedir.</b></div><div><b><br></b></div><div><b>Kargonuz elinize ulaştığı tarihten itibaren 14 iş günü içerisinde ücretsiz ve koşulsuz iade hakkına sahipsiniz. Ayrıca dilerseniz 30 iş günü içerisinde değişim yapabilirsiniz. Pelvavel %100 müşteri memnuniyeti ile bütün sorunlarınızı çözme için yanınızdadır.</b></div><div><br></div> ", f.Kod4);
                                product.preparingDay = 1;
                                product.productConditionId = 1;
                                // The sale window runs from the moment of posting to twenty years
                                // later and is set again on every post.
                                product.saleEndDate = DateTime.Now.AddYears(20);
                                product.saleStartDate = DateTime.Now;
                                product.discount = new Discount();
                                product.discount.type = 1;
                                product.Aktif = true;
                                // desi is set only for the "NAKLIYET_TUT" setting, and otherwise
                                // keeps the DTO's default.
                                if (dorlariaDesiAlani == "NAKLIYET_TUT") product.desi = Convert.ToInt32(f.NakliyeTutari);

                                #region Category Section
                                // A category setting outside the listed cases sends an empty list.
                                product.category = new List<Category>();
                                switch (dorlariaUrunKategoriGrupKoduKolonu)
                                {
                                    case "GRUP_KODU":
                                        product.category.Add(new Category() { name = f.GrupKodu, fullName = f.GrupKodu });
                                        break;
                                    case "KOD_1":
                                        product.category.Add(new Category() { name = f.Kod1, fullName = f.Kod1 });
                                        break;
                                    case "KOD_2":
                                        product.category.Add(new Category() { name = f.Kod2, fullName = f.Kod2 });
                                        break;
                                    case "KOD_3":
                                        product.category.Add(new Category() { name = f.Kod3, fullName = f.Kod3 });
                                        break;
                                    case "KOD_4":
                                        product.category.Add(new Category() { name = f.Kod4, fullName = f.Kod4 });
                                        break;
                                    case "KOD_5":
                                        product.category.Add(new Category() { name = f.Kod5, fullName = f.Kod5 });
                                        break;
                                    default:
                                        break;
                                }
                                #endregion

                                #region image
                                // Sent empty. Images, when enabled, go in a separate upload after
                                // the product is stored.
                                product.image = new List<Image>();
                                #endregion

                                #region STOCK
                                // Exactly one stock item per product. It gets a new GUID on each
                                // run and a quantity read from GetStokBakiye for this moment and
                                // dorlariaDepo, cast to int so that any fraction is dropped.
                                product.stockItem = new List<StockItem>();
                                product.stockItem.Add(new StockItem()
                                {
                                    ItemGuid = Guid.NewGuid().ToString(),
                                    sellerStockCode = f.StokKodu,
                                    currencyAmount = fiyat,
                                    displayPrice = indirimliFiyat,
                                    oldOptionPrice = "0",
                                    optionPrice = indirimliFiyat,
                                    quantity = (int)_stok.GetStokBakiye(DateTime.Now, f.StokKodu, dorlariaDepo),
                                    version = 1,
                                    barcode = gonderilecekBarkodAlani == "3" ? f.Barkod3 : gonderilecekBarkodAlani == "2" ? f.Barkod2 : f.Barkod1,
                                    stockItemAttribute = new List<StockItemAttribute>()
                                });
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
                                // A card whose build failed is not posted; it stays unmarked and
                                // is tried again on the next run.
                                return;
                            }

                            // Any exception from here down to the mark call, such as an empty
                            // response, skips StokKartiGonderildi. The card is then logged under
                            // id 3000 and sent again on a later run.
                            try
                            {
                                var serializedData = JsonConvert.SerializeObject(product);
                                // The route carries circlePlatformId and circleApiId. A failed
                                // post gives an empty string, which deserializes to null, so the
                                // next lines throw and the card stays unmarked.
                                var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/platform-id/" + circlePlatformId + "/api-id/" + circleApiId + "/product", serializedData);
                                // Both the stored product and its raw JSON are kept. The raw JSON
                                // is logged under id 1988, and the parsed product supplies the id
                                // and item GUID used below.
                                var deserializedProduct = JsonConvert.DeserializeObject<ProductDTO>(returnedData);
                                Log.LogKaydet(returnedData, 1988, System.Diagnostics.EventLogEntryType.Information);
                                // The GUID comes from the stored product in the response, not from
                                // the one made locally, and both platform updates below use it.
                                var itemGuid = Guid.Parse(deserializedProduct.stockItem[0].ItemGuid);
                                Log.LogKaydet(itemGuid.ToString(), 1991, System.Diagnostics.EventLogEntryType.Information);

                                #region RESIM Gönderimi
                                // Image errors are caught here and logged under id 3000, so a
                                // missing image file never stops the card from being marked.
                                if (resimAktarim)
                                {
                                    try
                                    {
                                        var resimGonder = new RestClient(apiItemUrl + "/api/firma/" + apiFirmaKey + "/product/image/upload");
                                        var restRequest = new RestRequest(Method.POST);
                                        restRequest.AddHeader("cache-control", "no-cache");
                                        restRequest.AddHeader("authorization", "Basic <BASIC_AUTH_CREDENTIALS>");
                                        restRequest.AddHeader("content-type", "multipart/form-data;");
                                        // The file is sent as the "photo" part, along with a new
                                        // GUID, order = true and the product id from the response.
                                        restRequest.AddFile("photo", resimYolu + "\\" + product.productSellerCode + ".jpg");
                                        restRequest.AddParameter("guid", Guid.NewGuid());
                                        restRequest.AddParameter("order", true);
                                        restRequest.AddParameter("productId", deserializedProduct.id);
                                        Log.LogKaydet(resimYolu + "\\" + product.productSellerCode + ".jpg", 1, System.Diagnostics.EventLogEntryType.Information);
                                        var cevap = resimGonder.Execute(restRequest);
                                        Log.LogKaydet(cevap.Content, 0, System.Diagnostics.EventLogEntryType.Information);
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.LogKaydet(ex.Message, 3000, System.Diagnostics.EventLogEntryType.Error);
                                    }
                                }
                                #endregion

                                #region N11 Aktif
                                // The two prices were already changed by markup and cargo above.
                                // So they are rebuilt from the raw columns, because applying the
                                // formula again to the changed values would add the markup twice.
                                if (n11OtoSenkranizasyon)
                                {
                                    try
                                    {
                                        #region Fiyat Tekrar Hesaplanıyor
                                        // Repeats the column choice made for the posted product.
                                        // With the same settings, gorunenFiyat equals the posted
                                        // price.
                                        switch (dorlariaUrunSatisFiyati)
                                        {
                                            case "SatisFiyat1":
                                                fiyat = satisFiyat1;
                                                break;
                                            case "SatisFiyat2":
                                                fiyat = satisFiyat2;
                                                break;
                                            case "SatisFiyat3":
                                                fiyat = satisFiyat3;
                                                break;
                                            case "SatisFiyat4":
                                                fiyat = satisFiyat4;
                                                break;
                                        }

                                        switch (dorlariaUrunIndirimliFiyati)
                                        {
                                            case "SatisFiyat1":
                                                indirimliFiyat = satisFiyat1;
                                                break;
                                            case "SatisFiyat2":
                                                indirimliFiyat = satisFiyat2;
                                                break;
                                            case "SatisFiyat3":
                                                indirimliFiyat = satisFiyat3;
                                                break;
                                            case "SatisFiyat4":
                                                indirimliFiyat = satisFiyat4;
                                                break;
                                            case "AlisFiyat1":
                                                indirimliFiyat = alisFiyat1;
                                                break;
                                            case "AlisFiyat2":
                                                indirimliFiyat = alisFiyat2;
                                                break;
                                            case "AlisFiyat3":
                                                indirimliFiyat = alisFiyat3;
                                                break;
                                            case "AlisFiyat4":
                                                indirimliFiyat = alisFiyat4;
                                                break;
                                            case "DovizSatisFiyat":
                                                indirimliFiyat = dovizSatisFiyat;
                                                break;
                                            case "DovizAlisFiyat":
                                                indirimliFiyat = dovizAlisFiyat;
                                                break;
                                        }

                                        if (dorlariaUrunSatisFiyatiKdvDahilMi)
                                        {
                                            fiyat = fiyat * ((100 + fiyatartisyuzdesi) / 100);
                                        }
                                        else
                                        {
                                            fiyat = fiyat * ((100 + satisKdvOrani) / 100) * ((100 + fiyatartisyuzdesi) / 100);
                                        }

                                        if (dorlariaUrunIndirimliFiyatiKdvDahilMi)
                                        {
                                            indirimliFiyat = indirimliFiyat * ((100 + fiyatartisyuzdesi) / 100);
                                        }
                                        else
                                        {
                                            indirimliFiyat = indirimliFiyat * ((100 + satisKdvOrani) / 100) * ((100 + fiyatartisyuzdesi) / 100);
                                        }

                                        // Cargo here follows the n11 flag, as in the product
                                        // build. A matching rule adds its price to each price
                                        // above zero.
                                        if (n11FiyatinaKargoEklensinMi)
                                        {
                                            if (kargoFiyatlari.Count > 0)
                                            {
                                                if (dorlariaDesiAlani == "NAKLIYET_TUT")
                                                {
                                                    var kargoFiyat = kargoFiyatlari.FirstOrDefault(q => q.MinValue <= f.NakliyeTutari && q.MaxValue >= f.NakliyeTutari);
                                                    if (kargoFiyat != null)
                                                    {
                                                        if (fiyat > 0) fiyat = fiyat + (double)kargoFiyat.Price;
                                                        if (indirimliFiyat > 0) indirimliFiyat = indirimliFiyat + (double)kargoFiyat.Price;
                                                    }
                                                }
                                            }
                                        }
                                        #endregion

                                        #region SENKRAN
                                        // fiyat is the first computed price stored in
                                        // product.price, and gorunenFiyat is the price just
                                        // rebuilt. A discounted price of exactly 0 is sent as a
                                        // null indirimTutar.
                                        ItemPlatformBazliDTO platformBazliDTO = new ItemPlatformBazliDTO()
                                        {
                                            itemGuid = itemGuid,
                                            platformID = circlePlatformId,
                                            apiID = circleApiId,
                                            fiyat = (decimal)product.price,
                                            gorunenFiyat = (decimal)fiyat,
                                            indirimTutar = (decimal)indirimliFiyat == 0 ? (decimal?)null : (decimal)indirimliFiyat,
                                            yayinlanabilir = true,
                                            affiliateOption = false,
                                            boldOption = false,
                                            catalogOption = false,
                                            vitrineOption = false,
                                            yayindan_kaldirildi = false
                                        };
                                        // The record goes to the group-code API. Its response is
                                        // logged under id 0 and the request body under id 1989. An
                                        // error only logs under id 3000.
                                        serializedData = JsonConvert.SerializeObject(platformBazliDTO);
                                        returnedData = UploadJson(apiCircleUrl, "api/firma/" + apiFirmaKey + "/platform-bazli-bilgi/guncelle", serializedData);
                                        Log.LogKaydet(returnedData, 0, System.Diagnostics.EventLogEntryType.Information);
                                        Log.LogKaydet(serializedData, 1989, System.Diagnostics.EventLogEntryType.Information);
                                        #endregion
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.LogKaydet(ex.Message, 3000, System.Diagnostics.EventLogEntryType.Error);
                                    }
                                }
                                #endregion

                                #region WOOCOMMERCE Aktif
                                // Rebuilds both prices from the raw columns again, because the n11
                                // block may have changed them. This time the woo markup and the
                                // woo cargo flag are used.
                                if (wooCommerceOtoSenkranizasyon)
                                {
                                    try
                                    {

                                        #region Fiyat Tekrar Hesaplanıyor
                                        switch (dorlariaUrunSatisFiyati)
                                        {
                                            case "SatisFiyat1":
                                                fiyat = satisFiyat1;
                                                break;
                                            case "SatisFiyat2":
                                                fiyat = satisFiyat2;
                                                break;
                                            case "SatisFiyat3":
                                                fiyat = satisFiyat3;
                                                break;
                                            case "SatisFiyat4":
                                                fiyat = satisFiyat4;
                                                break;
                                        }

                                        switch (dorlariaUrunIndirimliFiyati)
                                        {
                                            case "SatisFiyat1":
                                                indirimliFiyat = satisFiyat1;
                                                break;
                                            case "SatisFiyat2":
                                                indirimliFiyat = satisFiyat2;
                                                break;
                                            case "SatisFiyat3":
                                                indirimliFiyat = satisFiyat3;
                                                break;
                                            case "SatisFiyat4":
                                                indirimliFiyat = satisFiyat4;
                                                break;
                                            case "AlisFiyat1":
                                                indirimliFiyat = alisFiyat1;
                                                break;
                                            case "AlisFiyat2":
                                                indirimliFiyat = alisFiyat2;
                                                break;
                                            case "AlisFiyat3":
                                                indirimliFiyat = alisFiyat3;
                                                break;
                                            case "AlisFiyat4":
                                                indirimliFiyat = alisFiyat4;
                                                break;
                                            case "DovizSatisFiyat":
                                                indirimliFiyat = dovizSatisFiyat;
                                                break;
                                            case "DovizAlisFiyat":
                                                indirimliFiyat = dovizAlisFiyat;
                                                break;
                                        }

                                        // Example with price 100, tax 18 and a woo markup of 5:
                                        // without tax included, 100 * 1.18 * 1.05 = 123.9. With
                                        // tax included, 100 * 1.05 = 105.
                                        if (dorlariaUrunSatisFiyatiKdvDahilMi)
                                        {
                                            fiyat = fiyat * ((100 + wooFiyatartisyuzdesi) / 100);
                                        }
                                        else
                                        {
                                            fiyat = fiyat * ((100 + satisKdvOrani) / 100) * ((100 + wooFiyatartisyuzdesi) / 100);
                                        }

                                        if (dorlariaUrunIndirimliFiyatiKdvDahilMi)
                                        {
                                            indirimliFiyat = indirimliFiyat * ((100 + wooFiyatartisyuzdesi) / 100);
                                        }
                                        else
                                        {
                                            indirimliFiyat = indirimliFiyat * ((100 + satisKdvOrani) / 100) * ((100 + wooFiyatartisyuzdesi) / 100);
                                        }

                                        if (wooFiyatinaKargoEklensinMi)
                                        {
                                            if (kargoFiyatlari.Count > 0)
                                            {
                                                if (dorlariaDesiAlani == "NAKLIYET_TUT")
                                                {
                                                    var kargoFiyat = kargoFiyatlari.FirstOrDefault(q => q.MinValue <= f.NakliyeTutari && q.MaxValue >= f.NakliyeTutari);
                                                    if (kargoFiyat != null)
                                                    {
                                                        if (fiyat > 0) fiyat = fiyat + (double)kargoFiyat.Price;
                                                        if (indirimliFiyat > 0) indirimliFiyat = indirimliFiyat + (double)kargoFiyat.Price;
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                        
                                        #region SENKRAN
                                        // Sent with wooPlatformId and wooApiId. It is built like
                                        // the n11 record but leaves yayindan_kaldirildi at the
                                        // DTO's default.
                                        ItemPlatformBazliDTO platformBazliDTO = new ItemPlatformBazliDTO()
                                        {
                                            itemGuid = itemGuid,
                                            platformID = wooPlatformId,
                                            apiID = wooApiId,
                                            fiyat = (decimal)product.price,
                                            gorunenFiyat = (decimal)fiyat,
                                            indirimTutar = (decimal)indirimliFiyat == 0 ? (decimal?)null : (decimal)indirimliFiyat,
                                            yayinlanabilir = true,
                                            affiliateOption = false,
                                            boldOption = false,
                                            catalogOption = false,
                                            vitrineOption = false
                                        };
                                        // The response is logged under id 0 and the request body
                                        // under id 1990. An error only logs under id 3000.
                                        serializedData = JsonConvert.SerializeObject(platformBazliDTO);
                                        returnedData = UploadJson(apiCircleUrl, "api/firma/" + apiFirmaKey + "/platform-bazli-bilgi/guncelle", serializedData);
                                        Log.LogKaydet(returnedData, 0, System.Diagnostics.EventLogEntryType.Information);
                                        Log.LogKaydet(serializedData, 1990, System.Diagnostics.EventLogEntryType.Information);
                                        #endregion
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.LogKaydet(ex.Message, 3000, System.Diagnostics.EventLogEntryType.Error);
                                    }
                                }
                                #endregion

                                // Reached only when the product POST and its read-back worked.
                                // Failures in the image and platform steps are caught in their own
                                // blocks and do not stop this mark.
                                _stok.StokKartiGonderildi(f.StokKodu);
                            }
                            catch (Exception ex)
                            {
                                Log.LogKaydet(ex.Message, 3000, System.Diagnostics.EventLogEntryType.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches anything the inner blocks let through and logs it under id
                            // 3001, so the loop goes on with the next card.
                            Log.LogKaydet(ex.Message, 3001, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                // _tmrStokKartiAktarim is not null here, because this method is only started from
                // its Elapsed handler.
                _tmrStokKartiAktarim.Enabled = true;
            }
        }

        /// <summary>
        /// Reads the cards whose quantity changed and sends all of them in one POST as ErpKod and
        /// quantity pairs. An empty list sends nothing. A failed read skips the run, and the timer
        /// is turned back on in finally.
        /// </summary>
        private void SendStockQuantity()
        {
            try
            {
                var stokBakiyeler = _stok.MiktariDegisenStoklar();
                if (stokBakiyeler.State)
                {
                    List<QuantityUpdate> quantityUpdates = new List<QuantityUpdate>();
                    // Data is turned into a string and parsed as a JSON array of stock code and
                    // balance records.
                    List<StokBakiyeDTO> stokListesi = JsonConvert.DeserializeObject<List<StokBakiyeDTO>>(Convert.ToString(stokBakiyeler.Data));
                    stokListesi.ForEach(f =>
                    {
                        quantityUpdates.Add(new QuantityUpdate() { ErpKod = f.StokKodu, quantity = f.Bakiye });
                    });

                    // When the list is empty no request is made, so quiet runs cost no network
                    // call.
                    if (quantityUpdates.Count > 0)
                    {
                        try
                        {
                            var serializedData = JsonConvert.SerializeObject(quantityUpdates);
                            // The response is not read. A failed post is logged only under id 101
                            // inside UploadJson.
                            UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/product/erp/quantity/update", serializedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 4000, System.Diagnostics.EventLogEntryType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                _tmrStokBakiyeAktarim.Enabled = true;
            }
        }

        /// <summary>
        /// Has the same shape as SendStockQuantity but reads deleted cards and posts them to the
        /// delete route. Each record still carries a quantity taken from Bakiye.
        /// </summary>
        private void SendDeletedStockItems()
        {
            try
            {
                var silinenStoklar = _stok.SilinenStoklar();
                if (silinenStoklar.State)
                {
                    List<QuantityUpdate> quantityUpdates = new List<QuantityUpdate>();
                    // Uses the same record shape as the quantity job: stock code and balance.
                    List<StokBakiyeDTO> stokListesi = JsonConvert.DeserializeObject<List<StokBakiyeDTO>>(Convert.ToString(silinenStoklar.Data));
                    stokListesi.ForEach(f =>
                    {
                        quantityUpdates.Add(new QuantityUpdate() { ErpKod = f.StokKodu, quantity = f.Bakiye });
                    });

                    if (quantityUpdates.Count > 0)
                    {
                        try
                        {
                            var serializedData = JsonConvert.SerializeObject(quantityUpdates);
                            // Sent in one request. An empty list sends nothing, and a failure is
                            // logged only inside UploadJson.
                            UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/product/erp/delete", serializedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 4000, System.Diagnostics.EventLogEntryType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                // Re-enabled in finally whether the run worked or not, so the next run follows 10
                // seconds later.
                _tmrSilinenStokAktarim.Enabled = true;
            }
        }

        /// <summary>
        /// Reads seven code lists from the local store and posts each code one by one to its own
        /// route: uretici-kodlari, grup-kodlari and grup-kod-1 to grup-kod-5. Each code sends its
        /// GrupKodu and GrupAciklama along with the company GUID. A list whose read failed is
        /// skipped, and each failed code is logged under id 500 without stopping its list.
        /// </summary>
        private void SendStockGroupCodes()
        {
            try
            {
                // All seven lists are read before any post. An exception in any read goes to the
                // outer catch and nothing is sent in that run.
                var ureticiKodlari = _stok.UreticiKodListesiOleDb();
                var grupKodlari = _stok.GrupKodListesiOleDb();
                var kod1 = _stok.Kod1ListesiOleDb();
                var kod2 = _stok.Kod2ListesiOleDb();
                var kod3 = _stok.Kod3ListesiOleDb();
                var kod4 = _stok.Kod4ListesiOleDb();
                var kod5 = _stok.Kod5ListesiOleDb();

                if (ureticiKodlari.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(ureticiKodlari.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            // Parsed again for each code. A key that is not a GUID throws
                            // FormatException, which makes every code fail and log under id 500.
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            // One request per code, so a list of 200 codes makes 200 POSTs to this
                            // route.
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/uretici-kodlari", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                // Same steps as the list above, sent to the grup-kodlari route.
                if (grupKodlari.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(grupKodlari.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kodlari", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                // The five kod lists below repeat the same steps. Only the source list and the
                // route change, grup-kod-1 to grup-kod-5.
                if (kod1.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(kod1.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kod-1", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                if (kod2.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(kod2.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kod-2", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                if (kod3.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(kod3.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kod-3", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                if (kod4.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(kod4.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kod-4", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }

                if (kod5.State)
                {
                    List<RaporKodDTO> raporKodlari = JsonConvert.DeserializeObject<List<RaporKodDTO>>(Convert.ToString(kod5.Data));
                    raporKodlari.ForEach(f =>
                    {
                        try
                        {
                            ProductRaporKodDTO raporKod = new ProductRaporKodDTO();
                            raporKod.FirmaGuid = Guid.Parse(apiFirmaKey);
                            raporKod.RaporKodu = f.GrupKodu;
                            raporKod.RaporAciklama = f.GrupAciklama;
                            var serializedData = JsonConvert.SerializeObject(raporKod);
                            var returnedData = UploadJson(apiItemUrl, "api/firma/" + apiFirmaKey + "/grup-kod-5", serializedData);
                            var deserializedProductRaporKod = JsonConvert.DeserializeObject<ProductRaporKodDTO>(returnedData);
                        }
                        catch (Exception ex)
                        {
                            Log.LogKaydet(ex.Message, 500, System.Diagnostics.EventLogEntryType.Error);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Only exceptions thrown outside the per-code blocks reach this catch, such as a
                // failed read or JSON that cannot be parsed.
                Log.LogKaydet(ex.Message, 9000, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                // Only the two-hour timer is turned back on. The 30-second first-run timer stays
                // off after its first run.
                _tmrRaporKodAktarim.Enabled = true;
            }
        }

        private void GetEntegreStock()
        {
        }

        /// <summary>
        /// Disposes the container made in InitializeComponent and then lets ServiceBase release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the component container and sets the name the service is registered under.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
