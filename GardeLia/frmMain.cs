/*
 * Loads the data path and currency from the preset file, then company and VAT details from the
 * database's "System" preference row, and records in internat whether the database could be
 * reached. Each menu button copies these fields, along with the typed user name, password and
 * online flag, into a new screen and shows it. The Load handler must run before any click, because
 * the buttons pass on whatever the fields hold at that moment. Reset writes a new salt and deletes
 * the offline XML files.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorsaRio;
using LorsaRio.DatabaseModel;

namespace GardeLia
{
    // The main menu: opens each screen with the fields it reads set, and resets the system salt.
    public class frmMain : System.Windows.Forms.Form
    {
        public System.Windows.Forms.TextBox txtUsername;
        public System.Windows.Forms.TextBox txtPassword;
        public System.Windows.Forms.CheckBox chkOnline;
        public System.Windows.Forms.Button btnCashier;
        public System.Windows.Forms.Button btnStock;
        public System.Windows.Forms.Button btnCashierTransaction;
        public System.Windows.Forms.Button btnInvoice;
        public System.Windows.Forms.Button btnInvoiceHistory;
        public System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        public string filepath;
        public string Currency;
        public bool internat;
        /// <summary>
        /// Taken from the application settings and passed unchanged to every screen that reads it.
        /// </summary>
        public string connString = LorsaRio.Properties.Settings.Default.SimplePOSConnectionString;
        public string Company = "";
        public string RegNo = "";
        public string VATNo = "";
        /// <summary>
        /// These defaults stay in place when there is no System row or the database fails, so VAT
        /// is then "0".
        /// </summary>
        public string VAT = "0";
        public string Address = "";
        public string Tel = "";
        /// <summary>
        /// The name of the default printer, used as both the A4 printer and the till printer.
        /// </summary>
        public string Printer = new PrinterSettings().PrinterName;

        public frmMain()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkOnline = new System.Windows.Forms.CheckBox();
            this.btnCashier = new System.Windows.Forms.Button();
            this.btnStock = new System.Windows.Forms.Button();
            this.btnCashierTransaction = new System.Windows.Forms.Button();
            this.btnInvoice = new System.Windows.Forms.Button();
            this.btnInvoiceHistory = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(12, 15);
            this.lblUsername.Size = new System.Drawing.Size(80, 23);
            this.lblUsername.Text = "User Name";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(98, 12);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(174, 20);
            this.txtUsername.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(12, 45);
            this.lblPassword.Size = new System.Drawing.Size(80, 23);
            this.lblPassword.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(98, 42);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(174, 20);
            this.txtPassword.TabIndex = 1;
            // 
            // chkOnline
            // 
            this.chkOnline.Location = new System.Drawing.Point(98, 70);
            this.chkOnline.Name = "chkOnline";
            this.chkOnline.Size = new System.Drawing.Size(174, 24);
            this.chkOnline.TabIndex = 2;
            this.chkOnline.Text = "Online mode";
            // 
            // btnCashier
            // 
            this.btnCashier.Location = new System.Drawing.Point(12, 105);
            this.btnCashier.Name = "btnCashier";
            this.btnCashier.Size = new System.Drawing.Size(260, 30);
            this.btnCashier.TabIndex = 3;
            this.btnCashier.Text = "Cashier";
            this.btnCashier.Click += new System.EventHandler(this.btnCashier_Click);
            // 
            // btnStock
            // 
            this.btnStock.Location = new System.Drawing.Point(12, 141);
            this.btnStock.Name = "btnStock";
            this.btnStock.Size = new System.Drawing.Size(260, 30);
            this.btnStock.TabIndex = 4;
            this.btnStock.Text = "Stock";
            this.btnStock.Click += new System.EventHandler(this.btnStock_Click);
            // 
            // btnCashierTransaction
            // 
            this.btnCashierTransaction.Location = new System.Drawing.Point(12, 177);
            this.btnCashierTransaction.Name = "btnCashierTransaction";
            this.btnCashierTransaction.Size = new System.Drawing.Size(260, 30);
            this.btnCashierTransaction.TabIndex = 5;
            this.btnCashierTransaction.Text = "Cashier Transactions";
            this.btnCashierTransaction.Click += new System.EventHandler(this.btnCashierTransaction_Click);
            // 
            // btnInvoice
            // 
            this.btnInvoice.Location = new System.Drawing.Point(12, 213);
            this.btnInvoice.Name = "btnInvoice";
            this.btnInvoice.Size = new System.Drawing.Size(260, 30);
            this.btnInvoice.TabIndex = 6;
            this.btnInvoice.Text = "Invoice";
            this.btnInvoice.Click += new System.EventHandler(this.btnInvoice_Click);
            // 
            // btnInvoiceHistory
            // 
            this.btnInvoiceHistory.Location = new System.Drawing.Point(12, 249);
            this.btnInvoiceHistory.Name = "btnInvoiceHistory";
            this.btnInvoiceHistory.Size = new System.Drawing.Size(260, 30);
            this.btnInvoiceHistory.TabIndex = 7;
            this.btnInvoiceHistory.Text = "Invoice History";
            this.btnInvoiceHistory.Click += new System.EventHandler(this.btnInvoiceHistory_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(12, 295);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(260, 30);
            this.btnReset.TabIndex = 8;
            this.btnReset.Text = "Reset System";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(284, 337);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkOnline);
            this.Controls.Add(this.btnCashier);
            this.Controls.Add(this.btnStock);
            this.Controls.Add(this.btnCashierTransaction);
            this.Controls.Add(this.btnInvoice);
            this.Controls.Add(this.btnInvoiceHistory);
            this.Controls.Add(this.btnReset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SimplePOS";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            DataSetting setting = new frmSetting_Preset(AppDomain.CurrentDomain.BaseDirectory).GetInfo();
            // "Default" means the application folder. Files are later found by appending a
            // backslash and a name, so a Datapath of D:\POS gives D:\POS\Stock.xml.
            filepath = setting.Datapath == "Default" ? AppDomain.CurrentDomain.BaseDirectory : setting.Datapath;
            Currency = setting.Currency;
            try
            {
                DataClassesPOS db = new DataClassesPOS(connString);
                Preference pref = db.Preferences.FirstOrDefault(s => s.Code == "System");
                // This is reached only after the context is built and the query has run. Any
                // exception leaves internat false and the company fields at their defaults. A
                // missing row still counts as online.
                internat = true;
                if (pref != null)
                {
                    Company = pref.CompanyName;
                    RegNo = pref.ComapnyReg;
                    VATNo = pref.VATNo;
                    // A null VAT becomes 0, so the text is "0".
                    VAT = pref.VAT.GetValueOrDefault().ToString();
                    Address = pref.Address;
                    Tel = pref.Tel;
                }
            }
            catch
            {
                internat = false;
            }
        }

        /// <summary>
        /// True for any non-empty user name; the password is not checked here.
        /// </summary>
        private bool login
        {
            get { return txtUsername.Text != ""; }
        }

        private void btnCashier_Click(object sender, EventArgs e)
        {
            new frmCashier
            {
                // Values are copied when the button is clicked, so later edits on this form do not
                // reach a screen that is already open.
                filepath = filepath, Password = txtPassword.Text, username = txtUsername.Text, login = login,
                onlinemode = chkOnline.Checked, internat = internat, connString = connString, Currency = Currency,
                Company = Company, RegNo = RegNo, VATNo = VATNo, VAT = VAT, Address = Address, Tel = Tel,
                A4Printer = Printer, TillPrinter = Printer
            }.Show();
        }

        private void btnStock_Click(object sender, EventArgs e)
        {
            new frmStock
            {
                filePath = filepath, Password = txtPassword.Text, username = txtUsername.Text, login = login,
                onlinemode = chkOnline.Checked, internat = internat, connString = connString
            }.Show();
        }

        private void btnCashierTransaction_Click(object sender, EventArgs e)
        {
            new frmCashierTransaction
            {
                filepath = filepath, Password = txtPassword.Text, username = txtUsername.Text, login = login,
                onlinemode = chkOnline.Checked, internat = internat, connString = connString,
                Company = Company, RegNo = RegNo, VATNo = VATNo, VAT = VAT, Address = Address, Tel = Tel,
                A4Printer = Printer
            }.Show();
        }

        private void btnInvoice_Click(object sender, EventArgs e)
        {
            // The invoice screens get none of the loaded fields.
            new frmInvoice().Show();
        }

        private void btnInvoiceHistory_Click(object sender, EventArgs e)
        {
            new frmInvoiceHistory().Show();
        }

        // A new salt cannot open the old encrypted files, so they are cleared with it
        private void btnReset_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Reset the system? The offline data files will be cleared.", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The salt is saved before the files are deleted. A missing file is skipped without
            // error, but a missing folder throws.
            FileEncryptor.saveSalt(filepath + "\\System");
            foreach (string file in new[] { "Stock.xml", "CashierDetail.xml", "Cash.xml", "Product.xml", "login.xml" })
                File.Delete(filepath + "\\" + file);
            MessageBox.Show("Done", this.Text);
        }
    }
}
