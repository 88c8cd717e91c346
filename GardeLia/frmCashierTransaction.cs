/*
 * Shows cashier detail records for a chosen date range in a list, totals them, and turns the list
 * into printed reports, page images and a PDF. The Go button fills the list from the database
 * through DataClassesPOS or from the local XML store. Cal then recomputes every total from the
 * list's text, not from the records. All report renderers read rows back out of the ListView by
 * sub-item index, so the designer's column order acts as a contract. Multi-page output keeps its
 * progress in static fields shared by the renderers. The context-menu edits write straight to the
 * database and then rerun the search.
 */
using LorsaRio;
using Microsoft.VisualBasic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace GardeLia
{
    /// <summary>
    /// Callers set the public fields before the form loads. Load reads filepath, Password, login,
    /// username, internat and VAT, and the search reads onlinemode and connString.
    /// </summary>
    public class frmCashierTransaction : Form
    {

        internal Label Label2;
        internal Label Label1;
        internal TextBox txtTotalQTY;
        internal TextBox txtTotalAmount;
        internal Label lblVAT;
        internal TextBox txtVAT;
        /// <summary>
        /// Holds one row per record. Sub-item 0 is the date as yyyy/MM/dd, 1 the product code, 2
        /// the description, 3 the unit price, 4 the quantity, 5 the discount, 6 the line total and
        /// 7 the Dr/Cr label. Every total and every report reads these indices.
        /// </summary>
        internal ListView lsvInvoiceItems;
        internal ColumnHeader ColumnHeader1;
        internal ColumnHeader ColumnHeader6;
        internal ColumnHeader ColumnHeader2;
        internal ColumnHeader ColumnHeader4;
        internal ColumnHeader ColumnHeader3;
        internal ColumnHeader ColumnHeader5;
        internal ColumnHeader ColumnHeader8;
        internal Button btnPrint;
        private ColumnHeader columnHeader7;
        internal Label label3;
        internal TextBox txtTotalVAT;
        internal Label label4;
        internal TextBox txtTotalDiscount;
        internal Label label5;
        internal DateTimePicker dtpTo;
        internal Label label6;
        internal DateTimePicker dtpFrom;
        internal Button btnGo;
        private ContextMenuStrip ctmMenu;
        private ToolStripMenuItem ctmEditDate;
        private ToolStripMenuItem ctmEditAmount;
        private ToolStripMenuItem ctmDelete;
        /// <summary>
        /// Company is printed as the centered report title. It is wrapped word by word onto several
        /// lines when its measured width passes the wrap limit.
        /// </summary>
        public string Company = "";
        public string RegNo = "";
        public string VATNo = "";
        /// <summary>
        /// A percentage held as text. Load parses it with float.Parse and shows it in txtVAT with
        /// two decimals. A value that does not parse leaves txtVAT at its designer default of 0.00.
        /// </summary>
        public string VAT = "0";
        public string Address = "";
        public string Tel = "";
        private IContainer components;
        private PrintDocument printDocument1;
        private PrintPreviewDialog printPreviewDialog1;
        private PrintDialog printDialog1;
        /// <summary>
        /// Printer name applied to printDocument2 before its default paper size is read, so the
        /// page images are sized to that printer's paper.
        /// </summary>
        public string A4Printer;
        /// <summary>
        /// Page counter shared by pd_PrintPage, pd_PrintDailyList and pdf_PrintDailyList. It
        /// restarts at 1 whenever linenum is 0 and is set back to 0 after the last row is drawn.
        /// </summary>
        private static int pagenum;
        private Button button1;
        private GroupBox groupBox1;
        /// <summary>
        /// Index of the first list row for the next page, where 0 means a fresh report. A renderer
        /// that stops at its page limit stores the row after the last one drawn, and the final page
        /// resets it to 0. Because the value is shared, only one of the three renderers can be
        /// part-way through a report at a time.
        /// </summary>
        private static int linenum;
        /// <summary>
        /// Plays the same role as linenum but only for DrawDailyReport, which never resets it.
        /// SaveAllPagesAsImages sets it to 0 before rendering the first page.
        /// </summary>
        private static int lineStart;
        /// <summary>
        /// Page number that SavePreviewAsImage passes to DrawDailyReport.
        /// </summary>
        int pgNo = 0;
        int TotalPage = 0;
        /// <summary>
        /// When true, PrintInvoice skips the on-screen preview and goes straight to asking about
        /// the history printout.
        /// </summary>
        public bool PreviewHide;
        /// <summary>
        /// Connection string for every DataClassesPOS context. The search uses it only in online
        /// mode, but the date, amount and delete menu actions always use it.
        /// </summary>
        public string connString;
        public string username;
        /// <summary>
        /// Password and filepath are passed to XmlData_CashierDetail in Load. If opening the store
        /// fails, the form disposes itself.
        /// </summary>
        public string Password;
        public string filepath;
        /// <summary>
        /// Selects the data source for the Go search: the database when true, the local XML store
        /// when false.
        /// </summary>
        public bool onlinemode;
        /// <summary>
        /// Colors txtNetwork green when true and red when false. Together with login, it also
        /// selects the database branch in Load.
        /// </summary>
        public bool internat;
        public bool login;
        public TextBox txtNetwork;
        private Button btnPDF;
        private PrintDocument printDocument2;
        private Button btnPreview;
        private PrintDocument printMock;
        private Label label7;
        public TextBox txtusername;
        /// <summary>
        /// Local store opened in Load and queried by date range when onlinemode is false.
        /// </summary>
        private XmlData_CashierDetail xmlData_CashierDetail;

        public frmCashierTransaction()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The order in which columns are added to lsvInvoiceItems fixes the
        /// sub-item indices that Cal, the renderers and the menu handlers read, so reordering
        /// columns changes what every report prints. It also wires printDocument1 to pd_PrintPage,
        /// printDocument2 to pd_PrintDailyList, and mouse clicks on the list to ctmMenu_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCashierTransaction));
            this.Label2 = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.txtTotalQTY = new System.Windows.Forms.TextBox();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
            this.lblVAT = new System.Windows.Forms.Label();
            this.txtVAT = new System.Windows.Forms.TextBox();
            this.lsvInvoiceItems = new System.Windows.Forms.ListView();
            this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.ctmMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctmEditDate = new System.Windows.Forms.ToolStripMenuItem();
            this.ctmEditAmount = new System.Windows.Forms.ToolStripMenuItem();
            this.ctmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrint = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtTotalVAT = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtTotalDiscount = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.btnGo = new System.Windows.Forms.Button();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnPDF = new System.Windows.Forms.Button();
            this.txtNetwork = new System.Windows.Forms.TextBox();
            this.printDocument2 = new System.Drawing.Printing.PrintDocument();
            this.printMock = new System.Drawing.Printing.PrintDocument();
            this.label7 = new System.Windows.Forms.Label();
            this.txtusername = new System.Windows.Forms.TextBox();
            this.ctmMenu.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(519, 641);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(113, 26);
            this.Label2.TabIndex = 111;
            this.Label2.Text = "Total Amount";
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(542, 609);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(80, 19);
            this.Label1.TabIndex = 110;
            this.Label1.Text = "Total QTY";
            // 
            // txtTotalQTY
            // 
            this.txtTotalQTY.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtTotalQTY.Location = new System.Drawing.Point(638, 609);
            this.txtTotalQTY.Name = "txtTotalQTY";
            this.txtTotalQTY.ReadOnly = true;
            this.txtTotalQTY.Size = new System.Drawing.Size(104, 26);
            this.txtTotalQTY.TabIndex = 106;
            this.txtTotalQTY.TabStop = false;
            this.txtTotalQTY.Text = "0";
            this.txtTotalQTY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtTotalAmount
            // 
            this.txtTotalAmount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtTotalAmount.Location = new System.Drawing.Point(638, 641);
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.ReadOnly = true;
            this.txtTotalAmount.Size = new System.Drawing.Size(104, 26);
            this.txtTotalAmount.TabIndex = 105;
            this.txtTotalAmount.TabStop = false;
            this.txtTotalAmount.Text = "0.00";
            this.txtTotalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblVAT
            // 
            this.lblVAT.Location = new System.Drawing.Point(830, 12);
            this.lblVAT.Name = "lblVAT";
            this.lblVAT.Size = new System.Drawing.Size(72, 20);
            this.lblVAT.TabIndex = 90;
            this.lblVAT.Text = "VAT (%)";
            // 
            // txtVAT
            // 
            this.txtVAT.Location = new System.Drawing.Point(908, 12);
            this.txtVAT.Name = "txtVAT";
            this.txtVAT.ReadOnly = true;
            this.txtVAT.Size = new System.Drawing.Size(72, 26);
            this.txtVAT.TabIndex = 89;
            this.txtVAT.TabStop = false;
            this.txtVAT.Text = "0.00";
            this.txtVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
            this.ColumnHeader5,
            this.ColumnHeader8});
            this.lsvInvoiceItems.ContextMenuStrip = this.ctmMenu;
            this.lsvInvoiceItems.FullRowSelect = true;
            this.lsvInvoiceItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvInvoiceItems.HideSelection = false;
            this.lsvInvoiceItems.Location = new System.Drawing.Point(28, 201);
            this.lsvInvoiceItems.MultiSelect = false;
            this.lsvInvoiceItems.Name = "lsvInvoiceItems";
            this.lsvInvoiceItems.Size = new System.Drawing.Size(960, 400);
            this.lsvInvoiceItems.TabIndex = 104;
            this.lsvInvoiceItems.TabStop = false;
            this.lsvInvoiceItems.UseCompatibleStateImageBehavior = false;
            this.lsvInvoiceItems.View = System.Windows.Forms.View.Details;
            this.lsvInvoiceItems.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ctmMenu_Click);
            // 
            // ColumnHeader1
            // 
            this.ColumnHeader1.Text = "Date";
            this.ColumnHeader1.Width = 105;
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
            // ColumnHeader8
            // 
            this.ColumnHeader8.Text = "Dr/Cr";
            this.ColumnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ColumnHeader8.Width = 82;
            // 
            // ctmMenu
            // 
            this.ctmMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctmEditDate,
            this.ctmEditAmount,
            this.ctmDelete});
            this.ctmMenu.Name = "ctmMenu";
            this.ctmMenu.Size = new System.Drawing.Size(142, 70);
            // 
            // ctmEditDate
            // 
            this.ctmEditDate.Name = "ctmEditDate";
            this.ctmEditDate.Size = new System.Drawing.Size(141, 22);
            this.ctmEditDate.Text = "Edit Date";
            this.ctmEditDate.Click += new System.EventHandler(this.ctmEditDate_Click);
            // 
            // ctmEditAmount
            // 
            this.ctmEditAmount.Name = "ctmEditAmount";
            this.ctmEditAmount.Size = new System.Drawing.Size(141, 22);
            this.ctmEditAmount.Text = "Edit Amount";
            this.ctmEditAmount.Click += new System.EventHandler(this.ctmEditAmount_Click);
            // 
            // ctmDelete
            // 
            this.ctmDelete.Name = "ctmDelete";
            this.ctmDelete.Size = new System.Drawing.Size(141, 22);
            this.ctmDelete.Text = "Delete";
            this.ctmDelete.Click += new System.EventHandler(this.ctmDelete_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Enabled = false;
            this.btnPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrint.Location = new System.Drawing.Point(231, 83);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(88, 31);
            this.btnPrint.TabIndex = 108;
            this.btnPrint.TabStop = false;
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(266, 609);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 19);
            this.label3.TabIndex = 113;
            this.label3.Text = "Total VAT";
            // 
            // txtTotalVAT
            // 
            this.txtTotalVAT.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtTotalVAT.Location = new System.Drawing.Point(362, 609);
            this.txtTotalVAT.Name = "txtTotalVAT";
            this.txtTotalVAT.ReadOnly = true;
            this.txtTotalVAT.Size = new System.Drawing.Size(104, 26);
            this.txtTotalVAT.TabIndex = 112;
            this.txtTotalVAT.TabStop = false;
            this.txtTotalVAT.Text = "0.00";
            this.txtTotalVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(228, 641);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(128, 22);
            this.label4.TabIndex = 115;
            this.label4.Text = "Total Discount";
            // 
            // txtTotalDiscount
            // 
            this.txtTotalDiscount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.txtTotalDiscount.Location = new System.Drawing.Point(362, 641);
            this.txtTotalDiscount.Name = "txtTotalDiscount";
            this.txtTotalDiscount.ReadOnly = true;
            this.txtTotalDiscount.Size = new System.Drawing.Size(104, 26);
            this.txtTotalDiscount.TabIndex = 114;
            this.txtTotalDiscount.TabStop = false;
            this.txtTotalDiscount.Text = "0.00";
            this.txtTotalDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(213, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 19);
            this.label5.TabIndex = 120;
            this.label5.Text = "To";
            // 
            // dtpTo
            // 
            this.dtpTo.CustomFormat = "yyyy/MM/dd";
            this.dtpTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTo.Location = new System.Drawing.Point(259, 25);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.Size = new System.Drawing.Size(104, 26);
            this.dtpTo.TabIndex = 119;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(31, 30);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 26);
            this.label6.TabIndex = 118;
            this.label6.Text = "From";
            // 
            // dtpFrom
            // 
            this.dtpFrom.CustomFormat = "yyyy/MM/dd";
            this.dtpFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpFrom.Location = new System.Drawing.Point(94, 25);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.Size = new System.Drawing.Size(104, 26);
            this.dtpFrom.TabIndex = 117;
            // 
            // btnGo
            // 
            this.btnGo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGo.Location = new System.Drawing.Point(429, 25);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(93, 26);
            this.btnGo.TabIndex = 121;
            this.btnGo.TabStop = false;
            this.btnGo.Text = "Go";
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintPage);
            // 
            // printPreviewDialog1
            // 
            this.printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
            this.printPreviewDialog1.Enabled = true;
            this.printPreviewDialog1.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog1.Icon")));
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            this.printPreviewDialog1.Visible = false;
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            this.printDialog1.UseEXDialog = true;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(892, 647);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(88, 35);
            this.button1.TabIndex = 123;
            this.button1.Text = "Add 100";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnPrint);
            this.groupBox1.Controls.Add(this.btnPreview);
            this.groupBox1.Controls.Add(this.btnPDF);
            this.groupBox1.Controls.Add(this.btnGo);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.dtpTo);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.dtpFrom);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.groupBox1.Location = new System.Drawing.Point(28, 46);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(604, 130);
            this.groupBox1.TabIndex = 124;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Daily Clearing";
            // 
            // btnPreview
            // 
            this.btnPreview.Location = new System.Drawing.Point(429, 83);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(93, 31);
            this.btnPreview.TabIndex = 127;
            this.btnPreview.Text = "Preview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnPDF
            // 
            this.btnPDF.Location = new System.Drawing.Point(325, 83);
            this.btnPDF.Name = "btnPDF";
            this.btnPDF.Size = new System.Drawing.Size(98, 31);
            this.btnPDF.TabIndex = 126;
            this.btnPDF.Text = "PDF";
            this.btnPDF.UseVisualStyleBackColor = true;
            this.btnPDF.Click += new System.EventHandler(this.btnPDF_Click);
            // 
            // txtNetwork
            // 
            this.txtNetwork.Location = new System.Drawing.Point(207, 9);
            this.txtNetwork.Name = "txtNetwork";
            this.txtNetwork.ReadOnly = true;
            this.txtNetwork.Size = new System.Drawing.Size(74, 26);
            this.txtNetwork.TabIndex = 125;
            this.txtNetwork.Text = "Network";
            this.txtNetwork.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // printDocument2
            // 
            this.printDocument2.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pd_PrintDailyList);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(30, 12);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 20);
            this.label7.TabIndex = 150;
            this.label7.Text = "Login :";
            // 
            // txtusername
            // 
            this.txtusername.Location = new System.Drawing.Point(92, 9);
            this.txtusername.Name = "txtusername";
            this.txtusername.ReadOnly = true;
            this.txtusername.Size = new System.Drawing.Size(100, 26);
            this.txtusername.TabIndex = 149;
            // 
            // frmCashierTransaction
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.ClientSize = new System.Drawing.Size(1016, 694);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtusername);
            this.Controls.Add(this.txtNetwork);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtTotalDiscount);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtTotalVAT);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.lblVAT);
            this.Controls.Add(this.txtTotalQTY);
            this.Controls.Add(this.txtVAT);
            this.Controls.Add(this.txtTotalAmount);
            this.Controls.Add(this.lsvInvoiceItems);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "frmCashierTransaction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " ";
            this.Load += new System.EventHandler(this.frmCashierTransaction_Load);
            this.ctmMenu.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Prepares the form. It clears the list, opens the local store, shows the login name and
        /// network state, sets both date pickers to today and formats the VAT rate.
        /// </summary>
        private void frmCashierTransaction_Load(object sender, EventArgs e)
        {

            lsvInvoiceItems.Items.Clear();
            try
            {
                // Opening the local store can throw. In that case the form is disposed and the
                // rest of Load is skipped, so nothing below runs without a store.
                xmlData_CashierDetail = new XmlData_CashierDetail(filepath, Password);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Please reset the system before continue." + ex.Message.ToString());
                Dispose();
                return;
            }
            if (login)
            {
                // The login name is shown only when login is true.
                txtusername.Text = username;

            }
            if (internat)
            {
                txtNetwork.BackColor = Color.Green;
            }
            else
            {
                txtNetwork.BackColor = Color.Red;
            }
            // Both pickers start at today, so a first Go lists only today's records.
            dtpFrom.Value = DateTime.Now;
            dtpTo.Value = DateTime.Now;
            try
            {
                // Parsed with the current culture. If VAT is not a number, the exception lands in
                // the empty catch below and the rest of this block is skipped, including the
                // button disabling.
                txtVAT.Text = float.Parse(VAT).ToString("F2");
                List<CashierDetail> queryitem;
                // The non-short-circuit & evaluates both flags. The database branch filters
                // records by username.
                if (internat & login)
                {

                    DataClassesPOS context = new DataClassesPOS(connString);
                    queryitem = (from p in context.CashierDetails
                                 where (p.username == username)

                                 select p).ToList();
                }
                else
                {
                    // Offline, every stored record is converted, with no user filter.
                    queryitem = xmlData_CashierDetail.ConvertCashierDetails(xmlData_CashierDetail.GetAll());

                }
                // Report buttons stay off until btnGo_Click has filled the list, because the
                // renderers assume the list and the total boxes match.
                btnPrint.Enabled = false;
                btnPDF.Enabled = false;
                btnPreview.Enabled = false;
            }
            catch
            {

            }

        }


        /// <summary>
        /// Picks the next number in one of two series by the sign of txtTotalAmount: INV for zero
        /// or positive totals, CRV for negative ones. It takes the highest existing number with
        /// that prefix in descending text order, strips the three-letter prefix, adds one and pads
        /// to four digits. For example, INV0041 gives 41, then 42, then INV0042. With no matching
        /// invoice, the series starts at 0001.
        /// </summary>
        private string GenerateInvoiceNo()
        {
            DataClassesPOS context = new DataClassesPOS(connString);
            string InvoiceNo;

            // Zero counts as a sale, not a credit.
            if (float.Parse(txtTotalAmount.Text)>=0)
            {
                var lastInvoice = (from s in context.Invoices where SqlMethods.Like(s.InoviceNo, "INV%") orderby s.InoviceNo descending select s).FirstOrDefault();
                InvoiceNo = "INV0001";
                if (lastInvoice != null)
                {

                    // Remove(0, 3) drops the prefix. int.Parse throws if the rest is not all
                    // digits.
                    int number = int.Parse(lastInvoice.InoviceNo.Remove(0, 3));
                  
                    number++;
                    InvoiceNo = "INV" + number.ToString("D4");
                }
            } else
            {
                // Credits use a separate CRV series, numbered the same way.
                var lastInvoice = (from s in context.Invoices where SqlMethods.Like(s.InoviceNo, "CRV%") orderby s.InoviceNo descending select s).FirstOrDefault();
                InvoiceNo = "CRV0001";
                if (lastInvoice != null)
                {

                    int number = int.Parse(lastInvoice.InoviceNo.Remove(0, 3));

                    number++;
                    InvoiceNo = "CRV" + number.ToString("D4");
                }
            }
            return InvoiceNo;
        }

        /// <summary>
        /// Rebuilds the quantity, discount, amount and VAT boxes by summing the list's text cells.
        /// It must run after the list is filled and after any change to the list. Each running sum
        /// is parsed back out of its own box on every step and written back with two decimals.
        /// </summary>
        private void Cal()
        {
            txtTotalAmount.Text = "0.00";
            txtTotalDiscount.Text = "0.00";
            txtTotalQTY.Text = "0";

            for (int i = 0; i < lsvInvoiceItems.Items.Count; i++)
            {
                // Amount sums column 6, discount column 5 and quantity column 4. A blank or
                // non-numeric cell throws, and the calling handler reports that as Error.
                txtTotalAmount.Text = (double.Parse(txtTotalAmount.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text)).ToString("F2");
                txtTotalDiscount.Text = (double.Parse(txtTotalDiscount.Text) + double.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text)).ToString("F2");
                txtTotalQTY.Text = (int.Parse(txtTotalQTY.Text) + int.Parse(lsvInvoiceItems.Items[i].SubItems[4].Text)).ToString();
                // Rows that carry any discount are shown in red, all others in black.
                if (float.Parse(lsvInvoiceItems.Items[i].SubItems[5].Text) != 0)
                {
                    lsvInvoiceItems.Items[i].ForeColor = Color.Red;

                }
                else
                {
                    lsvInvoiceItems.Items[i].ForeColor = Color.Black;
                }
            }
            // The amount is treated as VAT-inclusive, so VAT is the total minus the total divided
            // by one plus the rate. For 115.00 at 15 percent, that is 115.00 - 100.00 = 15.00.
            txtTotalVAT.Text = (float.Parse(txtTotalAmount.Text) - float.Parse(txtTotalAmount.Text) / (1 + float.Parse(txtVAT.Text) / 100)).ToString("F2");

            // Row colors are reapplied after every recalculation, so the striping follows the
            // current row order.
            lsvitem_Background();
        }

        /// <summary>
        /// Stripes rows by index parity: even indices get the green shade and odd indices the
        /// yellow one.
        /// </summary>
        private void lsvitem_Background()
        {
            for (int i = 0; i < lsvInvoiceItems.Items.Count; i++)
            {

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


        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintInvoice();
        }
        /// <summary>
        /// Shows the daily list (printDocument2) in the preview dialog unless PreviewHide is set.
        /// It then asks whether to print the wide history report (printDocument1) through the print
        /// dialog. Both documents use the same static pagination fields, so the preview must finish
        /// rendering before the second print begins. Each renderer resets those fields when it
        /// reaches the last row.
        /// </summary>
        private void PrintInvoice()
        {
            printPreviewDialog1.Document = this.printDocument2;

            if (PreviewHide == false)
            {
                printPreviewDialog1.ShowDialog();
            }

            DialogResult dialogResult = MessageBox.Show("Do you want to print history", Text, MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                printDialog1.Document = this.printDocument1;
                printDialog1.AllowSelection = true;
                printDialog1.AllowPrintToFile = true;
                printDialog1.AllowSomePages = true;
                printDialog1.ShowNetwork = true;
                if (printDialog1.ShowDialog() == DialogResult.OK)
                {
                    printDialog1.Document.PrintController = new PagePrintController();
                    printDialog1.Document.Print();
                }
            }

        }

        /// <summary>
        /// Runs the date-range search and rebuilds the list, then recomputes totals and enables the
        /// report buttons. Any exception from the query or from formatting shows a generic Error
        /// box. Because the list is cleared first, it may then hold only the rows added before the
        /// failure.
        /// </summary>
        private void btnGo_Click(object sender, EventArgs e)
        {

            try
            {
                lsvInvoiceItems.Items.Clear();
                     double totalAmount = 0;
                    double totalDiscount = 0;
                    int totalQty = 0;
                    // Both bounds are cut to midnight, and the end is then moved to 23:59:59 of
                    // its own day. For a To value picked at 09:30, the bound becomes 23:59:59 that
                    // same day, so later records on the end date fall inside the range.
                    DateTime DateTo = dtpTo.Value.Date;
                    DateTime DateFrom = dtpFrom.Value.Date;
                    DateTo = DateTo.AddHours(23);
                    DateTo = DateTo.AddMinutes(59);
                    DateTo = DateTo.AddSeconds(59);
                    List<CashierDetail> queryitem;
                    // Online mode queries the database ordered by InvoiceDate. Offline mode asks
                    // the local store for the same range and converts its result to CashierDetail
                    // objects.
                    if (onlinemode)
                    {
                        DataClassesPOS context = new DataClassesPOS(connString);
                        queryitem = (from p in context.CashierDetails
                                     where (p.InvoiceDate >= DateFrom & p.InvoiceDate < DateTo)
                                     select p).OrderBy(p => p.InvoiceDate).ToList();

                    }
                    else
                    {
                        queryitem = xmlData_CashierDetail.ConvertCashierDetails(xmlData_CashierDetail.SearchInvoiceDate(DateFrom , DateTo));

                    }
                    foreach (var items in queryitem)
                    {
                        ListViewItem lvitem = new ListViewItem();

                        totalAmount += items.Total;
                        totalDiscount += items.Discount;
                        totalQty += items.QTY;
                        lvitem.Text = items.InvoiceDate.ToString("yyyy/MM/dd");
                        lvitem.SubItems.Add(items.ProductCode);
                        lvitem.SubItems.Add(items.Desp);
                        lvitem.SubItems.Add(items.SellingPrice.ToString("F2"));
                        lvitem.SubItems.Add(items.QTY.ToString("0"));
                        lvitem.SubItems.Add(items.Discount.ToString("F2"));
                        // The Total column is rebuilt from quantity times selling price minus
                        // discount, not taken from the record's Total. For QTY 2, price 10.00 and
                        // discount 1.50, it shows 18.50.
                        lvitem.SubItems.Add((items.QTY * items.SellingPrice - items.Discount ).ToString("F2"));
                        // The Dr/Cr label follows the sign of the record's stored Total: negative
                        // totals become Debit, and zero or positive totals become Credit.
                        if (items.Total < 0)
                        {
                            lvitem.SubItems.Add("Debit");
                        }
                        else
                        {
                            lvitem.SubItems.Add("Credit");
                        }
                        lsvInvoiceItems.Items.Add(lvitem);
                    }


                    Cal();
                    btnPrint.Enabled = true;
                    btnPDF.Enabled = true;
                    btnPreview.Enabled = true;

            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        /// <summary>
        /// Moves a summary record to a new date. It looks up database rows whose date equals the
        /// selected row's date and whose ProductCode is Completed, and acts only when exactly one
        /// exists. With no selection, the index throws and the catch shows Error.
        /// </summary>
        private void ctmEditDate_Click(object sender, EventArgs e)
        {
            try
            {
                DataClassesPOS context = new DataClassesPOS(connString);
                var queryitem = from p in context.CashierDetails
                                where (p.InvoiceDate.Date == DateTime.Parse(lsvInvoiceItems.SelectedItems[0].Text).Date && p.ProductCode == "Completed")
                                select p;

                if (queryitem.Count() == 1)
                {
                    string inputstring = "";
                    bool verify = false, issueflag = false;
                    // Keeps prompting while the input is non-empty but fails VerifyDate. An empty
                    // answer, which the input box returns on cancel, ends the loop with no change.
                    do
                    {
                        inputstring = Interaction.InputBox("New Date", "New Date : ", queryitem.First().InvoiceDate.ToString("yyyy/MM/dd"), -1, -1);
                        if (inputstring != "")
                        {
                            verify = VerifyDate(inputstring);
                        }
                        issueflag = verify == false & inputstring != "";
                    } while (issueflag);

                    if (verify & inputstring != "")
                    {
                        // The question defaults to No, so pressing Enter does not apply the
                        // change.
                        if (MessageBox.Show("Do you want to Change from " + queryitem.First().InvoiceDate.ToString("yyyy/MM/dd") + " to " + inputstring + " ?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {

                            // The data context tracks the entity returned by First, so the
                            // assignment is saved by SubmitChanges. The list is then rebuilt
                            // through btnGo_Click using the current picker values.
                            queryitem.First().InvoiceDate = DateTime.Parse(inputstring);

                            context.SubmitChanges();
                            MessageBox.Show("Changed", this.Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            lsvInvoiceItems.Items.Clear();
                            btnGo_Click(e, e);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }

        }

        /// <summary>
        /// Replaces the amount of the single Completed record on the selected row's date. It uses
        /// the same lookup and exactly-one rule as the date edit.
        /// </summary>
        private void ctmEditAmount_Click(object sender, EventArgs e)
        {
            try
            {
                DataClassesPOS context = new DataClassesPOS(connString);
                var queryitem = from p in context.CashierDetails
                                where (p.InvoiceDate.Date == DateTime.Parse(lsvInvoiceItems.SelectedItems[0].Text).Date && p.ProductCode == "Completed")
                                select p;

                if (queryitem.Count() == 1)
                {
                    string inputstring = "";
                    bool verify = false, issueflag = false;
                    float total = 0;
                    // Prompts again until the text parses as a float with the current culture or
                    // is left empty.
                    do
                    {
                        inputstring = Interaction.InputBox("Amount", "New Amount : ", queryitem.First().Total.ToString("F2"), -1, -1);
                        if (inputstring != "")
                        {
                            verify = float.TryParse(inputstring, out total);                          
                        }
                        issueflag = verify == false & inputstring != "";
                    } while (issueflag);

                    if (verify & inputstring != "")
                    {
                        if (MessageBox.Show("Do you want to Change from " + queryitem.First().Total.ToString("F2") + " to " + total.ToString("F2") + " ?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {

                            // Both Total and SellingPrice take the new value. The refreshed list
                            // computes its Total column as QTY times SellingPrice minus Discount,
                            // so a record with quantity 1 and no discount shows exactly the new
                            // amount.
                            queryitem.First().Total = total;
                            queryitem.First().SellingPrice = total;
                            context.SubmitChanges();
                            MessageBox.Show("Changed", this.Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            lsvInvoiceItems.Items.Clear();
                            btnGo_Click(e, e);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }

        }

        /// <summary>
        /// Accepts only text in the exact yyyy/MM/dd form under the invariant culture. It then
        /// rejects a date on which the database already has exactly one Completed record, so the
        /// date edit cannot move a summary onto a day that already holds one. Badly formed text
        /// returns false.
        /// </summary>
        private bool VerifyDate(string input)
        {

            bool res = false;
            DateTime result;
            string[] formats = new string[]{"yyyy/MM/dd"};
            CultureInfo provider = CultureInfo.InvariantCulture;
            res = DateTime.TryParseExact(input, formats, provider, DateTimeStyles.None, out result);
            if (res)
            {
                DataClassesPOS context = new DataClassesPOS(connString);
                var queryitem = from p in context.CashierDetails
                                where (p.InvoiceDate.Date == DateTime.Parse(input).Date && p.ProductCode == "Completed")
                                select p;

                // Only a count of exactly one blocks the date; zero matches leave it accepted.
                if (queryitem.Count() == 1)
                {
                    res = false;
                }
            }
            return res;
        }

        /// <summary>
        /// Deletes the single Completed record on the selected row's date after a confirmation that
        /// defaults to No, then rebuilds the list.
        /// </summary>
        private void ctmDelete_Click(object sender, EventArgs e)
        {
            try
            {            
                DataClassesPOS context = new DataClassesPOS(connString);
                
                var queryitem = (from p in context.CashierDetails
                                where (p.InvoiceDate.Date == DateTime.Parse(lsvInvoiceItems.SelectedItems[0].Text).Date && p.ProductCode == "Completed")
                                orderby p.InvoiceDate
                                select p);

                if (queryitem.Count() == 1)
                {
                    if (MessageBox.Show("Do you want to delete?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // The record is only marked here; it is removed when SubmitChanges runs.
                        context.CashierDetails.DeleteOnSubmit(queryitem.First());
                        context.SubmitChanges();
                        MessageBox.Show("Deleted", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        lsvInvoiceItems.Items.Clear();
                        btnGo_Click(e, e);
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }

        }

        /// <summary>
        /// Renders one page of the wide history report for printDocument1. Seventeen headers are
        /// laid out from measured widths. Each list row prints its date, the VAT-exclusive amount,
        /// the VAT and the line total under three headings, with zeros elsewhere. When y reaches
        /// 750, the footer is drawn, HasMorePages is set and linenum records the next row, so the
        /// print system calls this method again for the next page.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {

         
            // A linenum of 0 means a new report, so the page count restarts at 1; otherwise this
            // is a continuation page.
            pagenum = linenum == 0 ? 1 : pagenum + 1;
            e.HasMorePages = false;
            int x = 20;
            int y = 40;
            float yline, ysum, ypoint;
            float Posdate = 20;
            float Posrecept = 80;
            float Posdescription = 140;
            float Posquantity = 300;
            float Posprice = 360;
            float Posamt = 420;
            float Postotal = 480;
            float Posvat = 540;
            float Posamtkshown = 600;
            float Posamtkhidden = 660;
            float Posamtkc = 720;
            float Posamtkd = 780;
            float Posamtvisa = 820;
            float Posrefvisa = 880;
            float Posamtmc = 940;
            float Posrefmc = 1000;
            float PosCW = 1060;


            float y_startpoint = 0;

            Font FontHeaderTitle = new Font("Arial", 16, FontStyle.Bold);
            Font FontCompanyInfo = new Font("Arial", 8, FontStyle.Italic);
            Font FontTill = new Font("Arial", 16, FontStyle.Italic );
            Font FontInvoice = new Font("Arial", 10, FontStyle.Regular);
            Font FontTotal = new Font("Arial", 8, FontStyle.Italic);
            Font FontlargeTotal = new Font("Arial", 22, FontStyle.Bold);
            Font FontMidTotal = new Font("Arial", 18, FontStyle.Bold);
            Font FontLowerHalf = new Font("Microsoft Sans Serif", 12);
            Font FontTaxTotal = new Font("Times New Roman", 6, GraphicsUnit.Point);
            Font FontZeroSize = new Font("Arial", 1);
            Font FontBarcode = new Font("Courier New", 54);
            Rectangle QRScanRec = new Rectangle(x + 30, y, 80, 80);
            Rectangle ReceiptImg = new Rectangle(10, 40, 30, 30);
            Pen PenHeader = new Pen(Color.Black, 1);
            int forend = 750;
 
            yline = 40;

            if (e.Graphics.MeasureString(Company, FontLowerHalf).Width > 200)
            {
                string[] aw = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string display = "";
                for (int i = 0; i < aw.Length; i++)
                {
                    if (e.Graphics.MeasureString(display + " " + aw[i], FontLowerHalf).Width < 200)
                    {
                        if (display == "")
                        {
                            display = aw[i];
                        }
                        else
                        {
                            display = display + " " + aw[i];
                        }
                    }
                    else
                    {
                        e.Graphics.DrawString(display, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                        yline = yline + 30;
                        display = aw[i];
                    }
                    if (i == aw.Length - 1)
                    {
                        e.Graphics.DrawString(display, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                    }

                }
            }
            else
            {
                e.Graphics.DrawString(Company, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(Company, FontHeaderTitle).Width) / 2, yline);
            }

            e.Graphics.DrawString("From Date:" + dtpFrom.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 50);
            e.Graphics.DrawString("To Date:" + dtpTo.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 70);
            // The report title sits 55 units below the last title line, between the From and To
            // lines.
            e.Graphics.DrawString("Till Sales Records", FontTill, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString("Till Sales Records", FontTill).Width) / 2, yline + 55);
            // Column headers start 100 units below the last title line, so a wrapped title pushes
            // the whole table down.
            yline = yline + 100;


            // ypoint is the height of one small-font line. It serves as both the row step and the
            // stroke width of the shading pen.
            ypoint = e.Graphics.MeasureString("A", FontCompanyInfo).Height;
            // All seventeen header labels are measured as one string, and the space left from a
            // 1090-unit line is split into sixteen gaps. If the string measured 690 units, each
            // gap would be 25.
            float tophead = e.Graphics.MeasureString("Date Taxable Sales TAX Non-Tax Sales Total Sales Rounding Grand Total Dis.On Tot. DoT VAT Receipts Cash Card Cheque EFT Account LB Discount", FontCompanyInfo).Width;
            float gapsize = (1090 - tophead) / 16;

            e.Graphics.DrawString("Date", FontInvoice, Brushes.Black, Posdate, yline);
            // Each column start is the previous start plus that label's measured width plus one
            // gap. This replaces the preset positions above with ones fitted to the font metrics.
            Posrecept = Posdate + e.Graphics.MeasureString("Date", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Taxable Sales", FontInvoice, Brushes.Black, Posrecept, yline);
            Posdescription = Posrecept + e.Graphics.MeasureString("Taxable Sales", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("TAX", FontInvoice, Brushes.Black, Posdescription + 10, yline);
            Posquantity = Posdescription + e.Graphics.MeasureString("TAX", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Non-Tax Sales", FontInvoice, Brushes.Black, Posquantity, yline);
            Posprice = Posquantity + e.Graphics.MeasureString("Non-Tax Sales", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Total Sales", FontInvoice, Brushes.Black, Posprice, yline);
            Posamt = Posprice + e.Graphics.MeasureString("Total Sales", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Rounding", FontInvoice, Brushes.Black, Posamt, yline);
            Postotal = Posamt + e.Graphics.MeasureString("Rounding", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Grand Total", FontInvoice, Brushes.Black, Postotal, yline);
            Posvat = Postotal + e.Graphics.MeasureString("Grand Total", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Dis.On Tot.", FontInvoice, Brushes.Black, Posvat, yline);
            Posamtkshown = Posvat + e.Graphics.MeasureString("Dis.On Tot.", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("DoT VAT", FontInvoice, Brushes.Black, Posamtkshown, yline);
            Posamtkhidden = Posamtkshown + e.Graphics.MeasureString("DoT VAT", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Receipts", FontInvoice, Brushes.Black, Posamtkhidden, yline);
            Posamtkc = Posamtkhidden + e.Graphics.MeasureString("Receipts", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Cash", FontInvoice, Brushes.Black, Posamtkc, yline);
            Posamtkd = Posamtkc + e.Graphics.MeasureString("Cash", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Card", FontInvoice, Brushes.Black, Posamtkd, yline);
            Posamtvisa = Posamtkd + e.Graphics.MeasureString("Card", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Cheque", FontInvoice, Brushes.Black, Posamtvisa, yline);
            Posrefvisa = Posamtvisa + e.Graphics.MeasureString("Cheque", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("EFT", FontInvoice, Brushes.Black, Posrefvisa, yline);
            Posamtmc = Posrefvisa + e.Graphics.MeasureString("EFT", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Account", FontInvoice, Brushes.Black, Posamtmc, yline);
            Posrefmc = Posamtmc + e.Graphics.MeasureString("Account", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("LB", FontInvoice, Brushes.Black, Posrefmc, yline);
            PosCW = Posrefmc + e.Graphics.MeasureString("LB", FontCompanyInfo).Width + gapsize;
            e.Graphics.DrawString("Discount", FontInvoice, Brushes.Black, PosCW, yline);

            // A rule is drawn one line below the headers, and the first row starts half a line
            // below that rule.
            yline = yline + ypoint;
            e.Graphics.DrawLine(PenHeader, 20, yline, 1130, yline);
            yline = yline + ypoint/2;
                // Remembers where this page's first data row starts, so the shading bands can be
                // drawn over the rows afterwards.
                y_startpoint = yline;
            // A translucent gray pen as thick as one row; drawing it along a row's middle shades
            // that row.
            Pen p = new Pen(Color.FromArgb(80, Color.DimGray), ypoint);
                double lineTotal = 0;
                double lineExclVat = 0;
                double lineVat = 0;
                int lineCount = lsvInvoiceItems.Items.Count;
            // Counts the rows drawn on this page and bounds the shading loop.
            int cz = 0;
            // Starts at linenum, so a continuation page resumes after the last row of the previous
            // page. Once the page break sets HasMorePages, the loop keeps running but draws
            // nothing more.
            for (int i = linenum; i < lineCount; i++)
            {
                if (e.HasMorePages == false)
                {
                    cz++;
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].Text, FontCompanyInfo, Brushes.Black, Posdate, yline);
                    lineTotal = double.Parse(lsvInvoiceItems.Items[i].SubItems[6].Text);
                    // The list total is treated as VAT-inclusive. At 15 percent, 23.00 splits into
                    // 20.00 exclusive and 3.00 VAT.
                    lineExclVat = lineTotal / (1 + (double.Parse(txtVAT.Text) / 100));
                    lineVat = lineTotal - lineExclVat;
                    ysum = e.Graphics.MeasureString(lineExclVat.ToString("F2"), FontCompanyInfo).Width;
                    // Amounts are right-aligned by subtracting their measured width and one gap
                    // from the start of the next column.
                    e.Graphics.DrawString(lineExclVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posdescription - ysum - gapsize, yline);
                    ysum = e.Graphics.MeasureString(lineVat.ToString("F2"), FontCompanyInfo).Width;
                    e.Graphics.DrawString(lineVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posquantity - ysum - gapsize + 10, yline);
                    ysum = e.Graphics.MeasureString(lineTotal.ToString("F2"), FontCompanyInfo).Width;
                    e.Graphics.DrawString(lineTotal.ToString("F2"), FontCompanyInfo, Brushes.Black, Posamt - ysum - gapsize, yline);
                    e.Graphics.DrawString(lineTotal.ToString("F2"), FontCompanyInfo, Brushes.Black, Posvat - ysum - gapsize, yline);
                    e.Graphics.DrawString(lineTotal.ToString("F2"), FontCompanyInfo, Brushes.Black, Posamtkd - ysum - gapsize, yline);
                    // Zero placeholders sit a fixed 10 or 20 units right of each column start;
                    // they are not right-aligned like the amounts.
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posquantity + 20, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamt + 20, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posvat + 20, yline);

  
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkshown + 10, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkhidden, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkd + 10, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtvisa + 20, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posrefvisa, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtmc + 20, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posrefmc, yline);
                    e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, PosCW + 20, yline);
                    yline = yline + ypoint;
                    // On the last list row, a totals line is drawn from the text boxes that Cal
                    // filled, so Cal must have run for the current list.
                    if ((i == (lineCount - 1) & !(e.HasMorePages)))
                    {
                        e.Graphics.DrawString("Ground Total ", FontCompanyInfo, Brushes.Black, Posdate, yline);
                        // The exclusive total is the amount box minus the VAT box, matching how
                        // Cal derived the VAT.
                        double totalExclVat = double.Parse(txtTotalAmount.Text)- double.Parse(txtTotalVAT.Text);
                        double totalVat = double.Parse(txtTotalVAT.Text);
                        double totalInclVat = double.Parse(txtTotalAmount.Text);
                        ysum = e.Graphics.MeasureString(totalExclVat.ToString("F2"), FontCompanyInfo).Width;
                        e.Graphics.DrawString(totalExclVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posdescription - ysum - gapsize, yline);
                        ysum = e.Graphics.MeasureString(totalVat.ToString("F2"), FontCompanyInfo).Width;
                        e.Graphics.DrawString(totalVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posquantity - ysum - gapsize + 10, yline);
                        ysum = e.Graphics.MeasureString(totalInclVat.ToString("F2"), FontCompanyInfo).Width;
                        e.Graphics.DrawString(totalInclVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posamt - ysum - gapsize, yline);
                        e.Graphics.DrawString(totalInclVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posvat - ysum - gapsize, yline);
                        e.Graphics.DrawString(totalInclVat.ToString("F2"), FontCompanyInfo, Brushes.Black, Posamtkd - ysum - gapsize, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posquantity + 20, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamt + 20, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posvat + 20, yline);


                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkshown + 10, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkhidden, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtkd + 10, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtvisa + 20, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posrefvisa, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posamtmc + 20, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, Posrefmc, yline);
                        e.Graphics.DrawString("0.00", FontCompanyInfo, Brushes.Black, PosCW + 20, yline);
                        // Three rules close the report: one through the totals row, one a row
                        // below it and one half a row further.
                        e.Graphics.DrawLine(PenHeader, 20, yline, 1130, yline);
                        yline = yline + ypoint;
                        e.Graphics.DrawLine(PenHeader, 20, yline, 1130, yline);
                        yline = yline + ypoint / 2;
                        e.Graphics.DrawLine(PenHeader, 20, yline, 1130, yline);
                        // Shading starts half a row lower because the pen is centered on its line.
                        // Every second drawn row, counting from the first, gets a band.
                        y_startpoint += ypoint / 2;
                        for (int ii = 0; ii < cz; ii+=2)
                        {
                            e.Graphics.DrawLine(p, 20, y_startpoint + (ii * ypoint), 1130, y_startpoint + (ii * ypoint));
                        }

                        // The footer sits at a fixed y and shows the current time stamp at the
                        // right and the page number at the left.
                        yline = 770;
                        ysum = e.PageBounds.Width - x - e.Graphics.MeasureString(DateTime.Now.ToString("yyyyMMddHHmmss"), FontLowerHalf).Width;
                        e.Graphics.DrawString(DateTime.Now.ToString("yyyyMMddHHmmss"), FontInvoice, Brushes.Black, ysum, yline);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), FontInvoice, Brushes.Black, 30, yline);
                        // Resetting both counters lets the next print job start at row 0 with page
                        // 1.
                        linenum = 0;
                        pagenum = 0;
                    }
                    else if (yline >= forend)
                    {
                        // The page is full, so this shades what was drawn, draws the footer and
                        // tells the print system another page follows.
                        y_startpoint += ypoint / 2;
                        for (int ii = 0; ii < cz; ii += 2)
                        {
                            e.Graphics.DrawLine(p, 20, y_startpoint + (ii * ypoint), 1130, y_startpoint + (ii * ypoint));
                        }
                        yline = 770;
                        ysum = e.PageBounds.Width - x - e.Graphics.MeasureString(DateTime.Now.ToString("yyyyMMddHHmmss"), FontLowerHalf).Width;
                        e.Graphics.DrawString(DateTime.Now.ToString("yyyyMMddHHmmss"), FontInvoice, Brushes.Black, ysum, yline);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), FontInvoice, Brushes.Black, 30, yline);
                        e.HasMorePages = true;
                        // The next call resumes from the row after this one.
                        linenum = i +1;
                    }                    
                }                
            }

        }

        /// <summary>
        /// Renders one page of the seven-column daily list for printDocument2. Columns sit at fixed
        /// x offsets and rows are 15 units apart; the page breaks once y reaches 1050, and the
        /// footer is drawn at 1090. It shares linenum and pagenum with pd_PrintPage and resets them
        /// after the last row. With an empty list, only the header is drawn and neither counter is
        /// reset.
        /// </summary>
        private void pd_PrintDailyList(object sender, PrintPageEventArgs e)
        {
            pagenum = linenum == 0 ? 1 : pagenum + 1;
            e.HasMorePages = false;

            Font FontHeaderTitle = new Font("Arial", 16, FontStyle.Bold);
            Font FontCompanyInfo = new Font("Arial", 8, FontStyle.Italic);
            Font FontTill = new Font("Arial", 16, FontStyle.Italic);
            Font FontInvoice = new Font("Arial", 10, FontStyle.Regular);
            Font Font8pt = new Font("Arial", 8, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline);
            Font FontLowerHalf = new Font("Microsoft Sans Serif", 12);

            Pen PenHeader = new Pen(Color.Black, 1);
            // With a one-line title, the table starts at y 160 and a row adds 15, so the limit is
            // reached after 160 + 15 × 60 = 1060, which gives 60 rows per page.
            int forend = 1050;
            float yline = 40;
            float x = 20;
            int lineCount;

            // Wraps the title word by word with the same 200-unit limit as the wide report.
            if (e.Graphics.MeasureString(Company, FontLowerHalf).Width > 200)
            { 
                string[] aw = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string display = "";
                for (int i = 0; i < aw.Length; i++)
                {
                    if (e.Graphics.MeasureString(display + " " + aw[i], FontLowerHalf).Width < 200)
                    {
                        if (display == "")
                        {
                            display = aw[i];
                        }
                        else
                        {
                            display = display + " " + aw[i];
                        }
                    }
                    else
                    {
                        e.Graphics.DrawString(display, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                        yline = yline + 30;
                        display = aw[i];
                    }
                    if (i == aw.Length - 1)
                    {
                        e.Graphics.DrawString(display, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                    }

                }
            }
            else
            {
                e.Graphics.DrawString(Company, FontHeaderTitle, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(Company, FontHeaderTitle).Width) / 2, yline);
            }

            e.Graphics.DrawString("From Date:" + dtpFrom.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 50);
            e.Graphics.DrawString("To Date:" + dtpTo.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 70);
            e.Graphics.DrawString("Daily Sales Records", FontTill, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString("Daily Sales Records", FontTill).Width) / 2, yline + 55);
            // Every page repeats the title block, so every page has the same row capacity for a
            // given title.
            yline = yline + 100;

            e.Graphics.DrawString("Date", Font8pt, Brushes.Black, x, yline);
            e.Graphics.DrawString("Code", Font8pt, Brushes.Black, x + 100, yline);
            e.Graphics.DrawString("Desp", Font8pt, Brushes.Black, x + 200, yline);
            e.Graphics.DrawString("Price", Font8pt, Brushes.Black, x + 400, yline);
            e.Graphics.DrawString("QTY", Font8pt, Brushes.Black, x + 500, yline);
            e.Graphics.DrawString("Discount", Font8pt, Brushes.Black, x + 600, yline);
            e.Graphics.DrawString("Total", Font8pt, Brushes.Black, x + 700, yline);
            yline = yline + 20;


            lineCount = lsvInvoiceItems.Items.Count;
            // Cells are read straight from the list by sub-item index: 0 date, 1 code, 2
            // description, 3 price, 4 quantity, 5 discount, 6 total.
            for (int i = linenum; i < lineCount; i++)
            {
                if (e.HasMorePages == false)
                {
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].Text, FontCompanyInfo, Brushes.Black, x, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, FontCompanyInfo, Brushes.Black, x+100, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[2].Text, FontCompanyInfo, Brushes.Black, x+200, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[3].Text, FontCompanyInfo, Brushes.Black, x+400, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[4].Text, FontCompanyInfo, Brushes.Black, x+500, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[5].Text, FontCompanyInfo, Brushes.Black, x+600, yline);
                    e.Graphics.DrawString(lsvInvoiceItems.Items[i].SubItems[6].Text, FontCompanyInfo, Brushes.Black, x+700, yline);

                    yline = yline + 15;
                    // On the last row, this draws the footer and resets the shared counters for
                    // the next job.
                    if ((i == (lineCount - 1) & !(e.HasMorePages)))
                    {

                        yline = 1090;
                        double he = e.PageBounds.Width - x - e.Graphics.MeasureString("©Dream SimplePOS", FontLowerHalf).Width;
                        e.Graphics.DrawString("©Dream SimplePOS", FontInvoice, Brushes.Black, (float)he, yline);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), FontInvoice, Brushes.Black, 30, yline);
                        linenum = 0;
                        pagenum = 0;
                    }
                    else if (yline >= forend)
                    {
                        yline = 1090;
                        double he = e.PageBounds.Width - x - e.Graphics.MeasureString("©Dream SimplePOS", FontLowerHalf).Width;
                        e.Graphics.DrawString("©Dream SimplePOS", FontInvoice, Brushes.Black, (float)he, yline);
                        e.Graphics.DrawString("pg " + pagenum.ToString(), FontInvoice, Brushes.Black, 30, yline);
                        e.HasMorePages = true;
                        linenum = i + 1;
                        // This renderer leaves the loop as soon as the page is full, unlike the
                        // wide report.
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Builds the daily list as an A4 PDF with PdfSharp, one pass of the loop per page. It uses
        /// the same row layout and limits as pd_PrintDailyList and multiplies positions by 0.72 to
        /// turn hundredths of an inch into PDF points. For example, a column offset of 120 becomes
        /// 86.4 points. The page loop ends when a pass reaches the last row without setting
        /// hasmorepages.
        /// </summary>
        private PdfDocument pdf_PrintDailyList()
        {
            // A core build of PdfSharp needs a font resolver before any XFont is created. One is
            // installed only when none has been set yet.
            if (PdfSharp.Capabilities.Build.IsCoreBuild && PdfSharp.Fonts.GlobalFontSettings.FontResolver == null) PdfSharp.Fonts.GlobalFontSettings.FontResolver = new FailsafeFontResolver();
            
            PdfDocument document = new PdfDocument();

            document.Info.Title = "Dream Simple POS";
            document.Info.Subject = "Daily Report";

            // Starts true so at least one page is always added, even for an empty list.
            bool hasmorepages = true;

            while (hasmorepages)
            {
                hasmorepages = false;
                PdfPage page = document.AddPage();

                page.Size = PdfSharp.PageSize.A4;

                XGraphics gfx = XGraphics.FromPdfPage(page);

                // Shares the static linenum and pagenum with the print renderers. They must be 0
                // when export starts, which is the state every renderer leaves after its last row.
                pagenum = linenum == 0 ? 1 : pagenum + 1;

                XFont FontHeaderTitle = new XFont("Arial", 16.0, XFontStyleEx.Bold);
                XFont FontCompanyInfo = new XFont("Arial", 8.0, XFontStyleEx.Italic);
                XFont FontTill = new XFont("Arial", 16.0, XFontStyleEx.Italic);
                XFont FontInvoice = new XFont("Arial", 10.0, XFontStyleEx.Regular);
                XFont Font8pt = new XFont("Arial", 8.0, XFontStyleEx.Bold | XFontStyleEx.Italic | XFontStyleEx.Underline);
                XFont FontLowerHalf = new XFont("Microsoft Sans Serif", 12.0);
                Pen PenHeader = new Pen(Color.Black, 1);
                double forend = 1050;
                double yline = 40 * 0.72;
                double xpoint = 20 * 0.72;
                // Page width in points, used to center the title lines.
                double width = page.Width.Point;

                int lineCount;
                // 144 is the printed version's 200-unit wrap limit times 0.72.
                if (gfx.MeasureString(Company, FontLowerHalf).Width > 144)
                {

                    string[] aw = Company.Split(new string[] { " " }, StringSplitOptions.None);
                    string display = "";
                    for (int i = 0; i < aw.Length; i++)
                    {
                        if (gfx.MeasureString(display + " " + aw[i], FontLowerHalf).Width < 144)
                        {
                            if (display == "")
                            {
                                display = aw[i];
                            }
                            else
                            {
                                display = display + " " + aw[i];
                            }
                        }
                        else
                        {
                            gfx.DrawString(display, FontHeaderTitle, XBrushes.Black, (width - gfx.MeasureString(display, FontHeaderTitle).Width) / 2, yline * 0.72);
                            yline = yline + 30;
                            display = aw[i];
                        }
                        if (i == aw.Length - 1)
                        {
                            gfx.DrawString(display, FontHeaderTitle, XBrushes.Black, (width - gfx.MeasureString(display, FontHeaderTitle).Width) / 2, yline * 0.72);
                        }

                    }
                }
                else
                {
                    gfx.DrawString(Company, FontHeaderTitle, XBrushes.Black, (width - gfx.MeasureString(Company, FontHeaderTitle).Width) / 2, yline * 0.72);
                }

                gfx.DrawString("From Date:" + dtpFrom.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, XBrushes.Black, xpoint * 0.72, (yline + 50)*0.72);
                gfx.DrawString("To Date:" + dtpTo.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, XBrushes.Black, xpoint * 0.72, (yline + 70) * 0.72);
                gfx.DrawString("Daily Sales Records", FontTill, XBrushes.Black, (width - gfx.MeasureString("Daily Sales Records", FontTill).Width) / 2, (yline + 55) * 0.72);
                yline = yline + 100;
                
                gfx.DrawString("Date", Font8pt, XBrushes.Black, xpoint * 0.72, yline * 0.72);
                gfx.DrawString("Code", Font8pt, XBrushes.Black, (xpoint + 100) * 0.72, yline * 0.72);
                gfx.DrawString("Desp", Font8pt, XBrushes.Black, (xpoint + 200) * 0.72, yline * 0.72);
                gfx.DrawString("Price", Font8pt, XBrushes.Black, (xpoint + 400) * 0.72, yline * 0.72);
                gfx.DrawString("QTY", Font8pt, XBrushes.Black, (xpoint + 500) * 0.72, yline * 0.72);
                gfx.DrawString("Discount", Font8pt, XBrushes.Black, (xpoint + 600) * 0.72, yline * 0.72);
                gfx.DrawString("Total", Font8pt, XBrushes.Black, (xpoint + 700) * 0.72, yline * 0.72);
                yline = yline + 20;


                lineCount = lsvInvoiceItems.Items.Count;
                // hasmorepages also stops this page. Once it is set, the break below ends the pass
                // and the while loop adds another page.
                for (int i = linenum; i < lineCount; i++)
                {
                    if (hasmorepages == false)
                    {
                        gfx.DrawString(lsvInvoiceItems.Items[i].Text, FontCompanyInfo, XBrushes.Black, xpoint * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 100) * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[2].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 200) * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[3].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 400) * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[4].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 500) * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[5].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 600) * 0.72, yline * 0.72);
                        gfx.DrawString(lsvInvoiceItems.Items[i].SubItems[6].Text, FontCompanyInfo, XBrushes.Black, (xpoint + 700) * 0.72, yline * 0.72);

                        yline = yline + 15;
                        if ((i == (lineCount - 1) & !(hasmorepages)))
                        {

                            yline = 1090;
                            double he = width - xpoint - gfx.MeasureString("©Dream SimplePOS", FontLowerHalf).Width; 
                            gfx.DrawString("©Dream SimplePOS", FontInvoice, XBrushes.Black, he, yline*0.72);
                            gfx.DrawString("pg " + pagenum.ToString(), FontInvoice, XBrushes.Black, xpoint*0.72, yline*0.72);
                            linenum = 0;
                            pagenum = 0;
                        }
                        else if (yline >= forend)
                        {
                            yline = 1090;
                            double he = width - xpoint - gfx.MeasureString("©Dream SimplePOS", FontLowerHalf).Width;
                            gfx.DrawString("©Dream SimplePOS", FontInvoice, XBrushes.Black, he, yline*0.72);
                            gfx.DrawString("pg " + pagenum.ToString(), FontInvoice, XBrushes.Black, xpoint*0.72, yline*0.72);
                            hasmorepages = true;
                            linenum = i + 1;
                            break;
                        }
                    }
                }

            }
            // The caller saves the document; nothing is written to disk here.
            return document;
        }

        /// <summary>
        /// Appends 100 generated rows dated today, each with a numbered code, price and quantity
        /// and a total of the row number times 100. The total boxes are not recalculated. The
        /// button that raises this is not visible by default.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            for (int x = 0;x<100;x++)
            {
                ListViewItem lvitem = new ListViewItem();
                lvitem.Text = DateTime.Today.ToString("yyyy/MM/dd");
                lvitem.SubItems.Add((x+1).ToString());
                lvitem.SubItems.Add("item.Desp");
                lvitem.SubItems.Add((x + 1).ToString("F2"));
                lvitem.SubItems.Add((x + 1).ToString("0"));
                lvitem.SubItems.Add("0.00");
                lvitem.SubItems.Add(((x + 1) * 100).ToString("F2"));
                lvitem.SubItems.Add("DebitCredit");
                lsvInvoiceItems.Items.Add(lvitem);
            }
        }

        /// <summary>
        /// On a right click, enables the edit and delete items only when the selected row's product
        /// code reads Completed. With no row selected, the index throws and is ignored, leaving the
        /// items as they were.
        /// </summary>
        private void ctmMenu_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                try
                {
                    if (lsvInvoiceItems.SelectedItems[0].SubItems[1].Text == "Completed")
                    {
                        ctmEditDate.Enabled = true;
                        ctmEditAmount.Enabled = true;
                        ctmDelete.Enabled = true;
                    }
                    else
                    {
                        ctmEditDate.Enabled = false;
                        ctmEditAmount.Enabled = false;
                        ctmDelete.Enabled = false;
                    }
                }
                catch
                {

                }
            }

        }

 
        /// <summary>
        /// Builds the whole PDF first, then asks where to save it. Cancelling leaves path empty,
        /// and nothing is written.
        /// </summary>
        private void btnPDF_Click(object sender, EventArgs e)
        {
            PdfDocument pdf = pdf_PrintDailyList();
            string path = @"";
            SaveFileDialog savefile = new SaveFileDialog();
            savefile.Filter = "pdf file (*.pdf) |*.pdf| All files (*.*)|*.*";

            if (savefile.ShowDialog() == DialogResult.OK)
            {
                path = savefile.FileName;
            }
            if (path != "")
            {
                
                pdf.Save(path);
            }
        }

        /// <summary>
        /// Renders a single daily-report page into a PNG the size of printDocument2's default
        /// paper. PaperSize is measured in hundredths of an inch, so the bitmap gets one pixel per
        /// hundredth; A4 gives about 827 by 1169 pixels.
        /// </summary>
        private void SavePreviewAsImage(string filePath)
        {
            // The printer is selected before the paper size is read, so the image matches that
            // printer's default paper.
            printDocument2.PrinterSettings.PrinterName = A4Printer;

            int width = printDocument2.DefaultPageSettings.PaperSize.Width;
            int height = printDocument2.DefaultPageSettings.PaperSize.Height;

            using (var bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White); // 背景白色

                    // Draws from wherever lineStart currently points, with pgNo as the printed
                    // page number.
                    DrawDailyReport(g, new Rectangle(0, 0, width, height), pgNo);

                    // 存成 PNG
                    bmp.Save(filePath, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
        }


        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            int pageNumber = pagenum;

            DrawContent(e.Graphics, e.PageBounds, pageNumber);

            if (pageNumber < 2)
            {
                e.HasMorePages = true;
                pageNumber++;
            }
            else
            {
                e.HasMorePages = false;
                pageNumber = 0;
            }
        }

        /// <summary>
        /// Centers the text on the page by subtracting its measured size from the page size and
        /// halving each difference.
        /// </summary>
        private void DrawContent(Graphics g, Rectangle pageBounds)
        {
            string text = "Hello, World!";
            using (Font font = new Font("Arial", 16))
            {
                SizeF size = g.MeasureString(text, font);
                float x = (pageBounds.Width - size.Width) / 2;
                float y = (pageBounds.Height - size.Height) / 2;
                g.DrawString(text, font, Brushes.Black, x, y);
            }
        }

        /// <summary>
        /// Clears the page to white and centers a label showing the page number plus one, using the
        /// same halving as the simpler overload.
        /// </summary>
        private void DrawContent(Graphics g, Rectangle pageBounds, int pageNumber)
        {


            // 清除背景
            g.Clear(Color.White);

            // 畫分頁編號
            string text = $"Content for Page {pageNumber + 1}";
            using (Font font = new Font("Arial", 16))
            {
                SizeF size = g.MeasureString(text, font);
                float x = (pageBounds.Width - size.Width) / 2;
                float y = (pageBounds.Height - size.Height) / 2;
                g.DrawString(text, font, Brushes.Black, x, y);
            }
        }

        /// <summary>
        /// Draws one page of the daily list onto any Graphics, starting at lineStart, and returns
        /// true when rows remain. Layout, limits and cell order match pd_PrintDailyList, but
        /// progress lives in lineStart and the caller supplies the page number. On the page that
        /// holds the last row, lineStart is left unchanged, so a caller must reset it to 0 before
        /// the next report.
        /// </summary>
        private bool DrawDailyReport(Graphics g, Rectangle pageBounds, int pageno)
        {
            bool HasMorePages = false;

            // The page is cleared here as well, so a caller's own clear is not needed.
            g.Clear(Color.White);
            Font FontHeaderTitle = new Font("Arial", 16, FontStyle.Bold);
            Font FontCompanyInfo = new Font("Arial", 8, FontStyle.Italic);
            Font FontTill = new Font("Arial", 16, FontStyle.Italic);
            Font FontInvoice = new Font("Arial", 10, FontStyle.Regular);
            Font Font8pt = new Font("Arial", 8, FontStyle.Bold | FontStyle.Italic | FontStyle.Underline);
            Font FontLowerHalf = new Font("Microsoft Sans Serif", 12);

            Pen PenHeader = new Pen(Color.Black, 1);
            int forend = 1050;
            float yline = 40;
            float x = 20;
            int lineCount;

           if (g.MeasureString(Company, FontLowerHalf).Width > 200)
            {
                string[] aw = Company.Split(new string[] { " " }, StringSplitOptions.None);
                string display = "";
                for (int i = 0; i < aw.Length; i++)
                {
                    if (g.MeasureString(display + " " + aw[i], FontLowerHalf).Width < 200)
                    {
                        if (display == "")
                        {
                            display = aw[i];
                        }
                        else
                        {
                            display = display + " " + aw[i];
                        }
                    }
                    else
                    {
                        g.DrawString(display, FontHeaderTitle, Brushes.Black, (pageBounds.Width - g.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                        yline = yline + 30;
                        display = aw[i];
                    }
                    if (i == aw.Length - 1)
                    {
                        g.DrawString(display, FontHeaderTitle, Brushes.Black, (pageBounds.Width - g.MeasureString(display, FontHeaderTitle).Width) / 2, yline);
                    }

                }
            }
            else
            {
                g.DrawString(Company, FontHeaderTitle, Brushes.Black, (pageBounds.Width - g.MeasureString(Company, FontHeaderTitle).Width) / 2, yline);
            }

            g.DrawString("From Date:" + dtpFrom.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 50);
            g.DrawString("To Date:" + dtpTo.Value.ToString("dd/MM/yyyy"), FontCompanyInfo, Brushes.Black, 40, yline + 70);
            g.DrawString("Daily Sales Records", FontTill, Brushes.Black, (pageBounds.Width - g.MeasureString("Daily Sales Records", FontTill).Width) / 2, yline + 55);
            yline = yline + 100;

            g.DrawString("Date", Font8pt, Brushes.Black, x, yline);
            g.DrawString("Code", Font8pt, Brushes.Black, x + 100, yline);
            g.DrawString("Desp", Font8pt, Brushes.Black, x + 200, yline);
            g.DrawString("Price", Font8pt, Brushes.Black, x + 400, yline);
            g.DrawString("QTY", Font8pt, Brushes.Black, x + 500, yline);
            g.DrawString("Discount", Font8pt, Brushes.Black, x + 600, yline);
            g.DrawString("Total", Font8pt, Brushes.Black, x + 700, yline);
            yline = yline + 20;


            lineCount = lsvInvoiceItems.Items.Count;
            for (int i = lineStart; i < lineCount; i++)
            {
                if (HasMorePages == false)
                {
                    g.DrawString(lsvInvoiceItems.Items[i].Text, FontCompanyInfo, Brushes.Black, x, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[1].Text, FontCompanyInfo, Brushes.Black, x + 100, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[2].Text, FontCompanyInfo, Brushes.Black, x + 200, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[3].Text, FontCompanyInfo, Brushes.Black, x + 400, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[4].Text, FontCompanyInfo, Brushes.Black, x + 500, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[5].Text, FontCompanyInfo, Brushes.Black, x + 600, yline);
                    g.DrawString(lsvInvoiceItems.Items[i].SubItems[6].Text, FontCompanyInfo, Brushes.Black, x + 700, yline);

                    yline = yline + 15;
                    if ((i == (lineCount - 1) & !(HasMorePages)))
                    {

                        yline = 1090;
                        double he = pageBounds.Width - x - g.MeasureString("©Dream SimplePOS", FontLowerHalf).Width;
                        g.DrawString("©Dream SimplePOS", FontInvoice, Brushes.Black, (float)he, yline);
                        g.DrawString("pg " + pageno.ToString(), FontInvoice, Brushes.Black, 30, yline);
                    }
                    else if (yline >= forend)
                    {
                        yline = 1090;
                        double he = pageBounds.Width - x - g.MeasureString("©Dream SimplePOS", FontLowerHalf).Width;
                        g.DrawString("©Dream SimplePOS", FontInvoice, Brushes.Black, (float)he, yline);
                        g.DrawString("pg " + pageno.ToString(), FontInvoice, Brushes.Black, 30, yline);
                        HasMorePages = true;
                        // Stores the next row index so the following call continues where this
                        // page stopped.
                        lineStart = i + 1;
                        break;
                    }
                }
            }



            return HasMorePages;
        }


        /// <summary>
        /// Renders every page of the daily list into bitmaps and shows them in frmPrintPreview.
        /// lineStart is reset first, then pages are drawn until DrawDailyReport reports no more
        /// rows. At least one page is always produced, so frm.Preview[0] exists.
        /// </summary>
        private void SaveAllPagesAsImages()
        {
            // The printer is chosen before the paper size is read, so every page image matches
            // that printer's default paper.
            printDocument2.PrinterSettings.PrinterName = A4Printer;

            int width = printDocument2.DefaultPageSettings.PaperSize.Width;
            int height = printDocument2.DefaultPageSettings.PaperSize.Height;
            bool morePages = true;
            int pageno = 0;
            lineStart = 0;

            List<Bitmap> bitmaps = new List<Bitmap>();

            while (morePages)
            {
                // 建立一個 bitmap 代表印紙頁面
                using (var bmp = new Bitmap(width, height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // 背景白色
                        pageno++;
                        g.Clear(Color.White);
                        morePages = DrawDailyReport(g, new Rectangle(0, 0, width, height), pageno);
                        // The clone is taken before the using block disposes bmp, so the list
                        // keeps a usable copy of each page.
                        bitmaps.Add((Bitmap)bmp.Clone());
                    }
                }
            }


            // The using block disposes the preview form once its dialog closes.
            using (frmPrintPreview frm = new frmPrintPreview())
            {
                int i = 0;
                foreach (Bitmap bmp in bitmaps)
                {
                    i++;
                    frm.Preview.Add((Bitmap)bmp.Clone());
                }
                // Shows the first page and sets frm.traPage.Maximum to the page count held in i.
                frm.picPreview.Image = frm.Preview[0];
                frm.traPage.Maximum = i;
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// Unit helpers for A4 sizes. 210 mm becomes 210 / 25.4 × 100 ≈ 826.8 hundredths of an
        /// inch, and 210 / 25.4 × 72 ≈ 595.3 points, the A4 page width in PDF points.
        /// </summary>
        public static class UnitConverter
        {
            // A4 紙張尺寸 (公釐)
            public const double A4WidthMM = 210.0;
            public const double A4HeightMM = 297.0;

            /// <summary>
            /// 把公釐換算成 GDI+ 的 1/100 英吋
            /// </summary>
            /// <param name="mm">公釐</param>
            /// <returns>以 1/100 英吋為單位的數值</returns>
            public static float MillimetersToHundredthsInch(double mm)
            {
                // 1 公釐 = 1/25.4 英吋 = 100 * (1/25.4) 英吋(1/100 英吋)
                return (float)(mm / 25.4 * 100.0);
            }

            /// <summary>
            /// 把公釐換算成點 (1 點 = 1/72 英吋)
            /// </summary>
            /// <param name="mm">公釐</param>
            /// <returns>點 (Point) 單位數值</returns>
            public static double MillimetersToPoints(double mm)
            {
                // 1 公釐約等於 72/25.4 點
                return mm / 25.4 * 72.0;
            }
        }

        /// <summary>
        /// Preview builds page images from the current list and shows them in frmPrintPreview, not
        /// in the print preview dialog.
        /// </summary>
        private void btnPreview_Click(object sender, EventArgs e)
        {
            SaveAllPagesAsImages();
        }
    }

}
