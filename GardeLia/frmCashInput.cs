/*
 * Serves as a modal payment dialog. The caller fills txtTotalAmount, Password, DocNo and filepath,
 * then calls ShowDialog. Typing cash refreshes the change on each keystroke, and OK validates the
 * cash and appends one record through XmlData_Cash before closing. ProcessOK is the only result
 * the caller reads, and it stays false when the dialog is cancelled or closed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LorsaRio;
using LorsaRio.DatabaseModel;

namespace GardeLia
{
    // Takes the cash tendered at check out, shows the change and records the payment in Cash.xml.
    public class frmCashInput : System.Windows.Forms.Form
    {
        public System.Windows.Forms.TextBox txtTotalAmount;
        private System.Windows.Forms.TextBox txtCash;
        private System.Windows.Forms.TextBox txtChange;
        private System.Windows.Forms.Label lblTotalAmount;
        private System.Windows.Forms.Label lblCash;
        private System.Windows.Forms.Label lblChange;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Set by the caller before ShowDialog and passed with filepath to XmlData_Cash when the
        /// payment is saved.
        /// </summary>
        public string Password;
        public string DocNo;
        public string filepath;
        /// <summary>
        /// Becomes true only after the record has been added.
        /// </summary>
        public bool ProcessOK = false;

        public frmCashInput()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblTotalAmount = new System.Windows.Forms.Label();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
            this.lblCash = new System.Windows.Forms.Label();
            this.txtCash = new System.Windows.Forms.TextBox();
            this.lblChange = new System.Windows.Forms.Label();
            this.txtChange = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTotalAmount
            // 
            this.lblTotalAmount.Location = new System.Drawing.Point(12, 15);
            this.lblTotalAmount.Size = new System.Drawing.Size(100, 23);
            this.lblTotalAmount.Text = "Total Amount";
            // 
            // txtTotalAmount
            // 
            this.txtTotalAmount.Location = new System.Drawing.Point(118, 12);
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.ReadOnly = true;
            this.txtTotalAmount.Size = new System.Drawing.Size(150, 20);
            this.txtTotalAmount.TabStop = false;
            // 
            // lblCash
            // 
            this.lblCash.Location = new System.Drawing.Point(12, 45);
            this.lblCash.Size = new System.Drawing.Size(100, 23);
            this.lblCash.Text = "Cash";
            // 
            // txtCash
            // 
            this.txtCash.Location = new System.Drawing.Point(118, 42);
            this.txtCash.Name = "txtCash";
            this.txtCash.Size = new System.Drawing.Size(150, 20);
            this.txtCash.TabIndex = 0;
            this.txtCash.TextChanged += new System.EventHandler(this.txtCash_TextChanged);
            // 
            // lblChange
            // 
            this.lblChange.Location = new System.Drawing.Point(12, 75);
            this.lblChange.Size = new System.Drawing.Size(100, 23);
            this.lblChange.Text = "Change";
            // 
            // txtChange
            // 
            this.txtChange.Location = new System.Drawing.Point(118, 72);
            this.txtChange.Name = "txtChange";
            this.txtChange.ReadOnly = true;
            this.txtChange.Size = new System.Drawing.Size(150, 20);
            this.txtChange.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(112, 105);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 30);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(193, 105);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // frmCashInput
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 147);
            this.Controls.Add(this.lblTotalAmount);
            this.Controls.Add(this.txtTotalAmount);
            this.Controls.Add(this.lblCash);
            this.Controls.Add(this.txtCash);
            this.Controls.Add(this.lblChange);
            this.Controls.Add(this.txtChange);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCashInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cash";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void txtCash_TextChanged(object sender, EventArgs e)
        {
            float cash;
            // Non-numeric cash blanks the change. For example, a total of 45.50 and cash of 50
            // shows 4.50, and cash below the total shows a negative amount until it is raised.
            txtChange.Text = float.TryParse(txtCash.Text, out cash) ? (cash - float.Parse(txtTotalAmount.Text)).ToString("F2") : "";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            float cash;
            // Blank, non-numeric or short cash keeps the dialog open. Cash equal to the total
            // passes with zero change.
            if (!float.TryParse(txtCash.Text, out cash) || cash < float.Parse(txtTotalAmount.Text))
            {
                MessageBox.Show("Not enough cash", this.Text);
                return;
            }
            XmlData_Cash xmlData_Cash = new XmlData_Cash(filepath, Password);
            // The id is the number of stored records plus one, so 7 records give 8. The stored
            // amount is the invoice total; the tendered cash and the change appear only in the
            // note text.
            xmlData_Cash.Add(new XML_Cash
            {
                CashID = xmlData_Cash.GetAll().Count() + 1,
                DocNo = DocNo,
                Amount = float.Parse(txtTotalAmount.Text),
                CashType = "Cash",
                Note = "Cash " + cash.ToString("F2") + " Change " + txtChange.Text,
                DateandTime = DateTime.Now
            });
            ProcessOK = true;
            // Setting DialogResult closes the modal dialog and returns control to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
