/*
 * Runs the till screen. Products are looked up by barcode, code or description, in the SQL
 * database when onlinemode is true or in the XmlData_ stores under filepath otherwise. Each pick
 * becomes a row of lsvInvoiceItems, and Cal rebuilds the on-screen totals from those rows. Check
 * out numbers the invoice, takes payment through frmCashInput, stores one detail per row and
 * prints a till receipt, an A4 page or a PDF. Every layout reads the rows, totals and header
 * fields straight from the form, so the list must hold the invoice being printed; reprint swaps
 * the basket out and back for this reason.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using LorsaRio;

namespace GardeLia
{
    public class frmCashier : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.GroupBox grpProduct;
        internal System.Windows.Forms.Label lblCost;
        internal System.Windows.Forms.TextBox txtCost;
        internal System.Windows.Forms.CheckBox chkShowCostPrice;
        internal System.Windows.Forms.Button btnBarCode;
        internal System.Windows.Forms.TextBox txtBarCode;
        internal System.Windows.Forms.Label lblBarCode;
        internal System.Windows.Forms.Button btnFindDesp;
        internal System.Windows.Forms.TextBox txtDescription;
        internal System.Windows.Forms.Label lblDescription;
        internal System.Windows.Forms.TextBox txtProductCode;
        internal System.Windows.Forms.Label lblProductCode;
        internal System.Windows.Forms.TextBox txtUnitPrice;
        internal System.Windows.Forms.Label lblUnitPrice;
        internal System.Windows.Forms.Button btnFindProduct;
        internal System.Windows.Forms.ColumnHeader ColumnHeader6;
        internal System.Windows.Forms.Button btnReprint;
        internal System.Windows.Forms.Button btnCheckOut;
        internal System.Windows.Forms.ListView lsvInvoiceItems;
        internal System.Windows.Forms.ColumnHeader ColumnHeader2;
        internal System.Windows.Forms.ColumnHeader ColumnHeader4;
        internal System.Windows.Forms.ColumnHeader ColumnHeader3;
        internal System.Windows.Forms.ColumnHeader ColumnHeader5;
        internal System.Windows.Forms.ColumnHeader ColumnHeader1;
        internal System.Windows.Forms.ColumnHeader ColumnHeader7;
        internal System.Windows.Forms.Label lblDate;
        internal System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.CheckBox chkDiscount;
        internal System.Windows.Forms.CheckBox chkPrice;
        internal System.Windows.Forms.Button btnAddSave;
        private System.Windows.Forms.DateTimePicker dtpDate;
        /// <summary>
        /// Header data set by the opener before the form is shown and drawn on every layout. VAT is
        /// a percentage kept as text and parsed in Cal, so it must stay numeric.
        /// </summary>
        public string Company = "";
        public string RegNo = "";
        public string VATNo = "";
        public string VAT = "0";
        public string Address = "";
        public string Tel = "";
        /// <summary>
        /// Printer names assigned to the A4 document and the till document in PrintInvoice.
        /// </summary>
        public string A4Printer;
        public string TillPrinter;
        /// <summary>
        /// The line printed under the invoice title. PrintInvoice sets it to ORIGINAL or Re-Print
        /// before any page handler runs.
        /// </summary>
        private string printHead = "Test";
        /// <summary>
        /// Number of the invoice being printed, read by every page layout. Check out and reprint
        /// set it, and it keeps the last value afterwards.
        /// </summary>
        private string InvoiceNo;
        private System.Windows.Forms.TextBox txtTotalExcl;
        private System.Windows.Forms.TextBox txtTotalDiscount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PrintPreviewDialog ppdInvoice;
        private System.Windows.Forms.PrintDialog prdInvoice;
        private System.Drawing.Printing.PrintDocument pdPrintCopy;
        public string username = "";
        private System.Drawing.Printing.PrintDocument pdPrintInvoice;
        /// <summary>
        /// Only colours the network indicator in frmCashier_Load.
        /// </summary>
        public bool internat = false;
        /// <summary>
        /// When true, PrintInvoice skips the preview and goes straight to the print question.
        /// </summary>
        public bool PreviewHide = false;
        public string connString;
        private System.Windows.Forms.RichTextBox rchSet;
        public System.Windows.Forms.TextBox txtNetwork;
        /// <summary>
        /// Chooses the data source for every lookup and save: true uses DataClassesPOS over
        /// connString, false uses the XmlData_ stores opened in frmCashier_Load.
        /// </summary>
        public bool onlinemode;
        /// <summary>
        /// Created in frmCashier_Load from filepath and Password, so both must be set before the
        /// form loads.
        /// </summary>
        private LorsaRio.XmlData_Stock xmlData_Stock;
        private LorsaRio.XmlData_CashierDetail xmlData_CashierDetail;
        /// <summary>
        /// When true, Load shows username in txtusername. username also keys the online stock and
        /// invoice rows and the entry in Cashier.ini.
        /// </summary>
        public bool login = false;
        public string filepath;
        public string Password;
        /// <summary>
        /// Path of the QR image. It is saved to Cashier.ini on closing even when the image could
        /// not be loaded, so the setting survives a missing file.
        /// </summary>
        private string picQRFilePath = "";
        private System.Windows.Forms.PictureBox picQR;
        private System.Windows.Forms.Button btnLoadQR;
        private System.Windows.Forms.Button btnRemoveQR;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rdoPdf;
        private System.Windows.Forms.RadioButton rdoA4;
        private System.Windows.Forms.RadioButton rdoReceipt;
        private System.Drawing.Printing.PrintDocument pdA4;
        /// <summary>
        /// pagelength is the receipt height measured by the mock pass. pagenum and linenum carry A4
        /// and PDF paging across DrawContent calls. Being static, all three are shared by every
        /// frmCashier instance.
        /// </summary>
        private static int pagelength;
        private static int pagenum;
        private static int linenum;
        public System.Windows.Forms.TextBox txtusername;
        private System.Windows.Forms.Label label3;
        internal System.Windows.Forms.Label lblCurrency;
        internal System.Windows.Forms.Label label5;
        /// <summary>
        /// Currency symbol set by the opener, shown in the large label and placed before printed
        /// totals.
        /// </summary>
        public string Currency;

        public frmCashier()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }


        // Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        // Required by the Windows Form Designer
        private System.ComponentModel.Container components = null;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCashier));
            this.grpProduct = new System.Windows.Forms.GroupBox();
            this.btnBarCode = new System.Windows.Forms.Button();
            this.chkPrice = new System.Windows.Forms.CheckBox();
            this.txtBarCode = new System.Windows.Forms.TextBox();
            this.chkDiscount = new System.Windows.Forms.CheckBox();
            this.lblCost = new System.Windows.Forms.Label();
            this.txtCost = new System.Windows.Forms.TextBox();
            this.chkShowCostPrice = new System.Windows.Forms.CheckBox();
            this.lblBarCode = new System.Windows.Forms.Label();
            this.btnFindDesp = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtProductCode = new System.Windows.Forms.TextBox();
            this.lblProductCode = new System.Windows.Forms.Label();
            this.txtUnitPrice = new System.Windows.Forms.TextBox();
            this.lblUnitPrice = new System.Windows.Forms.Label();
            this.btnFindProduct = new System.Windows.Forms.Button();
            this.btnAddSave = new System.Windows.Forms.Button();
            this.ColumnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.btnReprint = new System.Windows.Forms.Button();
            this.btnCheckOut = new System.Windows.Forms.Button();
            this.lsvInvoiceItems = new System.Windows.Forms.ListView();
            this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.txtTotalExcl = new System.Windows.Forms.TextBox();
            this.txtTotalDiscount = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ppdInvoice = new System.Windows.Forms.PrintPreviewDialog();
            this.prdInvoice = new System.Windows.Forms.PrintDialog();
            this.pdPrintInvoice = new System.Drawing.Printing.PrintDocument();
            this.pdPrintCopy = new System.Drawing.Printing.PrintDocument();
            this.rchSet = new System.Windows.Forms.RichTextBox();
            this.txtNetwork = new System.Windows.Forms.TextBox();
            this.picQR = new System.Windows.Forms.PictureBox();
            this.btnLoadQR = new System.Windows.Forms.Button();
            this.btnRemoveQR = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rdoPdf = new System.Windows.Forms.RadioButton();
            this.rdoA4 = new System.Windows.Forms.RadioButton();
            this.rdoReceipt = new System.Windows.Forms.RadioButton();
            this.pdA4 = new System.Drawing.Printing.PrintDocument();
            this.txtusername = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblCurrency = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.grpProduct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQR)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpProduct
            // 
            this.grpProduct.Controls.Add(this.btnBarCode);
            this.grpProduct.Controls.Add(this.chkPrice);
            this.grpProduct.Controls.Add(this.txtBarCode);
            this.grpProduct.Controls.Add(this.chkDiscount);
            this.grpProduct.Controls.Add(this.lblCost);
            this.grpProduct.Controls.Add(this.txtCost);
            this.grpProduct.Controls.Add(this.chkShowCostPrice);
            this.grpProduct.Controls.Add(this.lblBarCode);
            this.grpProduct.Controls.Add(this.btnFindDesp);
            this.grpProduct.Controls.Add(this.txtDescription);
            this.grpProduct.Controls.Add(this.lblDescription);
            this.grpProduct.Controls.Add(this.txtProductCode);
            this.grpProduct.Controls.Add(this.lblProductCode);
            this.grpProduct.Controls.Add(this.txtUnitPrice);
            this.grpProduct.Controls.Add(this.lblUnitPrice);
            this.grpProduct.Controls.Add(this.btnFindProduct);
            this.grpProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpProduct.Location = new System.Drawing.Point(36, 223);
            this.grpProduct.Name = "grpProduct";
            this.grpProduct.Size = new System.Drawing.Size(846, 128);
            this.grpProduct.TabIndex = 1;
            this.grpProduct.TabStop = false;
            this.grpProduct.Text = "Product Information";
            // 
            // btnBarCode
            // 
            this.btnBarCode.Location = new System.Drawing.Point(277, 22);
            this.btnBarCode.Name = "btnBarCode";
            this.btnBarCode.Size = new System.Drawing.Size(64, 26);
            this.btnBarCode.TabIndex = 3;
            this.btnBarCode.TabStop = false;
            this.btnBarCode.Text = "Add";
            this.btnBarCode.Click += new System.EventHandler(this.btnBarCode_Click);
            // 
            // chkPrice
            // 
            this.chkPrice.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkPrice.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkPrice.BackColor = System.Drawing.Color.Red;
            this.chkPrice.Location = new System.Drawing.Point(701, 21);
            this.chkPrice.Name = "chkPrice";
            this.chkPrice.Size = new System.Drawing.Size(117, 29);
            this.chkPrice.TabIndex = 115;
            this.chkPrice.TabStop = false;
            this.chkPrice.Text = "Change Price";
            this.chkPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkPrice.UseVisualStyleBackColor = false;
            this.chkPrice.CheckedChanged += new System.EventHandler(this.chkPrice_Click);
            this.chkPrice.Click += new System.EventHandler(this.chkPrice_Click);
            // 
            // txtBarCode
            // 
            this.txtBarCode.Location = new System.Drawing.Point(135, 20);
            this.txtBarCode.Name = "txtBarCode";
            this.txtBarCode.Size = new System.Drawing.Size(136, 26);
            this.txtBarCode.TabIndex = 0;
            this.txtBarCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBarCode_KeyDown);
            // 
            // chkDiscount
            // 
            this.chkDiscount.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkDiscount.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkDiscount.BackColor = System.Drawing.Color.Red;
            this.chkDiscount.Location = new System.Drawing.Point(701, 86);
            this.chkDiscount.Name = "chkDiscount";
            this.chkDiscount.Size = new System.Drawing.Size(117, 29);
            this.chkDiscount.TabIndex = 113;
            this.chkDiscount.TabStop = false;
            this.chkDiscount.Text = "Discount";
            this.chkDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkDiscount.UseVisualStyleBackColor = false;
            this.chkDiscount.CheckedChanged += new System.EventHandler(this.chkDiscount_Click);
            this.chkDiscount.Click += new System.EventHandler(this.chkDiscount_Click);
            // 
            // lblCost
            // 
            this.lblCost.Location = new System.Drawing.Point(423, 58);
            this.lblCost.Name = "lblCost";
            this.lblCost.Size = new System.Drawing.Size(83, 24);
            this.lblCost.TabIndex = 112;
            this.lblCost.Text = "Cost Price";
            this.lblCost.Visible = false;
            // 
            // txtCost
            // 
            this.txtCost.Location = new System.Drawing.Point(512, 54);
            this.txtCost.Name = "txtCost";
            this.txtCost.Size = new System.Drawing.Size(72, 26);
            this.txtCost.TabIndex = 3;
            this.txtCost.TabStop = false;
            this.txtCost.Text = "0.00";
            this.txtCost.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtCost.Visible = false;
            this.txtCost.Leave += new System.EventHandler(this.txtCost_Leave);
            // 
            // chkShowCostPrice
            // 
            this.chkShowCostPrice.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkShowCostPrice.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkShowCostPrice.BackColor = System.Drawing.Color.Red;
            this.chkShowCostPrice.Location = new System.Drawing.Point(701, 53);
            this.chkShowCostPrice.Name = "chkShowCostPrice";
            this.chkShowCostPrice.Size = new System.Drawing.Size(117, 29);
            this.chkShowCostPrice.TabIndex = 6;
            this.chkShowCostPrice.TabStop = false;
            this.chkShowCostPrice.Text = "Show Cost Price";
            this.chkShowCostPrice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkShowCostPrice.UseVisualStyleBackColor = false;
            this.chkShowCostPrice.CheckedChanged += new System.EventHandler(this.chkShowCostPrice_Change);
            this.chkShowCostPrice.Click += new System.EventHandler(this.chkShowCostPrice_Click);
            // 
            // lblBarCode
            // 
            this.lblBarCode.Location = new System.Drawing.Point(16, 24);
            this.lblBarCode.Name = "lblBarCode";
            this.lblBarCode.Size = new System.Drawing.Size(72, 22);
            this.lblBarCode.TabIndex = 104;
            this.lblBarCode.Text = "BarCode";
            // 
            // btnFindDesp
            // 
            this.btnFindDesp.Location = new System.Drawing.Point(277, 89);
            this.btnFindDesp.Name = "btnFindDesp";
            this.btnFindDesp.Size = new System.Drawing.Size(64, 26);
            this.btnFindDesp.TabIndex = 5;
            this.btnFindDesp.TabStop = false;
            this.btnFindDesp.Text = "Add";
            this.btnFindDesp.Click += new System.EventHandler(this.btnFindDesp_Click);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(135, 88);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(136, 26);
            this.txtDescription.TabIndex = 2;
            this.txtDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDescription_KeyDown);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(16, 88);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(95, 21);
            this.lblDescription.TabIndex = 87;
            this.lblDescription.Text = "Description";
            // 
            // txtProductCode
            // 
            this.txtProductCode.Location = new System.Drawing.Point(135, 56);
            this.txtProductCode.Name = "txtProductCode";
            this.txtProductCode.Size = new System.Drawing.Size(136, 26);
            this.txtProductCode.TabIndex = 1;
            this.txtProductCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProductCode_KeyDown);
            this.txtProductCode.Leave += new System.EventHandler(this.txtProductCode_Leave);
            // 
            // lblProductCode
            // 
            this.lblProductCode.Location = new System.Drawing.Point(16, 56);
            this.lblProductCode.Name = "lblProductCode";
            this.lblProductCode.Size = new System.Drawing.Size(113, 21);
            this.lblProductCode.TabIndex = 60;
            this.lblProductCode.Text = "Product Code";
            // 
            // txtUnitPrice
            // 
            this.txtUnitPrice.BackColor = System.Drawing.Color.White;
            this.txtUnitPrice.Location = new System.Drawing.Point(512, 89);
            this.txtUnitPrice.Name = "txtUnitPrice";
            this.txtUnitPrice.Size = new System.Drawing.Size(72, 26);
            this.txtUnitPrice.TabIndex = 4;
            this.txtUnitPrice.Text = "0.00";
            this.txtUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtUnitPrice.Leave += new System.EventHandler(this.txtUnitPrice_Leave);
            // 
            // lblUnitPrice
            // 
            this.lblUnitPrice.Location = new System.Drawing.Point(422, 89);
            this.lblUnitPrice.Name = "lblUnitPrice";
            this.lblUnitPrice.Size = new System.Drawing.Size(78, 21);
            this.lblUnitPrice.TabIndex = 62;
            this.lblUnitPrice.Text = "Unit Price";
            // 
            // btnFindProduct
            // 
            this.btnFindProduct.Location = new System.Drawing.Point(277, 56);
            this.btnFindProduct.Name = "btnFindProduct";
            this.btnFindProduct.Size = new System.Drawing.Size(64, 26);
            this.btnFindProduct.TabIndex = 1;
            this.btnFindProduct.TabStop = false;
            this.btnFindProduct.Text = "Add";
            this.btnFindProduct.Click += new System.EventHandler(this.btnFindProduct_Click);
            // 
            // btnAddSave
            // 
            this.btnAddSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddSave.Location = new System.Drawing.Point(899, 223);
            this.btnAddSave.Name = "btnAddSave";
            this.btnAddSave.Size = new System.Drawing.Size(97, 128);
            this.btnAddSave.TabIndex = 5;
            this.btnAddSave.TabStop = false;
            this.btnAddSave.Text = "New";
            this.btnAddSave.Click += new System.EventHandler(this.btnAddSave_Click);
            // 
            // ColumnHeader6
            // 
            this.ColumnHeader6.Text = "ProductCode";
            this.ColumnHeader6.Width = 153;
            // 
            // btnReprint
            // 
            this.btnReprint.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReprint.Location = new System.Drawing.Point(899, 600);
            this.btnReprint.Name = "btnReprint";
            this.btnReprint.Size = new System.Drawing.Size(97, 38);
            this.btnReprint.TabIndex = 4;
            this.btnReprint.TabStop = false;
            this.btnReprint.Text = "Re-print";
            this.btnReprint.Click += new System.EventHandler(this.btnReprint_Click);
            // 
            // btnCheckOut
            // 
            this.btnCheckOut.Enabled = false;
            this.btnCheckOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCheckOut.Location = new System.Drawing.Point(899, 648);
            this.btnCheckOut.Name = "btnCheckOut";
            this.btnCheckOut.Size = new System.Drawing.Size(97, 38);
            this.btnCheckOut.TabIndex = 3;
            this.btnCheckOut.TabStop = false;
            this.btnCheckOut.Text = "&Check Out";
            this.btnCheckOut.Click += new System.EventHandler(this.btnCheckOut_Click);
            // 
            // lsvInvoiceItems
            // 
            this.lsvInvoiceItems.AllowColumnReorder = true;
            this.lsvInvoiceItems.AutoArrange = false;
            this.lsvInvoiceItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader6,
            this.ColumnHeader2,
            this.ColumnHeader4,
            this.ColumnHeader3,
            this.ColumnHeader5,
            this.ColumnHeader1,
            this.ColumnHeader7});
            this.lsvInvoiceItems.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lsvInvoiceItems.FullRowSelect = true;
            this.lsvInvoiceItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvInvoiceItems.HideSelection = false;
            this.lsvInvoiceItems.Location = new System.Drawing.Point(34, 364);
            this.lsvInvoiceItems.MultiSelect = false;
            this.lsvInvoiceItems.Name = "lsvInvoiceItems";
            this.lsvInvoiceItems.ShowGroups = false;
            this.lsvInvoiceItems.Size = new System.Drawing.Size(962, 230);
            this.lsvInvoiceItems.TabIndex = 2;
            this.lsvInvoiceItems.TabStop = false;
            this.lsvInvoiceItems.UseCompatibleStateImageBehavior = false;
            this.lsvInvoiceItems.View = System.Windows.Forms.View.Details;
            this.lsvInvoiceItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lsvitem_Delete);
            // 
            // ColumnHeader2
            // 
            this.ColumnHeader2.Text = "Description";
            this.ColumnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ColumnHeader2.Width = 338;
            // 
            // ColumnHeader4
            // 
            this.ColumnHeader4.Text = "Unit Price";
            this.ColumnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader4.Width = 128;
            // 
            // ColumnHeader3
            // 
            this.ColumnHeader3.Text = "Quantity";
            this.ColumnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader3.Width = 98;
            // 
            // ColumnHeader5
            // 
            this.ColumnHeader5.Text = "Nett Price";
            this.ColumnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader5.Width = 0;
            // 
            // ColumnHeader1
            // 
            this.ColumnHeader1.Text = "Discount";
            this.ColumnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader1.Width = 89;
            // 
            // ColumnHeader7
            // 
            this.ColumnHeader7.Text = "Total";
            this.ColumnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader7.Width = 136;
            // 
            // lblDate
            // 
            this.lblDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDate.Location = new System.Drawing.Point(30, 42);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(48, 26);
            this.lblDate.TabIndex = 129;
            this.lblDate.Text = "Date";
            // 
            // lblTotal
            // 
            this.lblTotal.Font = new System.Drawing.Font("Arial", 96F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotal.ForeColor = System.Drawing.Color.Green;
            this.lblTotal.Location = new System.Drawing.Point(336, 55);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(668, 148);
            this.lblTotal.TabIndex = 131;
            this.lblTotal.Text = "0.00";
            this.lblTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "yyyy/MM/dd";
            this.dtpDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(84, 42);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(120, 26);
            this.dtpDate.TabIndex = 133;
            this.dtpDate.TabStop = false;
            // 
            // txtTotalExcl
            // 
            this.txtTotalExcl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtTotalExcl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTotalExcl.Location = new System.Drawing.Point(266, 654);
            this.txtTotalExcl.Name = "txtTotalExcl";
            this.txtTotalExcl.ReadOnly = true;
            this.txtTotalExcl.Size = new System.Drawing.Size(90, 26);
            this.txtTotalExcl.TabIndex = 134;
            this.txtTotalExcl.Text = "0.00";
            this.txtTotalExcl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalDiscount
            // 
            this.txtTotalDiscount.BackColor = System.Drawing.Color.Red;
            this.txtTotalDiscount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTotalDiscount.Location = new System.Drawing.Point(266, 622);
            this.txtTotalDiscount.Name = "txtTotalDiscount";
            this.txtTotalDiscount.ReadOnly = true;
            this.txtTotalDiscount.Size = new System.Drawing.Size(90, 26);
            this.txtTotalDiscount.TabIndex = 135;
            this.txtTotalDiscount.Text = "0.00";
            this.txtTotalDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(39, 626);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(221, 20);
            this.label1.TabIndex = 136;
            this.label1.Text = "This invoice has dicounted R";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(39, 652);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(221, 20);
            this.label2.TabIndex = 137;
            this.label2.Text = "Total Excluded VAT  R";
            // 
            // ppdInvoice
            // 
            this.ppdInvoice.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.ppdInvoice.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.ppdInvoice.ClientSize = new System.Drawing.Size(400, 300);
            this.ppdInvoice.Enabled = true;
            this.ppdInvoice.Icon = ((System.Drawing.Icon)(resources.GetObject("ppdInvoice.Icon")));
            this.ppdInvoice.Name = "ppdInvoice";
            this.ppdInvoice.ShowIcon = false;
            this.ppdInvoice.Visible = false;
            // 
            // prdInvoice
            // 
            this.prdInvoice.Document = this.pdPrintInvoice;
            this.prdInvoice.UseEXDialog = true;
            // 
            // pdPrintInvoice
            // 
            this.pdPrintInvoice.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
            // 
            // pdPrintCopy
            // 
            this.pdPrintCopy.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPageMock);
            // 
            // rchSet
            // 
            this.rchSet.Location = new System.Drawing.Point(367, 608);
            this.rchSet.Name = "rchSet";
            this.rchSet.Size = new System.Drawing.Size(265, 74);
            this.rchSet.TabIndex = 140;
            this.rchSet.Text = "No Guarantee At All\nPlease Call Again\n     Thank you\n\n";
            // 
            // txtNetwork
            // 
            this.txtNetwork.Location = new System.Drawing.Point(182, 12);
            this.txtNetwork.Name = "txtNetwork";
            this.txtNetwork.ReadOnly = true;
            this.txtNetwork.Size = new System.Drawing.Size(74, 20);
            this.txtNetwork.TabIndex = 142;
            this.txtNetwork.Text = "Network";
            this.txtNetwork.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // picQR
            // 
            this.picQR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picQR.Location = new System.Drawing.Point(650, 605);
            this.picQR.Name = "picQR";
            this.picQR.Size = new System.Drawing.Size(69, 69);
            this.picQR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picQR.TabIndex = 143;
            this.picQR.TabStop = false;
            // 
            // btnLoadQR
            // 
            this.btnLoadQR.Location = new System.Drawing.Point(725, 605);
            this.btnLoadQR.Name = "btnLoadQR";
            this.btnLoadQR.Size = new System.Drawing.Size(77, 31);
            this.btnLoadQR.TabIndex = 144;
            this.btnLoadQR.Text = "Load QR";
            this.btnLoadQR.UseVisualStyleBackColor = true;
            this.btnLoadQR.Click += new System.EventHandler(this.btnLoadQR_Click);
            // 
            // btnRemoveQR
            // 
            this.btnRemoveQR.Location = new System.Drawing.Point(725, 644);
            this.btnRemoveQR.Name = "btnRemoveQR";
            this.btnRemoveQR.Size = new System.Drawing.Size(77, 33);
            this.btnRemoveQR.TabIndex = 145;
            this.btnRemoveQR.Text = "Remove QR";
            this.btnRemoveQR.UseVisualStyleBackColor = true;
            this.btnRemoveQR.Click += new System.EventHandler(this.btnRemoveQR_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rdoPdf);
            this.groupBox1.Controls.Add(this.rdoA4);
            this.groupBox1.Controls.Add(this.rdoReceipt);
            this.groupBox1.Location = new System.Drawing.Point(808, 600);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(85, 86);
            this.groupBox1.TabIndex = 146;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Printer";
            // 
            // rdoPdf
            // 
            this.rdoPdf.AutoSize = true;
            this.rdoPdf.Location = new System.Drawing.Point(15, 63);
            this.rdoPdf.Name = "rdoPdf";
            this.rdoPdf.Size = new System.Drawing.Size(46, 17);
            this.rdoPdf.TabIndex = 2;
            this.rdoPdf.Text = "PDF";
            this.rdoPdf.UseVisualStyleBackColor = true;
            // 
            // rdoA4
            // 
            this.rdoA4.AutoSize = true;
            this.rdoA4.Location = new System.Drawing.Point(15, 40);
            this.rdoA4.Name = "rdoA4";
            this.rdoA4.Size = new System.Drawing.Size(38, 17);
            this.rdoA4.TabIndex = 1;
            this.rdoA4.Text = "A4";
            this.rdoA4.UseVisualStyleBackColor = true;
            // 
            // rdoReceipt
            // 
            this.rdoReceipt.AutoSize = true;
            this.rdoReceipt.Checked = true;
            this.rdoReceipt.Location = new System.Drawing.Point(15, 17);
            this.rdoReceipt.Name = "rdoReceipt";
            this.rdoReceipt.Size = new System.Drawing.Size(62, 17);
            this.rdoReceipt.TabIndex = 0;
            this.rdoReceipt.TabStop = true;
            this.rdoReceipt.Text = "Receipt";
            this.rdoReceipt.UseVisualStyleBackColor = true;
            // 
            // pdA4
            // 
            this.pdA4.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_A4);
            // 
            // txtusername
            // 
            this.txtusername.Location = new System.Drawing.Point(76, 12);
            this.txtusername.Name = "txtusername";
            this.txtusername.ReadOnly = true;
            this.txtusername.Size = new System.Drawing.Size(100, 20);
            this.txtusername.TabIndex = 147;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(31, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 148;
            this.label3.Text = "Login :";
            // 
            // lblCurrency
            // 
            this.lblCurrency.Font = new System.Drawing.Font("Arial", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrency.Location = new System.Drawing.Point(34, 71);
            this.lblCurrency.Name = "lblCurrency";
            this.lblCurrency.Size = new System.Drawing.Size(254, 120);
            this.lblCurrency.TabIndex = 149;
            this.lblCurrency.Text = "R";
            this.lblCurrency.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Arial", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(275, 71);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 120);
            this.label5.TabIndex = 150;
            this.label5.Text = ":";
            // 
            // frmCashier
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1016, 694);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblCurrency);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtusername);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnRemoveQR);
            this.Controls.Add(this.btnLoadQR);
            this.Controls.Add(this.picQR);
            this.Controls.Add(this.txtNetwork);
            this.Controls.Add(this.btnAddSave);
            this.Controls.Add(this.rchSet);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTotalDiscount);
            this.Controls.Add(this.txtTotalExcl);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.btnReprint);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.lsvInvoiceItems);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.grpProduct);
            this.Controls.Add(this.btnCheckOut);
            this.Name = "frmCashier";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cashier";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCashier_Closing);
            this.Load += new System.EventHandler(this.frmCashier_Load);
            this.grpProduct.ResumeLayout(false);
            this.grpProduct.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQR)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Opens the XML stores, shows the login and network state, sets the sale date and restores
        /// this user's toggles, footer text and QR image from Cashier.ini.
        /// </summary>
        private void frmCashier_Load(object sender, EventArgs e)
        {

            try
            {
                // Opened in both modes. If either store fails, the form is disposed and Load
                // returns before touching any other control.
                xmlData_Stock = new LorsaRio.XmlData_Stock(filepath, Password);
                xmlData_CashierDetail = new LorsaRio.XmlData_CashierDetail(filepath, Password);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Please reset the system before continue. " + ex.Message.ToString());
                Dispose();
                return;
            }

            if (login == true)
            {
                txtusername.Text = username;
            }

            // internat only colours the indicator: green when true, red when false.
            if ((internat == true))
            {
                txtNetwork.BackColor = Color.Green;
            }
            else
            {
                txtNetwork.BackColor = Color.Red;
            }

            // The sale date starts as today. Invoice numbers are built from dtpDate, so changing
            // it switches to that day's number series.
            dtpDate.Value = DateTime.Now;

            try
            {
                // Building the preset creates an empty Cashier.ini when none exists, so a first
                // run finds no entry and keeps the designer defaults.
                frmCashier_Preset preset = new frmCashier_Preset(filepath);
                XML_Cashier cashier = preset.GetById(username);

                if (cashier != null)
                {
                // Setting Checked raises CheckedChanged. That recolours each toggle and, for the
                // cost toggle, shows or hides the cost fields.
                chkPrice.Checked = cashier.chkPrice;
                chkShowCostPrice.Checked = cashier.chkShowCostPrice;
                chkDiscount.Checked = cashier.chkDiscount;
                rchSet.Text = cashier.rchSet.ToString();

                    try
                    {
                        // A missing or unreadable image leaves picQR empty but keeps the path, so
                        // the same path is written back on closing.
                        picQR.Image = Image.FromFile(cashier.QRPath);
                        picQRFilePath = cashier.QRPath;
                    }
                    catch
                    {
                        picQRFilePath = cashier.QRPath;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // The file does not exist, so no preset is available.
            }
            catch (IOException ex)
            {
                // FileNotFoundException derives from IOException, so it has to be caught first.
                // Other read errors are reported and Load carries on with defaults.
                MessageBox.Show("An error occurred while reading the file: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            // Runs even when the preset could not be read.
            lblCurrency.Text = Currency;
        }

        /// <summary>
        /// Writes the current toggles, footer text and QR path to Cashier.ini under username. The
        /// user's entry is updated if it exists and added otherwise.
        /// </summary>
        private void frmCashier_Closing(object sender, FormClosingEventArgs e)
        {
            // A new preset object re-reads the file, because the one used in Load was local to
            // that method.
            frmCashier_Preset frmPreset = new frmCashier_Preset(filepath);
            var existingCashier = frmPreset.GetById(username);

            if (existingCashier != null)
            {
                // Update the existing cashier with the new values
                existingCashier.chkPrice = chkPrice.Checked;
                existingCashier.chkShowCostPrice = chkShowCostPrice.Checked;
                existingCashier.chkDiscount = chkDiscount.Checked;
                existingCashier.rchSet = rchSet.Text;
                existingCashier.QRPath = picQRFilePath;

                // Write the new values to the preset document
                frmPreset.Update(existingCashier);
            }
            else
            {
                // Create a new cashier
                var newCashier = new XML_Cashier
                {
                    username = username,
                    chkPrice = chkPrice.Checked,
                    chkShowCostPrice = chkShowCostPrice.Checked,
                    chkDiscount = chkDiscount.Checked,
                    rchSet = rchSet.Text,
                    QRPath = picQRFilePath
                };

                // Add the new cashier to the preset document
                frmPreset.Add(newCashier);
            }
        }


        //Add data to grid
        private void AddItem(int QTY = 1)
        {
            // Reads the product fields, may ask for a new price and a discount, and appends one
            // row. Cal, check out and the layouts read its seven columns by index: 0 code, 1
            // description, 2 unit price, 3 quantity, 4 gross, 5 discount, 6 line total.
            float UnitPrice = float.Parse(txtUnitPrice.Text);
            float Disc = 0;
            float NewPrice = 0;

            // Callers pass the floored quantity the cashier typed, so 0.5 arrives as 0 and becomes
            // 1. Negative quantities are kept and give negative line totals.
            if (QTY == 0)
            {
                QTY = 1;
            }

            ListViewItem lsvitem;

            if (chkPrice.Checked)
            {
                // An empty answer, from Cancel or a cleared box, keeps the listed price.
                // Non-numeric text throws into the caller's catch, which shows Error and adds no
                // row.
                string Change = Microsoft.VisualBasic.Interaction.InputBox("Price", "Price : ", txtUnitPrice.Text);
                if (Change == "")
                {
                    Change = txtUnitPrice.Text;
                }

                NewPrice = float.Parse(Change);
                // Negative prices are clamped to zero.
                if (NewPrice < 0)
                {
                    NewPrice = 0;
                }

                // Rounded to two decimals through the text, so the row's price and its gross use
                // the same value; 9.999 becomes 10.00.
                txtUnitPrice.Text = NewPrice.ToString("F2");
                UnitPrice = float.Parse(txtUnitPrice.Text);
            }

            if (chkDiscount.Checked)
            {
                string disc = "0";
                // The discount is an amount taken off the line, not a percentage. For example, 3 x
                // 10.00 with a discount of 5 gives a gross of 30.00 and a line total of 25.00.
                disc = Microsoft.VisualBasic.Interaction.InputBox("Disount", "Discount : ", disc);

                if (disc == "")
                {
                    disc = "0";
                }

                Disc = float.Parse(disc);
                if (Disc < 0)
                {
                    Disc = 0;
                }
            }

            lsvitem = new ListViewItem();
            lsvitem.Text = txtProductCode.Text;
            lsvitem.SubItems.Add(txtDescription.Text);
            lsvitem.SubItems.Add(txtUnitPrice.Text);
            lsvitem.SubItems.Add(QTY.ToString("0"));
            lsvitem.SubItems.Add((QTY * UnitPrice).ToString("F2"));
            lsvitem.SubItems.Add(Disc.ToString("F2"));
            lsvitem.SubItems.Add((QTY * UnitPrice - Disc).ToString("F2"));
            lsvInvoiceItems.Items.Add(lsvitem);
            // Any row enables check out. lsvitem_Delete disables it again once the list is empty.
            btnCheckOut.Enabled = true;
        }

        /// <summary>
        /// Recomputes everything from the rows on each call, so the label texts are the only
        /// running state. lblTotal sums column 6, txtTotalDiscount sums column 5, and txtTotalExcl
        /// takes the VAT out. Every change to the list must be followed by a call here.
        /// </summary>
        private void Cal()
        {
            lblTotal.Text = "0.00";
            txtTotalDiscount.Text = "0.00";
            for (int i = 0, loopTo = lsvInvoiceItems.Items.Count - 1; i <= loopTo; i++)
            {
                // Each pass parses the two-decimal text back, so the running sums are rounded to
                // cents at every step.
                lblTotal.Text = (double.Parse(lblTotal.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text)).ToString("F2");
                txtTotalDiscount.Text = (double.Parse(txtTotalDiscount.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text)).ToString("F2");

                // Rows with any discount are drawn red.
                if (float.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text) != 0.0f)
                {
                    lsvInvoiceItems.Items[i].ForeColor = Color.Red;
                }
                else
                {
                    lsvInvoiceItems.Items[i].ForeColor = Color.Black;
                }
            }

            // A negative total, for example from returned items, turns the label red.
            if (float.Parse(lblTotal.Text) >= 0.0f)
            {
                lblTotal.ForeColor = Color.Green;
            }
            else
            {
                lblTotal.ForeColor = Color.Red;
            }


            // Switches to a smaller font for long totals, above 999999.99 or below -99999.99,
            // where the minus sign adds a character.
            if (float.Parse(lblTotal.Text) > 999999.99f | float.Parse(lblTotal.Text) < -99999.99f)
            {
                lblTotal.Font = new System.Drawing.Font("Arial", 72.0f);
            }
            else
            {
                lblTotal.Font = new System.Drawing.Font("Arial", 96.0f);
            }

            // Total excluding VAT. For example, a total of 115.00 with VAT 15 gives 115 / 1.15 =
            // 100.00.
            txtTotalExcl.Text = (double.Parse(lblTotal.Text) / (1d + double.Parse(VAT) * 0.01d)).ToString("F2");
            // Shading is reapplied because removing a row shifts the odd and even positions.
            lsvitem_Background();
        }

        private bool CreditInput(string DocNo)
        {
            // Hands the displayed total and invoice number to the cash dialog. Returns true only
            // if enough cash was confirmed and the payment stored, so check out saves nothing
            // otherwise.
            frmCashInput frmcashinput = new frmCashInput();
            frmcashinput.txtTotalAmount.Text = lblTotal.Text;
            frmcashinput.Password = Password;
            frmcashinput.DocNo = DocNo;
            frmcashinput.filepath = filepath;
            frmcashinput.ShowDialog();
            return frmcashinput.ProcessOK;
        }

        private string GenerateInvoiceNo()
        {
            // The number is the sale date as yyyyMMdd plus a four-digit sequence one above the
            // highest stored number for that day. The first invoice of a day gets 0001; a highest
            // stored sequence of 0007 gives 0008.
            string invoice;
            invoice = dtpDate.Value.ToString("yyyyMMdd") + "0001";

            if (onlinemode == true)
            {
                DataClassesPOS db = new DataClassesPOS(connString);
                // A LIKE prefix match on the day, sorted descending, so First is the highest
                // number. Text order equals numeric order while sequences stay at four digits.
                var MaxInvoiceNo = from s in db.CashierDetails where SqlMethods.Like(s.InoviceNo, (dtpDate.Value.ToString("yyyyMMdd")) + "%") orderby s.InoviceNo descending select s;
                if (MaxInvoiceNo.Count() > 0)
                {
                    // Remove(0, 8) drops the date prefix and leaves the sequence.
                    int a = int.Parse(MaxInvoiceNo.First().InoviceNo.Remove(0, 8));
                    a = a + 1;
                    // D4 pads to four digits, so 8 becomes 0008.
                    invoice = dtpDate.Value.ToString("yyyyMMdd") + a.ToString("D4");
                }
            }
            else
            {
                // Takes First as the highest number for the day, as the online branch does after
                // its descending sort.
                var MaxInvoiceNo = xmlData_CashierDetail.ConvertCashierDetails(xmlData_CashierDetail.SearchInvoiceNo(dtpDate.Value.ToString("yyyyMMdd")));
                if (MaxInvoiceNo.Count() > 0)
                {
                    int a = int.Parse(MaxInvoiceNo.First().InoviceNo.Remove(0, 8));
                    a = a + 1;
                    invoice = dtpDate.Value.ToString("yyyyMMdd") + a.ToString("D4");
                }
            }
            return invoice;
        }

        /// <summary>
        /// Dispatches on the value chosen from the Printer radio buttons: Thermal, A4 or PDF. Any
        /// other value prints nothing.
        /// </summary>
        private void PrintInvoice(string input, string selectedPrinter)
        {
            // Set before any page handler runs, because all the layouts draw it.
            printHead = input;

            if (selectedPrinter == "Thermal")
            {
                pdPrintInvoice.PrinterSettings.PrinterName = TillPrinter;
                // First prints pdPrintCopy through PagePrintController. Its handler lays out the
                // receipt, stores the height in pagelength and cancels the page, so the job is
                // dropped and nothing reaches the printer.
                prdInvoice.Document = pdPrintCopy;
                prdInvoice.Document.PrintController = new PagePrintController();
                prdInvoice.Document.Print();
                // The till paper is sized from that measurement: 300 wide and the measured height
                // plus 50, in hundredths of an inch.
                pdPrintInvoice.DefaultPageSettings.PaperSize = new PaperSize("till", 300, pagelength + 50);
                ppdInvoice.Document = pdPrintInvoice;
                if (!PreviewHide)
                    ppdInvoice.ShowDialog();
                // Asked even after a preview, so the cashier confirms every real print.
                var result = MessageBox.Show("Do you want to print " + input + " invoice?", this.Text, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    prdInvoice.Document = pdPrintInvoice;
                    // A fresh controller is attached right before each real print, after any
                    // preview has used the document.
                    prdInvoice.Document.PrintController = new PagePrintController();
                    prdInvoice.Document.Print();
                }
            }

            if (selectedPrinter == "A4")
            {
                pdA4.PrinterSettings.PrinterName = A4Printer;
                ppdInvoice.Document = pdA4;
                if (!PreviewHide)
                    ppdInvoice.ShowDialog();
                var result = MessageBox.Show("Do you want to print " + input + " invoice?", this.Text, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    prdInvoice.Document = pdA4;
                    prdInvoice.Document.PrintController = new PagePrintController();
                    prdInvoice.Document.Print();
                }
            }

            if (selectedPrinter == "PDF")
            {
                var result = MessageBox.Show("Do you want to save " + input + " invoice as file?", this.Text, MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    // The whole PDF is built before the save dialog opens, so cancelling the
                    // dialog throws the finished document away.
                    PdfSharp.Pdf.PdfDocument document1 = pdf_PrintDocument();
                    string PdfPath = "";

                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "pdf file (*.pdf) |*.pdf| All files (*.*)|*.*";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        PdfPath = saveFileDialog.FileName;

                    // An empty path means the save dialog was cancelled.
                    if (PdfPath != "")
                    {
                        document1.Save(PdfPath);
                    }
                }
            }
        }

        /// <summary>
        /// The New button. It saves the product fields as a stock record, updating the one with
        /// this code or creating one with zero stock. It then asks for a quantity and adds the row.
        /// </summary>
        private void btnAddSave_Click(object sender, EventArgs e)
        {
            // A code made only of spaces skips the save, but Cal still runs.
            if (txtProductCode.Text.Replace(" ", "") != "")
            {
                try
                {
                    if ((onlinemode == true))
                    {
                        DataClassesPOS db = new DataClassesPOS(connString);
                        // Online stock is per user: the match uses both username and code, so
                        // another user's product with the same code is a separate record.
                        var selStock = from s in db.Stocks where s.username == username & s.ProductCode == txtProductCode.Text select s;
                        // Exactly one match is updated. Any other count inserts a new record.
                        if (selStock.Count() == 1)
                        {
                            selStock.First().ProductCode = txtProductCode.Text;
                            selStock.First().Desp = txtDescription.Text;
                            selStock.First().BarCode = txtBarCode.Text;
                            // Prices are normally in two-decimal form because the Leave handlers
                            // normalise the boxes. Text that still fails to parse throws into the
                            // catch below.
                            selStock.First().SellingPrice = float.Parse(txtUnitPrice.Text);
                            selStock.First().BuyingPrice = float.Parse(txtCost.Text);
                            db.SubmitChanges();
                        }
                        else
                        {
                            Stock stock = new Stock
                            {
                                ProductCode = txtProductCode.Text,
                                Desp = txtDescription.Text,
                                BarCode = txtBarCode.Text,
                                SellingPrice = float.Parse(txtUnitPrice.Text),
                                BuyingPrice = float.Parse(txtCost.Text),
                                QTY = 0,
                                username = username
                            };
                            db.Stocks.InsertOnSubmit(stock);
                            db.SubmitChanges();
                        }

                        string Qty = "1";
                        // An empty reply stops before a row is added, but the stock record has
                        // already been saved.
                        Qty = Microsoft.VisualBasic.Interaction.InputBox("QTY Input", "QTY : ", Qty);
                        if (Qty == "")
                        {
                            MessageBox.Show("Cancelled");
                        }
                        else
                        {
                            float qty = float.Parse(Qty);
                            // Floor turns 2.7 into 2 and -1.5 into -2 before AddItem sees it.
                            AddItem((int)Math.Floor(qty));
                        }
                    }
                    else
                    {
                        // Offline the product is looked up by its code alone.
                        LorsaRio.DatabaseModel.XML_Stock stock = xmlData_Stock.GetById(txtProductCode.Text);

                        if (stock != null)
                        {
                            stock.ProductCode = txtProductCode.Text;
                            stock.Desp = txtDescription.Text;
                            stock.BarCode = txtBarCode.Text;
                            stock.SellingPrice = float.Parse(txtUnitPrice.Text);
                            stock.BuyingPrice = float.Parse(txtCost.Text);
                            xmlData_Stock.Update(stock);
                        }
                        else
                        {
                            var newStock = new LorsaRio.DatabaseModel.XML_Stock
                            {
                                ProductCode = txtProductCode.Text,
                                Desp = txtDescription.Text,
                                BarCode = txtBarCode.Text,
                                SellingPrice = float.Parse(txtUnitPrice.Text),
                                BuyingPrice = float.Parse(txtCost.Text),
                                QTY = 0
                            };
                            xmlData_Stock.Add(newStock);
                        }
                   
                        string Qty = "1";
                        Qty = Microsoft.VisualBasic.Interaction.InputBox("QTY Input", "QTY : ", Qty);
                        if (Qty == "")
                        {
                            MessageBox.Show("Cancelled");
                        }
                        else
                        {
                            float qty = float.Parse(Qty);
                            AddItem((int)Math.Floor(qty));
                        }    
                    }
                }
                catch
                {
                    // Any failure, whether a bad number or a store error, is reported only as
                    // Error.
                    MessageBox.Show("Error");
                }
            }
            Cal();
        }

        /// <summary>
        /// Finds stock whose barcode contains the typed text. One hit fills the fields directly;
        /// otherwise frmSearchResult lists the hits for a choice. After a pick, a quantity is asked
        /// and the row added. btnFindProduct_Click and btnFindDesp_Click follow the same steps on
        /// product code and description.
        /// </summary>
        private void btnBarCode_Click(object sender, EventArgs e)
        {
            try
            {
                List<Stock> selStock;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    // The typed text goes into a LIKE pattern, so % and _ in it act as wildcards.
                    var stockQuery = from s in db.Stocks where s.username == username & SqlMethods.Like(s.BarCode, "%" +
                        (txtBarCode.Text) + "%") orderby s.ProductCode select s;
                    selStock = stockQuery.ToList();
                   
                }
                else
                {
                    // Offline results are converted to the same Stock type, so the code below
                    // serves both modes.
                    selStock = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchBarCode(txtBarCode.Text));
                
                }
                bool unique = false;
                if (selStock.Count() == 1)
                {
                    txtProductCode.Text = selStock.First().ProductCode;
                    txtDescription.Text = selStock.First().Desp;
                    txtBarCode.Text = selStock.First().BarCode;
                    // SellingPrice and BuyingPrice are nullable. .Value throws when a price is
                    // missing, and that ends in the Error box.
                    txtUnitPrice.Text = selStock.First().SellingPrice.Value.ToString("F2");
                    txtCost.Text = selStock.First().BuyingPrice.Value.ToString("F2");
                    unique = true;
                
                }
               else
                {
                    // With no hits the list opens empty and nothing is selected, so no row is
                    // added.
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < selStock.Count(); i++)
                    {
                        // Entries are listed in selStock order, so the chosen index maps straight
                        // back to the stock item.
                        frmSearchResult.lsbList.Items.Add(selStock.Skip(i).First().ProductCode + " / " + selStock.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + selStock.Skip(i).First().Desp);
                    }
                    if (selStock.Count() > 0)
                    {
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    // SelectedIndex is -1 when nothing is picked.
                    var ind = frmSearchResult.lsbList.SelectedIndex;
                    if (ind >= 0)
                    {
                        txtProductCode.Text = selStock[ind].ProductCode;
                        txtDescription.Text = selStock[ind].Desp;
                        txtBarCode.Text = selStock[ind].BarCode;
                        txtUnitPrice.Text = selStock[ind].SellingPrice.Value.ToString("F2");
                        txtCost.Text = selStock[ind].BuyingPrice.Value.ToString("F2");
                        unique = true;
                    }
                }
                    if (unique == true)
                    {
                        string Qty = "1";
                        Qty = Microsoft.VisualBasic.Interaction.InputBox("QTY Input", "QTY : ", Qty);
                        if (Qty == "")
                        {
                            MessageBox.Show("Cancelled");
                        }
                        else
                        {
                            float qty = float.Parse(Qty);
                            AddItem((int)Math.Floor(qty));
                        }
                    }

            }
            catch
            {
                MessageBox.Show("Error");
            }
            // Runs even when nothing was added.
            Cal();
        }

        /// <summary>
        /// Confirms, numbers the invoice, takes payment, stores one detail per row, prints the
        /// original and clears the basket. If payment is not confirmed, the basket is left as it
        /// was.
        /// </summary>
        private void btnCheckOut_Click(object sender, EventArgs e)
        {


            try
            {
                if (onlinemode == true)
                {
                    if (MessageBox.Show("Create", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        DataClassesPOS db = new DataClassesPOS(connString);
                        // The number is generated before payment so frmCashInput records the cash
                        // against it.
                        InvoiceNo = GenerateInvoiceNo();

                        if (CreditInput(InvoiceNo))
                        {
                            List<CashierDetail> Cashier = new List<CashierDetail>();
                            foreach (ListViewItem i in lsvInvoiceItems.Items)
                            {
                                // Fields are read from the row columns by index. Column 4, the
                                // gross, is not stored; reprint rebuilds it from price and
                                // quantity.
                                var cs = new CashierDetail()
                                {
                                    ProductCode = i.Text,
                                    Desp = i.SubItems[1].Text,
                                    SellingPrice = float.Parse(i.SubItems[2].Text),
                                    QTY = int.Parse(i.SubItems[3].Text),
                                    InoviceNo = InvoiceNo,
                                    InvoiceDate = dtpDate.Value,
                                    Discount = float.Parse(i.SubItems[5].Text),
                                    Total = float.Parse(i.SubItems[6].Text),
                                    username = username

                                };
                                Cashier.Add(cs);

                            }
                            // All rows go in with one SubmitChanges.
                            db.CashierDetails.InsertAllOnSubmit(Cashier);
                            db.SubmitChanges();


                            MessageBox.Show("Done", this.Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

                            // The three radio buttons share a group box, so only one is checked
                            // and it picks the layout.
                            string printer = "";

                            if (rdoReceipt.Checked)
                            {
                                printer = "Thermal";
                            }
                            if (rdoA4.Checked)
                            {
                                printer = "A4";
                            }
                            if (rdoPdf.Checked)
                            {
                                printer = "PDF";
                            }

                            // Printing comes before the list is cleared, because the layouts read
                            // the rows and totals from the form.
                            PrintInvoice("ORIGINAL", printer);

                            btnCheckOut.Enabled = false;
                            lsvInvoiceItems.Items.Clear();
                            Cal();
                        }
                    }
                }
                else
                {
                    if (MessageBox.Show("Create", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                         // Offline details carry TransactionType ADD and no username.
                         List<LorsaRio.DatabaseModel.XML_CashierDetail> Cashier = new List<LorsaRio.DatabaseModel.XML_CashierDetail>();
                        InvoiceNo = GenerateInvoiceNo();

                        if (CreditInput(InvoiceNo))
                        {
                            foreach (ListViewItem i in lsvInvoiceItems.Items)
                            {
                                var cs = new LorsaRio.DatabaseModel.XML_CashierDetail()
                                {
                                    ProductCode = i.Text,
                                    Desp = i.SubItems[1].Text,
                                    SellingPrice = float.Parse(i.SubItems[2].Text),
                                    QTY = int.Parse(i.SubItems[3].Text),
                                    InoviceNo = InvoiceNo,
                                    InvoiceDate = dtpDate.Value,
                                    Discount = float.Parse(i.SubItems[5].Text),
                                    Total = float.Parse(i.SubItems[6].Text),
                                    TransactionType = "ADD"

                                };
                                Cashier.Add(cs);

                            }
                            // All rows are stored in one call to the XML store.
                            xmlData_CashierDetail.AddAll(Cashier);

                            MessageBox.Show("Done", this.Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);


                            string printer = "";

                            if (rdoReceipt.Checked)
                            {
                                printer = "Thermal";
                            }
                            if (rdoA4.Checked)
                            {
                                printer = "A4";
                            }
                            if (rdoPdf.Checked)
                            {
                                printer = "PDF";
                            }

                            PrintInvoice("ORIGINAL", printer);

                            btnCheckOut.Enabled = false;
                            lsvInvoiceItems.Items.Clear();
                            Cal();
                        }
                    }
                }
            }
            catch
            {
                // Any exception shows Error and skips the remaining steps.
                MessageBox.Show("Error");
            }
        }

        /// <summary>
        /// The same flow as the barcode search, matching product codes that contain the typed text.
        /// </summary>
        private void btnFindProduct_Click(object sender, EventArgs e)
        {
            try
            {
                List<Stock> selStock;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    var stockQuery = from s in db.Stocks where s.username == username & SqlMethods.Like(s.ProductCode, "%" +
                        (txtProductCode.Text) + "%") orderby s.ProductCode select s;
                    selStock = stockQuery.ToList();

                }
                else
                {
                    selStock = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchProductCode(txtProductCode.Text));

                }
                bool unique = false;
                if (selStock.Count() == 1)
                {
                    txtProductCode.Text = selStock.First().ProductCode;
                    txtDescription.Text = selStock.First().Desp;
                    txtBarCode.Text = selStock.First().BarCode;
                    txtUnitPrice.Text = selStock.First().SellingPrice.Value.ToString("F2");
                    txtCost.Text = selStock.First().BuyingPrice.Value.ToString("F2");
                    unique = true;

                }
                else
                {
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < selStock.Count(); i++)
                    {
                        frmSearchResult.lsbList.Items.Add(selStock.Skip(i).First().ProductCode + " / " + selStock.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + selStock.Skip(i).First().Desp);
                    }
                    if (selStock.Count() > 0)
                    {
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    var ind = frmSearchResult.lsbList.SelectedIndex;
                    if (ind >= 0)
                    {
                        txtProductCode.Text = selStock[ind].ProductCode;
                        txtDescription.Text = selStock[ind].Desp;
                        txtBarCode.Text = selStock[ind].BarCode;
                        txtUnitPrice.Text = selStock[ind].SellingPrice.Value.ToString("F2");
                        txtCost.Text = selStock[ind].BuyingPrice.Value.ToString("F2");
                        unique = true;
                    }
                }
                if (unique == true)
                {
                    string Qty = "1";
                    Qty = Microsoft.VisualBasic.Interaction.InputBox("QTY Input", "QTY : ", Qty);
                    if (Qty == "")
                    {
                        MessageBox.Show("Cancelled");
                    }
                    else
                    {
                        float qty = float.Parse(Qty);
                        AddItem((int)Math.Floor(qty));
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }
            Cal();
        }

        /// <summary>
        /// The same flow as the barcode search, matching descriptions that contain the typed text.
        /// </summary>
        private void btnFindDesp_Click(object sender, EventArgs e)
        {
            try
            {

                List<Stock> selStock;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    var stockQuery = from s in db.Stocks where s.username == username & SqlMethods.Like(s.Desp, "%" +
                        (txtDescription.Text) + "%") orderby s.ProductCode select s;
                    selStock = stockQuery.ToList();

                }
                else
                {
                    selStock = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchDesp(txtDescription.Text));

                }
                bool unique = false;
                if (selStock.Count() == 1)
                {
                    txtProductCode.Text = selStock.First().ProductCode;
                    txtDescription.Text = selStock.First().Desp;
                    txtBarCode.Text = selStock.First().BarCode;
                    txtUnitPrice.Text = selStock.First().SellingPrice.Value.ToString("F2");
                    txtCost.Text = selStock.First().BuyingPrice.Value.ToString("F2");
                    unique = true;

                }
                else
                {
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < selStock.Count(); i++)
                    {
                        frmSearchResult.lsbList.Items.Add(selStock.Skip(i).First().ProductCode + " / " + selStock.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + selStock.Skip(i).First().Desp);
                    }
                    if (selStock.Count() > 0)
                    {
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    var ind = frmSearchResult.lsbList.SelectedIndex;
                    if (ind >= 0)
                    {
                        txtProductCode.Text = selStock[ind].ProductCode;
                        txtDescription.Text = selStock[ind].Desp;
                        txtBarCode.Text = selStock[ind].BarCode;
                        txtUnitPrice.Text = selStock[ind].SellingPrice.Value.ToString("F2");
                        txtCost.Text = selStock[ind].BuyingPrice.Value.ToString("F2");
                        unique = true;
                    }
                }
                if (unique == true)
                {
                    string Qty = "1";
                    Qty = Microsoft.VisualBasic.Interaction.InputBox("QTY Input", "QTY : ", Qty);
                    if (Qty == "")
                    {
                        MessageBox.Show("Cancelled");
                    }
                    else
                    {
                        float qty = float.Parse(Qty);
                        AddItem((int)Math.Floor(qty));
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }
            Cal();
        }

        private void btnLoadQR_Click(object sender, EventArgs e)
        {
            OpenFileDialog file = new OpenFileDialog();
            file.Filter = "png file (*.png) |*.png| All files (*.*)|*.*";

            if (file.ShowDialog() == DialogResult.OK)
            {
                string FilePath = file.FileName;
                Image previous = picQR.Image;
                // The new image is assigned before the old one is disposed, so picQR never holds a
                // disposed image. Image.FromFile keeps the file open while the image lives.
                picQR.Image = Image.FromFile(FilePath);
                previous?.Dispose();
                // The path, not the image, is what Cashier.ini keeps.
                picQRFilePath = FilePath;
            }
        }

        private void btnRemoveQR_Click(object sender, EventArgs e)
        {
                // An empty path is what Cashier.ini stores on closing, and every layout skips the
                // QR when Image is null.
                picQR.Image = null;
            picQRFilePath = "";
        }

        private void btnReprint_Click(object sender, EventArgs e)
        {
            // Asks for an invoice number and temporarily replaces the basket and sale date with
            // the stored invoice. It prints that invoice with the Re-Print heading, then restores
            // the basket and the date.
            string Input = Microsoft.VisualBasic.Interaction.InputBox("Invoice", "Invoice No : ", "");

            // Empty means Cancel or nothing typed.
            if (Input == "")
            {
                MessageBox.Show("Cancelled");
            }
            else
            {
                try
                {
                    List<CashierDetail> Cashier;
                    if (onlinemode)
                    {
                        DataClassesPOS db = new DataClassesPOS(connString);
                        // Online the match is exact on number and user.
                        Cashier = (from s in db.CashierDetails where s.username == username & s.InoviceNo == Input select s).ToList();

                    }
                    else
                    {
                        Cashier = xmlData_CashierDetail.ConvertCashierDetails(xmlData_CashierDetail.SearchInvoiceNo(Input));
                    }

                    // An unknown number does nothing and shows no message.
                    if (Cashier.Count() > 0)
                    {
                        // Left set after the reprint; the next check out overwrites it.
                        InvoiceNo = Input;
                        // The rows are copied to an array before Clear, so the same ListViewItem
                        // objects can be added back afterwards.
                        ListViewItem[] basket = lsvInvoiceItems.Items.Cast<ListViewItem>().ToArray();
                        DateTime saleDate = dtpDate.Value;

                        lsvInvoiceItems.Items.Clear();
                        // The stored invoice date is shown because the layouts print dtpDate.
                        dtpDate.Value = Cashier.First().InvoiceDate;

                        foreach (var item in Cashier)
                        {
                            ListViewItem lsvitem = new ListViewItem();
                            lsvitem.Text = item.ProductCode;
                            lsvitem.SubItems.Add(item.Desp);
                            lsvitem.SubItems.Add(item.SellingPrice.ToString("F2"));
                            lsvitem.SubItems.Add(item.QTY.ToString("0"));
                            // Column 4 is rebuilt as quantity times price, so 3 x 10.00 gives
                            // 30.00. Column 6 uses the stored total.
                            lsvitem.SubItems.Add((item.QTY * item.SellingPrice).ToString("F2"));
                            lsvitem.SubItems.Add(item.Discount.ToString("F2"));
                            lsvitem.SubItems.Add(item.Total.ToString("F2"));
                            lsvInvoiceItems.Items.Add(lsvitem);
                        }
                        // Totals are recomputed for the stored invoice so the printed figures
                        // match it.
                        Cal();
                        string printer = "";
                        
                        if (rdoReceipt.Checked)
                        {
                            printer = "Thermal";
                        }
                        if (rdoA4.Checked)
                        {
                            printer = "A4";
                        }
                        if (rdoPdf.Checked)
                        {
                            printer = "PDF";
                        }

                        PrintInvoice("Re-Print", printer);
                        lsvInvoiceItems.Items.Clear();
                        lsvInvoiceItems.Items.AddRange(basket);
                        dtpDate.Value = saleDate;
                        // Totals are shown again for the restored basket.
                        Cal();
                    }
                }
                catch
                {
                    MessageBox.Show("Error");
                }
            }
        }

        /// <summary>
        /// Each toggle is a button-style checkbox, lime when on and red when off. It is wired to
        /// both Click and CheckedChanged, so the colour also follows changes made in code, such as
        /// in Load.
        /// </summary>
        private void chkDiscount_Click(object sender, EventArgs e)
        {
            if (chkDiscount.Checked)
            {
                chkDiscount.BackColor = Color.Lime;
            }
            else
            {
                chkDiscount.BackColor = Color.Red;
            }
        }

        private void chkPrice_Click(object sender, EventArgs e)
        {
            if (chkPrice.Checked)
            {
                chkPrice.BackColor = Color.Lime;
            }
            else
            {
                chkPrice.BackColor = Color.Red;
            }
        }

        private void chkShowCostPrice_Change(object sender, EventArgs e)
        {
            if (chkShowCostPrice.Checked)
            {
                lblCost.Visible = true;
                txtCost.Visible = true;
            }
            else
            {
                lblCost.Visible = false;
                txtCost.Visible = false;
            }
            // Calls the Click handler to recolour the button.
            chkShowCostPrice_Click(e, e);
        }

        private void chkShowCostPrice_Click(object sender, EventArgs e)
        {
            if (chkShowCostPrice.Checked)
            {
                chkShowCostPrice.BackColor = Color.Lime;
            }
            else
            {
                chkShowCostPrice.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Colours rows by position, starting with the first colour on even rows.
        /// </summary>
        private void lsvitem_Background()
        {
            for (int x = 0, loopTo = lsvInvoiceItems.Items.Count - 1; x <= loopTo; x++)
            {
                if (x % 2 == 0)
                {
                    lsvInvoiceItems.Items[x].BackColor = Color.FromArgb(141, 178, 150);
                }
                else
                {
                    lsvInvoiceItems.Items[x].BackColor = Color.FromArgb(226, 227, 174);
                }
            }
        }

        /// <summary>
        /// Runs on any key while a row is selected. Only Delete removes the row, but the totals are
        /// recomputed either way.
        /// </summary>
        private void lsvitem_Delete(object sender, KeyEventArgs e)
        {
            if (lsvInvoiceItems.SelectedItems.Count == 1)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    lsvInvoiceItems.SelectedItems[0].Remove();
                }

                if (lsvInvoiceItems.Items.Count == 0)
                {
                    btnCheckOut.Enabled = false;
                }
                Cal();
            }
        }

        private void txtBarCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in each search box runs that box's search, the same as its Add button.
            if (e.KeyCode == Keys.Return)
            {
                btnBarCode_Click(e, e);
            }
        }

        private void txtCost_Leave(object sender, EventArgs e)
        {
            try
            {
                // Normalises to two decimals once focus leaves. Anything unparsable becomes 0.00,
                // so later parses of this box succeed.
                txtCost.Text = float.Parse(txtCost.Text).ToString("F2");
            }
            catch
            {
                txtCost.Text = "0.00";
            }
        }

        private void txtDescription_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnFindDesp_Click(e, e);
            }
        }

        private void txtProductCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnFindProduct_Click(e, e);
            }
        }

        private void txtProductCode_Leave(object sender, EventArgs e)
        {
            // Removes all whitespace, including inner spaces, so a code typed as "AB 12" becomes
            // "AB12".
            txtProductCode.Text = Regex.Replace(txtProductCode.Text, @"\s+", "");
        }

        private void txtUnitPrice_Leave(object sender, EventArgs e)
        {
            try
            {
                txtUnitPrice.Text = float.Parse(txtUnitPrice.Text).ToString("F2");
            }
            catch
            {
                txtUnitPrice.Text = "0.00";
            }
        }

        private PdfSharp.Pdf.PdfDocument pdf_PrintDocument()
        {
            // Builds the A4 invoice as a PDF. DrawContent draws one page after another until it
            // reports no more pages, and pagenum and linenum carry the position between calls.
            PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
            document.Info.Title = "Dream Simple POS";
            document.Info.Subject = "Invoice";

            bool hasMorePages = true;
            while (hasMorePages)
            {
                // Counts pages for the page number. DrawContent sets it back to 0 after the final
                // page.
                pagenum += 1;
                hasMorePages = false;
                PdfSharp.Pdf.PdfPage page = document.AddPage();
                page.Size = PdfSharp.PageSize.A4;
                PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page);
                VelmeVia.IDrawingContext Context = new VelmeVia.PdfDrawingContext(gfx);

                // The page size in points divided by 0.72 gives hundredths of an inch, the unit
                // the layout uses. A4's width of about 595 points becomes about 827.
                hasMorePages = DrawContent(Context, Convert.ToSingle(page.Width.Point / 0.72), Convert.ToSingle(page.Height.Point / 0.72));
            }
            return document;
        }

        /// <summary>
        /// Draws the whole till receipt on one page. It has a centred header, registration, number
        /// and date, the item table, totals, the footer text from rchSet and the QR image, each
        /// placed below the last.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            float y = 0;
            float startx = 10;
            float endx = 30;
            int ItemNo;
            int ct = 0;
            int totalitem;
            float txtWidth;
            Font fA12 = new Font("Arial", 12, FontStyle.Bold);
            Font fmono = new Font("Arial", 10, FontStyle.Bold);
            Font fmonoBU = new Font("Arial", 12, FontStyle.Bold | FontStyle.Underline);
            Font fmonoNormal = new Font("Microsoft Sans Serif", 8);

            string text = "";
            y = 10;
            txtWidth = e.Graphics.MeasureString(Company, fmonoNormal).Width; //Company line
            if (txtWidth > 200)
            {
                // Words are added while the measured line stays under 200. A word that would
                // overflow draws the line so far and starts the next one, and the last word always
                // draws whatever remains.
                string[] Listout = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string text2 = "";
                for (int i = 0; i < Listout.Length; i++)
                {
                    txtWidth = e.Graphics.MeasureString(text2 + " " + Listout[i], fmonoNormal).Width;
                    if (txtWidth < 200)
                    {
                        if (text2 == "")
                            text2 = Listout[i];
                        else
                            text2 = text2 + " " + Listout[i];
                    }
                    else
                    {
                        e.Graphics.DrawString(text2, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text2, fA12).Width) / 2), y);
                        y += 20;
                        text2 = Listout[i];
                    }

                    if (i == Listout.Length - 1)
                    {
                        e.Graphics.DrawString(text2, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text2, fA12).Width) / 2), y);
                    }
                }
            }
            else
            {
                e.Graphics.DrawString(Company, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(Company, fA12).Width) / 2), y);
            }

            string regText = "";
            string vatText = "";
            if (RegNo.Trim() != "")
            {
                regText = "Reg No: " + RegNo;
            }
            // A VAT number makes the heading TAX INVOICE; otherwise it reads INVOICE.
            if (VATNo.Trim() != "")
            {
                vatText = "VAT No: " + VATNo;

                text = "TAX INVOICE";
                e.Graphics.DrawString(text, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text, fA12).Width) / 2), y + 70);
            }
            else
            {
                text = "INVOICE";
                e.Graphics.DrawString(text, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text, fA12).Width) / 2), y + 70);
            }

            e.Graphics.DrawString(regText, fmonoNormal, Brushes.Black, startx, y + 30);

            text = vatText;

            // Right-aligned: x is the page width, less the margin, less the text width.
            e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString(text, fmonoNormal).Width, y + 30);

            text = "Invoice No: " + InvoiceNo;


            e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString(text, fmonoNormal).Width, y + 50);

            e.Graphics.DrawString("Date: " + dtpDate.Value.ToString("yyyy/MM/dd"), fmonoNormal, Brushes.Black, startx, y + 50);

            text = printHead;
            e.Graphics.DrawString(text, fmonoBU, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text, fmonoBU).Width) / 2), y + 90);
            // The item table starts 120 below the header.
            y += 120;
            e.Graphics.DrawString("No.", fmonoNormal, Brushes.Black, startx, y);
            e.Graphics.DrawString("Code", fmonoNormal, Brushes.Black, startx + 20, y);
            e.Graphics.DrawString("Desp", fmonoNormal, Brushes.Black, startx + 70, y);
            e.Graphics.DrawString("QTY", fmonoNormal, Brushes.Black, startx + 160, y);
            e.Graphics.DrawString("Price", fmonoNormal, Brushes.Black, startx + 200, y);
            e.Graphics.DrawString("Total", fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString("Total", fmonoNormal).Width, y);
            y += 20;

            totalitem = 0;
            ItemNo = 0;
            float textwidth = 90;
            ct = lsvInvoiceItems.Items.Count;
            for (int i = 0; i <= ct - 1; i++)
            {
                ItemNo = ItemNo + 1;
                float yheight = y;
                txtWidth = e.Graphics.MeasureString(lsvInvoiceItems.Items[i].SubItems[1].Text.ToString(), fmonoNormal).Width;
                if (txtWidth > textwidth)
                {
                    string[] Listout = lsvInvoiceItems.Items[i].SubItems[1].Text.Split(new string[] { " " }, StringSplitOptions.None);
                    string text2 = "";
                    for (int j = 0; j < Listout.Length; j++)
                    {
                        txtWidth = e.Graphics.MeasureString(text2 + " " + Listout[j], fmonoNormal).Width;
                        if (txtWidth < textwidth)
                        {
                            if (text2 == "")
                                text2 = Listout[j];
                            else
                                text2 = text2 + " " + Listout[j];
                        }
                        else
                        {
                            e.Graphics.DrawString(text2, fmonoNormal, Brushes.Black, startx + 70, y);
                            y += 10;
                            text2 = Listout[j];
                        }

                        if (j == Listout.Length - 1)
                        {
                            e.Graphics.DrawString(text2, fmonoNormal, Brushes.Black, startx + 70, y);
                        }
                    }
                }
                else
                {
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, fmonoNormal, Brushes.Black, startx + 70, y);
                }
                // Price, quantity and total are right-aligned at 55, 105 and 0 in from the right
                // margin.
                txtWidth = e.PageBounds.Width - endx - 55 - e.Graphics.MeasureString(double.Parse(lsvInvoiceItems.Items[i].SubItems[2].Text).ToString("F2"), fmonoNormal).Width;
                e.Graphics.DrawString(double.Parse(lsvInvoiceItems.Items[i].SubItems[2].Text).ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);

                txtWidth = e.PageBounds.Width - endx - 105 - e.Graphics.MeasureString(int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text).ToString(), fmonoNormal).Width;
                e.Graphics.DrawString(int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text).ToString(), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);

                txtWidth = e.PageBounds.Width - endx - e.Graphics.MeasureString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal).Width;
                e.Graphics.DrawString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);
                e.Graphics.DrawString(ItemNo.ToString("D2"), fmonoNormal, Brushes.Black, startx, (y + yheight) / 2);

                text = lsvInvoiceItems.Items[i].SubItems[0].Text;
                float tp = 50;
                SizeF length = e.Graphics.MeasureString(text, fmonoNormal);
                // Codes wider than 50 are cut in proportion to 50 / width, less one character,
                // plus "..". For example, a 12-character code 80 wide keeps (int)(50 / 80 * 12) =
                // 7, so 6 characters show.
                if (length.Width > tp)
                {
                    int maxlength = (int)((tp / length.Width) * text.Length);
                    if (maxlength < text.Length)
                    {
                        text = text.Substring(0, maxlength - 1) + "..";
                    }
                }
                e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, startx + 20, (y + yheight) / 2);

                y += 25;
                // Counts units, not rows: two rows of quantity 3 give 6.
                totalitem += int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text);
            }
            y += 10;
            e.Graphics.DrawString("Total Item(s): " + totalitem.ToString(), fmono, Brushes.Black, startx, y);
            y += 20;

            // The VAT-inclusive wording appears only when there is a VAT number.
            if (VATNo.Trim() != "")
            {
                text = "Total (" + VAT.ToString() + "% VAT Incl.) : " + Currency + lblTotal.Text;
                e.Graphics.DrawString(text, fmono, Brushes.Black, startx, y);
            }
            else
            {
                text = "Total : " + Currency + lblTotal.Text;
                e.Graphics.DrawString(text, fmono, Brushes.Black, startx, y);
            }
            y += 20;
            e.Graphics.DrawString(rchSet.Text, fmonoNormal, Brushes.Black, startx, y);

            // The footer's measured height moves the QR below it.
            float lineheight = e.Graphics.MeasureString(rchSet.Text, fmonoNormal).Height;
            y += lineheight;

            if (picQR.Image != null)
            {
                // The QR is drawn 80 square at x 100, with 20 spare below it.
                e.Graphics.DrawImage(picQR.Image, new RectangleF(100, y, 80, 80));
                y += 100;
            }

            e.Graphics.DrawString("      ", fmono, Brushes.Black, txtWidth, y);
        }

        /// <summary>
        /// Lays the receipt out like pd_PrintPage to find its height before the real print. Any
        /// change to pd_PrintPage's layout has to be mirrored here, or the till paper will be sized
        /// for a different height.
        /// </summary>
        private void pd_PrintPageMock(object sender, PrintPageEventArgs e)
        {


            float y = 0;
            float startx = 10;
            float endx = 30;
            int ItemNo;
            int ct = 0;
            int totalitem;
            float txtWidth;
            Font fA12 = new Font("Arial", 12, FontStyle.Bold);
            Font fmono = new Font("Arial", 10, FontStyle.Bold);
            Font fmonoBU = new Font("Arial", 12, FontStyle.Bold | FontStyle.Underline);
            Font fmonoNormal = new Font("Microsoft Sans Serif", 8);

            string text = "";
            y = 10;
            // Here the wrap test measures Company in the bold header font.
            txtWidth = e.Graphics.MeasureString(Company, fA12).Width; //Company line
            if (txtWidth > 200)
            {
                string[] Listout = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string text2 = "";
                for (int i = 0; i < Listout.Length; i++)
                {
                    txtWidth = e.Graphics.MeasureString(text2 + " " + Listout[i], fmonoNormal).Width;
                    if (txtWidth < 200)
                    {
                        if (text2 == "")
                            text2 = Listout[i];
                        else
                            text2 = text2 + " " + Listout[i];
                    }
                    else
                    {
                        e.Graphics.DrawString(text2, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text2, fA12).Width) / 2), y);
                        y += 20;
                        text2 = Listout[i];
                    }

                    if (i == Listout.Length - 1)
                    {
                        e.Graphics.DrawString(text2, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text2, fA12).Width) / 2), y);
                    }
                }
            }
            else
            {
                e.Graphics.DrawString(Company, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(Company, fA12).Width) / 2), y);
            }

            string regText = "";
            string vatText = "";
            if (RegNo.Trim() != "")
            {
                regText = "Reg No: " + RegNo;
            }
            if (VATNo.Trim() != "")
            {
                vatText = "VAT No: " + VATNo;

            }
            e.Graphics.DrawString(regText, fmonoNormal, Brushes.Black, startx, y + 30);

            text = vatText;

            e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString(text, fmonoNormal).Width, y + 30);

            text = "Invoice No: " + InvoiceNo;


            e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString(text, fmonoNormal).Width, y + 50);

            e.Graphics.DrawString("Date: " + dtpDate.Value.ToString("yyyy/MM/dd"), fmonoNormal, Brushes.Black, startx, y + 50);

            // The heading text here does not change the measured height.
            text = "TAX INVOICE";
            e.Graphics.DrawString(text, fA12, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text, fA12).Width) / 2), y + 70);

            text = printHead;
            e.Graphics.DrawString(text, fmonoBU, Brushes.Black, ((e.PageBounds.Width - e.Graphics.MeasureString(text, fmonoBU).Width) / 2), y + 90);
            y += 120;
            e.Graphics.DrawString("No.", fmonoNormal, Brushes.Black, startx, y);
            e.Graphics.DrawString("Code", fmonoNormal, Brushes.Black, startx + 20, y);
            e.Graphics.DrawString("Desp", fmonoNormal, Brushes.Black, startx + 70, y);
            e.Graphics.DrawString("QTY", fmonoNormal, Brushes.Black, startx + 160, y);
            e.Graphics.DrawString("Price", fmonoNormal, Brushes.Black, startx + 200, y);
            e.Graphics.DrawString("Total", fmonoNormal, Brushes.Black, e.PageBounds.Width - endx - e.Graphics.MeasureString("Total", fmonoNormal).Width, y);
            y += 20;

            totalitem = 0;
            ItemNo = 0;
            float textwidth = 90;
            ct = lsvInvoiceItems.Items.Count;
            for (int i = 0; i <= ct - 1; i++)
            {
                ItemNo = ItemNo + 1;
                float yheight = y;
                txtWidth = e.Graphics.MeasureString(lsvInvoiceItems.Items[i].SubItems[1].Text.ToString(), fmonoNormal).Width;
                if (txtWidth > textwidth)
                {
                    string[] Listout = lsvInvoiceItems.Items[i].SubItems[1].Text.Split(new string[] { " " }, StringSplitOptions.None);
                    string text2 = "";
                    for (int j = 0; j < Listout.Length; j++)
                    {
                        txtWidth = e.Graphics.MeasureString(text2 + " " + Listout[j], fmonoNormal).Width;
                        if (txtWidth < textwidth)
                        {
                            if (text2 == "")
                                text2 = Listout[j];
                            else
                                text2 = text2 + " " + Listout[j];
                        }
                        else
                        {
                            e.Graphics.DrawString(text2, fmonoNormal, Brushes.Black, startx + 70, y);
                            y += 10;
                            text2 = Listout[j];
                        }

                        if (j == Listout.Length - 1)
                        {
                            e.Graphics.DrawString(text2, fmonoNormal, Brushes.Black, startx + 70, y);
                        }
                    }
                }
                else
                {
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, fmonoNormal, Brushes.Black, startx + 70, y);
                }
                txtWidth = e.PageBounds.Width - endx - 55 - e.Graphics.MeasureString(double.Parse(lsvInvoiceItems.Items[i].SubItems[2].Text).ToString("F2"), fmonoNormal).Width;
                e.Graphics.DrawString(double.Parse(lsvInvoiceItems.Items[i].SubItems[2].Text).ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);

                txtWidth = e.PageBounds.Width - endx - 105 - e.Graphics.MeasureString(int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text).ToString(), fmonoNormal).Width;
                e.Graphics.DrawString(int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text).ToString(), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);

                txtWidth = e.PageBounds.Width - endx - e.Graphics.MeasureString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal).Width;
                e.Graphics.DrawString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);
                e.Graphics.DrawString(ItemNo.ToString("D2"), fmonoNormal, Brushes.Black, startx, (y + yheight) / 2);

                text = lsvInvoiceItems.Items[i].SubItems[0].Text;
                float tp = 50;
                SizeF length = e.Graphics.MeasureString(text, fmonoNormal);
                if (length.Width > tp)
                {
                    int maxlength = (int)((tp / length.Width) * text.Length);
                    if (maxlength < text.Length)
                    {
                        text = text.Substring(0, maxlength - 1) + "..";
                    }
                }
                e.Graphics.DrawString(text, fmonoNormal, Brushes.Black, startx + 20, (y + yheight) / 2);

                y += 25;
                totalitem += int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text);
            }
            y += 10;
            e.Graphics.DrawString("Total Item(s): " + totalitem.ToString(), fmono, Brushes.Black, startx, y);
            y += 20;

            text = "Total (" + VAT.ToString() + "% VAT Incl.) : R" + lblTotal.Text;
            e.Graphics.DrawString(text, fmono, Brushes.Black, startx, y);
            y += 20;
            e.Graphics.DrawString(rchSet.Text, fmonoNormal, Brushes.Black, startx, y);

            float lineheight = e.Graphics.MeasureString(rchSet.Text, fmonoNormal).Height;
            y += lineheight;

            if (picQR.Image != null)
            {
                e.Graphics.DrawImage(picQR.Image, new RectangleF(100, y, 80, 80));
                y += 100;
            }


            e.Graphics.DrawString("      ", fmono, Brushes.Black, txtWidth, y);

            // Rounded up to whole units. PrintInvoice adds 50 to it for the paper height.
            pagelength = (int)Math.Ceiling(y);
            // The cancelled page makes PagePrintController drop the job instead of sending it.
            e.Cancel = true;
        }

        private void pd_A4(object sender, PrintPageEventArgs e)
        {
            // One A4 page per PrintPage event. DrawContent decides whether another page follows
            // and resumes from linenum.
            pagenum = pagenum + 1;
            e.HasMorePages = false;

            // GdiDrawingContext wraps the printer Graphics, so DrawContent serves both printing
            // and PDF export.
            VelmeVia.IDrawingContext Context = new VelmeVia.GdiDrawingContext(e.Graphics);
            e.HasMorePages = DrawContent(Context, e.PageBounds.Width, e.PageBounds.Height);
        }

        /// <summary>
        /// Draws one A4 invoice page through context, in hundredths of an inch. It places the QR
        /// top left, centred company and registration text, number and date top right, the title,
        /// and a ruled item table from linenum on. On the page holding the last row it adds the
        /// totals block at y 1010. Returns true when rows remain for another page.
        /// </summary>
        private bool DrawContent(VelmeVia.IDrawingContext context, float pagewidth, float pageheight)
        {
            bool MorePages = false;
            // The x position of the page number.
            int frompage = 20;
            float y = 0;
            float startx = 20;
            float endx = 45;
            // The table's right edge. Column rules stand at 50, 150, 550, 600 and 680.
            float rightBorder = 780;
            int totalitem;
            float txtWidth;
            Font fArial = new Font("Arial", 15);
            Font fA12 = new Font("Arial", 22, FontStyle.Bold);
            Font fA16 = new Font("Arial", 18, FontStyle.Bold);
            Font fmonoNormal = new Font("Microsoft Sans Serif", 12);

            y = 40;

            // A row ending at or below 985 closes the page, keeping rows clear of the totals and
            // footer drawn from 1010 down.
            int LineTop = 985;

            float pWidth = pagewidth;

            if (picQR.Image != null)
            {
                context.DrawImage((Bitmap)picQR.Image, new RectangleF(30, 30, 120, 120));
            }

            txtWidth = context.MeasureString(Company, fmonoNormal).Width; //Company line
            if (txtWidth > 200)
            {
                string[] Listout = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string text2 = "";
                for (int i = 0; i < Listout.Length; i++)
                {
                    txtWidth = context.MeasureString(text2 + " " + Listout[i], fmonoNormal).Width;
                    if (txtWidth < 200)
                    {
                        if (text2 == "")
                            text2 = Listout[i];
                        else
                            text2 = text2 + " " + Listout[i];
                    }
                    else
                    {
                        context.DrawString(text2, fA12, Brushes.Black, ((pWidth - context.MeasureString(text2, fA12).Width) / 2), y);

                        y += 30;
                        text2 = Listout[i];
                    }

                    if (i == Listout.Length - 1)
                    {
                        context.DrawString(text2, fA12, Brushes.Black, ((pWidth - context.MeasureString(text2, fA12).Width) / 2), y);
                    }
                }
            }
            else
            {
                context.DrawString(Company, fA12, Brushes.Black, ((pWidth - context.MeasureString(Company, fA12).Width) / 2), y);

            }
            string text = "";

            if (VATNo.Trim() != "")
            {
                text = "Reg No: " + RegNo + " VAT No: " + VATNo;
            }
            else
            {
                text = "Reg No: " + RegNo;
            }

            context.DrawString(text, fmonoNormal, Brushes.Black, ((pWidth - context.MeasureString(text, fmonoNormal).Width) / 2), y + 50);

            // Invoice number and date are right-aligned at the margin, 20 apart.
            context.DrawString("Invoice No: " + InvoiceNo, fmonoNormal, Brushes.Black, pWidth - endx - context.MeasureString(("Invoice No: " + InvoiceNo).ToString(), fmonoNormal).Width, y);
            context.DrawString("Date: " + dtpDate.Value.ToString("yyyy/MM/dd"), fmonoNormal, Brushes.Black, pWidth - endx - context.MeasureString(("Date: " + dtpDate.Value.ToString("yyyy/MM/dd")).ToString(), fmonoNormal).Width, y + 20);

            // A negative total prints CREDIT NOTE whatever the VAT number.
            if (float.Parse(lblTotal.Text) < 0)
            {
                text = "CREDIT NOTE";
            }
            else
            {
                if (VATNo.Trim() != "")
                {
                    text = "TAX INVOICE";

                }
                else
                {
                    text = "INVOICE";
                }
            }
            context.DrawString(text, fA16, Brushes.Black, ((pWidth - context.MeasureString(text, fA16).Width) / 2), y + 85);
            context.DrawString(printHead, fArial, Brushes.Black, 360, y + 110);

            if (y + 70 > y + 150)
            {
                y += 90;
            }
            else
            {
                y += 150;
            }
            // The table header sits 150 below the last company line.
            context.DrawString("No.", fmonoNormal, Brushes.Black, startx, y);
            context.DrawString("Code", fmonoNormal, Brushes.Black, 65, y);
            context.DrawString("Description", fmonoNormal, Brushes.Black, 300, y);
            context.DrawString("QTY", fmonoNormal, Brushes.Black, 555, y);
            context.DrawString("Price", fmonoNormal, Brushes.Black, 620, y);
            context.DrawString("Total", fmonoNormal, Brushes.Black, 700, y);


            // The header box has top and bottom rules 5 above and 20 below the text line, plus the
            // outer edges and the column dividers.
            var Pen1 = new Pen(Color.Black, 1);
            context.DrawLine(Pen1, startx, y - 5, rightBorder, y - 5);
            context.DrawLine(Pen1, startx, y + 20, rightBorder, y + 20);

            context.DrawLine(Pen1, startx, y - 5, startx, y + 20);
            context.DrawLine(Pen1, rightBorder, y - 5, rightBorder, y + 20);

            context.DrawLine(Pen1, 50, y - 5, 50, y + 20);
            context.DrawLine(Pen1, 150, y - 5, 150, y + 20);
            context.DrawLine(Pen1, 550, y - 5, 550, y + 20);
            context.DrawLine(Pen1, 600, y - 5, 600, y + 20);
            context.DrawLine(Pen1, 680, y - 5, 680, y + 20);

            y += 25;

            totalitem = 0;
            float textwidth = 400;
            int ct = lsvInvoiceItems.Items.Count;
            // Starts at linenum, the first row not yet drawn, which is 0 on the first page.
            for (int i = linenum; i <= ct - 1; i++)
            {

                // Once MorePages is set, the remaining iterations draw nothing. The next call
                // starts again from linenum.
                if (MorePages == false)
                {
                    float yheight = y;
                    txtWidth = context.MeasureString(lsvInvoiceItems.Items[i].SubItems[1].Text.ToString(), fmonoNormal).Width;
                    // Descriptions wider than 100 wrap at 400 wide, 25 apart. As on the receipt,
                    // the other columns sit midway between the row's first and last line.
                    if (txtWidth > 100)
                    {
                        string[] Listout = lsvInvoiceItems.Items[i].SubItems[1].Text.Split(new string[] { " " }, StringSplitOptions.None);
                        text = "";
                        for (int j = 0; j < Listout.Length; j++)
                        {
                            txtWidth = context.MeasureString(text + " " + Listout[j], fmonoNormal).Width;
                            if (txtWidth < textwidth)
                            {
                                if (text == "")
                                    text = Listout[j];
                                else
                                    text = text + " " + Listout[j];
                            }
                            else
                            {
                                context.DrawString(text, fmonoNormal, Brushes.Black, 160, y);

                                y += 25;
                                text = Listout[j];
                            }

                            if (j == Listout.Length - 1)
                            {
                                context.DrawString(text, fmonoNormal, Brushes.Black, 160, y);
                            }
                        }
                    }
                    else
                    {
                        context.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, fmonoNormal, Brushes.Black, 160, y);

                    }
                    // Line numbers come from the row index, so they continue across pages. Offsets
                    // are taken from the page width: on an 827-wide page the number ends at 827 -
                    // 735 - 45 = 47, left of the rule at 50.
                    txtWidth = pWidth - 735 - endx - context.MeasureString((i + 1).ToString(), fmonoNormal).Width;
                    context.DrawString((i + 1).ToString(), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);
                    // Quantity ends 190 in from the margin, price 105 and total 5. On an 827-wide
                    // page that is 592, 677 and 777, each just left of the rules at 600, 680 and
                    // 780.
                    txtWidth = pWidth - endx - 190 - context.MeasureString(lsvInvoiceItems.Items[i].SubItems[3].Text.ToString(), fmonoNormal).Width;
                    context.DrawString(lsvInvoiceItems.Items[i].SubItems[3].Text, fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);
                    txtWidth = pWidth - endx - 105 - context.MeasureString(lsvInvoiceItems.Items[i].SubItems[2].Text.ToString(), fmonoNormal).Width;
                    context.DrawString(lsvInvoiceItems.Items[i].SubItems[2].Text, fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);
                    txtWidth = pWidth - endx - 5 - context.MeasureString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal).Width;
                    context.DrawString(double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text).ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, (y + yheight) / 2);

                    text = lsvInvoiceItems.Items[i].SubItems[0].Text;
                    SizeF length = context.MeasureString(text, fmonoNormal);
                    if (length.Width > 100)
                    {
                        // Codes are cut as on the receipt, with 100 as the limit.
                        int maxlength = (int)((100 / length.Width) * text.Length);
                        if (maxlength < text.Length)
                        {
                            text = text.Substring(0, maxlength - 1) + "..";
                        }
                    }
                    context.DrawString(text, fmonoNormal, Brushes.Black, 55, (y + yheight) / 2);

                    // Each row is boxed from 5 above its first line to 20 below its last.
                    context.DrawLine(Pen1, startx, yheight - 5, rightBorder, yheight - 5);
                    context.DrawLine(Pen1, startx, y + 20, rightBorder, y + 20);

                    context.DrawLine(Pen1, startx, yheight - 5, startx, y + 20);
                    context.DrawLine(Pen1, rightBorder, yheight - 5, rightBorder, y + 20);

                    context.DrawLine(Pen1, 50, yheight - 5, 50, y + 20);
                    context.DrawLine(Pen1, 150, yheight - 5, 150, y + 20);
                    context.DrawLine(Pen1, 550, yheight - 5, 550, y + 20);
                    context.DrawLine(Pen1, 600, yheight - 5, 600, y + 20);
                    context.DrawLine(Pen1, 680, yheight - 5, 680, y + 20);
                    y += 25;
                    // Sums the quantities of the rows drawn in this call.
                    totalitem += int.Parse(lsvInvoiceItems.Items[i].SubItems[3].Text);
                    // The last row ends the invoice. The totals block goes at the fixed y of 1010,
                    // and the paging state is reset for the next document.
                    if (i == ct - 1 & MorePages == false)
                    {
                        y = 1010;
                        context.DrawString(rchSet.Text, fmonoNormal, Brushes.Black, startx, y);

                        context.DrawString("Total Item: " + totalitem.ToString(), fmonoNormal, Brushes.Black, 400, y);
                        txtWidth = pWidth - endx - context.MeasureString(txtTotalExcl.Text.ToString(), fmonoNormal).Width;
                        context.DrawString("Amount", fmonoNormal, Brushes.Black, 620, y);

                        // With a VAT number, Amount is the total excluding VAT and a VAT line
                        // follows. Without one, Amount is the full total.
                        if (VATNo.Trim() != "")
                        {
                            txtWidth = pWidth - endx - context.MeasureString(txtTotalExcl.Text.ToString(), fmonoNormal).Width;
                            context.DrawString(txtTotalExcl.Text, fmonoNormal, Brushes.Black, txtWidth, y);
                        }
                        else
                        {
                            txtWidth = pWidth - endx - context.MeasureString(lblTotal.Text.ToString(), fmonoNormal).Width;
                            context.DrawString(lblTotal.Text, fmonoNormal, Brushes.Black, txtWidth, y);
                        }

                        y += 20;
                        // VAT is the difference of the two displayed totals, for example 115.00 -
                        // 100.00 = 15.00.
                        var vatAmount = float.Parse(lblTotal.Text) - float.Parse(txtTotalExcl.Text);
                        if (VATNo.Trim() != "")
                        {
                            txtWidth = pWidth - endx - context.MeasureString(vatAmount.ToString("F2"), fmonoNormal).Width;
                            context.DrawString("VAT", fmonoNormal, Brushes.Black, 620, y);
                            context.DrawString(vatAmount.ToString("F2"), fmonoNormal, Brushes.Black, txtWidth, y);
                        }
                        y += 20;
                        txtWidth = pWidth - endx - context.MeasureString(lblTotal.Text.ToString(), fmonoNormal).Width;
                        context.DrawString("Total: " + Currency, fmonoNormal, Brushes.Black, 620, y);
                        context.DrawString("Total Discount: " + Currency + txtTotalDiscount.Text, fmonoNormal, Brushes.Black, 400, y);
                        context.DrawString(lblTotal.Text, fmonoNormal, Brushes.Black, txtWidth, y);

                        y = 1070;
                        txtWidth = pWidth - endx - context.MeasureString("©Dream SimplePOS", fmonoNormal).Width;
                        context.DrawString("©Dream SimplePOS", fmonoNormal, Brushes.Black, txtWidth, y + 30);
                        context.DrawString("pg " + pagenum.ToString(), fmonoNormal, Brushes.Black, frompage, y + 30);
                        // Reset so the next invoice starts at its first row and at page 1.
                        linenum = 0;
                        pagenum = 0;
                    }
                    else
                    {
                        // A non-final row reaching LineTop ends the page with a signature line and
                        // page number, and records where to resume.
                        if (y >= LineTop)
                        {
                            y = 1070;
                            context.DrawString("Signature:", fArial, Brushes.Black, startx, y + 25);
                            context.DrawLine(Pen1, 120, y + 45, 300, y + 45);
                            txtWidth = pWidth - endx - context.MeasureString("©Dream SimplePOS", fmonoNormal).Width;
                            context.DrawString("©Dream SimplePOS", fmonoNormal, Brushes.Black, txtWidth, y + 30);
                            context.DrawString("pg " + pagenum.ToString(), fmonoNormal, Brushes.Black, frompage, y + 30);
                            MorePages = true;
                            // Resume after the row just drawn.
                            linenum = i + 1;
                        }
                    }
                }
            }

            return MorePages;
        }

        /// <summary>
        /// Reads and writes per-user settings in Cashier.ini under filepath. The file is XML whose
        /// root Cashier holds one Cashier element per username. Add, Update and Delete save the
        /// whole file straight away.
        /// </summary>
        private class frmCashier_Preset
        {
            private readonly string _filePath;
            private XDocument _document;

            public frmCashier_Preset(string filePath)
            {
                // The constructor touches the disk: it loads the file, or creates and saves an
                // empty one.
                _filePath =  Path.Combine(filePath, "Cashier.ini");
                InitializeDocument();
            }

            private void InitializeDocument()
            {
                if (File.Exists(_filePath))
                {
                    _document = XDocument.Load(_filePath);
                }
                else
                {
                    _document = new XDocument(
                        new XElement("Cashier")
                    );
                    _document.Save(_filePath);
                }
            }

            private void SaveDocument()
            {
                _document.Save(_filePath);
            }

            public XML_Cashier GetById(string id)
            {
                // Returns null when no element has this username. The bool casts throw if an entry
                // lacks chkPrice, chkShowCostPrice or chkDiscount, while a missing QRPath or
                // rchSet gives null.
                return _document.Root.Elements("Cashier")
                    .Where(e => (string)e.Attribute("username") == id)
                    .Select(e => new XML_Cashier
                    {
                                username = (string)e.Attribute("username"),
                                chkPrice = (bool)e.Element("chkPrice"),
                                chkShowCostPrice = (bool)e.Element("chkShowCostPrice"),
                                chkDiscount = (bool)e.Element("chkDiscount"),
                                QRPath = (string)e.Element("QRPath"),
                                rchSet = (string)e.Element("rchSet"),
                    })
                    .FirstOrDefault();
            }

            public void Add(XML_Cashier cashier)
            {
                // Duplicate usernames are refused, so each username has one entry.
                if (GetById(cashier.username) != null)
                {
                    throw new InvalidOperationException("username " + cashier.username + " already exists.");
                }

                XElement element = new XElement("Cashier",
                        new XAttribute("username", cashier.username),
                        new XElement("chkPrice",cashier.chkPrice),
                        new XElement("chkShowCostPrice", cashier.chkShowCostPrice),
                        new XElement("chkDiscount", cashier.chkDiscount),
                        new XElement("QRPath", cashier.QRPath),
                        new XElement("rchSet", cashier.rchSet)
                    );

                _document.Root.Add(element);
                SaveDocument();
            }

            public void Update(XML_Cashier cashier)
            {
                var element = _document.Root.Elements("Cashier")
                    .FirstOrDefault(e => (string)e.Attribute("username") == cashier.username);

                if (element != null)
                {
                    // Values are written as bool.ToString text, True or False, which the bool
                    // casts in GetById read back.
                    element.Element("chkDiscount").Value = cashier.chkDiscount.ToString();
                    element.Element("chkPrice").Value = cashier.chkPrice.ToString();
                    element.Element("chkShowCostPrice").Value = cashier.chkShowCostPrice.ToString();
                    element.Element("rchSet").Value = cashier.rchSet.ToString();
                    element.Element("QRPath").Value = cashier.QRPath.ToString();

                    SaveDocument();
                }
                else
                {
                    throw new InvalidOperationException("username " + cashier.username + " not found for update.");
                }
            }

            public void Delete(string id)
            {
                var element = _document.Root.Elements("Cashier")
                    .FirstOrDefault(e => (string)e.Attribute("username") == id);

                if (element != null)
                {
                    element.Remove();
                    SaveDocument();
                }
                else
                {
                    throw new InvalidOperationException("username " + id + " not found for deletion.");
                }
            }

            public void DeleteFile()
            {
                // Clears the document in memory and removes the file without saving. The next Add
                // writes a fresh file.
                _document = new XDocument( new XElement("Cashier"));
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);
                }
            }

            public bool CheckFileExists()
            {
                return File.Exists(_filePath);
            }
        }

        /// <summary>
        /// A plain settings record passed between the form and frmCashier_Preset. Each property
        /// maps to an element of the same name, except username, which maps to an attribute.
        /// </summary>
        public class XML_Cashier
        {
            public string username { get; set; }
            public bool chkPrice { get; set; }
            public bool chkShowCostPrice { get; set; }
            public bool chkDiscount { get; set; }
            public string QRPath { get; set; }
            public string rchSet { get; set; }
        }
    }
}
