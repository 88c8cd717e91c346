/*
 * Maps the SimplePOS database onto C# classes through LINQ to SQL attributes. DataClassesPOS is
 * the context that hands out one Table per mapped entity, and Stock, CashierDetail, Invoice,
 * InvoiceItem and Preference each bind to a dbo table whose columns are named like the properties.
 * Invoice and InvoiceItem are linked in both directions: the item's Invoice setter and the
 * invoice's EntitySet callbacks keep each side in step. Cash and Product carry no mapping
 * attributes, so the context cannot query or save them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace LorsaRio
{
    // The LINQ to SQL DataContext of the SimplePOS database, in the form the .dbml designer generates.
    [Database(Name = "SimplePOS")]
    public partial class DataClassesPOS : DataContext
    {
        /// <summary>
        /// One AttributeMappingSource is shared by every context instance, so all of them read the
        /// same model from the Table, Column and Association attributes.
        /// </summary>
        private static MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Takes its connection string from the application settings; the string overload points
        /// the same mapping at another database.
        /// </summary>
        public DataClassesPOS() : base(Properties.Settings.Default.SimplePOSConnectionString, mappingSource)
        {
        }

        public DataClassesPOS(string connection) : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// GetTable returns the context's table for the entity type; queries run only when
        /// enumerated, and inserts or deletes take effect on SubmitChanges.
        /// </summary>
        public Table<Stock> Stocks { get { return GetTable<Stock>(); } }
        public Table<CashierDetail> CashierDetails { get { return GetTable<CashierDetail>(); } }
        public Table<Invoice> Invoices { get { return GetTable<Invoice>(); } }
        public Table<InvoiceItem> InvoiceItems { get { return GetTable<InvoiceItem>(); } }
        public Table<Preference> Preferences { get { return GetTable<Preference>(); } }
    }

    [Table(Name = "dbo.Stock")]
    public partial class Stock
    {
        /// <summary>
        /// The key is generated by the database: after SubmitChanges inserts a row,
        /// AutoSync.OnInsert copies the new value back into ProductID.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)] public int ProductID { get; set; }
        [Column] public string ProductCode { get; set; }
        [Column] public string Desp { get; set; }
        [Column] public string BarCode { get; set; }
        [Column] public float? SellingPrice { get; set; }
        [Column] public float? BuyingPrice { get; set; }
        [Column] public int? QTY { get; set; }
        [Column] public string username { get; set; }
    }

    [Table(Name = "dbo.CashierDetail")]
    public partial class CashierDetail
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)] public int CashierDetailsID { get; set; }
        [Column] public string ProductCode { get; set; }
        [Column] public string Desp { get; set; }
        /// <summary>
        /// Unlike Stock's nullable price and quantity, these properties cannot hold null, so
        /// loading a row with NULL in one of these columns fails.
        /// </summary>
        [Column] public float SellingPrice { get; set; }
        [Column] public int QTY { get; set; }
        [Column] public string InoviceNo { get; set; }
        [Column] public DateTime InvoiceDate { get; set; }
        [Column] public float Discount { get; set; }
        [Column] public float Total { get; set; }
        [Column] public string username { get; set; }
    }

    [Table(Name = "dbo.Invoice")]
    public partial class Invoice
    {
        /// <summary>
        /// Backing set for the one-to-many link. The constructor gives it callbacks, so adding an
        /// item sets item.Invoice to this invoice and removing it sets item.Invoice to null.
        /// </summary>
        private EntitySet<InvoiceItem> _InvoiceItems;

        public Invoice()
        {
            _InvoiceItems = new EntitySet<InvoiceItem>(item => item.Invoice = this, item => item.Invoice = null);
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)] public int InvoiceID { get; set; }
        [Column] public string InoviceNo { get; set; }
        [Column] public DateTime? InvoiceDate { get; set; }
        [Column] public string CustIfo { get; set; }
        [Column] public string SellerInfo { get; set; }
        [Column] public float? VAT { get; set; }
        [Column] public float? Total { get; set; }
        [Column] public float? TotalExVAT { get; set; }
        [Column] public float? TotalDiscount { get; set; }

        /// <summary>
        /// Joins this invoice's InvoiceID to InvoiceItem.InoviceID. The setter uses Assign, which
        /// replaces the contents and fires the add and remove callbacks for each item.
        /// </summary>
        [Association(Name = "Invoice_InvoiceItem", Storage = "_InvoiceItems", ThisKey = "InvoiceID", OtherKey = "InoviceID")]
        public EntitySet<InvoiceItem> InvoiceItems
        {
            get { return _InvoiceItems; }
            set { _InvoiceItems.Assign(value); }
        }
    }

    [Table(Name = "dbo.InvoiceItem")]
    public partial class InvoiceItem
    {
        private int _InoviceID;
        private EntityRef<Invoice> _Invoice;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)] public int InvoiceItemID { get; set; }
        [Column(Storage = "_InoviceID")] public int InoviceID { get { return _InoviceID; } set { _InoviceID = value; } }
        [Column] public int? InvoiceItemNo { get; set; }
        [Column] public string ProductCode { get; set; }
        [Column] public string Desp { get; set; }
        [Column] public float? UnitPrice { get; set; }
        [Column] public int? QTY { get; set; }
        [Column] public float? Discount { get; set; }
        [Column] public float? Total { get; set; }

        /// <summary>
        /// IsForeignKey marks this side as the key holder; the setter keeps _Invoice, the invoice's
        /// InvoiceItems and _InoviceID consistent.
        /// </summary>
        [Association(Name = "Invoice_InvoiceItem", Storage = "_Invoice", ThisKey = "InoviceID", OtherKey = "InvoiceID", IsForeignKey = true)]
        public Invoice Invoice
        {
            get { return _Invoice.Entity; }
            set
            {
                Invoice previous = _Invoice.Entity;
                // Stops re-entry. Setting item.Invoice = inv adds the item to inv.InvoiceItems,
                // and that set's callback sets item.Invoice = inv again; by then the entity is inv
                // and assigned, so the second call returns here.
                if (previous == value && _Invoice.HasLoadedOrAssignedValue)
                    return;
                if (previous != null)
                {
                    // This is cleared before Remove so that the remove callback, which sets
                    // Invoice to null, finds no previous invoice and does not remove the item
                    // twice.
                    _Invoice.Entity = null;
                    previous.InvoiceItems.Remove(this);
                }
                _Invoice.Entity = value;
                if (value != null)
                {
                    value.InvoiceItems.Add(this);
                    // The key is copied at assignment time, e.g. an invoice with InvoiceID 42
                    // gives InoviceID 42. Assigning null leaves the old key value in place.
                    _InoviceID = value.InvoiceID;
                }
            }
        }
    }

    [Table(Name = "dbo.Preference")]
    public partial class Preference
    {
        /// <summary>
        /// The key is not database-generated, so the caller must supply a unique Code before
        /// inserting.
        /// </summary>
        [Column(IsPrimaryKey = true)] public string Code { get; set; }
        [Column] public string CompanyName { get; set; }
        [Column] public string ComapnyReg { get; set; }
        [Column] public string VATNo { get; set; }
        [Column] public string Address { get; set; }
        [Column] public string Tel { get; set; }
        [Column] public float? VAT { get; set; }
    }

    public partial class Cash
    {
        /// <summary>
        /// There are no Table or Column attributes, so DataClassesPOS exposes no table for Cash or
        /// Product and LINQ to SQL neither loads nor saves them.
        /// </summary>
        public int CashID { get; set; }
        public string CashType { get; set; }
        public float? Amount { get; set; }
        public string Note { get; set; }
        public string DocNo { get; set; }
        public DateTime? DateandTime { get; set; }
    }

    public partial class Product
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Desp { get; set; }
        public string BarCode { get; set; }
        public string Colour { get; set; }
        public string Material { get; set; }
        public string BrandCode { get; set; }
        public string Type { get; set; }
        public string Specification { get; set; }
        public string Remark { get; set; }
        public string PicPath { get; set; }
        public string PicFolder { get; set; }
        public int? Height { get; set; }
        public int? Width { get; set; }
        public int? Length { get; set; }
        public int? Weight { get; set; }
        public int? Warranty { get; set; }
    }
}
