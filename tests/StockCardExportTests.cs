/*
 * Checks the stock card job: which cards it posts to the hub, and the prices, quantity, barcode,
 * category and images it puts in them. It also checks the platform prices posted alongside each
 * card. Card seeds a card with optional list 1 and list 2 prices, and the constructor defines
 * those two lists and brand M1. A posted card is marked "A" in sto_special3, so Mark serves both
 * as the wait signal after a service start and as proof of what was or was not sent. Tests change
 * settings on Service1's statics, and the base class restores them.
 */
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace service.dorlaria.britevan.Tests
{
    public class StockCardExportTests : StandIns
    {
        /// <summary>
        /// Static and never reset, so sto_RECno stays unique across every test in the run.
        /// </summary>
        static int recNo;

        static void Card(string kod, string grup = "KIRTASIYE", double? price = null, double? discount = null, int web = 1)
        {
            // Each card has tax rate 18, producer URT1, brand M1, and a sub group of ALT- plus its
            // code. The web argument is the send-to-web flag, and 0 keeps the card out.
            Sql("INSERT INTO STOKLAR(sto_RECno, sto_kod, sto_isim, sto_birim1_ad, sto_perakende_vergi, sto_anagrup_kod, sto_alt_grup_no, sto_uretici_kodu, sto_marka_kodu, sto_webe_gonderilecek_fl) " +
                "VALUES (@p0, @p1, @p2, 'ADET', 18, @p3, @p4, 'URT1', 'M1', @p5)", ++recNo, kod, kod + " adi", grup, "ALT-" + kod, web);
            // List 1 holds the sale price and list 2 the discounted price. A null argument leaves
            // that list without a row.
            if (price != null) Sql("INSERT INTO STOK_SATIS_FIYAT_LISTELERI(sfiyat_stokkod, sfiyat_listesirano, sfiyat_fiyati) VALUES (@p0, 1, @p1)", kod, price);
            if (discount != null) Sql("INSERT INTO STOK_SATIS_FIYAT_LISTELERI(sfiyat_stokkod, sfiyat_listesirano, sfiyat_fiyati) VALUES (@p0, 2, @p1)", kod, discount);
        }

        public StockCardExportTests()
        {
            Sql("INSERT INTO STOK_SATIS_FIYAT_LISTE_TANIMLARI(sfl_sirano, sfl_aciklama) VALUES (1, 'PERAKENDE'), (2, 'INDIRIMLI')");
            Sql("INSERT INTO STOK_MARKALARI(mrk_kod, mrk_ismi) VALUES ('M1', 'Marka Bir')");
        }

        static JToken Product(string kod)
        {
            // Single fails the test when the card was not posted or was posted twice.
            return Hub()["products"].Single(p => (string)p["productSellerCode"] == kod);
        }

        static string Mark(string kod)
        {
            // Stays null until the job marks the card as sent.
            return Rows("SELECT sto_special3 FROM STOKLAR WHERE sto_kod = @p0", kod).Rows[0][0] as string;
        }

        [Fact]
        public void ServiceStart_SendsCardWithPricesQuantityImageAndPlatformPrices()
        {
            Card("ST001", price: 100, discount: 90);
            // Of the two barcodes, only the one flagged as master is expected in the item.
            Sql("INSERT INTO BARKOD_TANIMLARI(bar_kodu, bar_stokkodu, bar_master) VALUES ('869001', 'ST001', 0), ('869002', 'ST001', 1)");
            Sql("INSERT INTO STOK_HAREKETLERI(sth_stok_kod, sth_tarih, sth_tip, sth_depo_no, sth_miktar) VALUES " +
                "('ST001', '2026-01-01', 0, 1, 10), ('ST001', '2026-02-01', 1, 1, 3), ('ST001', '2026-02-01', 0, 2, 100), ('ST001', '2099-01-01', 0, 1, 50)");
            // Four bytes are written, so the image reported in the product has size 4.
            File.WriteAllBytes(Path.Combine(Service1.resimYolu, "ST001.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });

            Start("stokKartiAktarim");

            // The mark is set after posting, so once it appears the products are in the hub.
            WaitFor(() => Mark("ST001") == "A", 40);
            var product = Product("ST001");
            Assert.Equal(149.8, (double)product["price"], 6);          // 100 * 1.18 * 1.10 + 20 shipping
            Assert.Equal(136.82, (double)product["displayPrice"], 6);  // 90 * 1.18 * 1.10 + 20
            Assert.Equal("KIRTASIYE", (string)product["category"][0]["name"]);
            var item = product["stockItem"][0];
            // The same movements as in the balance tests give 10 - 3 = 7.
            Assert.Equal(7, (int)item["quantity"]);
            Assert.Equal("869002", (string)item["barcode"]);
            Assert.Equal(4, (int)product["images"].Single()["size"]);
            // Platform prices are keyed by platform id. Platform 1 repeats the product's own
            // prices and shares the item's guid.
            var prices = Hub()["platformPrices"].ToDictionary(p => (int)p["platformID"]);
            Assert.Equal((string)item["ItemGuid"], (string)prices[1]["itemGuid"]);
            Assert.Equal(149.8, (double)prices[1]["gorunenFiyat"], 6);
            Assert.Equal(136.82, (double)prices[1]["indirimTutar"], 6);
            Assert.Equal(141.6, (double)prices[5]["gorunenFiyat"], 6);  // woo: 100 * 1.18 * 1.20, no shipping
            Assert.Equal(127.44, (double)prices[5]["indirimTutar"], 6);
        }

        [Fact]
        public void Pricing_VatInclusivePricesAndShippingOnlyOnPricedCards()
        {
            // With both flags on, the list prices are taken as already including tax, so the 1.18
            // factor drops out.
            Service1.dorlariaUrunSatisFiyatiKdvDahilMi = true;
            Service1.dorlariaUrunIndirimliFiyatiKdvDahilMi = true;
            Card("ST001", price: 100, discount: 90);
            Card("ST002");

            RunOnce("stokKartiAktarim", "SendStockItems");

            Assert.Equal(130.0, (double)Product("ST001")["price"], 6);       // 100 * 1.10 + 20
            Assert.Equal(119.0, (double)Product("ST001")["displayPrice"], 6); // 90 * 1.10 + 20
            // A card without prices is sent at 0, and no shipping is added to it.
            Assert.Equal(0.0, (double)Product("ST002")["price"]);
            Assert.Equal(0.0, (double)Product("ST002")["displayPrice"]);
            // The platform 1 row for the unpriced card has no discounted amount.
            Assert.Null(Hub()["platformPrices"].First(p => (int)p["platformID"] == 1 && (double)p["fiyat"] == 0)["indirimTutar"].Value<double?>());
        }

        [Fact]
        public void Pricing_NoShippingWhenNoBandMatches()
        {
            // No band of these matches this card, so nothing is added: 129.8 is 100 * 1.18 * 1.10
            // alone.
            Service1.cargoPrice = "1-5=20;6-10=35";
            Card("ST001", price: 100);

            RunOnce("stokKartiAktarim", "SendStockItems");

            Assert.Equal(129.8, (double)Product("ST001")["price"], 6);
        }

        [Fact]
        public void CategoryColumnAndMasterBarcode_FollowTheSettings()
        {
            // KOD_1 makes the category come from the sub group column, so fullName is ALT-ST001.
            Service1.dorlariaUrunKategoriGrupKoduKolonu = "KOD_1";
            Card("ST001", price: 100);
            Sql("INSERT INTO BARKOD_TANIMLARI(bar_kodu, bar_stokkodu, bar_master) VALUES ('869001', 'ST001', 0)");

            RunOnce("stokKartiAktarim", "SendStockItems");

            var product = Product("ST001");
            Assert.Equal("ALT-ST001", (string)product["category"].Single()["fullName"]);
            // The only barcode is not a master one, so the barcode is empty.
            Assert.Equal("", (string)product["stockItem"][0]["barcode"]);
        }

        [Fact]
        public void GroupFilter_SendsOnlyMatchingCards()
        {
            // Only cards whose sto_anagrup_kod equals OYUNCAK pass the filter; the other card is
            // neither posted nor marked.
            Service1.dorlariaUrunFiltreGrupKoduKolonu = "sto_anagrup_kod";
            Service1.dorlariaUrunFiltreGrupKoduDegeri = "OYUNCAK";
            Card("ST001", price: 100);
            Card("ST002", grup: "OYUNCAK", price: 50);

            RunOnce("stokKartiAktarim", "SendStockItems");

            Assert.Equal(new[] { "ST002" }, Hub()["products"].Select(p => (string)p["productSellerCode"]));
            Assert.Null(Mark("ST001"));
            Assert.Equal("A", Mark("ST002"));
        }

        [Fact]
        public void SentCard_IsNotSentAgain_AndMissingImageIsLoggedButMarked()
        {
            Card("ST001", price: 100);
            Card("ST009", price: 100, web: 0);
            var service = RunOnce("stokKartiAktarim", "SendStockItems");

            // A second run on the same service skips the marked card, so the hub still lists it
            // only once.
            RunOnce("stokKartiAktarim", "SendStockItems", service);

            Assert.Equal(new[] { "ST001" }, Hub()["products"].Select(p => (string)p["productSellerCode"]));
            Assert.Equal("A", Mark("ST001"));
            // With web set to 0, ST009 is never posted and never marked.
            Assert.Null(Mark("ST009"));
            // No image file exists for ST001, so the missing file name is logged while the card is
            // still marked.
            Assert.Contains("ST001.jpg", EventLog());
        }

        [Fact]
        public void ImageUpload_ReachesTheHubWhenTheBaseUrlHasNoTrailingSlash()
        {
            Card("ST001", price: 100);
            File.WriteAllBytes(Path.Combine(Service1.resimYolu, "ST001.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            var service = Start("stokKartiAktarim");
            // Set after Start and before the run, so the run uses a base URL with no trailing
            // slash.
            SetField(service, "apiItemUrl", "http://127.0.0.1:18080");

            RunOnce("stokKartiAktarim", "SendStockItems", service);

            Assert.Equal(4, (int)Product("ST001")["images"].Single()["size"]);
        }

        [Fact]
        public void FailedPost_LeavesCardToBeSentAgain()
        {
            Card("ST001", price: 100);
            var service = Start("stokKartiAktarim");
            // The post goes to a local port the hub does not serve, so it fails and the card stays
            // unmarked for the next run.
            SetField(service, "apiItemUrl", "http://127.0.0.1:9/");

            RunOnce("stokKartiAktarim", "SendStockItems", service);

            Assert.Null(Mark("ST001"));
        }
    }
}
