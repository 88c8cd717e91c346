/*
 * Plain classes that hold only auto-properties. Four mirror the Stock, CashierDetail, Cash and
 * Product shapes, with non-nullable numbers and an added TransactionType string; the other two
 * hold login and data-location values. No attributes or logic tie them to a database, so values
 * move between them and the entity classes only through other code.
 */
using System;

namespace LorsaRio.DatabaseModel
{
    /// <summary>
    /// Prices and quantity cannot be null here, unlike in Stock, so any copy from a Stock row has
    /// to turn a null into a concrete value; there is also no username field.
    /// </summary>
    public class XML_Stock
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Desp { get; set; }
        public string BarCode { get; set; }
        public float SellingPrice { get; set; }
        public float BuyingPrice { get; set; }
        public int QTY { get; set; }
        public string TransactionType { get; set; }
    }

    public class XML_CashierDetail
    {
        public int CashierDetailsID { get; set; }
        public string ProductCode { get; set; }
        public string Desp { get; set; }
        public float SellingPrice { get; set; }
        public int QTY { get; set; }
        public string InoviceNo { get; set; }
        public DateTime InvoiceDate { get; set; }
        public float Discount { get; set; }
        public float Total { get; set; }
        public string TransactionType { get; set; }
    }

    public class XML_Cash
    {
        public int CashID { get; set; }
        public string CashType { get; set; }
        public float Amount { get; set; }
        public string Note { get; set; }
        public string DocNo { get; set; }
        public DateTime DateandTime { get; set; }
        public string TransactionType { get; set; }
    }

    public class XML_Product
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Desp { get; set; }
        public string BarCode { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Length { get; set; }
        public int Weight { get; set; }
        public string Colour { get; set; }
        public string Material { get; set; }
        public string BrandCode { get; set; }
        public string Type { get; set; }
        public int Warranty { get; set; }
        public string Specification { get; set; }
        public string Remark { get; set; }
        public string PicPath { get; set; }
        public string PicFolder { get; set; }
        public string TransactionType { get; set; }
    }

    /// <summary>
    /// Holds the login fields as given; logValidTime is DateTime.MinValue until it is set.
    /// </summary>
    public class XML_Login
    {
        public int loginID { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public bool offline { get; set; }
        public DateTime logValidTime { get; set; }
    }

    /// <summary>
    /// Three strings for the data path, the previous data path and the currency, all null until
    /// set.
    /// </summary>
    public class DataSetting
    {
        public string Datapath { get; set; }
        public string PreviousDatapath { get; set; }
        public string Currency { get; set; }
    }
}
