/*
 * Checks the stock balance, deleted-stock and report-code jobs, which read the database and post
 * to the hub file. The constructor seeds stock movements shared by the balance tests. Flags in
 * CircleStokMiktar choose which stocks are sent, and Flag shows whether a sent stock's flag was
 * cleared. Each job runs either through a service start plus WaitFor or directly through RunOnce.
 * Several tests run a job twice on the same service to show that the second run sends nothing.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace service.dorlaria.britevan.Tests
{
    public class QuantityAndCodeExportTests : StandIns
    {
        public QuantityAndCodeExportTests()
        {
            // For ST001 the rows are an entry of 10 and a type-1 movement of 3 in warehouse 1, an
            // entry of 100 in warehouse 2, and a future-dated entry of 50. The expected balance of
            // 7 is 10 - 3, and 107 adds warehouse 2. The future entry is left out in both cases.
            Sql("INSERT INTO STOK_HAREKETLERI(sth_stok_kod, sth_tarih, sth_tip, sth_depo_no, sth_miktar) VALUES " +
                "('ST001', '2026-01-01', 0, 1, 10), ('ST001', '2026-02-01', 1, 1, 3), ('ST001', '2026-02-01', 0, 2, 100), ('ST001', '2099-01-01', 0, 1, 50), ('ST002', '2026-01-01', 0, 1, 4)");
        }

        static long Flag(string column, string kod)
        {
            // The column name is pasted into the SQL text, so only the fixed column names the
            // tests pass belong here; the stock code is bound as @p0.
            return (long)Rows("SELECT " + column + " FROM CircleStokMiktar WHERE StokKodu = @p0", kod).Rows[0][0];
        }

        [Fact]
        public void ServiceStart_SendsChangedBalancesOnceAndClearsTheirFlags()
        {
            // ST003 has no changed flag and must not appear in the batch.
            Sql("INSERT INTO CircleStokMiktar(StokKodu, MiktarDegistiMi, SilindiMi) VALUES ('ST001', 1, 0), ('ST002', 1, 0), ('ST003', 0, 0)");

            var service = Start("stokBakiyeAktarim");

            WaitFor(() => Hub()["quantityUpdates"]?.Count() == 1, 30);
            var batch = Hub()["quantityUpdates"].Single().ToDictionary(q => (string)q["ErpKod"], q => (int)q["quantity"]);
            Assert.Equal(7, batch["ST001"]);
            Assert.Equal(4, batch["ST002"]);
            Assert.Equal(2, batch.Count);
            Assert.Equal(0, Flag("MiktarDegistiMi", "ST001"));
            // A second run on the same service finds no flag left and posts no second batch.
            RunOnce("stokBakiyeAktarim", "SendStockQuantity", service);
            Assert.Single(Hub()["quantityUpdates"]);
        }

        [Fact]
        public void Balance_CountsEveryWarehouseForMinusOne()
        {
            // A value of -1 switches the balance from one warehouse to all of them: 10 - 3 + 100 =
            // 107.
            Service1.dorlariaDepo = -1;
            Sql("INSERT INTO CircleStokMiktar(StokKodu, MiktarDegistiMi, SilindiMi) VALUES ('ST001', 1, 0)");

            RunOnce("stokBakiyeAktarim", "SendStockQuantity");

            Assert.Equal(107, (int)Hub()["quantityUpdates"].Single().Single()["quantity"]);
        }

        [Fact]
        public void FailedBalanceRead_SendsNothingAndKeepsTheFlag()
        {
            Sql("INSERT INTO CircleStokMiktar(StokKodu, MiktarDegistiMi, SilindiMi) VALUES ('ST001', 1, 0)");
            // Renaming the movements table makes the balance query fail. The finally block
            // restores the name so later tests still find the table.
            Sql("ALTER TABLE STOK_HAREKETLERI RENAME TO STOK_HAREKETLERI_ESKI");
            try
            {
                RunOnce("stokBakiyeAktarim", "SendStockQuantity");
            }
            finally
            {
                Sql("ALTER TABLE STOK_HAREKETLERI_ESKI RENAME TO STOK_HAREKETLERI");
            }

            Assert.Null(Hub()["quantityUpdates"]);
            // The flag stays set, so the stock is sent on a later run.
            Assert.Equal(1, Flag("MiktarDegistiMi", "ST001"));
        }

        [Fact]
        public void StoppedService_StartsNoFurtherRun()
        {
            var service = Start("stokBakiyeAktarim");
            // OnStop is not public, so it is invoked through reflection, the way the service host
            // would call it.
            typeof(Service1).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            // A run still going at the stop turns its timer back on as it ends.
            typeof(Service1).GetMethod("SendStockQuantity", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            Sql("INSERT INTO CircleStokMiktar(StokKodu, MiktarDegistiMi, SilindiMi) VALUES ('ST001', 1, 0)");

            // The wait leaves room for any timer left running to post the stock that was flagged
            // after the stop.
            Thread.Sleep(15000);

            Assert.Null(Hub()["quantityUpdates"]);
        }

        [Fact]
        public void ServiceStart_SendsDeletedStocksAndClearsOnlyTheirDeletedFlag()
        {
            Sql("INSERT INTO CircleStokMiktar(StokKodu, MiktarDegistiMi, SilindiMi) VALUES ('ST001', 1, 1), ('ST002', 0, 0)");

            var service = Start("silinenStoklarAktarilsin");

            WaitFor(() => Hub()["deletions"]?.Count() == 1, 30);
            Assert.Equal(new[] { "ST001" }, Hub()["deletions"].Single().Select(q => (string)q["ErpKod"]));
            Assert.Equal(0, Flag("SilindiMi", "ST001"));
            // Only the deleted flag is cleared; the changed-quantity flag stays set for the
            // balance job.
            Assert.Equal(1, Flag("MiktarDegistiMi", "ST001"));
            RunOnce("silinenStoklarAktarilsin", "SendDeletedStockItems", service);
            Assert.Single(Hub()["deletions"]);
        }

        [Fact]
        public void ServiceStart_SendsEveryGroupCodeToItsEndpoint()
        {
            var tables = new[] { "STOK_URETICILERI(urt_kod, urt_ismi)", "STOK_ANA_GRUPLARI(san_kod, san_isim)", "STOK_ALT_GRUPLARI(sta_kod, sta_isim)",
                "STOK_MARKALARI(mrk_kod, mrk_ismi)", "STOK_REYONLARI(ryn_kod, ryn_ismi)", "STOK_SEKTORLERI(sktr_kod, sktr_ismi)", "STOK_KATEGORILERI(ktg_kod, ktg_isim)" };
            var endpoints = new[] { "uretici-kodlari", "grup-kodlari", "grup-kod-1", "grup-kod-2", "grup-kod-3", "grup-kod-4", "grup-kod-5" };
            // Each table gets two codes, KiA and KiB, so table i pairs with endpoint i by
            // position.
            for (int i = 0; i < tables.Length; i++)
                Sql("INSERT INTO " + tables[i] + " VALUES (@p0, @p1), (@p2, @p3)", "K" + i + "A", "Kod " + i, "K" + i + "B", "Kod " + i + " B");

            Start("raporKodAktarim");

            // Waits until all seven endpoints have received both of their codes.
            WaitFor(() => Hub()["codes"]?.Count() == 7 && Hub()["codes"].Children().All(c => c.First.Count() == 2), 60);
            for (int i = 0; i < endpoints.Length; i++)
            {
                var codes = Hub()["codes"][endpoints[i]];
                Assert.Equal(new[] { "K" + i + "A", "K" + i + "B" }, codes.Select(c => (string)c["RaporKodu"]));
                Assert.Equal("Kod " + i, (string)codes[0]["RaporAciklama"]);
                // Every code carries the same configured company identifier.
                Assert.All(codes, c => Assert.Equal("3f2b8c1e-0d4a-4c6e-9b7a-5e1f2d3c4b5a", (string)c["FirmaGuid"]));
            }
        }
    }
}
