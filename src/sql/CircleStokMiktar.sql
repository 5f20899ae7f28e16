-- The program's own queue of changed and deleted stocks, read by DorlariaStok.MiktariDegisenStoklar
-- and DorlariaStok.SilinenStoklar. Create it once in the accounting database.
CREATE TABLE CircleStokMiktar (
    StokKodu NVARCHAR(25) NOT NULL PRIMARY KEY,
    MiktarDegistiMi BIT NOT NULL DEFAULT 0,
    SilindiMi BIT NOT NULL DEFAULT 0
);
