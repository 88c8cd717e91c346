/*
 * A Windows Forms invoice screen for a point-of-sale database: it builds invoice lines from stock
 * lookups, totals them with VAT, saves the invoice and its items, and prints or reprints it. A
 * product is found by barcode, code or description, pushed into the edit fields, and added as a
 * row of lsvInvoiceItems. Every change to that list goes through Cal, which renumbers rows and
 * refreshes the total, discount, VAT and ex-VAT boxes. btnOk_Click saves from the list and those
 * boxes, while btnPrint_Click loads a saved invoice back into them. Both then call PrintInvoice,
 * whose pd_PrintPage reads the same controls and fields and keeps page state in static counters
 * across PrintPage calls.
 */
namespace GardeLia
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using LorsaRio;
    using System.Linq;
    using Microsoft.VisualBasic;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using System.Data.Linq.SqlClient;

    public class frmInvoice
        : System.Windows.Forms.Form
    {
        #region Config
        /// <summary>
        /// Every lookup, save and reload opens its own DataClassesPOS context with this connection
        /// string. No context is shared between handlers.
        /// </summary>
        private string connString = LorsaRio.Properties.Settings.Default.SimplePOSConnectionString;

        /// <summary>
        /// Printer name read from ../A4.txt in frmInvoice_Load and given to the PrintDocument in
        /// PrintInvoice. If the file was not found it stays null.
        /// </summary>
        string printername;
        #endregion
        #region 插入

        internal System.Windows.Forms.GroupBox grpProduct;
        internal System.Windows.Forms.Button btnBarCode;
        internal System.Windows.Forms.TextBox txtBarCode;
        internal System.Windows.Forms.Label lblBarCode;
        internal System.Windows.Forms.TextBox txtUnitPriceVAT;
        internal System.Windows.Forms.Label lblUnitPriceVAT;
        internal System.Windows.Forms.Button btnFindDesp;
        internal System.Windows.Forms.Label lblVAT;
        internal System.Windows.Forms.TextBox txtVAT;
        internal System.Windows.Forms.Button btnAddItem;
        internal System.Windows.Forms.TextBox txtDescription;
        internal System.Windows.Forms.Label lblDescription;
        internal System.Windows.Forms.TextBox txtProductCode;
        internal System.Windows.Forms.Label lblProductCode;
        internal System.Windows.Forms.TextBox txtQTY;
        internal System.Windows.Forms.Label lblQTY;
        internal System.Windows.Forms.TextBox txtDiscount;
        internal System.Windows.Forms.Label lblDiscount;
        internal System.Windows.Forms.Button btnFindProduct;
        internal System.Windows.Forms.GroupBox grpBasic;
        internal System.Windows.Forms.DateTimePicker dtpDate;
        internal System.Windows.Forms.Label lblDateInvoice;
        internal System.Windows.Forms.RichTextBox rtbsellerinfo;
        internal System.Windows.Forms.Label lblRemark;
        internal System.Windows.Forms.GroupBox grpClientInfo;
        internal System.Windows.Forms.RichTextBox rtbClientDetails;
        internal System.Windows.Forms.Label lblClientDetails;
        internal System.Windows.Forms.Label lblVATAmount;
        internal System.Windows.Forms.Label lblTotalDiscount;
        internal System.Windows.Forms.TextBox txtTotalDiscount;
        internal System.Windows.Forms.TextBox txtTotalAmount;
        internal System.Windows.Forms.TextBox txtTotalAmountExcl;
        internal System.Windows.Forms.TextBox txtVATAmount;
        internal System.Windows.Forms.Button btnOk;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.RadioButton rdoPrint;
        internal System.Windows.Forms.RadioButton rdoPrintTill;
        internal System.Windows.Forms.ListView lsvInvoiceItems;
        internal System.Windows.Forms.ColumnHeader ColumnHeader1;
        internal System.Windows.Forms.ColumnHeader ColumnHeader6;
        internal System.Windows.Forms.ColumnHeader ColumnHeader2;
        internal System.Windows.Forms.ColumnHeader ColumnHeader4;
        internal System.Windows.Forms.ColumnHeader ColumnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        internal System.Windows.Forms.ColumnHeader ColumnHeader5;
        internal System.Windows.Forms.TextBox txtCostPrice;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Button btnPrint;
        #endregion
        #region 輸入

        private System.Windows.Forms.PrintPreviewDialog ppdInvoice;
        private System.Windows.Forms.PrintDialog prdInvoice;
        private System.Drawing.Printing.PrintDocument pdPrintInvoice;
        internal System.Windows.Forms.TextBox txtinvoiceno;
        /// <summary>
        /// Count of pages printed in the current print job, shown as "pg N" in each page footer. It
        /// is static, so every frmInvoice instance shares it. pd_PrintPage resets it to 0 only
        /// after the last item is printed.
        /// </summary>
        private static int pagenum = 0;
        /// <summary>
        /// Index of the first list item for the next PrintPage call. pd_PrintPage sets it to the
        /// item after the page break and back to 0 when the last item is printed, so a preview and
        /// the print that follows both start from item 0.
        /// </summary>
        private static int linenum = 0;
        private string Company;
        private string RegNo;
        private string VATNo;
        private string InvoiceNo;
        private string printHead;                       //標明printout性質 Copy or Orginal
        public bool PreviewHide;                        //判斷資料是否已列印至列印測試

        #endregion
        public frmInvoice()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Standard dispose pattern: the designer components container is disposed only on an
        /// explicit Dispose, then the Form base releases the window and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Creates and lays out all controls and wires their events. The ListView columns are added
        /// in the order No, ProductCode, Description, Unit Price, Quantity, Discount, Total. Those
        /// positions are the SubItems indices 0 to 6 that Cal, btnOk_Click and pd_PrintPage read.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInvoice));
            this.grpProduct = new System.Windows.Forms.GroupBox();
            this.txtCostPrice = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnBarCode = new System.Windows.Forms.Button();
            this.txtBarCode = new System.Windows.Forms.TextBox();
            this.lblBarCode = new System.Windows.Forms.Label();
            this.txtUnitPriceVAT = new System.Windows.Forms.TextBox();
            this.lblUnitPriceVAT = new System.Windows.Forms.Label();
            this.btnFindDesp = new System.Windows.Forms.Button();
            this.lblVAT = new System.Windows.Forms.Label();
            this.txtVAT = new System.Windows.Forms.TextBox();
            this.btnAddItem = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtProductCode = new System.Windows.Forms.TextBox();
            this.lblProductCode = new System.Windows.Forms.Label();
            this.txtQTY = new System.Windows.Forms.TextBox();
            this.lblQTY = new System.Windows.Forms.Label();
            this.txtDiscount = new System.Windows.Forms.TextBox();
            this.lblDiscount = new System.Windows.Forms.Label();
            this.btnFindProduct = new System.Windows.Forms.Button();
            this.grpBasic = new System.Windows.Forms.GroupBox();
            this.txtinvoiceno = new System.Windows.Forms.TextBox();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.lblDateInvoice = new System.Windows.Forms.Label();
            this.rtbsellerinfo = new System.Windows.Forms.RichTextBox();
            this.lblRemark = new System.Windows.Forms.Label();
            this.grpClientInfo = new System.Windows.Forms.GroupBox();
            this.rtbClientDetails = new System.Windows.Forms.RichTextBox();
            this.lblClientDetails = new System.Windows.Forms.Label();
            this.lblVATAmount = new System.Windows.Forms.Label();
            this.lblTotalDiscount = new System.Windows.Forms.Label();
            this.txtTotalDiscount = new System.Windows.Forms.TextBox();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
            this.txtTotalAmountExcl = new System.Windows.Forms.TextBox();
            this.txtVATAmount = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.rdoPrint = new System.Windows.Forms.RadioButton();
            this.rdoPrintTill = new System.Windows.Forms.RadioButton();
            this.lsvInvoiceItems = new System.Windows.Forms.ListView();
            this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.btnPrint = new System.Windows.Forms.Button();
            this.ppdInvoice = new System.Windows.Forms.PrintPreviewDialog();
            this.pdPrintInvoice = new PrintDocument();
            this.prdInvoice = new System.Windows.Forms.PrintDialog();
            this.grpProduct.SuspendLayout();
            this.grpBasic.SuspendLayout();
            this.grpClientInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpProduct
            // 
            this.grpProduct.Controls.Add(this.txtCostPrice);
            this.grpProduct.Controls.Add(this.label1);
            this.grpProduct.Controls.Add(this.btnBarCode);
            this.grpProduct.Controls.Add(this.txtBarCode);
            this.grpProduct.Controls.Add(this.lblBarCode);
            this.grpProduct.Controls.Add(this.txtUnitPriceVAT);
            this.grpProduct.Controls.Add(this.lblUnitPriceVAT);
            this.grpProduct.Controls.Add(this.btnFindDesp);
            this.grpProduct.Controls.Add(this.lblVAT);
            this.grpProduct.Controls.Add(this.txtVAT);
            this.grpProduct.Controls.Add(this.btnAddItem);
            this.grpProduct.Controls.Add(this.txtDescription);
            this.grpProduct.Controls.Add(this.lblDescription);
            this.grpProduct.Controls.Add(this.txtProductCode);
            this.grpProduct.Controls.Add(this.lblProductCode);
            this.grpProduct.Controls.Add(this.txtQTY);
            this.grpProduct.Controls.Add(this.lblQTY);
            this.grpProduct.Controls.Add(this.txtDiscount);
            this.grpProduct.Controls.Add(this.lblDiscount);
            this.grpProduct.Controls.Add(this.btnFindProduct);
            this.grpProduct.Location = new System.Drawing.Point(40, 200);
            this.grpProduct.Name = "grpProduct";
            this.grpProduct.Size = new System.Drawing.Size(960, 160);
            this.grpProduct.TabIndex = 5;
            this.grpProduct.TabStop = false;
            this.grpProduct.Text = "Product Information";
            // 
            // txtCostPrice
            // 
            this.txtCostPrice.BackColor = System.Drawing.Color.White;
            this.txtCostPrice.Location = new System.Drawing.Point(824, 33);
            this.txtCostPrice.MaxLength = 8;
            this.txtCostPrice.Name = "txtCostPrice";
            this.txtCostPrice.ReadOnly = true;
            this.txtCostPrice.Size = new System.Drawing.Size(64, 26);
            this.txtCostPrice.TabIndex = 105;
            this.txtCostPrice.Text = "0.00";
            this.txtCostPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(696, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 26);
            this.label1.TabIndex = 106;
            this.label1.Text = "Cost Price VAT";
            // 
            // btnBarCode
            // 
            this.btnBarCode.Location = new System.Drawing.Point(224, 39);
            this.btnBarCode.Name = "btnBarCode";
            this.btnBarCode.Size = new System.Drawing.Size(64, 27);
            this.btnBarCode.TabIndex = 5;
            this.btnBarCode.Text = "Find";
            this.btnBarCode.Click += new System.EventHandler(this.btnBarCode_Click);
            // 
            // txtBarCode
            // 
            this.txtBarCode.Location = new System.Drawing.Point(104, 39);
            this.txtBarCode.Name = "txtBarCode";
            this.txtBarCode.Size = new System.Drawing.Size(104, 26);
            this.txtBarCode.TabIndex = 4;
            this.txtBarCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBarCode_KeyDown);
            // 
            // lblBarCode
            // 
            this.lblBarCode.Location = new System.Drawing.Point(16, 39);
            this.lblBarCode.Name = "lblBarCode";
            this.lblBarCode.Size = new System.Drawing.Size(72, 20);
            this.lblBarCode.TabIndex = 104;
            this.lblBarCode.Text = "BarCode";
            // 
            // txtUnitPriceVAT
            // 
            this.txtUnitPriceVAT.Location = new System.Drawing.Point(592, 72);
            this.txtUnitPriceVAT.MaxLength = 8;
            this.txtUnitPriceVAT.Name = "txtUnitPriceVAT";
            this.txtUnitPriceVAT.Size = new System.Drawing.Size(64, 26);
            this.txtUnitPriceVAT.TabIndex = 8;
            this.txtUnitPriceVAT.Text = "0.00";
            this.txtUnitPriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtUnitPriceVAT.Leave += new System.EventHandler(this.txtUnitPrice_Leave);
            // 
            // lblUnitPriceVAT
            // 
            this.lblUnitPriceVAT.Location = new System.Drawing.Point(470, 72);
            this.lblUnitPriceVAT.Name = "lblUnitPriceVAT";
            this.lblUnitPriceVAT.Size = new System.Drawing.Size(116, 26);
            this.lblUnitPriceVAT.TabIndex = 100;
            this.lblUnitPriceVAT.Text = "Unit Price VAT";
            // 
            // btnFindDesp
            // 
            this.btnFindDesp.Location = new System.Drawing.Point(392, 111);
            this.btnFindDesp.Name = "btnFindDesp";
            this.btnFindDesp.Size = new System.Drawing.Size(64, 26);
            this.btnFindDesp.TabIndex = 7;
            this.btnFindDesp.Text = "Find";
            this.btnFindDesp.Click += new System.EventHandler(this.btnFindDesp_Click);
            // 
            // lblVAT
            // 
            this.lblVAT.Location = new System.Drawing.Point(506, 33);
            this.lblVAT.Name = "lblVAT";
            this.lblVAT.Size = new System.Drawing.Size(72, 26);
            this.lblVAT.TabIndex = 90;
            this.lblVAT.Text = "VAT (%)";
            // 
            // txtVAT
            // 
            this.txtVAT.Location = new System.Drawing.Point(592, 33);
            this.txtVAT.Name = "txtVAT";
            this.txtVAT.ReadOnly = true;
            this.txtVAT.Size = new System.Drawing.Size(64, 26);
            this.txtVAT.TabIndex = 10;
            this.txtVAT.TabStop = false;
            this.txtVAT.Text = "15";
            this.txtVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnAddItem
            // 
            this.btnAddItem.Location = new System.Drawing.Point(800, 120);
            this.btnAddItem.Name = "btnAddItem";
            this.btnAddItem.Size = new System.Drawing.Size(104, 26);
            this.btnAddItem.TabIndex = 16;
            this.btnAddItem.Text = "&Add Item";
            this.btnAddItem.Click += new System.EventHandler(this.btnAddItem_Click);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(104, 111);
            this.txtDescription.MaxLength = 45;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(256, 26);
            this.txtDescription.TabIndex = 6;
            this.txtDescription.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDesp_KeyDown);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(6, 111);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(90, 20);
            this.lblDescription.TabIndex = 87;
            this.lblDescription.Text = "Description";
            // 
            // txtProductCode
            // 
            this.txtProductCode.Location = new System.Drawing.Point(104, 72);
            this.txtProductCode.MaxLength = 14;
            this.txtProductCode.Name = "txtProductCode";
            this.txtProductCode.Size = new System.Drawing.Size(104, 26);
            this.txtProductCode.TabIndex = 0;
            this.txtProductCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProductCode_KeyDown);
            // 
            // lblProductCode
            // 
            this.lblProductCode.Location = new System.Drawing.Point(16, 72);
            this.lblProductCode.Name = "lblProductCode";
            this.lblProductCode.Size = new System.Drawing.Size(80, 21);
            this.lblProductCode.TabIndex = 60;
            this.lblProductCode.Text = "Product Code";
            // 
            // txtQTY
            // 
            this.txtQTY.Location = new System.Drawing.Point(592, 117);
            this.txtQTY.MaxLength = 6;
            this.txtQTY.Name = "txtQTY";
            this.txtQTY.Size = new System.Drawing.Size(64, 26);
            this.txtQTY.TabIndex = 11;
            this.txtQTY.Text = "1";
            this.txtQTY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtQTY.Leave += new System.EventHandler(this.txtQTY_Leave);
            // 
            // lblQTY
            // 
            this.lblQTY.Location = new System.Drawing.Point(522, 117);
            this.lblQTY.Name = "lblQTY";
            this.lblQTY.Size = new System.Drawing.Size(64, 24);
            this.lblQTY.TabIndex = 63;
            this.lblQTY.Text = "QTY";
            // 
            // txtDiscount
            // 
            this.txtDiscount.Location = new System.Drawing.Point(824, 72);
            this.txtDiscount.MaxLength = 6;
            this.txtDiscount.Name = "txtDiscount";
            this.txtDiscount.Size = new System.Drawing.Size(64, 26);
            this.txtDiscount.TabIndex = 13;
            this.txtDiscount.Text = "0.00";
            this.txtDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDiscount.Leave += new System.EventHandler(this.txtDiscount_Leave);
            // 
            // lblDiscount
            // 
            this.lblDiscount.Location = new System.Drawing.Point(696, 72);
            this.lblDiscount.Name = "lblDiscount";
            this.lblDiscount.Size = new System.Drawing.Size(98, 21);
            this.lblDiscount.TabIndex = 68;
            this.lblDiscount.Text = "Discount (VAT Incl)";
            // 
            // btnFindProduct
            // 
            this.btnFindProduct.Location = new System.Drawing.Point(224, 72);
            this.btnFindProduct.Name = "btnFindProduct";
            this.btnFindProduct.Size = new System.Drawing.Size(64, 26);
            this.btnFindProduct.TabIndex = 1;
            this.btnFindProduct.Text = "Find";
            this.btnFindProduct.Click += new System.EventHandler(this.btnFindProduct_Click);
            // 
            // grpBasic
            // 
            this.grpBasic.Controls.Add(this.txtinvoiceno);
            this.grpBasic.Controls.Add(this.dtpDate);
            this.grpBasic.Controls.Add(this.lblDateInvoice);
            this.grpBasic.Controls.Add(this.rtbsellerinfo);
            this.grpBasic.Controls.Add(this.lblRemark);
            this.grpBasic.Location = new System.Drawing.Point(40, 40);
            this.grpBasic.Name = "grpBasic";
            this.grpBasic.Size = new System.Drawing.Size(456, 154);
            this.grpBasic.TabIndex = 4;
            this.grpBasic.TabStop = false;
            this.grpBasic.Text = "Invoice Basic Information";
            // 
            // txtinvoiceno
            // 
            this.txtinvoiceno.BackColor = System.Drawing.Color.White;
            this.txtinvoiceno.Location = new System.Drawing.Point(307, 21);
            this.txtinvoiceno.Name = "txtinvoiceno";
            this.txtinvoiceno.ReadOnly = true;
            this.txtinvoiceno.Size = new System.Drawing.Size(125, 26);
            this.txtinvoiceno.TabIndex = 8;
            this.txtinvoiceno.Visible = false;
            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "yyyy/MM/dd";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(104, 24);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(104, 26);
            this.dtpDate.TabIndex = 0;
            this.dtpDate.TabStop = false;
            // 
            // lblDateInvoice
            // 
            this.lblDateInvoice.Location = new System.Drawing.Point(16, 24);
            this.lblDateInvoice.Name = "lblDateInvoice";
            this.lblDateInvoice.Size = new System.Drawing.Size(72, 26);
            this.lblDateInvoice.TabIndex = 7;
            this.lblDateInvoice.Text = "Date Invoice";
            // 
            // rtbsellerinfo
            // 
            this.rtbsellerinfo.Location = new System.Drawing.Point(104, 56);
            this.rtbsellerinfo.Name = "rtbsellerinfo";
            this.rtbsellerinfo.Size = new System.Drawing.Size(328, 92);
            this.rtbsellerinfo.TabIndex = 2;
            this.rtbsellerinfo.TabStop = false;
            this.rtbsellerinfo.Text = "";
            // 
            // lblRemark
            // 
            this.lblRemark.Location = new System.Drawing.Point(16, 56);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(64, 19);
            this.lblRemark.TabIndex = 6;
            this.lblRemark.Text = "Seller Info";
            // 
            // grpClientInfo
            // 
            this.grpClientInfo.Controls.Add(this.rtbClientDetails);
            this.grpClientInfo.Controls.Add(this.lblClientDetails);
            this.grpClientInfo.Location = new System.Drawing.Point(528, 40);
            this.grpClientInfo.Name = "grpClientInfo";
            this.grpClientInfo.Size = new System.Drawing.Size(472, 154);
            this.grpClientInfo.TabIndex = 6;
            this.grpClientInfo.TabStop = false;
            this.grpClientInfo.Text = "Client Information";
            // 
            // rtbClientDetails
            // 
            this.rtbClientDetails.Location = new System.Drawing.Point(104, 24);
            this.rtbClientDetails.Name = "rtbClientDetails";
            this.rtbClientDetails.Size = new System.Drawing.Size(335, 124);
            this.rtbClientDetails.TabIndex = 2;
            this.rtbClientDetails.TabStop = false;
            this.rtbClientDetails.Text = "Cash Sales";
            // 
            // lblClientDetails
            // 
            this.lblClientDetails.Location = new System.Drawing.Point(18, 24);
            this.lblClientDetails.Name = "lblClientDetails";
            this.lblClientDetails.Size = new System.Drawing.Size(80, 26);
            this.lblClientDetails.TabIndex = 1;
            this.lblClientDetails.Text = "Client Details";
            // 
            // lblVATAmount
            // 
            this.lblVATAmount.Location = new System.Drawing.Point(304, 659);
            this.lblVATAmount.Name = "lblVATAmount";
            this.lblVATAmount.Size = new System.Drawing.Size(136, 19);
            this.lblVATAmount.TabIndex = 103;
            this.lblVATAmount.Text = "VAT Amount";
            this.lblVATAmount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblTotalDiscount
            // 
            this.lblTotalDiscount.Location = new System.Drawing.Point(616, 621);
            this.lblTotalDiscount.Name = "lblTotalDiscount";
            this.lblTotalDiscount.Size = new System.Drawing.Size(80, 24);
            this.lblTotalDiscount.TabIndex = 101;
            this.lblTotalDiscount.Text = "Discount";
            this.lblTotalDiscount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // txtTotalDiscount
            // 
            this.txtTotalDiscount.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(255)), ((byte)(192)));
            this.txtTotalDiscount.Location = new System.Drawing.Point(744, 621);
            this.txtTotalDiscount.Name = "txtTotalDiscount";
            this.txtTotalDiscount.ReadOnly = true;
            this.txtTotalDiscount.Size = new System.Drawing.Size(128, 26);
            this.txtTotalDiscount.TabIndex = 100;
            this.txtTotalDiscount.TabStop = false;
            this.txtTotalDiscount.Text = "0.00";
            this.txtTotalDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalAmount
            // 
            this.txtTotalAmount.BackColor = System.Drawing.Color.FromArgb(((byte)(192)), ((byte)(255)), ((byte)(192)));
            this.txtTotalAmount.Location = new System.Drawing.Point(744, 653);
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.ReadOnly = true;
            this.txtTotalAmount.Size = new System.Drawing.Size(128, 26);
            this.txtTotalAmount.TabIndex = 99;
            this.txtTotalAmount.TabStop = false;
            this.txtTotalAmount.Text = "0.00";
            this.txtTotalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalAmountExcl
            // 
            this.txtTotalAmountExcl.BackColor = System.Drawing.Color.FromArgb(((byte)(255)), ((byte)(224)), ((byte)(192)));
            this.txtTotalAmountExcl.Location = new System.Drawing.Point(448, 621);
            this.txtTotalAmountExcl.Name = "txtTotalAmountExcl";
            this.txtTotalAmountExcl.ReadOnly = true;
            this.txtTotalAmountExcl.Size = new System.Drawing.Size(128, 26);
            this.txtTotalAmountExcl.TabIndex = 98;
            this.txtTotalAmountExcl.TabStop = false;
            this.txtTotalAmountExcl.Text = "0.00";
            this.txtTotalAmountExcl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtVATAmount
            // 
            this.txtVATAmount.BackColor = System.Drawing.Color.FromArgb(((byte)(192)), ((byte)(255)), ((byte)(255)));
            this.txtVATAmount.Location = new System.Drawing.Point(446, 651);
            this.txtVATAmount.Name = "txtVATAmount";
            this.txtVATAmount.ReadOnly = true;
            this.txtVATAmount.Size = new System.Drawing.Size(128, 26);
            this.txtVATAmount.TabIndex = 102;
            this.txtVATAmount.TabStop = false;
            this.txtVATAmount.Text = "0.00";
            this.txtVATAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnOk
            // 
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(900, 654);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(88, 25);
            this.btnOk.TabIndex = 96;
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // Label5
            // 
            this.Label5.Location = new System.Drawing.Point(602, 653);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(136, 24);
            this.Label5.TabIndex = 97;
            this.Label5.Text = "Total Amount              =  R";
            this.Label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(304, 621);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(136, 24);
            this.Label3.TabIndex = 95;
            this.Label3.Text = "Amount Excl";
            this.Label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // rdoPrint
            // 
            this.rdoPrint.Location = new System.Drawing.Point(40, 651);
            this.rdoPrint.Name = "rdoPrint";
            this.rdoPrint.Size = new System.Drawing.Size(120, 27);
            this.rdoPrint.TabIndex = 107;
            this.rdoPrint.Text = "Print A4 Papaer";
            this.rdoPrint.Visible = false;
            // 
            // rdoPrintTill
            // 
            this.rdoPrintTill.Checked = true;
            this.rdoPrintTill.Location = new System.Drawing.Point(40, 619);
            this.rdoPrintTill.Name = "rdoPrintTill";
            this.rdoPrintTill.Size = new System.Drawing.Size(120, 26);
            this.rdoPrintTill.TabIndex = 106;
            this.rdoPrintTill.TabStop = true;
            this.rdoPrintTill.Text = "Print Roll Paper";
            this.rdoPrintTill.Visible = false;
            // 
            // lsvInvoiceItems
            // 
            this.lsvInvoiceItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader1,
            this.ColumnHeader6,
            this.ColumnHeader2,
            this.ColumnHeader4,
            this.ColumnHeader3,
            this.columnHeader7,
            this.ColumnHeader5});
            this.lsvInvoiceItems.FullRowSelect = true;
            this.lsvInvoiceItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvInvoiceItems.HideSelection = false;
            this.lsvInvoiceItems.Location = new System.Drawing.Point(40, 373);
            this.lsvInvoiceItems.MultiSelect = false;
            this.lsvInvoiceItems.Name = "lsvInvoiceItems";
            this.lsvInvoiceItems.Size = new System.Drawing.Size(960, 245);
            this.lsvInvoiceItems.TabIndex = 108;
            this.lsvInvoiceItems.TabStop = false;
            this.lsvInvoiceItems.UseCompatibleStateImageBehavior = false;
            this.lsvInvoiceItems.View = System.Windows.Forms.View.Details;
            this.lsvInvoiceItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lsvitem_Delete);
            // 
            // ColumnHeader1
            // 
            this.ColumnHeader1.Text = "No";
            this.ColumnHeader1.Width = 53;
            // 
            // ColumnHeader6
            // 
            this.ColumnHeader6.Text = "ProductCode";
            this.ColumnHeader6.Width = 122;
            // 
            // ColumnHeader2
            // 
            this.ColumnHeader2.Text = "Description";
            this.ColumnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ColumnHeader2.Width = 218;
            // 
            // ColumnHeader4
            // 
            this.ColumnHeader4.Text = "Unit Price";
            this.ColumnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader4.Width = 92;
            // 
            // ColumnHeader3
            // 
            this.ColumnHeader3.Text = "Quantity";
            this.ColumnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader3.Width = 71;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Discount";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader7.Width = 103;
            // 
            // ColumnHeader5
            // 
            this.ColumnHeader5.Text = "Total";
            this.ColumnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ColumnHeader5.Width = 134;
            // 
            // btnPrint
            // 
            this.btnPrint.Location = new System.Drawing.Point(900, 624);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(88, 25);
            this.btnPrint.TabIndex = 109;
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ppdInvoice
            // 
            this.ppdInvoice.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.ppdInvoice.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.ppdInvoice.ClientSize = new System.Drawing.Size(400, 300);
            this.ppdInvoice.Document = this.pdPrintInvoice;
            this.ppdInvoice.Enabled = true;
            this.ppdInvoice.Icon = ((System.Drawing.Icon)(resources.GetObject("ppdInvoice.Icon")));
            this.ppdInvoice.Name = "ppdInvoice";
            this.ppdInvoice.ShowIcon = false;
            this.ppdInvoice.Visible = false;
            // 
            // pdPrintInvoice
            // 
            this.pdPrintInvoice.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
            // 
            // prdInvoice
            // 
            this.prdInvoice.Document = this.pdPrintInvoice;
            this.prdInvoice.UseEXDialog = true;
            // 
            // frmInvoice
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.ClientSize = new System.Drawing.Size(1008, 689);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.lsvInvoiceItems);
            this.Controls.Add(this.rdoPrint);
            this.Controls.Add(this.rdoPrintTill);
            this.Controls.Add(this.lblVATAmount);
            this.Controls.Add(this.lblTotalDiscount);
            this.Controls.Add(this.txtTotalDiscount);
            this.Controls.Add(this.txtTotalAmount);
            this.Controls.Add(this.txtTotalAmountExcl);
            this.Controls.Add(this.txtVATAmount);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.grpProduct);
            this.Controls.Add(this.grpBasic);
            this.Controls.Add(this.grpClientInfo);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmInvoice";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Invoice";
            this.Load += new System.EventHandler(this.frmInvoice_Load);
            this.grpProduct.ResumeLayout(false);
            this.grpProduct.PerformLayout();
            this.grpBasic.ResumeLayout(false);
            this.grpBasic.PerformLayout();
            this.grpClientInfo.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Loads the printer name and the seller's company details before the form is shown.
        /// btnOk.Visible tells a new invoice, with OK showing, from a view of a saved one. Only a
        /// new invoice gets today's date and the seller address and phone from the preferences.
        /// </summary>
        private void frmInvoice_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The path is relative to the process working directory, not to the executable. A
                // missing file is silently ignored and leaves printername null. Any other IO error
                // is reported but loading continues.
                string text = @"../A4.txt";
                printername = System.IO.File.ReadAllText(text);
            }
            catch (System.IO.FileNotFoundException)
            {

            }
            catch (System.IO.IOException ex)
            {
                // Error while reading file
                MessageBox.Show("An error occurred while reading the file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Copies whatever the hidden txtinvoiceno box holds at load time. btnPrint_Click uses
            // InvoiceNo instead of prompting when btnOk is hidden.
            InvoiceNo = txtinvoiceno.Text;
            if (btnOk.Visible == true)
                dtpDate.Value = DateTime.Now;
            try
            {
                DataClassesPOS dp = new DataClassesPOS(connString);
                // The company name, registration, VAT number and VAT rate come from the
                // Preferences row whose Code is "System".
                var pref = from s in dp.Preferences
                           where s.Code.Equals("System")
                           orderby s.Code
                           select s;

                // The values are applied only when exactly one such row exists. With none or
                // several, Company, RegNo and VATNo stay null and txtVAT keeps its designer value
                // of 15.
                if (pref.Count() == 1)
                {
                    Company = pref.First().CompanyName;
                    RegNo = pref.First().ComapnyReg;
                    VATNo = pref.First().VATNo;
                    // The rate is shown with two decimals, for example 15.00. Cal later parses
                    // this text as the VAT percentage.
                    txtVAT.Text = pref.First().VAT.Value.ToString("F2");
                    if (btnOk.Visible == true)
                    {
                        rtbsellerinfo.Text = pref.First().Address + "\n" + pref.First().Tel;
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

/// <summary>
/// Looks up stock by a partial barcode match and fills the product fields. This is the same flow as
/// btnFindProduct_Click and btnFindDesp_Click, with only the matched column different.
/// </summary>
private void btnBarCode_Click(object sender, EventArgs e)
        {
            try
            {
                DataClassesPOS dc = new DataClassesPOS(connString);
                // The LIKE pattern wraps the typed text in % wildcards, so an empty box matches
                // every stock row. The results are ordered by ProductCode so list positions stay
                // fixed.
                var product = (from s in dc.Stocks
                               where SqlMethods.Like(s.BarCode, "%" + txtBarCode.Text + "%")
                               orderby s.ProductCode
                               select s).ToList();

                // A single match fills the fields at once. Zero or several matches go to the
                // picker dialog.
                if (product.Count() == 1)
                {
                    txtProductCode.Text = product.First().ProductCode;
                    txtDescription.Text = product.First().Desp;
                    txtBarCode.Text = product.First().BarCode;
                    txtUnitPriceVAT.Text = product.First().SellingPrice.Value.ToString("F2");
                    txtCostPrice.Text = product.First().BuyingPrice.Value.ToString("F2");
                }
                else
                {
                    // With zero matches the picker opens empty and nothing is filled. Any product
                    // with a null SellingPrice or BuyingPrice throws on .Value and ends in the
                    // "Error" message.
                    frmSearchResult frmSr = new frmSearchResult();

                    for (int i = 0; i < product.Count(); i++)
                    {
                        // Each picker row reads "code / price / description", added in the same
                        // order as the product list.
                        frmSr.lsbList.Items.Add(product.Skip(i).First().ProductCode + " / " + product.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + product.Skip(i).First().Desp);
                    }

                    if (product.Count() > 0)
                        frmSr.lsbList.SelectedIndex = 0;

                    frmSr.ShowDialog();
                    // The picker row index is used directly as an index into product, which works
                    // because both were filled in the same order. -1, for no selection, leaves the
                    // fields unchanged.
                    int listindex = frmSr.lsbList.SelectedIndex;

                    if (listindex >= 0)
                    {
                        txtProductCode.Text = product[listindex].ProductCode;
                        txtDescription.Text = product[listindex].Desp;
                        txtBarCode.Text = product[listindex].BarCode;
                        txtUnitPriceVAT.Text = product[listindex].SellingPrice.Value.ToString("F2");
                        txtCostPrice.Text = product[listindex].BuyingPrice.Value.ToString("F2");
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        /// <summary>
        /// Same lookup and picker flow as btnBarCode_Click, but matching the typed text anywhere
        /// inside ProductCode.
        /// </summary>
        private void btnFindProduct_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataClassesPOS dc = new DataClassesPOS(connString);
                // For example, typing "12" matches the codes "A12" and "12B". That gives two
                // results, so the picker opens.
                var product = (from s in dc.Stocks
                               where SqlMethods.Like(s.ProductCode, "%" + txtProductCode.Text + "%")
                               orderby s.ProductCode
                               select s).ToList();

                if (product.Count() == 1)
                {
                    txtProductCode.Text = product.First().ProductCode;
                    txtDescription.Text = product.First().Desp;
                    txtBarCode.Text = product.First().BarCode;
                    txtUnitPriceVAT.Text = product.First().SellingPrice.Value.ToString("F2");
                    txtCostPrice.Text = product.First().BuyingPrice.Value.ToString("F2");
                }
                else
                {
                    frmSearchResult frmSr = new frmSearchResult();

                    for (int i = 0; i < product.Count(); i++)
                    {
                        frmSr.lsbList.Items.Add(product.Skip(i).First().ProductCode + " / " + product.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + product.Skip(i).First().Desp);
                    }

                    if (product.Count() > 0)
                        frmSr.lsbList.SelectedIndex = 0;

                    frmSr.ShowDialog();
                    int listindex = frmSr.lsbList.SelectedIndex;

                    if (listindex >= 0)
                    {
                        txtProductCode.Text = product[listindex].ProductCode;
                        txtDescription.Text = product[listindex].Desp;
                        txtBarCode.Text = product[listindex].BarCode;
                        txtUnitPriceVAT.Text = product[listindex].SellingPrice.Value.ToString("F2");
                        txtCostPrice.Text = product[listindex].BuyingPrice.Value.ToString("F2");
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }
        }
        /// <summary>
        /// Same lookup and picker flow as btnBarCode_Click, but matching the typed text anywhere
        /// inside the description.
        /// </summary>
        private void btnFindDesp_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataClassesPOS dc = new DataClassesPOS(connString);
                var product = (from s in dc.Stocks
                               where SqlMethods.Like(s.Desp, "%" + txtDescription.Text + "%")
                               orderby s.ProductCode
                               select s).ToList();

                if (product.Count() == 1)
                {
                    txtProductCode.Text = product.First().ProductCode;
                    txtDescription.Text = product.First().Desp;
                    txtBarCode.Text = product.First().BarCode;
                    txtUnitPriceVAT.Text = product.First().SellingPrice.Value.ToString("F2");
                    txtCostPrice.Text = product.First().BuyingPrice.Value.ToString("F2");
                }
                else
                {
                    frmSearchResult frmSr = new frmSearchResult();

                    for (int i = 0; i < product.Count(); i++)
                    {
                        frmSr.lsbList.Items.Add(product.Skip(i).First().ProductCode + " / " + product.Skip(i).First().SellingPrice.Value.ToString("F2") + " / " + product.Skip(i).First().Desp);
                    }

                    if (product.Count() > 0)
                        frmSr.lsbList.SelectedIndex = 0;

                    frmSr.ShowDialog();
                    int listindex = frmSr.lsbList.SelectedIndex;

                    if (listindex >= 0)
                    {
                        txtProductCode.Text = product[listindex].ProductCode;
                        txtDescription.Text = product[listindex].Desp;
                        txtBarCode.Text = product[listindex].BarCode;
                        txtUnitPriceVAT.Text = product[listindex].SellingPrice.Value.ToString("F2");
                        txtCostPrice.Text = product[listindex].BuyingPrice.Value.ToString("F2");
                    }
                }

            }
            catch
            {
                MessageBox.Show("Error");
            }

        }


        /// <summary>
        /// Adds the product fields as a new invoice line and recalculates the totals. This is the
        /// only path that enables btnOk for a new invoice.
        /// </summary>
        private void btnAddItem_Click(object sender, System.EventArgs e)
        {
            // A quantity of 0 adds nothing. A negative quantity is accepted and gives a negative
            // line total, which can turn the invoice into a credit note. Text that is not an
            // integer throws, and nothing here catches it.
            if (int.Parse(txtQTY.Text) != 0)
            {
                ListViewItem lstitem = new ListViewItem();

            // This placeholder number is replaced with the 1-based row position by Cal.
            lstitem.Text = "0";
            lstitem.SubItems.Add(txtProductCode.Text);
            lstitem.SubItems.Add(txtDescription.Text);
            lstitem.SubItems.Add(txtUnitPriceVAT.Text);
            lstitem.SubItems.Add(txtQTY.Text);
            lstitem.SubItems.Add(txtDiscount.Text);
            // The line total is quantity times the VAT-inclusive unit price, minus the discount on
            // the whole line. For example, 2 × 10.00 − 1.50 = 18.50.
            lstitem.SubItems.Add(((float.Parse(txtQTY.Text) * float.Parse(txtUnitPriceVAT.Text)) - float.Parse(txtDiscount.Text)).ToString("F2"));
            lsvInvoiceItems.Items.Add(lstitem);

            Cal();
            btnOk.Enabled = true;
            }
        }
        /// <summary>
        /// Recomputes every total shown on the form from the list rows. It must run after any add,
        /// delete or reload, because the printout and the save read these boxes rather than the
        /// rows.
        /// </summary>
        public void Cal()
        {
            txtTotalAmount.Text = "0.00";
            txtTotalDiscount.Text = "0.00";

            // Starting both totals at 0.00 and summing the rows again means a deleted row drops
            // out of the totals.
            for (int i = 0; i < lsvInvoiceItems.Items.Count; i++)
            {
                // The running sums are kept as two-decimal text, so each step parses the previous
                // string back into a number.
                txtTotalAmount.Text = (double.Parse(txtTotalAmount.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text)).ToString("F2");
                txtTotalDiscount.Text = (double.Parse(txtTotalDiscount.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text)).ToString("F2");

                // Renumbering here keeps the No column as 1..n after rows are deleted. btnOk_Click
                // also saves items in this order.
                lsvInvoiceItems.Items[i].Text = (i + 1).ToString();

                // Rows with any discount, positive or negative, are drawn in red.
                if (float.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text) != 0)
                {
                    lsvInvoiceItems.Items[i].ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    lsvInvoiceItems.Items[i].ForeColor = System.Drawing.Color.Black;
                }
            }

            // Prices include VAT, so VAT is taken out of the gross total. At a rate of 15 and a
            // total of 115.00, the ex-VAT amount is 115 / 1.15 = 100.00 and the VAT is 115 − 100 =
            // 15.00.
            txtVATAmount.Text = (float.Parse(txtTotalAmount.Text) - float.Parse(txtTotalAmount.Text) / (1 + float.Parse(txtVAT.Text) / 100)).ToString("F2");
            txtTotalAmountExcl.Text = (float.Parse(txtTotalAmount.Text) / (1 + float.Parse(txtVAT.Text) / 100)).ToString("F2");
            lsvitem_Background();
        }

        /// <summary>
        /// Colours the rows in alternating stripes by position. It runs after every Cal, so the
        /// pattern stays right after a row is deleted.
        /// </summary>
        private void lsvitem_Background()
        {
            for (int i = 0; i < lsvInvoiceItems.Items.Count; i++)
            {
                // Even indices, the first, third and so on, get the first colour.
                if (i % 2 == 0)
                {
                    lsvInvoiceItems.Items[i].BackColor = Color.FromArgb(141, 178, 150);
                }
                else
                {
                    lsvInvoiceItems.Items[i].BackColor = Color.FromArgb(226, 227, 174);
                }
            }
        }
        /// <summary>
        /// Saves the on-screen invoice and its lines in one SubmitChanges, then prints the original
        /// and closes the form. Any exception, including one from the number generator or from
        /// parsing, shows "Error" and keeps the form open with nothing saved.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataClassesPOS dc = new DataClassesPOS(connString);
                // Answering No leaves the form unchanged.
                DialogResult dtr = MessageBox.Show("Create", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (dtr == DialogResult.Yes)
                {
                    // The totals are read from the boxes Cal filled. TotalExVAT is the total minus
                    // the VAT box, not the text in txtTotalAmountExcl.
                    Invoice ivo = new Invoice
                    {
                        InoviceNo = GenerateInvoiceNo(),
                        InvoiceDate = dtpDate.Value,
                        VAT = float.Parse(txtVATAmount.Text),
                        CustIfo = rtbClientDetails.Text,
                        Total = float.Parse(txtTotalAmount.Text),
                        TotalExVAT = float.Parse(txtTotalAmount.Text) - float.Parse(txtVATAmount.Text),
                        TotalDiscount = float.Parse(txtTotalDiscount.Text),
                        SellerInfo = rtbsellerinfo.Text,
                        InvoiceItems = new System.Data.Linq.EntitySet<InvoiceItem>(),
                    };

                    // Items are numbered 1..n in list order, matching the No column that Cal set.
                    int i = 0;

                    foreach (ListViewItem lstitem in lsvInvoiceItems.Items)
                    {
                        i++;
                        // Each item parses the same column indices the list was built with, and
                        // links back to ivo through Invoice.
                        InvoiceItem ivoi = new InvoiceItem
                        {
                            InvoiceItemNo = i,
                            ProductCode = lstitem.SubItems[1].Text,
                            Desp = lstitem.SubItems[2].Text,
                            UnitPrice = float.Parse(lstitem.SubItems[3].Text),
                            QTY = int.Parse(lstitem.SubItems[4].Text),
                            Discount = float.Parse(lstitem.SubItems[5].Text),
                            Total = float.Parse(lstitem.SubItems[6].Text),
                            Invoice = ivo,
                        };
                        ivo.InvoiceItems.Add(ivoi);
                    }
                    // Inserting only the parent is enough, because the items reach the context
                    // through ivo.InvoiceItems. SubmitChanges then writes the invoice and all its
                    // items together.
                    dc.Invoices.InsertOnSubmit(ivo);
                    dc.SubmitChanges();
                    MessageBox.Show("Done", this.Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                    InvoiceNo = ivo.InoviceNo;
                    // InvoiceNo is set first so the printout shows the new number. The form is
                    // disposed only after the preview and print prompts close.
                    PrintInvoice("Orginal");
                    
                    // Disposing closes the form. No further entry is possible on this instance.
                    this.Dispose();
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }

        }

        /// <summary>
        /// Builds the next invoice number from the largest existing number in the same series.
        /// Invoices with a total of zero or more use the INV prefix, and negative totals use CRV.
        /// </summary>
        private string GenerateInvoiceNo()
        {
            DataClassesPOS dc = new DataClassesPOS(connString);
            string result;
            // The prefix is decided by the sign of the current on-screen total, so Cal must have
            // run first.
            if(float.Parse(txtTotalAmount.Text) >= 0)
            {
                var invoices = from s in dc.Invoices
                           where SqlMethods.Like(s.InoviceNo, "INV%")
                           orderby s.InoviceNo descending
                           select s;
                // This value is used when no invoice in the series exists yet.
                result = "INV0001";
                if (invoices.Count() > 0)
                {
                    // The first three characters are stripped and the rest parsed as an int. For
                    // example, INV0009 and INV0012 give 12. A suffix that is not a number throws
                    // FormatException, which reaches btnOk_Click's catch.
                    int i = invoices.ToList().Max(s => int.Parse(s.InoviceNo.Remove(0, 3)));
                    i++;
                    // "D4" pads to at least four digits: 13 becomes INV0013. From 10000 on the
                    // number simply grows to five digits.
                    result = "INV" + i.ToString("D4");
                }
            }
            else
            {
                // Credit notes follow the same max-plus-one rule in their own CRV series,
                // independent of the INV numbers.
                var invoices = from s in dc.Invoices
                           where SqlMethods.Like(s.InoviceNo, "CRV%")
                           orderby s.InoviceNo descending
                           select s;
                result = "CRV0001";
                if (invoices.Count() > 0)
                {
                    int i = invoices.ToList().Max(s => int.Parse(s.InoviceNo.Remove(0, 3)));
                    i++;
                    result = "CRV" + i.ToString("D4");
                }
            }

            return result;
        }

        /// <summary>
        /// Draws one printed page: the header, a table of list rows starting at linenum, and either
        /// the totals block or a page-break footer. The first page and every later one repeat the
        /// same header. The static linenum and pagenum carry state between calls, and
        /// e.HasMorePages tells the print system to call again.
        /// </summary>
        private void pd_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Every call is a new page, so the page counter is bumped here before anything is
            // drawn.
            pagenum += 1;
            // The page ends the document unless a page break below sets this to true.
            e.HasMorePages = false;

            int x = 20;             //左邊界
            int y = 40;             //上邊界
            float yPos;             //按列高度位移量
            float leftMargin = 20.0f;     // 左邊界
            float rightMargin = 45.0f;    //右邊界
            float rightborder = 780f;    //右寫入點
            int count;              //項目數量
            int linesPerPage = 0;   //產品項目數,一次顯示產品項目數
            int totalqty;           //總產品數
            float clientHeight;     //客戶資料高度
            float textX;            //字的 x 位置

            Font drawFont = new Font("Arial", 15);
            Font drawFont_header = new Font("Arial", 22, FontStyle.Bold);
            Font drawFont_cnheader = new Font("Arial", 18, FontStyle.Bold);
            Font w10font = new Font("Microsoft Sans Serif", 12);
            Font fnt = new Font("Times New Roman", 6, GraphicsUnit.Point);
            Font titlfont = new Font("Arial", 1);
            Font myFont = new Font("Courier New", 54);
            Rectangle Rectx = new Rectangle(x + 30, y, 80, 80);
            Rectangle Rectx2 = new Rectangle(10, 40, 30, 30);
            yPos = 40;
            // A row that ends at or below this y position forces a page break, unless it is the
            // last item.
            int pageBottom = 985;

            //Print HeadLine上
            textX = e.Graphics.MeasureString(Company, w10font).Width;//measure compay字符長度
            // Company names wider than 200 are wrapped word by word. Note that the width is
            // measured with w10font but the text is drawn in the larger header font, with each
            // line centred on the page.
            if (textX > 200)
            {
                string[] companyname = Company.Split(' ');
                string line = "";
                for (int k = 0; k < companyname.Length; k++)
                {
                    // The test line includes a leading space even when line is empty. A word that
                    // cannot fit is still placed alone on its own line.
                    textX = e.Graphics.MeasureString(line + " " + companyname[k], w10font).Width;//measure compay字符長度
                    if (textX < 200)
                    {
                        if (line == "")
                        {
                            line = companyname[k];
                        }
                        else
                        {
                            line = line + " " + companyname[k];
                        }
                    }
                    else
                    {
                        // When the next word overflows, the current line is printed centred, moved
                        // down 30, and the next line starts with that word.
                        e.Graphics.DrawString(line, drawFont_header, System.Drawing.Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(line, drawFont_header).Width) / 2, yPos);
                        yPos += 30;
                        line = companyname[k];
                    }
                    if (k == companyname.Length - 1)
                    {
                        e.Graphics.DrawString(line, drawFont_header, System.Drawing.Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(line, drawFont_header).Width) / 2, yPos);
                    }
                }
            }
            else
            {
                e.Graphics.DrawString(Company, drawFont_header, System.Drawing.Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(Company, drawFont_header).Width) / 2, yPos);
            }
            // RegNo and VATNo come from the preferences loaded in frmInvoice_Load and are drawn at
            // a fixed x of 250.
            e.Graphics.DrawString("Reg No: " + RegNo + " VAT No: " + VATNo, w10font, System.Drawing.Brushes.Black, 250, yPos + 50);

            // Right-aligned: its right edge sits rightMargin (45) from the page width. For an A4
            // page width of 827, the text ends at x = 782.
            e.Graphics.DrawString("Invoice No: " + InvoiceNo, w10font, System.Drawing.Brushes.Black, e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(("Invoice No: " + InvoiceNo).ToString(), w10font).Width, yPos + 30);
            e.Graphics.DrawString("Date: " + dtpDate.Value.ToString("yyyy/MM/dd"), w10font, System.Drawing.Brushes.Black, e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(("Date: " + dtpDate.Value.ToString("yyyy/MM/dd")).ToString(), w10font).Width, yPos + 50);
            // A multi-line seller block is measured as a whole, so its widest line sets the right
            // alignment of every line.
            e.Graphics.DrawString(rtbsellerinfo.Text, w10font, System.Drawing.Brushes.Black, e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(rtbsellerinfo.Text, w10font).Width, yPos + 70);
            e.Graphics.DrawString(rtbClientDetails.Text, w10font, System.Drawing.Brushes.Black, leftMargin, yPos + 70);
            clientHeight = e.Graphics.MeasureString(rtbClientDetails.Text, w10font).Height;

            // A negative grand total is titled as a credit note, matching the CRV series in
            // GenerateInvoiceNo.
            if (float.Parse(txtTotalAmount.Text) < 0)
            {
                e.Graphics.DrawString("CREDIT NOTE", drawFont_cnheader, System.Drawing.Brushes.Black, 320, yPos + 85);
            }
            else
            {
                e.Graphics.DrawString("TAX INVOICE", drawFont_cnheader, System.Drawing.Brushes.Black, 320, yPos + 85);
            }

            // printHead is the label set by PrintInvoice, "Orginal" or "Re-Print".
            e.Graphics.DrawString(printHead, drawFont, System.Drawing.Brushes.Black, 360, yPos + 110);
            // The table starts below whichever is lower, the client block or the fixed header.
            // With yPos at 40, a client block 100 high gives 100 + 40 + 90 = 230. Anything up to
            // 80 high gives 40 + 150 = 190.
            if ((clientHeight + yPos + 70) > (yPos + 150))
            {
                yPos = clientHeight + yPos + 90;
            }
            else
            {
                yPos += 150;
            }
            //Print Title
            e.Graphics.DrawString("No.", w10font, System.Drawing.Brushes.Black, leftMargin, yPos);
            e.Graphics.DrawString("Code", w10font, System.Drawing.Brushes.Black, 65, yPos);
            e.Graphics.DrawString("Description", w10font, System.Drawing.Brushes.Black, 300, yPos);
            e.Graphics.DrawString("QTY", w10font, System.Drawing.Brushes.Black, 555, yPos);
            e.Graphics.DrawString("Price", w10font, System.Drawing.Brushes.Black, 620, yPos);
            e.Graphics.DrawString("Total", w10font, System.Drawing.Brushes.Black, 700, yPos);
            //Print Header line
            Pen blackPen = new Pen(Color.Black, 1);
            // Draws the outer box and column dividers of the title row. The x values 50, 150, 550,
            // 600 and 680 are the same ones used for every item row below.
            e.Graphics.DrawLine(blackPen, leftMargin, yPos - 5, rightborder, yPos - 5);//x1,y1,x2,y1
            e.Graphics.DrawLine(blackPen, leftMargin, yPos + 20, rightborder, yPos + 20);//x1,y2,x2,y2
            e.Graphics.DrawLine(blackPen, leftMargin, yPos - 5, leftMargin, yPos + 20);//x1,y1,x1,y2
            e.Graphics.DrawLine(blackPen, rightborder, yPos - 5, rightborder, yPos + 20);//x2y1,x2y2
            e.Graphics.DrawLine(blackPen, 50, yPos - 5, 50, yPos + 20);
            e.Graphics.DrawLine(blackPen, 150, yPos - 5, 150, yPos + 20);
            e.Graphics.DrawLine(blackPen, 550, yPos - 5, 550, yPos + 20);
            e.Graphics.DrawLine(blackPen, 600, yPos - 5, 600, yPos + 20);
            e.Graphics.DrawLine(blackPen, 680, yPos - 5, 680, yPos + 20);

            //Print Body
            yPos += 25;
            totalqty = 0;
            count = ++linesPerPage;

            float qtyX;
            qtyX = 400;
            // The loop starts at linenum, so a second page continues with the first item not yet
            // printed.
            int totalnItem = lsvInvoiceItems.Items.Count;
            for (int Counter = linenum; Counter < totalnItem; Counter++)
            {
                // After a page break sets HasMorePages, the remaining iterations do nothing. The
                // rest of the items wait for the next PrintPage call.
                if (e.HasMorePages == false) 
                {
                    // rowTop remembers where the row began. A wrapped description moves yPos down,
                    // and the other columns are centred between rowTop and the final yPos.
                    float rowTop = yPos;

                    //判斷Description是否分行
                    textX = e.Graphics.MeasureString(lsvInvoiceItems.Items[Counter].SubItems[2].Text.ToString(), w10font).Width;
                    if (textX > 100)
                    {
                        string[] description = lsvInvoiceItems.Items[Counter].SubItems[2].Text.Split(' ');
                        string line = "";
                        for (int k = 0; k < description.Length; k++)
                        {
                            textX = e.Graphics.MeasureString(line + " " + description[k], w10font).Width;
                            // Words are added while the line stays under 400 wide. The first word
                            // that would overflow flushes the line and starts the next one.
                            if (textX < qtyX)
                            {
                                if (line == "")
                                {
                                    line = description[k];
                                }
                                else
                                {
                                    line = line + " " + description[k];
                                }
                            }
                            else
                            {
                                e.Graphics.DrawString(line, w10font, System.Drawing.Brushes.Black, 160, yPos);
                                yPos += 25;
                                line = description[k];
                            }
                            if (k == description.Length - 1)
                            {
                                e.Graphics.DrawString(line, w10font, System.Drawing.Brushes.Black, 160, yPos);
                            }
                        }
                    }
                    else
                    {
                        e.Graphics.DrawString(lsvInvoiceItems.Items[Counter].SubItems[2].Text, w10font, System.Drawing.Brushes.Black, 160, yPos);
                    }
                    //項數
                    textX = e.PageBounds.Width - 735 - rightMargin - e.Graphics.MeasureString(lsvInvoiceItems.Items[Counter].SubItems[0].Text.ToString(), w10font).Width;
                    // The No column is right-aligned to a fixed offset from the page width, about
                    // x 47 on an A4 width of 827. It sits at the vertical middle of the row.
                    e.Graphics.DrawString(lsvInvoiceItems.Items[Counter].SubItems[0].Text, w10font, System.Drawing.Brushes.Black, textX, (yPos + rowTop) / 2);
                    //顯示瓶數
                    textX = e.PageBounds.Width - rightMargin - 190 - e.Graphics.MeasureString(lsvInvoiceItems.Items[Counter].SubItems[4].Text.ToString(), w10font).Width;
                    e.Graphics.DrawString(lsvInvoiceItems.Items[Counter].SubItems[4].Text, w10font, System.Drawing.Brushes.Black, textX, (yPos + rowTop) / 2);
                    //顯示單價
                    textX = e.PageBounds.Width - rightMargin - 100 - e.Graphics.MeasureString(lsvInvoiceItems.Items[Counter].SubItems[3].Text.ToString(), w10font).Width;
                    e.Graphics.DrawString(lsvInvoiceItems.Items[Counter].SubItems[3].Text, w10font, System.Drawing.Brushes.Black, textX, (yPos + rowTop) / 2);
                    //顯示小計
                    textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(double.Parse(lsvInvoiceItems.Items[Counter].SubItems[6].Text).ToString("F2"), w10font).Width;
                    // The line total is parsed and formatted again with two decimals, then
                    // right-aligned to the page margin like the header fields.
                    e.Graphics.DrawString(double.Parse(lsvInvoiceItems.Items[Counter].SubItems[6].Text).ToString("F2"), w10font, System.Drawing.Brushes.Black, textX, (yPos + rowTop) / 2);

                    //產品編號+
                    string codeText = lsvInvoiceItems.Items[Counter].SubItems[1].Text;//令codeText=product code
                    SizeF measuretext = e.Graphics.MeasureString(codeText, w10font);//mearsure product code in string
                    if (measuretext.Width > 100)
                    {
                        // Codes wider than 100 are cut in proportion to the width. For example, a
                        // 15-character code 150 wide gives (int)(100 / 150 × 15) = 10, so the
                        // first 9 characters plus ".." are printed.
                        int stringlength = (int)(100.0f / measuretext.Width * codeText.Length);//定位顯示在list string長度(ApproximateMaximumStringLength)
                        if (stringlength < codeText.Length)
                        {
                            codeText = codeText.Substring(0, stringlength - 1) + "..";
                        }
                    }
                    e.Graphics.DrawString(codeText, w10font, System.Drawing.Brushes.Black, 55, (yPos + rowTop) / 2);

                    // The row box runs from 5 above rowTop to 20 below the final yPos, so a
                    // wrapped description gets one tall cell.
                    e.Graphics.DrawLine(blackPen, leftMargin, rowTop - 5, rightborder, rowTop - 5);//x1,y1,x2,y1
                    e.Graphics.DrawLine(blackPen, leftMargin, yPos + 20, rightborder, yPos + 20);//x1,y2,x2,y2
                    e.Graphics.DrawLine(blackPen, leftMargin, rowTop - 5, leftMargin, yPos + 20);//x1,y1,x1,y2
                    e.Graphics.DrawLine(blackPen, rightborder, rowTop - 5, rightborder, yPos + 20);//x2y1,x2y2
                    e.Graphics.DrawLine(blackPen, 50, rowTop - 5, 50, yPos + 20);
                    e.Graphics.DrawLine(blackPen, 150, rowTop - 5, 150, yPos + 20);
                    e.Graphics.DrawLine(blackPen, 550, rowTop - 5, 550, yPos + 20);
                    e.Graphics.DrawLine(blackPen, 600, rowTop - 5, 600, yPos + 20);
                    e.Graphics.DrawLine(blackPen, 680, rowTop - 5, 680, yPos + 20);

                    yPos += 25;
                    // The quantity sum covers only rows printed on this page, because totalqty is
                    // reset to 0 at the start of every page.
                    totalqty += int.Parse(lsvInvoiceItems.Items[Counter].SubItems[4].Text);

                    // The last item is checked before the page-bottom test. The totals then print
                    // on this page even when the row crossed pageBottom.
                    if (Counter == totalnItem - 1 & e.HasMorePages == false) //最後一行，列印合計
                    {
                        // The totals block goes at a fixed y of 1010, below pageBottom, whatever
                        // the height of the rows.
                        yPos = 1010;
                        //顯示總數量
                        e.Graphics.DrawString("Total Item: " + totalqty.ToString(), w10font, System.Drawing.Brushes.Black, 400, yPos);
                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(txtTotalAmountExcl.Text.ToString(), w10font).Width;
                        e.Graphics.DrawString("Amount", w10font, System.Drawing.Brushes.Black, 620, yPos);
                        e.Graphics.DrawString(txtTotalAmountExcl.Text, w10font, System.Drawing.Brushes.Black, textX, yPos);
                        yPos += 20;
                        // The printed VAT is the total minus the ex-VAT box. For a total of 115.00
                        // and an ex-VAT amount of 100.00, that is 15.00.
                        float vatAmount = float.Parse(txtTotalAmount.Text) - float.Parse(txtTotalAmountExcl.Text);
                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(txtTotalAmountExcl.Text.ToString(), w10font).Width;
                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(vatAmount.ToString("F2"), w10font).Width;
                        e.Graphics.DrawString("VAT", w10font, System.Drawing.Brushes.Black, 620, yPos);
                        e.Graphics.DrawString(vatAmount.ToString("F2"), w10font, System.Drawing.Brushes.Black, textX, yPos);
                        yPos += 20;
                        //顯示總金額
                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(txtTotalAmount.Text.ToString(), w10font).Width;
                        e.Graphics.DrawString("Total: R", w10font, System.Drawing.Brushes.Black, 620, yPos);
                        e.Graphics.DrawString("Total Discount: R" + txtTotalDiscount.Text, w10font, System.Drawing.Brushes.Black, 400, yPos);
                        e.Graphics.DrawString(txtTotalAmount.Text, w10font, System.Drawing.Brushes.Black, textX, yPos);

                        e.Graphics.DrawString("Signature:", drawFont, System.Drawing.Brushes.Black, leftMargin, yPos + 25);
                        e.Graphics.DrawLine(blackPen, 120, yPos + 45, 300, yPos + 45);

                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(DateTime.Now.ToString("yyyyMMddHHmmss"), w10font).Width;
                        e.Graphics.DrawString(DateTime.Now.ToString("yyyyMMddHHmmss"), w10font, System.Drawing.Brushes.Black, textX, yPos + 30);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), w10font, System.Drawing.Brushes.Black, 450, yPos + 30);
                        // Resetting both statics lets the next preview or print of this or any
                        // other invoice start at item 0 and page 1.
                        linenum = 0;
                        pagenum = 0;
                    }
                    else if (yPos >= pageBottom)
                    {
                        // The page-break footer uses a fixed y of 1050 and prints no totals, only
                        // the signature line, a timestamp and the page number.
                        yPos = 1050;
                        e.Graphics.DrawString("Signature:", drawFont, System.Drawing.Brushes.Black, leftMargin, yPos + 25);
                        e.Graphics.DrawLine(blackPen, 120, yPos + 45, 300, yPos + 45);

                        textX = e.PageBounds.Width - rightMargin - e.Graphics.MeasureString(DateTime.Now.ToString("yyyyMMddHHmmss"), w10font).Width;
                        e.Graphics.DrawString(DateTime.Now.ToString("yyyyMMddHHmmss"), w10font, System.Drawing.Brushes.Black, textX, yPos + 30);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), w10font, System.Drawing.Brushes.Black, 450, yPos + 30);
                        // Ask for another page and record where it must start. Because of the
                        // guard at the top of the loop, nothing else is drawn on this page.
                        e.HasMorePages = true;
                        linenum = Counter + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Loads a saved invoice and its items back onto the form and reprints it. On a new-invoice
        /// form it asks for the number. Once a saved invoice is shown, it reuses InvoiceNo.
        /// </summary>
        private void btnPrint_Click(object sender, System.EventArgs e)
        {
            string Inputinvsearch = "";

            // OK is visible only for a new invoice that is being entered, so then the number must
            // be typed in.
            if ((btnOk.Visible == true))
            {
                Inputinvsearch = Microsoft.VisualBasic.Interaction.InputBox("Invoice", "Invoice No : ", "", -1, -1);
            }
            else
            {
                Inputinvsearch = InvoiceNo;
            }

            // The InputBox returns an empty string when cancelled, so both a cancel and a blank
            // entry end here.
            if (Inputinvsearch == "")
            {
                MessageBox.Show("Cancelled");
            }
            else
            {
                try
                {
                    DataClassesPOS dc = new DataClassesPOS(connString);
                    // The match on invoice number is exact, unlike the LIKE searches used for
                    // products.
                    var inv = (from s in dc.Invoices
                               where s.InoviceNo == Inputinvsearch
                               orderby s.InvoiceID
                               select s).ToList();

                    // inv.First() runs before the count check below. A number with no match throws
                    // here and shows "Error" instead of silently doing nothing.
                    var inv_item = (from s in dc.InvoiceItems
                                    where s.InoviceID == inv.First().InvoiceID
                                    orderby s.InoviceID
                                    select s).ToList();

                    // Nothing is loaded unless exactly one invoice has that number.
                    if (inv.Count == 1)
                    {
                        lsvInvoiceItems.Items.Clear();
                        foreach (InvoiceItem iv in inv_item)
                        {
                            ListViewItem lstitem = new ListViewItem();

                            lstitem.Text = "0";
                            lstitem.SubItems.Add(iv.ProductCode);
                            lstitem.SubItems.Add(iv.Desp);
                            lstitem.SubItems.Add(iv.UnitPrice.Value.ToString("F2"));
                            lstitem.SubItems.Add(iv.QTY.Value.ToString());
                            lstitem.SubItems.Add(iv.Discount.Value.ToString("F2"));
                            // The line total is recomputed as quantity × unit price − discount
                            // rather than read from the stored item total.
                            lstitem.SubItems.Add(((iv.QTY.Value * iv.UnitPrice.Value) - iv.Discount.Value).ToString("F2"));

                            lsvInvoiceItems.Items.Add(lstitem);
                        }

                        // Hiding OK puts the form into view mode: btnOk_Click can no longer save,
                        // and later Print clicks reuse InvoiceNo without asking.
                        btnOk.Visible = false;
                        // Totals and VAT are recomputed from the reloaded rows at the current
                        // txtVAT rate, not read from the stored invoice.
                        Cal();
                        dtpDate.Value = inv.First().InvoiceDate.Value;
                        rtbClientDetails.Text = inv.First().CustIfo;
                        rtbsellerinfo.Text = inv.First().SellerInfo;
                        InvoiceNo = inv.First().InoviceNo;
                        PrintInvoice("Re-Print");
                    }

                }
                catch
                {
                    MessageBox.Show("Error");
                }
            }
        }

        /// <summary>
        /// Shared by save and reprint: it sets the heading label, shows an optional preview, then
        /// asks before the real print. The preview and the print each run through all of
        /// pd_PrintPage, and the static counters reset between them on the last page.
        /// </summary>
        private void PrintInvoice(String input)//被引用的code
        {
            // printHead must be set before any page is rendered, because pd_PrintPage draws it in
            // the header.
            printHead = input;
            // With no A4.txt file found, printername is null here.
            pdPrintInvoice.PrinterSettings.PrinterName = printername;
            ppdInvoice.Document = pdPrintInvoice;
            // PreviewHide is public, so the code that opens the form can turn the preview off. The
            // print question is asked either way.
            if (PreviewHide == false)
            {
                ppdInvoice.ShowDialog();
            }
            // Answering No ends here. For a new invoice the record has already been saved by then.
            DialogResult result = MessageBox.Show("Do you want to print " + input + " invoice?", this.Text, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                prdInvoice.Document = pdPrintInvoice;
                prdInvoice.AllowSelection = true;
                prdInvoice.AllowPrintToFile = true;
                prdInvoice.AllowSomePages = true;
                prdInvoice.ShowNetwork = true;
                // The document prints only if the user confirms the print dialog. Cancelling it
                // leaves the saved invoice unprinted.
                if (prdInvoice.ShowDialog() == DialogResult.OK)
                {
                    prdInvoice.Document.PrintController = new PagePrintController();
                    prdInvoice.Document.Print();
                }
            }
        }
        /// <summary>
        /// Pressing Enter in the barcode box runs the same lookup as the Find button. The key event
        /// is passed on as both sender and args, and the handler does not use either.
        /// </summary>
        private void txtBarCode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                //需執行的程序
                btnBarCode_Click(e, e);

            }
        }

        /// <summary>
        /// Pressing Enter in the product code box runs the product code search.
        /// </summary>
        private void txtProductCode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                //需執行的程序
                btnFindProduct_Click(e, e);
            }
        }

        /// <summary>
        /// Pressing Enter in the description box runs the description search.
        /// </summary>
        private void txtDesp_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                //需執行的程序
                btnFindDesp_Click(e, e);
            }
        }
        /// <summary>
        /// On leaving the box the price is rewritten with two decimals, for example "12.5" becomes
        /// "12.50". Text that does not parse resets to 0.00, so btnAddItem_Click can parse it.
        /// </summary>
        private void txtUnitPrice_Leave(object sender, System.EventArgs e)
        {
            //check the format double money
            try
            {
                txtUnitPriceVAT.Text = double.Parse(txtUnitPriceVAT.Text).ToString("F2");
            }
            catch
            {
                txtUnitPriceVAT.Text = "0.00";
            }
        }
        /// <summary>
        /// Discounts are normalised the same way, and text that does not parse becomes 0.00.
        /// </summary>
        private void txtDiscount_Leave(object sender, System.EventArgs e)
        {
            //check the format double money
            try
            {
                txtDiscount.Text = double.Parse(txtDiscount.Text).ToString("F2");
            }
            catch
            {
                txtDiscount.Text = "0.00";
            }
        }
        /// <summary>
        /// The quantity is reparsed as an int when leaving the box, for example "007" becomes "7".
        /// Text that does not parse, such as "1.5", reverts to 1.
        /// </summary>
        private void txtQTY_Leave(object sender, System.EventArgs e)
        {
            //check the format int
            try
            {
                txtQTY.Text = int.Parse(txtQTY.Text).ToString();
            }
            catch
            {
                txtQTY.Text = "1";
            }
        }

        /// <summary>
        /// Runs on any key pressed while exactly one row is selected. Only the Delete key removes
        /// the row, but Cal runs for every key.
        /// </summary>
        private void lsvitem_Delete(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // MultiSelect is off, so at most one row can be selected. With none selected, key
            // presses are ignored.
            if (lsvInvoiceItems.SelectedItems.Count == 1)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    lsvInvoiceItems.SelectedItems[0].Remove();   
                }

                // Once the last row is gone, saving is disabled until btnAddItem_Click adds a row.
                if (lsvInvoiceItems.Items.Count == 0)
                {
                    btnOk.Enabled = false;
                }
                
                // Recalculating after a removal renumbers the rows, fixes the totals and redoes
                // the row stripes.
                Cal();
            }
            
        }
    }
}
