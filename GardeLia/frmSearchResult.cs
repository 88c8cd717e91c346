/*
 * A modal pick-list: OK, Enter or a double-click closes it with DialogResult.OK, and any other way
 * of closing resets the selection to -1.
 */
using System;
using System.Windows.Forms;

namespace GardeLia
{
    // The list of search hits that frmStock, frmCashier and frmInvoice fill; the caller reads lsbList.SelectedIndex after ShowDialog.
    public class frmSearchResult : System.Windows.Forms.Form
    {
        public System.Windows.Forms.ListBox lsbList;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public frmSearchResult()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lsbList = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lsbList
            // 
            this.lsbList.Font = new System.Drawing.Font("Arial", 12F);
            this.lsbList.Location = new System.Drawing.Point(12, 12);
            this.lsbList.Name = "lsbList";
            this.lsbList.Size = new System.Drawing.Size(460, 280);
            this.lsbList.TabIndex = 0;
            this.lsbList.DoubleClick += new System.EventHandler(this.btnOK_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(316, 300);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 30);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // frmSearchResult
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 342);
            this.Controls.Add(this.lsbList);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSearchResult";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Search Result";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSearchResult_FormClosing);
            this.ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and FormClosing then sees OK and
            // keeps the selection.
            this.DialogResult = DialogResult.OK;
        }

        // Cancel or closing the window leaves no choice
        private void frmSearchResult_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK)
                lsbList.SelectedIndex = -1;
        }
    }
}
