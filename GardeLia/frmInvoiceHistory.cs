/*
 * Shows, edits and prints a history of invoices and credit notes held in the POS database, reached
 * through the DataClassesPOS data context. On load the form reads a printer name from a text file,
 * and the company name and VAT rate from the Preferences row coded System. btnGo_Click lists
 * records by date range or by number range. It splits the totals by sign into an invoice set and a
 * credit-note set of labels, and in date mode it also sums completed till takings into the three
 * till fields. Delete, Change, Date and renumbering act on the database and then rerun
 * btnGo_Click. pd_PrintPage builds the tax report from those label texts and till fields, so a
 * listing has to run before printing gives figures.
 */
using LorsaRio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.VisualBasic;


namespace GardeLia
{
	public class frmInvoiceHistory : Form
	{
		/// <summary>
		/// Every handler builds its own DataClassesPOS from this string, so no data context or
		/// tracked entity outlives a single click.
		/// </summary>
		private string connString = LorsaRio.Properties.Settings.Default.SimplePOSConnectionString;

		internal GroupBox GroupBox1;

		internal RadioButton rdoCreditNote;

		internal RadioButton rdoInvoice;

		internal RadioButton rdoDate;

		internal TextBox txtToHead;

		/// <summary>
		/// Read-only prefix box that rdoInvoice_Click and rdoCreditNote_Click keep equal to
		/// txtToHead; only this box's text feeds the number-mode LIKE queries.
		/// </summary>
		internal TextBox txtFromHead;

		/// <summary>
		/// Upper end of the numeric range, compared with the digits after the three-letter prefix;
		/// txtTo_Leave pads it to at least four digits.
		/// </summary>
		internal TextBox txtTo;

		internal TextBox txtFrom;

		internal Label Label6;

		internal Label Label7;

		internal Label Label8;

		/// <summary>
		/// Invoice totals written as F2 text; pd_PrintPage parses this text back into a number, so
		/// it has to stay a plain number.
		/// </summary>
		internal Label lblTotal;

		internal Label lblVAT;

		internal Label lblNett;

		internal Button btnGo;

		/// <summary>
		/// Selects number-range mode in btnGo_Click and is the only mode btnCheckByInvoiceNo_Click
		/// acts on; it shares a radio group with rdoDate because both sit directly on the form.
		/// </summary>
		internal RadioButton rdoNumber;

		internal Label Label3;

		internal Label Label4;

		internal Label Label2;

		internal DateTimePicker dtpTo;

		internal Label Label5;

		internal DateTimePicker dtpFrom;

		internal Button btnPrint;

		internal ListView lsvItem;

		internal ColumnHeader ColumnHeader7;

		internal ColumnHeader ColumnHeader1;

		internal ColumnHeader ColumnHeader2;

		internal ColumnHeader ColumnHeader5;

		internal ColumnHeader ColumnHeader9;

		internal ColumnHeader ColumnHeader6;

		private Button btnDel;

		private Button btnChange;

		private Button btnDate;

		private Button btnRearrangeByDate;

		private Button btnCheckByInvoiceNo;

		private PrintPreviewDialog printPreviewDialog1;

		private System.Drawing.Printing.PrintDocument printDocument1;

		private PrintDialog printDialog1;

		/// <summary>
		/// Static, so it counts PrintPage calls across all instances of the form; it is only
		/// incremented, in pd_PrintPage.
		/// </summary>
		private static int pagenum;

		private static int linenum;

		/// <summary>
		/// Set in the load handler from the System preferences row and drawn as the report heading;
		/// it stays null when that row is missing or appears more than once.
		/// </summary>
		private string Company;

		private string RegNo;

		private string VATNo;

		/// <summary>
		/// Text read from A4.txt one folder above the working directory; it stays null when that
		/// file does not exist and is given to the print document before preview.
		/// </summary>
		private string printername;

		/// <summary>
		/// Till takings for the date range: totaltill is the gross sum of completed cashier rows,
		/// totaltillext is the amount without VAT and totaltillvat is the difference. btnGo_Click
		/// fills them in date mode and zeroes them in number mode, and pd_PrintPage prints them on
		/// the Till-Cash line.
		/// </summary>
		private double totaltill;

		private double totaltillvat;

		private double totaltillext;

		/// <summary>
		/// Rate as a fraction: the stored percentage divided by 100, so a stored 15 becomes 0.15.
		/// It stays 0 if the preferences lookup fails, and then the whole till amount is treated as
		/// nett.
		/// </summary>
		private double VAT;

		internal Label label1;

		internal Label label9;

		internal Label label10;

		/// <summary>
		/// Credit-note totals, negative because they sum negative Total values; btnGo_Click and
		/// btnCheckByInvoiceNo_Click set them and pd_PrintPage reads them back.
		/// </summary>
		internal Label lblTotalM;

		internal Label lblVATM;

		internal Label lblNetm;

		/// <summary>
		/// When set to true, PrintInvoice skips the preview dialog and goes straight to the
		/// question about printing.
		/// </summary>
		public bool PreviewHide;

		private System.ComponentModel.Container components = null;

