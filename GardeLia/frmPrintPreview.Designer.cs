using System.ComponentModel;


namespace GardeLia
{
	public partial class frmPrintPreview : System.Windows.Forms.Form
	{
		// Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Required by the Windows Form Designer
		private System.ComponentModel.IContainer components = null;

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		public System.Windows.Forms.PictureBox picPreview;
		public System.Windows.Forms.TrackBar traPage;
		private System.Windows.Forms.TextBox txtPageNo;
		private System.Windows.Forms.Label lblPageNo;
		private System.Windows.Forms.Button btnZoomIn;
		private System.Windows.Forms.Button btnZoomOut;
		private System.Windows.Forms.Button btnMove;
		private System.Windows.Forms.Button btnRestore;
		private System.Windows.Forms.Panel pnlPicture;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnSaveAll;
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.traPage = new System.Windows.Forms.TrackBar();
			this.txtPageNo = new System.Windows.Forms.TextBox();
			this.lblPageNo = new System.Windows.Forms.Label();
			this.btnZoomIn = new System.Windows.Forms.Button();
			this.btnZoomOut = new System.Windows.Forms.Button();
			this.btnMove = new System.Windows.Forms.Button();
			this.btnRestore = new System.Windows.Forms.Button();
			this.pnlPicture = new System.Windows.Forms.Panel();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnSaveAll = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)this.picPreview).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.traPage).BeginInit();
			this.pnlPicture.SuspendLayout();
			this.SuspendLayout();
			this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picPreview.Location = new System.Drawing.Point(0, 0);
			this.picPreview.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(350, 500);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picPreview.TabIndex = 127;
			this.picPreview.TabStop = false;
			this.picPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseDown);
			this.picPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseMove);
			this.picPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseUp);
			this.traPage.LargeChange = 1;
			this.traPage.Location = new System.Drawing.Point(226, 549);
			this.traPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.traPage.Maximum = 1;
			this.traPage.Minimum = 1;
			this.traPage.Name = "traPage";
			this.traPage.Size = new System.Drawing.Size(268, 45);
			this.traPage.TabIndex = 128;
			this.traPage.TabStop = false;
			this.traPage.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.traPage.Value = 1;
			this.traPage.Scroll += new System.EventHandler(this.traPage_Scroll);
			this.txtPageNo.Location = new System.Drawing.Point(363, 604);
			this.txtPageNo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtPageNo.Name = "txtPageNo";
			this.txtPageNo.Size = new System.Drawing.Size(43, 26);
			this.txtPageNo.TabIndex = 129;
			this.txtPageNo.TabStop = false;
			this.txtPageNo.Text = "1";
			this.txtPageNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtPageNo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPageNo_KeyDown);
			this.txtPageNo.Leave += new System.EventHandler(this.txtPageNo_Leave);
			this.lblPageNo.AutoSize = true;
			this.lblPageNo.Location = new System.Drawing.Point(301, 607);
			this.lblPageNo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblPageNo.Name = "lblPageNo";
			this.lblPageNo.Size = new System.Drawing.Size(54, 20);
			this.lblPageNo.TabIndex = 130;
			this.lblPageNo.Text = "Page :";
			this.btnZoomIn.Location = new System.Drawing.Point(551, 321);
			this.btnZoomIn.Name = "btnZoomIn";
			this.btnZoomIn.Size = new System.Drawing.Size(94, 42);
			this.btnZoomIn.TabIndex = 131;
			this.btnZoomIn.TabStop = false;
			this.btnZoomIn.Text = "Zoom In";
			this.btnZoomIn.UseVisualStyleBackColor = true;
			this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
			this.btnZoomOut.Location = new System.Drawing.Point(551, 382);
			this.btnZoomOut.Name = "btnZoomOut";
			this.btnZoomOut.Size = new System.Drawing.Size(94, 42);
			this.btnZoomOut.TabIndex = 132;
			this.btnZoomOut.TabStop = false;
			this.btnZoomOut.Text = "Zoom Out";
			this.btnZoomOut.UseVisualStyleBackColor = true;
			this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
			this.btnMove.Location = new System.Drawing.Point(551, 502);
			this.btnMove.Name = "btnMove";
			this.btnMove.Size = new System.Drawing.Size(94, 38);
			this.btnMove.TabIndex = 133;
			this.btnMove.TabStop = false;
			this.btnMove.Text = "Move";
			this.btnMove.UseVisualStyleBackColor = true;
			this.btnMove.Click += new System.EventHandler(this.btnMove_Click);
			this.btnRestore.Location = new System.Drawing.Point(551, 444);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(94, 37);
			this.btnRestore.TabIndex = 134;
			this.btnRestore.TabStop = false;
			this.btnRestore.Text = "Restore";
			this.btnRestore.UseVisualStyleBackColor = true;
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
			this.pnlPicture.AutoScroll = true;
			this.pnlPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlPicture.Controls.Add(this.picPreview);
			this.pnlPicture.Location = new System.Drawing.Point(170, 39);
			this.pnlPicture.Name = "pnlPicture";
			this.pnlPicture.Size = new System.Drawing.Size(352, 502);
			this.pnlPicture.TabIndex = 135;
			this.btnSave.Location = new System.Drawing.Point(422, 604);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(99, 26);
			this.btnSave.TabIndex = 136;
			this.btnSave.TabStop = false;
			this.btnSave.Text = "Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnSaveAll.Location = new System.Drawing.Point(528, 604);
			this.btnSaveAll.Name = "btnSaveAll";
			this.btnSaveAll.Size = new System.Drawing.Size(98, 26);
			this.btnSaveAll.TabIndex = 137;
			this.btnSaveAll.TabStop = false;
			this.btnSaveAll.Text = "Save All";
			this.btnSaveAll.UseVisualStyleBackColor = true;
			this.btnSaveAll.Click += new System.EventHandler(this.btnSaveAll_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(9f, 20f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(726, 659);
			this.Controls.Add(this.btnSaveAll);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.pnlPicture);
			this.Controls.Add(this.btnRestore);
			this.Controls.Add(this.btnMove);
			this.Controls.Add(this.btnZoomOut);
			this.Controls.Add(this.btnZoomIn);
			this.Controls.Add(this.lblPageNo);
			this.Controls.Add(this.txtPageNo);
			this.Controls.Add(this.traPage);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "frmPrintPreview";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Print Preview";
			this.Load += new System.EventHandler(this.frmPrintPreview_Load);
			((System.ComponentModel.ISupportInitialize)this.picPreview).EndInit();
			((System.ComponentModel.ISupportInitialize)this.traPage).EndInit();
			this.pnlPicture.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
