/*
 * Drives the order import job against the database and the hub file, then checks the saved
 * accounts, the order rows and the status updates written back. Each test seeds hub orders built
 * by Order and runs the job, either through a service start followed by WaitFor or once through
 * RunOnce. Results are read back with Rows, Hub and Updates. The expected account codes and
 * document numbers follow from the ids and phone numbers that Order fills in.
 */
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace service.dorlaria.britevan.Tests
{
    public class OrderImportTests : StandIns
    {
        /// <summary>
        /// The defaults give a card payment, no shipping fee, a billing phone of "555000" plus the
        /// id, and a private buyer with only an email. Each order has two items: 2 of the given
        /// code at 50 and 1 of ST002 at 30. Setting billing or hasBuyer to false empties the
        /// matching array.
        /// </summary>
        static JObject Order(int id, int status, int platform, int api, string payment = "card", decimal shipping = 0, string gsm = null,
            JObject buyer = null, bool billing = true, bool hasBuyer = true, string erpKod = "ST001")
        {
            return JObject.FromObject(new
            {
                id, status, platformID = platform, apiID = api, paymentMethod = payment, shipping_total = shipping,
                createDate = "2026-12-01T10:30:00",
                BillingAddress = billing ? new[] { new { gsm = gsm ?? "555000" + id, fullName = "Ayse Yilmaz", address = "Cad. " + id, district = "Kadikoy", city = "Istanbul" } } : new object[0],
                Buyer = !hasBuyer ? new JArray() : buyer == null ? new JArray(JObject.FromObject(new { email = "ayse@ornek.com", taxId = (string)null, taxOffice = (string)null, tcId = (string)null })) : new JArray(buyer),
                ItemList = new[] { new { ErpKod = erpKod, quantity = 2, sellerInvoiceAmount = 50 }, new { ErpKod = "ST002", quantity = 1, sellerInvoiceAmount = 30 } }
            });
        }

        static JArray Updates(int platform, int api)
        {
            // Reads the hub afresh and keeps only the status updates sent for one platform and API
            // pair.
            return new JArray(Hub()["statusUpdates"].Where(u => (int)u["platformId"] == platform && (int)u["apiId"] == api));
        }

        [Fact]
        public void ServiceStart_ImportsWaitingAndFailedOrders()
        {
            // Orders 1 and 2 have statuses 2 and 6 and are expected to be imported. Order 3
            // already has status 5 and is left alone, so exactly two updates arrive.
            PutHub("orders", new JArray(Order(1, 2, 1, 1), Order(2, 6, 12, 7), Order(3, 5, 1, 1)));

            Start("siparisOnayAktarim");

            WaitFor(() => Hub()["statusUpdates"]?.Count() == 2, 90);
            Assert.Equal(new[] { "120.5550001", "120.5550002" }, Rows("SELECT cari_kod FROM CARI_HESAPLAR ORDER BY cari_kod").AsEnumerable().Select(r => (string)r[0]));
            Assert.Equal(2, Rows("SELECT adr_cari_kod FROM CARI_HESAP_ADRESLERI").Rows.Count);
            var lines = Rows("SELECT sip_belgeno, sip_musteri_kod, sip_stok_kod, sip_miktar, sip_tutar FROM SIPARISLER WHERE sip_belgeno = 'C00000000000002' ORDER BY sip_satirno");
            Assert.Equal("120.5550002", lines.Rows[0]["sip_musteri_kod"]);
            Assert.Equal(new[] { "ST001", "ST002" }, lines.AsEnumerable().Select(r => (string)r["sip_stok_kod"]));
            // 2 units at 50 give the first line's amount of 100.
            Assert.Equal(100.0, lines.Rows[0]["sip_tutar"]);
            Assert.Equal(5, (int)Updates(1, 1).Single()["siparisDurumu"]);
            Assert.Equal(5, (int)Updates(12, 7).Single()["siparisDurumu"]);
            // Every hub order ends at status 5, including the one that started there.
            Assert.Equal(new[] { 5, 5, 5 }, Hub()["orders"].Select(o => (int)o["status"]));
        }

        [Fact]
        public void PaymentMethods_DiscountBankTransferAndAddFeeAndShippingLines()
        {
            PutHub("orders", new JArray(Order(1, 2, 1, 1, "bacs"), Order(2, 2, 1, 1, "cod", shipping: 15)));

            RunOnce("siparisOnayAktarim", "Getorders");

            var bacs = Rows("SELECT sip_stok_kod, sip_tutar, sip_iskonto_1 FROM SIPARISLER WHERE sip_belgeno = 'C00000000000001' ORDER BY sip_satirno");
            Assert.Equal(new[] { "ST001", "ST002" }, bacs.AsEnumerable().Select(r => (string)r[0]));
            // A bank-transfer order gets a 5 percent discount on each line: 5 of 100 and 1.5 of
            // 30.
            Assert.Equal(new[] { 5.0, 1.5 }, bacs.AsEnumerable().Select(r => (double)r["sip_iskonto_1"]));
            var cod = Rows("SELECT sip_stok_kod, sip_b_fiyat, sip_miktar, sip_kalem_turu, sip_iskonto_1 FROM SIPARISLER WHERE sip_belgeno = 'C00000000000002' ORDER BY sip_satirno");
            // Cash on delivery appends a KAPIDA fee line at 10 and a KARGO line carrying the
            // shipping total of 15. Both have item type 4, and no line gets a discount.
            Assert.Equal(new[] { "ST001", "ST002", "KAPIDA", "KARGO" }, cod.AsEnumerable().Select(r => (string)r[0]));
            Assert.Equal(new[] { 10.0, 15.0 }, cod.AsEnumerable().Skip(2).Select(r => (double)r["sip_b_fiyat"]));
            Assert.Equal(new[] { 0L, 0L, 4L, 4L }, cod.AsEnumerable().Select(r => (long)r["sip_kalem_turu"]));
            Assert.Equal(0.0, cod.AsEnumerable().Sum(r => (double)r["sip_iskonto_1"]));
            Assert.Equal(new[] { 5, 5 }, Updates(1, 1).Select(u => (int)u["siparisDurumu"]));
        }

        [Fact]
        public void SavedOrder_IsReportedAgainButNotSavedTwice()
        {
            PutHub("orders", new JArray(Order(1, 2, 1, 1)));
            var service = RunOnce("siparisOnayAktarim", "Getorders");
            // The same order comes back with status 6, which the job picks up again as in the
            // first test.
            PutHub("orders", new JArray(Order(1, 6, 1, 1)));

            RunOnce("siparisOnayAktarim", "Getorders", service);

            // Only the first run's two rows and one account exist, because the duplicate check
            // stops the second save. The order is still reported with status 5 a second time.
            Assert.Equal(2, Rows("SELECT sip_RECno FROM SIPARISLER").Rows.Count);
            Assert.Equal(1, Rows("SELECT cari_kod FROM CARI_HESAPLAR").Rows.Count);
            Assert.Equal(new[] { 5, 5 }, Updates(1, 1).Select(u => (int)u["siparisDurumu"]));
        }

        [Fact]
        public void OrderWithoutBuyerOrBillingAddress_IsSkippedWithoutStatus()
        {
            PutHub("orders", new JArray(Order(1, 2, 1, 1, billing: false), Order(2, 2, 1, 1, hasBuyer: false)));

            RunOnce("siparisOnayAktarim", "Getorders");

            // An order without a buyer or without a billing address is neither saved nor reported,
            // so no status update exists at all.
            Assert.Empty(Hub()["statusUpdates"]);
            Assert.Equal(0, Rows("SELECT cari_kod FROM CARI_HESAPLAR").Rows.Count);
            Assert.Equal(0, Rows("SELECT sip_RECno FROM SIPARISLER").Rows.Count);
        }

        [Fact]
        public void AccountCode_TakesPrefixAndBuyerIdsOrPlaceholderTc()
        {
            // An empty prefix leaves the account code equal to the billing phone.
            Service1.dorlariaCariKoduOnDegeri = "";
            var company = JObject.FromObject(new { email = "firma@ornek.com", taxId = "1234567890", taxOffice = "Kadikoy", tcId = (string)null });
            PutHub("orders", new JArray(Order(1, 2, 1, 1, gsm: "5551112233"), Order(2, 2, 1, 1, gsm: "5554445566", buyer: company)));

            RunOnce("siparisOnayAktarim", "Getorders");

            var accounts = Rows("SELECT cari_kod, cari_tckimlikno, cari_vdaire_no FROM CARI_HESAPLAR ORDER BY cari_kod");
            Assert.Equal(new[] { "5551112233", "5554445566" }, accounts.AsEnumerable().Select(r => (string)r[0]));
            // A buyer with neither a TC number nor a tax id gets the placeholder TC number. A
            // company buyer keeps an empty TC and stores its tax id in cari_vdaire_no.
            Assert.Equal("11111111111", accounts.Rows[0]["cari_tckimlikno"]);
            Assert.Equal(System.DBNull.Value, accounts.Rows[1]["cari_tckimlikno"]);
            Assert.Equal("1234567890", accounts.Rows[1]["cari_vdaire_no"]);
            Assert.Equal("5551112233", Rows("SELECT sip_musteri_kod FROM SIPARISLER WHERE sip_belgeno = 'C00000000000001'").Rows[0][0]);
        }

        [Fact]
        public void FailedLine_SavesNothingOfItsOrderAndReportsStatus6PerPlatform()
        {
            // A null item code makes order 1's save fail, while order 2 on another platform is
            // unaffected.
            PutHub("orders", new JArray(Order(1, 2, 1, 1, erpKod: null), Order(2, 2, 12, 7)));

            RunOnce("siparisOnayAktarim", "Getorders");

            Assert.Equal(0, Rows("SELECT sip_RECno FROM SIPARISLER WHERE sip_belgeno = 'C00000000000001'").Rows.Count);
            Assert.Equal(2, Rows("SELECT sip_RECno FROM SIPARISLER WHERE sip_belgeno = 'C00000000000002'").Rows.Count);
            // The failure is reported as status 6, and only to order 1's own platform and API.
            Assert.Equal(6, (int)Updates(1, 1).Single()["siparisDurumu"]);
            Assert.Equal(5, (int)Updates(12, 7).Single()["siparisDurumu"]);
            Assert.Equal(new[] { 6, 5 }, Hub()["orders"].Select(o => (int)o["status"]));
        }
    }
}