		public frmInvoiceHistory()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the designer components when disposing explicitly, then lets the base Form
		/// release its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the handlers: the Go, Print, Delete, Change, Date, rearrange
		/// and check buttons, the list double-click, the Leave events of txtFrom and txtTo, the
		/// prefix radio clicks and PrintPage. rdoInvoice and rdoCreditNote sit inside GroupBox1
		/// while rdoDate and rdoNumber sit on the form, so they form two independent radio groups,
		/// with Invoice and From Date checked at start. The six list columns follow the subitem
		/// order every listing writes, and subitem 2 holds the invoice number that the row actions
		/// look up.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInvoiceHistory));
			GroupBox1 = new System.Windows.Forms.GroupBox();
			rdoCreditNote = new System.Windows.Forms.RadioButton();
			rdoInvoice = new System.Windows.Forms.RadioButton();
			rdoDate = new System.Windows.Forms.RadioButton();
			txtToHead = new System.Windows.Forms.TextBox();
			txtFromHead = new System.Windows.Forms.TextBox();
			txtTo = new System.Windows.Forms.TextBox();
			txtFrom = new System.Windows.Forms.TextBox();
			Label6 = new System.Windows.Forms.Label();
			Label7 = new System.Windows.Forms.Label();
			Label8 = new System.Windows.Forms.Label();
			lblTotal = new System.Windows.Forms.Label();
			lblVAT = new System.Windows.Forms.Label();
			lblNett = new System.Windows.Forms.Label();
			btnGo = new System.Windows.Forms.Button();
			rdoNumber = new System.Windows.Forms.RadioButton();
			Label3 = new System.Windows.Forms.Label();
			Label4 = new System.Windows.Forms.Label();
			Label2 = new System.Windows.Forms.Label();
			dtpTo = new System.Windows.Forms.DateTimePicker();
			Label5 = new System.Windows.Forms.Label();
			dtpFrom = new System.Windows.Forms.DateTimePicker();
			btnPrint = new System.Windows.Forms.Button();
			lsvItem = new System.Windows.Forms.ListView();
			ColumnHeader7 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader5 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader9 = new System.Windows.Forms.ColumnHeader();
			ColumnHeader6 = new System.Windows.Forms.ColumnHeader();
			btnDel = new System.Windows.Forms.Button();
			btnChange = new System.Windows.Forms.Button();
			btnDate = new System.Windows.Forms.Button();
			btnRearrangeByDate = new System.Windows.Forms.Button();
			btnCheckByInvoiceNo = new System.Windows.Forms.Button();
			printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			printDocument1 = new System.Drawing.Printing.PrintDocument();
			printDialog1 = new System.Windows.Forms.PrintDialog();
			label1 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			lblTotalM = new System.Windows.Forms.Label();
			lblVATM = new System.Windows.Forms.Label();
			lblNetm = new System.Windows.Forms.Label();
			GroupBox1.SuspendLayout();
			SuspendLayout();
			//
			// GroupBox1
			//
			GroupBox1.Controls.Add(rdoCreditNote);
			GroupBox1.Controls.Add(rdoInvoice);
			GroupBox1.Location = new System.Drawing.Point(32, 40);
			GroupBox1.Name = "GroupBox1";
			GroupBox1.Size = new System.Drawing.Size(208, 96);
			GroupBox1.TabIndex = 66;
			GroupBox1.TabStop = false;
			GroupBox1.Text = "Invoice Type";
			//
			// rdoCreditNote
			//
			rdoCreditNote.Location = new System.Drawing.Point(32, 56);
			rdoCreditNote.Name = "rdoCreditNote";
			rdoCreditNote.Size = new System.Drawing.Size(144, 32);
			rdoCreditNote.TabIndex = 1;
			rdoCreditNote.Text = "CreditNote";
			rdoCreditNote.Click += new System.EventHandler(rdoCreditNote_Click);
			//
			// rdoInvoice
			//
			rdoInvoice.Checked = true;
			rdoInvoice.Location = new System.Drawing.Point(32, 24);
			rdoInvoice.Name = "rdoInvoice";
			rdoInvoice.Size = new System.Drawing.Size(144, 26);
			rdoInvoice.TabIndex = 0;
			rdoInvoice.TabStop = true;
			rdoInvoice.Text = "Invoice";
			rdoInvoice.Click += new System.EventHandler(rdoInvoice_Click);
			//
			// rdoDate
			//
			rdoDate.Checked = true;
			rdoDate.Location = new System.Drawing.Point(273, 12);
			rdoDate.Name = "rdoDate";
			rdoDate.Size = new System.Drawing.Size(128, 24);
			rdoDate.TabIndex = 55;
			rdoDate.TabStop = true;
			rdoDate.Text = "From Date";
			//
			// txtToHead
			//
			txtToHead.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtToHead.Location = new System.Drawing.Point(564, 84);
			txtToHead.Name = "txtToHead";
			txtToHead.ReadOnly = true;
			txtToHead.Size = new System.Drawing.Size(53, 26);
			txtToHead.TabIndex = 54;
			txtToHead.Text = "INV";
			txtToHead.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			//
			// txtFromHead
			//
			txtFromHead.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtFromHead.Location = new System.Drawing.Point(564, 52);
			txtFromHead.Name = "txtFromHead";
			txtFromHead.ReadOnly = true;
			txtFromHead.Size = new System.Drawing.Size(53, 26);
			txtFromHead.TabIndex = 53;
			txtFromHead.Text = "INV";
			txtFromHead.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			//
			// txtTo
			//
			txtTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtTo.Location = new System.Drawing.Point(623, 84);
			txtTo.Name = "txtTo";
			txtTo.Size = new System.Drawing.Size(86, 26);
			txtTo.TabIndex = 52;
			txtTo.Text = "0001";
			txtTo.Leave += new System.EventHandler(txtTo_Leave);
			//
			// txtFrom
			//
			txtFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtFrom.Location = new System.Drawing.Point(623, 52);
			txtFrom.Name = "txtFrom";
			txtFrom.Size = new System.Drawing.Size(86, 26);
			txtFrom.TabIndex = 51;
			txtFrom.Text = "0001";
			txtFrom.Leave += new System.EventHandler(txtFrom_Leave);
			//
			// Label6
			//
			Label6.Location = new System.Drawing.Point(341, 634);
			Label6.Name = "Label6";
			Label6.Size = new System.Drawing.Size(128, 19);
			Label6.TabIndex = 63;
			Label6.Text = "Total Amount Incl VAT : ";
			//
			// Label7
			//
			Label7.Location = new System.Drawing.Point(341, 610);
			Label7.Name = "Label7";
			Label7.Size = new System.Drawing.Size(128, 19);
			Label7.TabIndex = 62;
			Label7.Text = "Total VAT Amount :";
			//
			// Label8
			//
			Label8.Location = new System.Drawing.Point(341, 586);
			Label8.Name = "Label8";
			Label8.Size = new System.Drawing.Size(128, 19);
			Label8.TabIndex = 61;
			Label8.Text = "Total Nett Amount :";
			//
			// lblTotal
			//
			lblTotal.Location = new System.Drawing.Point(485, 634);
			lblTotal.Name = "lblTotal";
			lblTotal.Size = new System.Drawing.Size(96, 19);
			lblTotal.TabIndex = 60;
			lblTotal.Text = "0.00";
			lblTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// lblVAT
			//
			lblVAT.Location = new System.Drawing.Point(485, 610);
			lblVAT.Name = "lblVAT";
			lblVAT.Size = new System.Drawing.Size(96, 19);
			lblVAT.TabIndex = 59;
			lblVAT.Text = "0.00";
			lblVAT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// lblNett
			//
			lblNett.Location = new System.Drawing.Point(485, 586);
			lblNett.Name = "lblNett";
			lblNett.Size = new System.Drawing.Size(96, 19);
			lblNett.TabIndex = 58;
			lblNett.Text = "0.00";
			lblNett.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// btnGo
			//
			btnGo.Location = new System.Drawing.Point(784, 52);
			btnGo.Name = "btnGo";
			btnGo.Size = new System.Drawing.Size(120, 32);
			btnGo.TabIndex = 57;
			btnGo.Text = "Go";
			btnGo.Click += new System.EventHandler(btnGo_Click);
			//
			// rdoNumber
			//
			rdoNumber.Location = new System.Drawing.Point(489, 12);
			rdoNumber.Name = "rdoNumber";
			rdoNumber.Size = new System.Drawing.Size(128, 24);
			rdoNumber.TabIndex = 56;
			rdoNumber.Text = "From Number";
			//
			// Label3
			//
			Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Label3.Location = new System.Drawing.Point(489, 84);
			Label3.Name = "Label3";
			Label3.Size = new System.Drawing.Size(43, 24);
			Label3.TabIndex = 50;
			Label3.Text = "To";
			//
			// Label4
			//
			Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Label4.Location = new System.Drawing.Point(489, 52);
			Label4.Name = "Label4";
			Label4.Size = new System.Drawing.Size(56, 26);
			Label4.TabIndex = 49;
			Label4.Text = "From";
			//
			// Label2
			//
			Label2.Location = new System.Drawing.Point(265, 84);
			Label2.Name = "Label2";
			Label2.Size = new System.Drawing.Size(40, 19);
			Label2.TabIndex = 48;
			Label2.Text = "To";
			//
			// dtpTo
			//
			dtpTo.CustomFormat = "yyyy/MM/dd";
			dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dtpTo.Location = new System.Drawing.Point(333, 84);
			dtpTo.Name = "dtpTo";
			dtpTo.Size = new System.Drawing.Size(104, 26);
			dtpTo.TabIndex = 47;
			//
			// Label5
			//
			Label5.Location = new System.Drawing.Point(265, 52);
			Label5.Name = "Label5";
			Label5.Size = new System.Drawing.Size(62, 26);
			Label5.TabIndex = 46;
			Label5.Text = "From";
			//
			// dtpFrom
			//
			dtpFrom.CustomFormat = "yyyy/MM/dd";
			dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dtpFrom.Location = new System.Drawing.Point(333, 52);
			dtpFrom.Name = "dtpFrom";
			dtpFrom.Size = new System.Drawing.Size(104, 26);
			dtpFrom.TabIndex = 45;
			//
			// btnPrint
			//
			btnPrint.Location = new System.Drawing.Point(784, 119);
			btnPrint.Name = "btnPrint";
			btnPrint.Size = new System.Drawing.Size(120, 37);
			btnPrint.TabIndex = 44;
			btnPrint.Text = "Print";
			btnPrint.Click += new System.EventHandler(btnPrint_Click);
			//
			// lsvItem
			//
			lsvItem.AllowColumnReorder = true;
			lsvItem.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { ColumnHeader7, ColumnHeader2, ColumnHeader1, ColumnHeader5, ColumnHeader9, ColumnHeader6 });
			lsvItem.FullRowSelect = true;
			lsvItem.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lsvItem.HideSelection = false;
			lsvItem.Location = new System.Drawing.Point(32, 170);
			lsvItem.MultiSelect = false;
			lsvItem.Name = "lsvItem";
			lsvItem.Size = new System.Drawing.Size(872, 400);
			lsvItem.TabIndex = 43;
			lsvItem.UseCompatibleStateImageBehavior = false;
			lsvItem.View = System.Windows.Forms.View.Details;
			lsvItem.DoubleClick += new System.EventHandler(lsvItem_DoubleClick);
			//
			// ColumnHeader7
			//
			ColumnHeader7.Text = "Item";
			ColumnHeader7.Width = 68;
			//
			// ColumnHeader2
			//
			ColumnHeader2.Text = "Invoice Date";
			ColumnHeader2.Width = 136;
			//
			// ColumnHeader1
			//
			ColumnHeader1.Text = "InvoiceNo";
			ColumnHeader1.Width = 119;
			//
			// ColumnHeader5
			//
			ColumnHeader5.Text = "TotalAmountExcl";
			ColumnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			ColumnHeader5.Width = 170;
			//
			// ColumnHeader9
			//
			ColumnHeader9.Text = "VAT";
			ColumnHeader9.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			ColumnHeader9.Width = 105;
			//
			// ColumnHeader6
			//
			ColumnHeader6.Text = "TotalAmount";
			ColumnHeader6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			ColumnHeader6.Width = 175;
			//
			// btnDel
			//
			btnDel.Location = new System.Drawing.Point(801, 624);
			btnDel.Name = "btnDel";
			btnDel.Size = new System.Drawing.Size(103, 37);
			btnDel.TabIndex = 67;
			btnDel.Text = "Delete";
			btnDel.UseVisualStyleBackColor = true;
			btnDel.Click += new System.EventHandler(btnDel_Click);
			//
			// btnChange
			//
			btnChange.Location = new System.Drawing.Point(692, 574);
			btnChange.Name = "btnChange";
			btnChange.Size = new System.Drawing.Size(103, 37);
			btnChange.TabIndex = 68;
			btnChange.Text = "Change";
			btnChange.UseVisualStyleBackColor = true;
			btnChange.Click += new System.EventHandler(btnChange_Click);
			//
			// btnDate
			//
			btnDate.Location = new System.Drawing.Point(801, 574);
			btnDate.Name = "btnDate";
			btnDate.Size = new System.Drawing.Size(103, 37);
			btnDate.TabIndex = 69;
			btnDate.Text = "Date";
			btnDate.UseVisualStyleBackColor = true;
			btnDate.Click += new System.EventHandler(btnDate_Click);
			//
			// btnRearrangeByDate
			//
			btnRearrangeByDate.Location = new System.Drawing.Point(269, 129);
			btnRearrangeByDate.Name = "btnRearrangeByDate";
			btnRearrangeByDate.Size = new System.Drawing.Size(167, 27);
			btnRearrangeByDate.TabIndex = 70;
			btnRearrangeByDate.Text = "Re-arange by Date  ";
			btnRearrangeByDate.UseVisualStyleBackColor = true;
			btnRearrangeByDate.Click += new System.EventHandler(btnRearrangeByDate_Click);
			//
			// btnCheckByInvoiceNo
			//
			btnCheckByInvoiceNo.Location = new System.Drawing.Point(493, 129);
			btnCheckByInvoiceNo.Name = "btnCheckByInvoiceNo";
			btnCheckByInvoiceNo.Size = new System.Drawing.Size(216, 27);
			btnCheckByInvoiceNo.TabIndex = 71;
			btnCheckByInvoiceNo.Text = "Check by InvoiceNo  ";
			btnCheckByInvoiceNo.UseVisualStyleBackColor = true;
			btnCheckByInvoiceNo.Click += new System.EventHandler(btnCheckByInvoiceNo_Click);
			//
			// printPreviewDialog1
			//
			printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
			printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
			printPreviewDialog1.Enabled = true;
			printPreviewDialog1.Icon = (System.Drawing.Icon)resources.GetObject("printPreviewDialog1.Icon");
			printPreviewDialog1.Name = "printPreviewDialog1";
			printPreviewDialog1.Visible = false;
			//
			// printDocument1
			//
			printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(pd_PrintPage);
			//
			// printDialog1
			//
			printDialog1.UseEXDialog = true;
			//
			// label1
			//
			label1.Location = new System.Drawing.Point(42, 632);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(128, 19);
			label1.TabIndex = 77;
			label1.Text = "Total Amount Incl VAT : ";
			//
			// label9
			//
			label9.Location = new System.Drawing.Point(42, 608);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(128, 19);
			label9.TabIndex = 76;
			label9.Text = "Total VAT Amount :";
			//
			// label10
			//
			label10.Location = new System.Drawing.Point(42, 584);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(128, 19);
			label10.TabIndex = 75;
			label10.Text = "Total Nett Amount :";
			//
			// lblTotalM
			//
			lblTotalM.Location = new System.Drawing.Point(186, 632);
			lblTotalM.Name = "lblTotalM";
			lblTotalM.Size = new System.Drawing.Size(96, 19);
			lblTotalM.TabIndex = 74;
			lblTotalM.Text = "0.00";
			lblTotalM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// lblVATM
			//
			lblVATM.Location = new System.Drawing.Point(186, 608);
			lblVATM.Name = "lblVATM";
			lblVATM.Size = new System.Drawing.Size(96, 19);
			lblVATM.TabIndex = 73;
			lblVATM.Text = "0.00";
			lblVATM.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// lblNetm
			//
			lblNetm.Location = new System.Drawing.Point(186, 584);
			lblNetm.Name = "lblNetm";
			lblNetm.Size = new System.Drawing.Size(96, 19);
			lblNetm.TabIndex = 72;
			lblNetm.Text = "0.00";
			lblNetm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// frmInvoiceHistory
			//
			AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			ClientSize = new System.Drawing.Size(1016, 694);
			Controls.Add(label1);
			Controls.Add(label9);
			Controls.Add(label10);
			Controls.Add(lblTotalM);
			Controls.Add(lblVATM);
			Controls.Add(lblNetm);
			Controls.Add(btnCheckByInvoiceNo);
			Controls.Add(btnRearrangeByDate);
			Controls.Add(btnDate);
			Controls.Add(btnChange);
			Controls.Add(btnDel);
			Controls.Add(GroupBox1);
			Controls.Add(rdoDate);
			Controls.Add(txtToHead);
			Controls.Add(txtFromHead);
			Controls.Add(txtTo);
			Controls.Add(txtFrom);
			Controls.Add(Label6);
			Controls.Add(Label7);
			Controls.Add(Label8);
			Controls.Add(lblTotal);
			Controls.Add(lblVAT);
			Controls.Add(lblNett);
			Controls.Add(btnGo);
			Controls.Add(rdoNumber);
			Controls.Add(Label3);
			Controls.Add(Label4);
			Controls.Add(Label2);
			Controls.Add(dtpTo);
			Controls.Add(Label5);
			Controls.Add(dtpFrom);
			Controls.Add(btnPrint);
			Controls.Add(lsvItem);
			Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Name = "frmInvoiceHistory";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "InvoiceHistory";
			Load += new System.EventHandler(frmInvoiceHistory_Load);
			GroupBox1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Loads the settings the rest of the form depends on. A missing printer file is ignored,
		/// while other I/O errors are reported. The preferences query must find exactly one System
		/// row, or Company and VAT keep their defaults.
		/// </summary>
		private void frmInvoiceHistory_Load(object sender, EventArgs e)
		{
			try
			{
				// A relative path, resolved against the process's current directory rather than
				// the executable's folder.
				string txtpath = "../A4.txt";
				printername = File.ReadAllText(txtpath);
			}
			catch (FileNotFoundException)
			{
			}
			catch (IOException ex)
			{
				MessageBox.Show("An error occurred while reading the file: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			// Any failure in this block, including a null VAT value reached through Value, ends in
			// a bare Error box and leaves Company and VAT unchanged.
			try
			{
            DataClassesPOS db = new DataClassesPOS(connString);
            var Pref = from s in db.Preferences
                       where s.Code == "System"
                       orderby s.Code
                       select s;
                if (Pref.Count() == 1)
                {
                    Company = Pref.First().CompanyName;
                    VAT = Pref.First().VAT.Value / 100f;
                }

            }
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Rebuilds the list and both sets of totals labels for the chosen mode. Rows with a total
		/// of zero or more go to the invoice labels and negative rows go to the credit-note labels,
		/// whatever their prefix. Any exception, such as non-numeric range text or a null amount,
		/// shows Error and leaves the labels as the previous run set them.
		/// </summary>
		private void btnGo_Click(object sender, EventArgs e)
		{
			try
			{
				lsvItem.Items.Clear();
				double tot = 0.0;
				double totext = 0.0;
				double totalm = 0.0;
				double totalextm = 0.0;
				// Both pickers are cut to midnight, then the end is moved to 23:59:59 of its day
				// so that the day's invoices fall in range; for example, a To value at 10:15
				// becomes that same day at 23:59:59.
				DateTime ts = dtpTo.Value;
				DateTime DateTo = ts.Date;
				ts = dtpFrom.Value;
				DateTime DateFrom = ts.Date;
				ts = DateTo.AddHours(23.0);
				ts = ts.AddMinutes(59.0);
				DateTo = ts.AddSeconds(59.0);
            DataClassesPOS db = new DataClassesPOS(connString);
                if (rdoDate.Checked)
				{
					// Date mode lists every invoice and credit note in the range, oldest first;
					// the first column is a running count, not a database id.
					var Inv = from k in db.Invoices
							  where k.InvoiceDate >= DateFrom & (k.InvoiceDate < DateTo)
							  orderby k.InvoiceDate
							  select k;
					int count = default;
					foreach (Invoice iv in Inv)
					{
						count++;
						ListViewItem lvi = new ListViewItem();
						lvi.Text = count.ToString();
						ts = iv.InvoiceDate.Value;
						lvi.SubItems.Add(ts.ToString("yyyy/MM/dd"));
						lvi.SubItems.Add(iv.InoviceNo);
						lvi.SubItems.Add(iv.TotalExVAT.Value.ToString("F2"));
						lvi.SubItems.Add((iv.Total.Value - iv.TotalExVAT.Value).ToString("F2"));
						lvi.SubItems.Add(iv.Total.Value.ToString("F2"));
						lsvItem.Items.Add(lvi);
						// The sign picks the bucket: an invoice of 115.00 adds 115.00 to tot, and
						// a credit note of -23.00 adds -23.00 to totalm, so the credit-note labels
						// show negative figures.
						if (iv.Total.Value >= 0f)
						{
							tot += iv.Total.Value;
							totext += iv.TotalExVAT.Value;
						}
						else
						{
							totalm += iv.Total.Value;
							totalextm += iv.TotalExVAT.Value;
						}
					}
					// Till takings come from the CashierDetails rows in the same range whose
					// ProductCode is Completed; only their Total is summed.
					var Det = from k in db.CashierDetails
							  where k.InvoiceDate >= DateFrom & k.InvoiceDate < DateTo & k.ProductCode == "Completed"
							  orderby k.InoviceNo
							  select k;
					totaltill = 0.0;
					totaltillvat = 0.0;
					totaltillext = 0.0;
					foreach (CashierDetail de in Det)
					{
						totaltill += de.Total;
					}
					// The gross is split with the preference rate and rounded to two places by
					// formatting with F2 and parsing back; with totaltill 115.00 and VAT 0.15,
					// totaltillext is 100.00 and totaltillvat is 15.00.
					totaltillext = double.Parse((totaltill / (1.0 + VAT)).ToString("F2"));
					totaltillvat = totaltill - totaltillext;
				}
				else
				{
					// Number mode does not collect till takings, so after it the printed till line
					// shows zeros.
					totaltill = totaltillvat = totaltillext = 0.0;
					// Fetches every record whose number starts with the selected prefix, for
					// example INV%, ordered as text; the numeric range check runs in memory below.
					var Inv = from k in db.Invoices
							  where SqlMethods.Like(k.InoviceNo, txtFromHead.Text + "%")
							  orderby k.InoviceNo
							  select k;
					int count = 0;
					foreach (Invoice iv2 in Inv)
					{
						// The three prefix letters are removed and the rest is compared as an
						// integer, so INV0042 gives 42 and falls inside a range of 0001 to 0100; a
						// tail that is not numeric throws and stops the whole listing.
						if (int.Parse(iv2.InoviceNo.Remove(0, 3)) >= int.Parse(txtFrom.Text) & int.Parse(iv2.InoviceNo.Remove(0, 3)) <= int.Parse(txtTo.Text))
						{
							count++;
							ListViewItem lvi = new ListViewItem();
							lvi.Text = count.ToString();
							ts = iv2.InvoiceDate.Value;
							lvi.SubItems.Add(ts.ToString("yyyy/MM/dd"));
							lvi.SubItems.Add(iv2.InoviceNo);
							lvi.SubItems.Add(iv2.TotalExVAT.Value.ToString("F2"));
							lvi.SubItems.Add((iv2.Total.Value - iv2.TotalExVAT.Value).ToString("F2"));
							lvi.SubItems.Add(iv2.Total.Value.ToString("F2"));
							lsvItem.Items.Add(lvi);
							if (iv2.Total.Value >= 0f)
							{
								tot += iv2.Total.Value;
								totext += iv2.TotalExVAT.Value;
							}
							else
							{
								totalm += iv2.Total.Value;
								totalextm += iv2.TotalExVAT.Value;
							}
						}
					}
				}
				// VAT labels are derived as total minus nett rather than read from a stored VAT
				// column; pd_PrintPage later parses all six texts back to numbers.
				lblTotal.Text = tot.ToString("F2");
				lblVAT.Text = (tot - totext).ToString("F2");
				lblNett.Text = totext.ToString("F2");
				lblTotalM.Text = totalm.ToString("F2");
				lblVATM.Text = (totalm - totalextm).ToString("F2");
				lblNetm.Text = totalextm.ToString("F2");
				// Colouring runs last because lsvitem_Background only touches items already in the
				// list.
				lsvitem_Background();
			}
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Opens frmInvoice as a modal viewer for the selected row, with its items copied in and
		/// the OK and Add Item buttons hidden. The header is found by the number in subitem 2. When
		/// nothing is selected or no header matches, the indexer or First throws and the catch
		/// shows Error.
		/// </summary>
		private void lsvItem_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				frmInvoice frmInvoice = new frmInvoice();
				frmInvoice.WindowState = System.Windows.Forms.FormWindowState.Normal;
            DataClassesPOS db = new DataClassesPOS(connString);
                List<Invoice> modelHD = (from s in db.Invoices
										 where s.InoviceNo == lsvItem.SelectedItems[0].SubItems[2].Text
										 orderby s.InvoiceID
										 select s).ToList();
				// The item query reads the header's InvoiceID through modelHD.First(), which is
				// taken from the list already loaded by ToList above.
				List<InvoiceItem> modelIV = (from k in db.InvoiceItems
											 where k.InoviceID == modelHD.First().InvoiceID
											 orderby k.InoviceID
											 select k).ToList();
				// The form opens only when exactly one header carries that number; if two or more
				// share it, nothing opens.
				if (modelHD.Count == 1)
				{
					foreach (InvoiceItem i in modelIV)
					{
						ListViewItem lvi = new ListViewItem();
						// Each row starts with a fixed text of 0, followed by product code,
						// description, unit price, quantity, discount and line total.
						lvi.Text = "0";
						lvi.SubItems.Add(i.ProductCode);
						lvi.SubItems.Add(i.Desp);
						lvi.SubItems.Add(i.UnitPrice.Value.ToString("F2"));
						lvi.SubItems.Add(i.QTY.Value.ToString());
						lvi.SubItems.Add(i.Discount.Value.ToString("F2"));
						// The line total is quantity times unit price less discount, for example 3
						// × 10.00 − 2.00 = 28.00.
						lvi.SubItems.Add((i.QTY.Value * i.UnitPrice.Value - i.Discount.Value).ToString("F2"));
						frmInvoice.lsvInvoiceItems.Items.Add(lvi);
					}
					frmInvoice.btnOk.Visible = false;
					frmInvoice.btnAddItem.Visible = false;
					frmInvoice.txtinvoiceno.Text = modelHD.First().InoviceNo;
					frmInvoice.txtinvoiceno.Visible = true;
					frmInvoice.Cal();
					frmInvoice.dtpDate.Value = modelHD.First().InvoiceDate.Value;
					frmInvoice.rtbClientDetails.Text = modelHD.First().CustIfo;
					frmInvoice.rtbsellerinfo.Text = modelHD.First().SellerInfo;
					frmInvoice.ShowDialog();
				}
			}
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Deletes the selected header and all its items after a Yes/No confirmation whose default
		/// is No, then reruns btnGo_Click with the current filter so the list and totals reflect
		/// the removal.
		/// </summary>
		private void btnDel_Click(object sender, EventArgs e)
		{
			try
			{
            DataClassesPOS db = new DataClassesPOS(connString);
                List<Invoice> modelHD = (from s in db.Invoices
										 where s.InoviceNo == lsvItem.SelectedItems[0].SubItems[2].Text
										 orderby s.InvoiceID
										 select s).ToList();
				List<InvoiceItem> modelIV = (from k in db.InvoiceItems
											 where k.InoviceID == modelHD.First().InvoiceID
											 orderby k.InoviceID
											 select k).ToList();
				if (modelHD.Count() == 1 && MessageBox.Show("Do you want to delete?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
				{
					// Both deletions are queued on one context and sent by a single SubmitChanges,
					// which LINQ to SQL wraps in one transaction, so the header and its items are
					// removed together or not at all.
					db.Invoices.DeleteOnSubmit(modelHD.First());
					db.InvoiceItems.DeleteAllOnSubmit(modelIV);
					db.SubmitChanges();
					MessageBox.Show("Deleted", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
					lsvItem.Items.Clear();
					// Passing e as the sender has no effect because btnGo_Click uses neither
					// argument.
					btnGo_Click(e, e);
				}
			}
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Renumbers the selected invoice. It prompts until VerifyInvoiceNo accepts the text or the
		/// user cancels, asks for confirmation, then saves only the header's number and relists.
		/// </summary>
		private void btnChange_Click(object sender, EventArgs e)
		{
            try
            {
                DataClassesPOS db = new DataClassesPOS(connString);
                List<Invoice> modelHD = (from s in db.Invoices
                                         where s.InoviceNo == lsvItem.SelectedItems[0].SubItems[2].Text
                                         orderby s.InvoiceID
                                         select s).ToList();
                if (modelHD.Count() == 1)
                {
                    string txt = "";
                    bool verify = default;
                    // Interaction.InputBox returns an empty string on Cancel, which ends the loop
                    // with no change; a rejected number opens the prompt again, prefilled with the
                    // old number.
                    do
                    {
                        txt = Interaction.InputBox("New No", "New No : ", modelHD.First().InoviceNo, -1, -1);
                        if (txt != "")
                        {
                            verify = VerifyInvoiceNo(txt, modelHD.First().Total.Value);
                        }
                    }
                    while (!verify && txt != "");
                    if (verify & (txt != "") && MessageBox.Show("Do you want to Change from " + modelHD.First().InoviceNo + " to " + txt + " ?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Items point to the header by InvoiceID, so changing the number leaves
                        // them attached.
                        modelHD.First().InoviceNo = txt;
                        db.SubmitChanges();
                        MessageBox.Show("Changed", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        lsvItem.Items.Clear();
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
		/// Accepts a number only if no invoice already uses it and its prefix matches the sign of
		/// the amount. A total of zero or more needs INV followed by at least four digits, and a
		/// negative total needs CRV in the same way. For example, INV0042 passes for a sale, INV42
		/// fails as too short, and CRV0042 fails for a sale.
		/// </summary>
		private bool VerifyInvoiceNo(string input, float totalamount)
		{
            DataClassesPOS db = new DataClassesPOS(connString);
            bool flag = false;
            var modelI = from s in db.Invoices
                         where s.InoviceNo == input
                         orderby s.InoviceNo descending
                         select s;
			// Count() runs as a SQL query, and the descending order has no effect on the result.
			if (modelI.Count() == 0)
			{
				if (totalamount >= 0f)
				{
					string pattern = "^INV\\d{4,}$";
					Match match = Regex.Match(input, pattern);
					flag = match.Success;
				}
				else
				{
					string pattern2 = "^CRV\\d{4,}$";
					Match match2 = Regex.Match(input, pattern2);
					flag = match2.Success;
				}
			}
			return flag;
		}

		/// <summary>
		/// Returns true when no invoice number equals the input text and the text parses exactly as
		/// yyyy/MM/dd under the invariant culture; month and day both need two digits, so a
		/// one-digit month is rejected.
		/// </summary>
		private bool VerifyDate(string input)
		{
            DataClassesPOS db = new DataClassesPOS(connString);
            bool flag = false;
            var modelI = from s in db.Invoices
                         where s.InoviceNo == input
                         orderby s.InoviceNo descending
                         select s;
			if (modelI.Count() == 0)
			{
				DateTime result = default;
				string format = "yyyy/MM/dd";
				CultureInfo invariantCulture = CultureInfo.InvariantCulture;
				flag = DateTime.TryParseExact(input, format, invariantCulture, DateTimeStyles.None, out result);
			}
			return flag;
		}

		/// <summary>
		/// Switches both prefix boxes to INV, which makes the number-mode queries select invoices.
		/// </summary>
		private void rdoInvoice_Click(object sender, EventArgs e)
		{
			txtFromHead.Text = "INV";
			txtToHead.Text = "INV";
		}

		/// <summary>
		/// Switches both prefix boxes to CRV, which makes the number-mode queries select credit
		/// notes.
		/// </summary>
		private void rdoCreditNote_Click(object sender, EventArgs e)
		{
			txtFromHead.Text = "CRV";
			txtToHead.Text = "CRV";
		}

		/// <summary>
		/// Stripes the list by row index, giving even and odd rows two different colours; only rows
		/// present at the time of the call are coloured.
		/// </summary>
		private void lsvitem_Background()
		{
			for (int i = 0; i < lsvItem.Items.Count; i++)
			{
				if (i % 2 == 0)
				{
					lsvItem.Items[i].BackColor = Color.FromArgb(141, 178, 150);
				}
				else
				{
					lsvItem.Items[i].BackColor = Color.FromArgb(226, 227, 174);
				}
			}
		}

		/// <summary>
		/// Pads the lower bound to at least four digits, so 42 becomes 0042 and 12345 stays as it
		/// is; non-numeric text is left unchanged, and btnGo_Click then fails on it.
		/// </summary>
		private void txtFrom_Leave(object sender, EventArgs e)
		{
			if (int.TryParse(txtFrom.Text, out int number))
				txtFrom.Text = number.ToString("D4");
		}

		/// <summary>
		/// Applies the same padding to the upper bound.
		/// </summary>
		private void txtTo_Leave(object sender, EventArgs e)
		{
			if (int.TryParse(txtTo.Text, out int number))
				txtTo.Text = number.ToString("D4");
		}

		/// <summary>
		/// Changes the selected invoice's date. It prompts with the current date as yyyy/MM/dd
		/// until VerifyDate accepts the text or the user cancels, then asks for confirmation, saves
		/// and relists.
		/// </summary>
		private void btnDate_Click(object sender, EventArgs e)
		{
			try
			{
            DataClassesPOS db = new DataClassesPOS(connString);
            List<Invoice> modelHD = (from s in db.Invoices
										 where s.InoviceNo == lsvItem.SelectedItems[0].SubItems[2].Text
										 orderby s.InvoiceID
										 select s).ToList();
				if (modelHD.Count() == 1)
				{
					string txt = "";
					bool verify = default;
					do
					{
						txt = Interaction.InputBox("New Date", "New Date : ", modelHD.First().InvoiceDate.Value.ToString("yyyy/MM/dd"), -1, -1);
						if (txt != "")
						{
							verify = VerifyDate(txt);
						}
					}
					while (!verify && txt != "");
					if (verify & (txt != "") && MessageBox.Show("Do you want to Change from " + modelHD.First().InvoiceDate.Value.ToString("yyyy/MM/dd") + " to " + txt + " ?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
					{
						// Only the header's InvoiceDate changes, and the parsed text has no time
						// part, so the stored time becomes midnight.
						modelHD.First().InvoiceDate = DateTime.Parse(txt);
						db.SubmitChanges();
						MessageBox.Show("Changed", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
						lsvItem.Items.Clear();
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
		/// The Print button goes straight to PrintInvoice, so it prints whatever the last listing
		/// left in the labels.
		/// </summary>
		private void btnPrint_Click(object sender, EventArgs e)
		{
			PrintInvoice();
		}

		/// <summary>
		/// Points the document at the printer name read from the file, shows a preview unless
		/// PreviewHide is set, then asks whether to print. Output goes to the printer only after a
		/// Yes answer and an OK in the print dialog; pd_PrintPage draws the page for the preview
		/// and the print alike.
		/// </summary>
		private void PrintInvoice()
		{
			printDocument1.PrinterSettings.PrinterName = printername;
			printDocument1.DefaultPageSettings.Landscape = false;
			printPreviewDialog1.Document = printDocument1;
			if (!PreviewHide)
			{
				printPreviewDialog1.ShowDialog();
			}
			DialogResult result = MessageBox.Show("Do you want to print history", Text, MessageBoxButtons.YesNo);
			if (result == System.Windows.Forms.DialogResult.Yes)
			{
				printDialog1.Document = printDocument1;
				printDialog1.AllowSelection = true;
				printDialog1.AllowPrintToFile = true;
				printDialog1.AllowSomePages = true;
				printDialog1.ShowNetwork = true;
				if (printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					printDialog1.Document.PrintController = new PagePrintController();
					printDialog1.Document.Print();
				}
			}
		}

		/// <summary>
		/// Renumbers every invoice and credit note in the date range in date order, continuing each
		/// series from the latest number dated before the range, and saves the new numbers. Totals
		/// of zero or more get the next INV number and negative totals get the next CRV number. In
		/// number mode nothing is renumbered, the invoice labels are zeroed and SubmitChanges has
		/// nothing to send.
		/// </summary>
		private void btnRearrangeByDate_Click(object sender, EventArgs e)
		{
			try
			{
				lsvItem.Items.Clear();
				double tot = 0.0;
				double totext = 0.0;
				// Starting points used when no earlier record exists, so the first renumbered sale
				// becomes INV0001 and the first credit note becomes CRV0001.
				string lastInvoiceNo = "INV0000";
				string lastCreditNo = "CRV0000";
				DateTime ts = dtpTo.Value;
				DateTime DateTo = ts.Date;
				ts = dtpFrom.Value;
				DateTime DateFrom = ts.Date;
				ts = DateTo.AddHours(23.0);
				ts = ts.AddMinutes(59.0);
				DateTo = ts.AddSeconds(59.0);
            DataClassesPOS db = new DataClassesPOS(connString);
                if (rdoDate.Checked)
				{
					var Inv = from k in db.Invoices
							  where k.InvoiceDate >= DateFrom & (k.InvoiceDate < DateTo)
							  orderby k.InvoiceDate
							  select k;
					// Finds the latest INV number dated before the range; First throws when there
					// is none, and the empty catch keeps the INV0000 start.
					try
					{
						var iv = (from s in db.Invoices
								  where s.InvoiceDate.Value.Date < DateFrom.Date & SqlMethods.Like(s.InoviceNo, "INV%")
								  orderby s.InvoiceDate descending
								  select s).First();
						lastInvoiceNo = iv.InoviceNo;
					}
					catch
					{
					}
					// Runs the same lookup for the CRV series, and the empty catch keeps CRV0000
					// when there is none.
					try
					{
                    var cv = (from s in db.Invoices
                              where s.InvoiceDate.Value.Date < DateFrom.Date & SqlMethods.Like(s.InoviceNo, "CRV%")
                              orderby s.InvoiceDate descending
                              select s).First();
                    lastCreditNo = cv.InoviceNo;
                }
					catch
					{
					}
					int count = default;
					foreach (Invoice iv in Inv)
					{
						count++;
						ListViewItem lvi = new ListViewItem();
						lvi.Text = count.ToString();
						ts = iv.InvoiceDate.Value;
						lvi.SubItems.Add(ts.ToString("yyyy/MM/dd"));
						// For example, if the last earlier sale is INV0041, the sales in the range
						// become INV0042, INV0043 and so on in date order, while credit notes
						// continue from their own counter. Each new number is written to the
						// tracked entity and saved by SubmitChanges below.
						if (iv.Total >= 0f)
						{
							lastInvoiceNo = IncreaseInvoiceNo(lastInvoiceNo);
							iv.InoviceNo = lastInvoiceNo;
							lvi.SubItems.Add(lastInvoiceNo);
						}
						else
						{
							lastCreditNo = IncreaseInvoiceNo(lastCreditNo);
							iv.InoviceNo = lastCreditNo;
							lvi.SubItems.Add(lastCreditNo);
						}
						lvi.SubItems.Add(iv.TotalExVAT.Value.ToString("F2"));
						lvi.SubItems.Add((iv.Total.Value - iv.TotalExVAT.Value).ToString("F2"));
						lvi.SubItems.Add(iv.Total.Value.ToString("F2"));
						lsvItem.Items.Add(lvi);
						// Unlike btnGo_Click, all totals go into one sum here and the credit-note
						// labels are left alone; the btnGo_Click call that follows rewrites every
						// label anyway.
						tot += iv.Total.Value;
						totext += iv.TotalExVAT.Value;
					}
				}
				lblTotal.Text = tot.ToString("F2");
				lblVAT.Text = (tot - totext).ToString("F2");
				lblNett.Text = totext.ToString("F2");
				lsvitem_Background();
				// Saves every renumbered entity in one call, after the whole range has been
				// processed.
				db.SubmitChanges();
				if (rdoDate.Checked)
				{
					// Relists from the database so the screen shows the saved numbers with the
					// totals split by sign.
					btnGo_Click(e, e);
				}
			}
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Lists the number range in number order and marks in red any row dated earlier than the
		/// record before it, which shows where the order of numbers and dates disagree. It acts
		/// only in number mode; otherwise it clears the list and zeroes the labels.
		/// </summary>
		private void btnCheckByInvoiceNo_Click(object sender, EventArgs e)
		{
			try
			{
				lsvItem.Items.Clear();
				double tot = 0.0;
				double totext = 0.0;
				double totalm = 0.0;
				double totalextm = 0.0;
				DataClassesPOS db = new DataClassesPOS(connString);
				// The start value is older than the records it is compared with, so the first
				// record is not marked; afterwards date holds the previous record's date in number
				// order.
				DateTime date = DateTime.Parse("1980/01/01");
				if (rdoNumber.Checked)
				{
					totaltill = totaltillvat = totaltillext = 0.0;
					// ToList loads every record with that prefix at once; the range filter runs in
					// memory.
					var Inv = (from k in db.Invoices
							   where SqlMethods.Like(k.InoviceNo, txtFromHead.Text + "%")
							   orderby k.InoviceNo
							   select k).ToList();

					int count = 0;

					foreach (Invoice iv in Inv)
					{
						if (int.Parse(iv.InoviceNo.Remove(0, 3)) >= int.Parse(txtFrom.Text) & int.Parse(iv.InoviceNo.Remove(0, 3)) <= int.Parse(txtTo.Text))
						{
							count++;
							ListViewItem lvi = new ListViewItem();
							lvi.Text = count.ToString();
							lvi.SubItems.Add(iv.InvoiceDate.Value.ToString("yyyy/MM/dd"));
							lvi.SubItems.Add(iv.InoviceNo);
							lvi.SubItems.Add(iv.TotalExVAT.Value.ToString("F2"));
							lvi.SubItems.Add((iv.Total.Value - iv.TotalExVAT.Value).ToString("F2"));
							lvi.SubItems.Add(iv.Total.Value.ToString("F2"));
							// Only whole days are compared: a row dated one day before the record
							// ahead of it turns red, and one dated the same day does not.
							if (date.Date > iv.InvoiceDate.Value.Date)
							{
								lvi.ForeColor = Color.Red;
							}
							lsvItem.Items.Add(lvi);
							if (iv.Total.Value >= 0f)
							{
								tot += iv.Total.Value;
								totext += iv.TotalExVAT.Value;
							}
							else
							{
								totalm += iv.Total.Value;
								totalextm += iv.TotalExVAT.Value;
							}
							date = iv.InvoiceDate.Value;
						}
						else
						{
							// Records outside the range still update the comparison date, so the
							// first listed row is checked against the record just before it in
							// number order.
							date = iv.InvoiceDate.Value;
						}
					}
				}
				lblTotal.Text = tot.ToString("F2");
				lblVAT.Text = (tot - totext).ToString("F2");
				lblNett.Text = totext.ToString("F2");
				lblTotalM.Text = totalm.ToString("F2");
				lblVATM.Text = (totalm - totalextm).ToString("F2");
				lblNetm.Text = totalextm.ToString("F2");
				lsvitem_Background();
			}
			catch
			{
				MessageBox.Show("Error");
			}
		}

		/// <summary>
		/// Returns the next number in the same series by removing the three-letter prefix, adding
		/// one and padding to at least four digits: INV0041 gives INV0042 and INV9999 gives
		/// INV10000. Any prefix other than INV is treated as CRV, and a tail that is not an integer
		/// throws.
		/// </summary>
		private string IncreaseInvoiceNo(string Input)
		{
			string output;
			if (Input.Substring(0, 3) == "INV")
			{
				output = "INV0001";
				int invonum = int.Parse(Input.Remove(0, 3));
				invonum++;
				output = "INV" + invonum.ToString("D4");
			}
			else
			{
				output = "CRV0001";
				int creditnum = int.Parse(Input.Remove(0, 3));
				creditnum++;
				output = "CRV" + creditnum.ToString("D4");
			}
			return output;
		}

		/// <summary>
		/// Draws the single-page tax report: the centred company name and heading, the date range,
		/// blocks for sales, returns, settlement discount and rounding, then a grand total. Only
		/// the taxable invoice, credit-note and till-cash lines carry figures, taken from the
		/// totals labels and the till fields, and every other line prints a fixed 0.00.
		/// HasMorePages is always false, so exactly one page is produced.
		/// </summary>
		private void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			pagenum++;
			e.HasMorePages = false;
			int x = 20;
			int y = 40;
			Font fontCompany = new Font("Arial", 16f, FontStyle.Bold);
			Font fontDate = new Font("Arial", 8f, FontStyle.Italic);
			Font fontHeading = new Font("Arial", 16f, FontStyle.Italic);
			Font fontLBlocation = new Font("Arial", 10f, FontStyle.Regular);
			Font fontFullbottom = new Font("Arial", 8f, FontStyle.Italic);
			Font fonttotal = new Font("Arial", 22f, FontStyle.Bold);
			Font fontamount = new Font("Arial", 18f, FontStyle.Bold);
			Font fontbarcode = new Font("Microsoft Sans Serif", 12f);
			Font fontsmall = new Font("Times New Roman", 6f, GraphicsUnit.Point);
			Font fontHeader = new Font("Arial", 1f);
			Font font54 = new Font("Courier New", 54f);
			Rectangle rec = new Rectangle(x + 30, y, 80, 80);
			Rectangle recPicture = new Rectangle(10, 40, 30, 30);
			Pen blackPen = new Pen(Color.Black, 1f);
			int number = 0;
			float y2 = 40f;
			// The name is measured in fontbarcode against a width of 200; longer names are wrapped
			// word by word, although the lines are drawn in the larger fontCompany.
			float total2 = e.Graphics.MeasureString(Company, fontbarcode).Width;
			if (total2 > 200f)
			{
				string[] cp = Company.Split(new string[1] { " " }, StringSplitOptions.None);
				string st = "";
				for (int i = 0; i < cp.Length; i++)
				{
					// A word that would bring the line to 200 or more first flushes the current
					// line and starts a new one 30 units lower.
					total2 = e.Graphics.MeasureString(st + " " + cp[i], fontbarcode).Width;
					if (total2 < 200f)
					{
						if (st == "")
						{
							st = cp[i];
						}
						else
						{
							st = st + " " + cp[i];
						}
					}
					else
					{
						// Each line is centred by taking its measured width from the page width
						// and halving the rest; a 300-wide line on an 850-wide page starts at 275.
						e.Graphics.DrawString(st, fontCompany, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(st, fontCompany).Width) / 2f, y2);
						y2 += 30f;
						st = cp[i];
					}
					// The last word always triggers a final draw of the line still being built, so
					// the end of the name is not lost.
					if (i == cp.Length - 1)
					{
						e.Graphics.DrawString(st, fontCompany, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(st, fontCompany).Width) / 2f, y2);
					}
				}
			}
			else
			{
				e.Graphics.DrawString(Company, fontCompany, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString(Company, fontCompany).Width) / 2f, y2);
			}
			// The dates come from the pickers at print time, not from the last listing, so they
			// can differ from the figures if a picker was changed afterwards.
			e.Graphics.DrawString("From Date:" + dtpFrom.Value.ToString("dd/MM/yyyy"), fontDate, Brushes.Black, 40f, y2 + 50f);
			e.Graphics.DrawString("To Date:" + dtpTo.Value.ToString("dd/MM/yyyy"), fontDate, Brushes.Black, 40f, y2 + 70f);
			e.Graphics.DrawString("Output Tax Report", fontHeading, Brushes.Black, (e.PageBounds.Width - e.Graphics.MeasureString("Output Tax Report", fontHeading).Width) / 2f, y2 + 55f);
			y2 += 100f;
            // The row height for the whole table is the height of one line in the 8-point italic
            // font.
            float LlineHeight = e.Graphics.MeasureString("A", fontDate).Height;
            float Headleft = 40f;
            float Headmid = 400f;
            float Headmid2 = 550f;
            float HeadRight = 700f;
            e.Graphics.DrawString("Sales", fontLBlocation, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("Amount", fontLBlocation, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("VAT", fontLBlocation, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("Total", fontLBlocation, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            y2 += LlineHeight / 2f;
            // A translucent grey pen as thick as one row; lines at odd multiples of the row height
            // from 1 to 61 lay 31 stripes behind the rows, whatever rows follow.
            Pen greyPen = new Pen(Color.FromArgb(80, Color.DimGray), LlineHeight);
            for (int ii = 1; ii < 62; ii += 2)
            {
                e.Graphics.DrawLine(greyPen, 20f, y2 + ii * LlineHeight, 780f, y2 + ii * LlineHeight);
            }
            y2 += LlineHeight / 2f;
            e.Graphics.DrawString("Taxable", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            double GroundTotalTax = 0.0;
            double GroundVAT = 0.0;
            double Groundtotal = 0.0;
            e.Graphics.DrawString("Invoices", fontDate, Brushes.Black, Headleft, y2);
            // Right-aligns each figure: the draw position moves left by however much wider the
            // text is than 0.00, so every number ends where a 0.00 would end; for 1234.56 the
            // shift is about three digits' width.
            float aa = e.Graphics.MeasureString(lblNett.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblNett.Text, fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(lblVAT.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblVAT.Text, fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(lblTotal.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblTotal.Text, fontDate, Brushes.Black, HeadRight - aa, y2);
            // The Taxable total starts from the label texts parsed back to numbers; parsing uses
            // the current culture, the same one F2 formatted them with.
            GroundTotalTax = double.Parse(lblNett.Text);
            GroundVAT = double.Parse(lblVAT.Text);
            Groundtotal = double.Parse(lblTotal.Text);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Cash", fontDate, Brushes.Black, Headleft, y2);
            // The till-cash row uses the split computed in date mode by btnGo_Click, or zeros
            // after a number-mode listing.
            aa = e.Graphics.MeasureString(totaltillext.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(totaltillext.ToString("F2"), fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(totaltillvat.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(totaltillvat.ToString("F2"), fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(totaltill.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(totaltill.ToString("F2"), fontDate, Brushes.Black, HeadRight - aa, y2);
            // Till amounts are added to the invoice figures, so the Taxable total combines
            // invoices and till cash.
            GroundTotalTax += totaltillext;
            GroundVAT += totaltillvat;
            Groundtotal += totaltill;
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Acount", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till:LB", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            aa = e.Graphics.MeasureString(GroundTotalTax.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(GroundTotalTax.ToString("F2"), fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(GroundVAT.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(GroundVAT.ToString("F2"), fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(Groundtotal.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(Groundtotal.ToString("F2"), fontDate, Brushes.Black, HeadRight - aa, y2);
            y2 += LlineHeight * 2f;
            // The Exempt, Zero % and Export blocks are a fixed layout: each line prints 0.00 in
            // the amount and total columns and leaves the VAT column empty.
            e.Graphics.DrawString("Exempt", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Cash", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Acount", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till:LB", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Zero %:", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Cash", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Acount", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till:LB", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Export:", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Cash", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till-Acount", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Till:LB", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            // The returns block uses the negative credit-note totals from lblNetm, lblVATM and
            // lblTotalM; only the taxable credit-note line and its total carry figures.
            e.Graphics.DrawString("Return", fontLBlocation, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("Amount", fontLBlocation, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("VAT", fontLBlocation, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("Total", fontLBlocation, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            // Two half-row advances give the same spacing as the sales block, which drew its
            // stripes between them.
            y2 += LlineHeight / 2f;
            y2 += LlineHeight / 2f;
            e.Graphics.DrawString("Taxable", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            aa = e.Graphics.MeasureString(lblNetm.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblNetm.Text, fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(lblVATM.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblVATM.Text, fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(lblTotalM.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblTotalM.Text, fontDate, Brushes.Black, HeadRight - aa, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            aa = e.Graphics.MeasureString(lblNetm.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblNetm.Text, fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(lblVATM.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblVATM.Text, fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(lblTotalM.Text, fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(lblTotalM.Text, fontDate, Brushes.Black, HeadRight - aa, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Exempt", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Zero %:", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Export:", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("LB Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            // The settlement discount line and the three rounding lines are fixed at 0.00.
            e.Graphics.DrawString("Settlement Discount Taken", fontLBlocation, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid2, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            e.Graphics.DrawString("Rounding", fontLBlocation, Brushes.Black, 40f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 100f, y2);
            e.Graphics.DrawString("Till", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Invoices", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawString("Credit Notes", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, Headleft, y2, 150f, y2);
            e.Graphics.DrawLine(blackPen, Headmid - 70f, y2, Headmid + 50f, y2);
            e.Graphics.DrawLine(blackPen, Headmid2 - 70f, y2, Headmid2 + 50f, y2);
            e.Graphics.DrawLine(blackPen, HeadRight - 70f, y2, HeadRight + 50f, y2);
            e.Graphics.DrawString("Total:", fontDate, Brushes.Black, Headleft, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, Headmid, y2);
            e.Graphics.DrawString("0.00", fontDate, Brushes.Black, HeadRight, y2);
            y2 += LlineHeight * 2f;
            e.Graphics.DrawString("Ground Total ", fontDate, Brushes.Black, Headleft, y2);
            // The grand total adds invoices, credit notes and till cash, and the negative credit
            // notes reduce it; for example, sales of 100.00 nett, credit notes of -20.00 and till
            // cash of 50.00 give 130.00 in the amount column.
            double sumTillTax = double.Parse(lblNett.Text) + double.Parse(lblNetm.Text) + totaltillext;
            double sumTillVAT = double.Parse(lblVAT.Text) + double.Parse(lblVATM.Text) + totaltillvat;
            double sumTillTotal = double.Parse(lblTotal.Text) + double.Parse(lblTotalM.Text) + totaltill;
            aa = e.Graphics.MeasureString(sumTillTax.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(sumTillTax.ToString("F2"), fontDate, Brushes.Black, Headmid - aa, y2);
            aa = e.Graphics.MeasureString(sumTillVAT.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(sumTillVAT.ToString("F2"), fontDate, Brushes.Black, Headmid2 - aa, y2);
            aa = e.Graphics.MeasureString(sumTillTotal.ToString("F2"), fontDate).Width - e.Graphics.MeasureString("0.00", fontDate).Width;
            e.Graphics.DrawString(sumTillTotal.ToString("F2"), fontDate, Brushes.Black, HeadRight - aa, y2);
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            y2 += LlineHeight;
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            y2 += LlineHeight / 2f;
            e.Graphics.DrawLine(blackPen, 20f, y2, 780f, y2);
            y2 += LlineHeight * 2f;
            // The footer always reads Page 1, in line with HasMorePages being false.
            e.Graphics.DrawString("Page 1", fontFullbottom, Brushes.Black, 20f, y2);
        }
	}
}
