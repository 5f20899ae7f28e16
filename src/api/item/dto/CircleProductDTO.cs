/*
 * Product-related data shapes with no behaviour. CircleProduct is one flat row mixing product and
 * stock-item values. ProductDTO nests lists of images, attributes and StockItem objects, and each
 * StockItem holds its own code objects. The same concept uses different CLR types across classes:
 * long against int ids, decimal? against double prices, Guid against string FirmaGuid. So copying
 * between them needs explicit conversion.
 */
using System;
using System.Collections.Generic;
using service.dorlaria.britevan.api.circle.dto;

namespace service.dorlaria.britevan.api.item.dto
{
    /// <summary>
    /// Carries two price sets side by side: the stockItem- and option-prefixed amounts, and the
    /// unprefixed currencyAmount, displayPrice and price further down. Absent values stay null.
    /// </summary>
    public class CircleProduct
    {
        public long stockItemId { get; set; }
        public string sellerStockCode { get; set; }
        public decimal? stockItemCurrencyAmount { get; set; }
        public decimal? stockItemDisplayPrice { get; set; }
        public decimal? oldOptionPrice { get; set; }
        public decimal? optionPrice { get; set; }
        public int? quantity { get; set; }
        public long? version { get; set; }
        public string gtin { get; set; }
        public string mpn { get; set; }
        /// <summary>
        /// productId is long here but int in StockItem, Image and ProductDTO.id. For example,
        /// 3000000000 fits a long but exceeds int.MaxValue (2147483647), so a narrowing cast would
        /// wrap, or throw in a checked context.
        /// </summary>
        public long productId { get; set; }

        public Guid FirmaGuid { get; set; }
        public Guid ItemGuid { get; set; }

        public decimal? currencyAmount { get; set; }
        public decimal? displayPrice { get; set; }
        public decimal? price { get; set; }
        public string productSellerCode { get; set; }
        public string title { get; set; }
        public string oldTitle { get; set; }
        public string subtitle { get; set; }
        public short? preparingDay { get; set; }
        public short? productionDay { get; set; }
        public DateTime? saleEndDate { get; set; }
        public DateTime? saleStartDate { get; set; }
        /// <summary>
        /// saleStatusId is byte? and preparingDay is short? here, whereas ProductDTO uses int for
        /// both. Copying back from ProductDTO therefore needs a narrowing cast and a null decision.
        /// </summary>
        public byte? saleStatusId { get; set; }
        public bool Aktif { get; set; }
        public string defaultImageName { get; set; }
        public long? categoryId { get; set; }
        public string categoryFullName { get; set; }
        public string categoryName { get; set; }

        /// <summary>
        /// The element type comes from the api.circle.dto namespace imported at the top. The list
        /// is null until assigned.
        /// </summary>
        public List<ItemPlatformBazliDTO> ItemPlatformBazli { get; set; }
    }

    public class ErpStokKodDTO
    {
        public string ErpKod { get; set; }
    }

    public class HepsiburadaStokKod
    {
        public string UniqueIdentifier { get; set; }
        public string HepsiburadaSku { get; set; }
        public string MerchantSku { get; set; }
    }

    public class Image
    {
        public int id { get; set; }
        public int productId { get; set; }
        public int order { get; set; }
        public string url { get; set; }
    }

    public class N11StokKodDTO
    {
        public long productID { get; set; }
        public string productSellerCode { get; set; }
        public long stockItemID { get; set; }
        public string sellerStockCode { get; set; }
    }

    /// <summary>
    /// Members use snake_case, unlike the camelCase and PascalCase found elsewhere in this file.
    /// </summary>
    public class OpencartStokKodDTO
    {
        public long product_option_value_id { get; set; }
        public string seller_stock_code { get; set; }
        public long product_id { get; set; }
        public string model { get; set; }
    }

    public class ProductAttribute
    {
        public int id { get; set; }
        public long productId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class ProductDTO
    {
        public int id { get; set; }
        /// <summary>
        /// FirmaGuid is a string here but a Guid in CircleProduct and ProductRaporKodDTO, so
        /// converting needs Guid.Parse or TryParse, which reject text that is not a GUID.
        /// </summary>
        public string FirmaGuid { get; set; }
        /// <summary>
        /// Prices are double rather than decimal, so values converted from decimal can pick up
        /// binary rounding; 0.1, for example, has no exact double form.
        /// </summary>
        public double currencyAmount { get; set; }
        public int? currencyTypeId { get; set; }
        public double displayPrice { get; set; }
        public double price { get; set; }
        public string productSellerCode { get; set; }
        /// <summary>
        /// approvalStatusId is a string while saleStatusId is an int, so the two cannot be compared
        /// directly.
        /// </summary>
        public string approvalStatusId { get; set; }
        public int saleStatusId { get; set; }
        public string subtitle { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public int preparingDay { get; set; }
        public int? productConditionId { get; set; }
        public DateTime? saleEndDate { get; set; }
        public DateTime? saleStartDate { get; set; }

        public Discount discount { get; set; }

        /// <summary>
        /// All four collections are IList references that stay null until assigned, so callers must
        /// check before iterating.
        /// </summary>
        public IList<Category> category { get; set; }
        public IList<Image> image { get; set; }
        public IList<StockItem> stockItem { get; set; }
        public IList<ProductAttribute> productAttribute { get; set; }

        public int desi { get; set; }
        public bool Aktif { get; set; }

        public bool CircledaGorunsunmu { get; set; }

        public string ureticiKodu { get; set; }
        public string grupKodu { get; set; }
        public string kod1 { get; set; }
        public string kod2 { get; set; }
        public string kod3 { get; set; }
        public string kod4 { get; set; }
        public string kod5 { get; set; }
        public string marka { get; set; }
        public string cinsiyet { get; set; }
    }

    public class ProductRaporKodDTO
    {
        public Guid FirmaGuid { get; set; }
        public string RaporKodu { get; set; }
        public string RaporAciklama { get; set; }
    }

    /// <summary>
    /// quantity is a non-nullable int, so an unset value reads 0 and cannot be told apart from a
    /// real zero.
    /// </summary>
    public class QuantityUpdate
    {
        public string ErpKod { get; set; }
        public int quantity { get; set; }
    }

    public class StockItem
    {
        public int id { get; set; }
        public int productId { get; set; }
        public string ItemGuid { get; set; }
        /// <summary>
        /// sellerStockCode is typed object and can hold any value, so a reader must test its type
        /// or null before using it as text.
        /// </summary>
        public object sellerStockCode { get; set; }
        public string barcode { get; set; }
        public double currencyAmount { get; set; }
        public double displayPrice { get; set; }
        /// <summary>
        /// oldOptionPrice is a string while optionPrice is a double, so numeric use of the old
        /// value needs parsing.
        /// </summary>
        public string oldOptionPrice { get; set; }
        public double optionPrice { get; set; }
        public int quantity { get; set; }
        public int version { get; set; }
        public IList<StockItemAttribute> stockItemAttribute { get; set; }
        /// <summary>
        /// Each of these four code objects is independent and may be null when its channel has no
        /// code.
        /// </summary>
        public ErpStokKodDTO erpStokKod { get; set; }
        public HepsiburadaStokKod hepsiburadaStokKod { get; set; }
        public N11StokKodDTO n11StokKod { get; set; }
        public OpencartStokKodDTO opencartStokKod { get; set; }
    }

    public class StockItemAttribute
    {
        public int id { get; set; }
        public int stockItemId { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
}
