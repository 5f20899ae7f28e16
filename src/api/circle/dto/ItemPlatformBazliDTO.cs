/*
 * Holds one item's settings and identifiers for a single platform as a plain property bag with no
 * behaviour of its own. Shared fields come first, followed by identifier groups kept per
 * marketplace, so a record normally fills only the group for its own platform.
 */
using System;

namespace service.dorlaria.britevan.api.circle.dto
{
    public class ItemPlatformBazliDTO
    {
        public string dukkanAdi { get; set; }
        public long id { get; set; }
        public long PlatformBazliID { get; set; }
        public Guid firmaGuid { get; set; }
        public Guid itemGuid { get; set; }
        public int platformID { get; set; }
        public int apiID { get; set; }
        /// <summary>
        /// These nullable numeric fields can be null, which keeps a value that was never supplied
        /// distinct from an explicit zero.
        /// </summary>
        public decimal? fiyat { get; set; }
        public decimal? gorunenFiyat { get; set; }
        public decimal? indirimTutar { get; set; }
        public int? indirimYuzde { get; set; }
        public decimal? fiyatArtisTutar { get; set; }
        public int? fiyatArtisYuzde { get; set; }
        public int? stokMiktar { get; set; }
        public int? stokMiktarYuzde { get; set; }
        /// <summary>
        /// Unlike the nullable fields around them, these bool flags can't be absent and read false
        /// unless set.
        /// </summary>
        public bool yayinlanabilir { get; set; }
        public string shipmentTemplate { get; set; }
        public string format { get; set; }
        public int? listingDays { get; set; }
        public bool affiliateOption { get; set; }
        public bool boldOption { get; set; }
        public bool catalogOption { get; set; }
        public bool vitrineOption { get; set; }

        /// <summary>
        /// The numeric IDs here are nullable longs, so they can stay null when the remote
        /// identifier isn't known.
        /// </summary>
        public long? productID { get; set; }
        public string productSellerCode { get; set; }
        public long? stockItemID { get; set; }
        public string sellerStockCode { get; set; }

        // Hepsiburada
        public string UniqueIdentifier { get; set; }
        public string HepsiburadaSku { get; set; }
        public string MerchantSku { get; set; }

        // OpenCart
        public int? product_option_value_id { get; set; }
        public string seller_stock_code { get; set; }
        public int? product_id { get; set; }
        public string model { get; set; }

        // WooCommerce
        public long? woocommerce_id { get; set; }
        public string woocommerce_sku { get; set; }
        public long? woocommerce_variation_id { get; set; }
        public string woocommerce_variation_sku { get; set; }

        //İdefix
        public long? im_productID { get; set; }
        public string im_varyasyonSku { get; set; }
        public long? im_varyasyonID { get; set; }
        public string im_productSku { get; set; }

        //GittiGidiyor
        public long? gg_productId { get; set; }
        public string gg_itemId { get; set; }

        /// <summary>
        /// Plain bool, so a record built without setting it reads false.
        /// </summary>
        public bool yayindan_kaldirildi { get; set; }


    }
}
