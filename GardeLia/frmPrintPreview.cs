/*
 * Shows a list of page bitmaps one at a time and lets the user page through, zoom, pan and save
 * them as PNG files. The trackbar, the page box and the save buttons all work from the 1-based
 * traPage.Value and index Preview with Value - 1. Zooming resizes picPreview inside pnlPicture.
 * Panning works only after btnMove switches the cursor to a hand, and it moves picPreview itself
 * by the mouse delta.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Drawing.Imaging;
using System.IO;

namespace GardeLia
{
    public partial class frmPrintPreview : Form
    {
        /// <summary>
        /// True from a left-button press in move mode until the next button release; MouseMove
        /// shifts the picture only while this is set.
        /// </summary>
        bool Dragging;
        /// <summary>
        /// The press point in picPreview's own coordinates, which stays fixed under the pointer
        /// while dragging.
        /// </summary>
        int xPos, yPos;
        /// <summary>
        /// Pages in display order; trackbar page n shows Preview[n - 1].
        /// </summary>
        public List<Bitmap> Preview = new List<Bitmap>();

        public frmPrintPreview()
        {
            InitializeComponent();
        }

        private void traPage_Scroll(object sender, EventArgs e)
        {
            picPreview.Image = Preview[traPage.Value - 1];
            txtPageNo.Text = traPage.Value.ToString();
        }

        private void txtPageNo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    // int.Parse throws on a non-number, and the Value setter throws on a number
                    // outside the trackbar's Minimum..Maximum. So "abc", or 9 with five pages,
                    // both fall back to page 1.
                    traPage.Value = int.Parse(txtPageNo.Text);
                }
                catch
                {
                    traPage.Value = 1;
                }
                picPreview.Image = Preview[traPage.Value - 1];
            }
        }

        private void txtPageNo_Leave(object sender, EventArgs e)
        {
            try
            {
                traPage.Value = int.Parse(txtPageNo.Text);
            }
            catch
            {
                traPage.Value = 1;
            }
            picPreview.Image = Preview[traPage.Value - 1];
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // Each step grows both sides by 20 percent, rounded down: 500 x 700 becomes 600 x 840.
            picPreview.Height = (int)Math.Floor(picPreview.Height * 1.2);
            picPreview.Width = (int)Math.Floor(picPreview.Width * 1.2);
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            // Dividing by 1.2 undoes one zoom-in step, though rounding can lose a pixel: 599
            // becomes 499.
            picPreview.Height = (int)Math.Floor(picPreview.Height / 1.2);
            picPreview.Width = (int)Math.Floor(picPreview.Width / 1.2);

            // Once either side drops below the panel's inner size, both sides snap back to fill
            // the panel and the image returns to the top-left.
            if (picPreview.Height < (pnlPicture.Height - 2) | picPreview.Width < (pnlPicture.Width - 2))
            {
                picPreview.Height = pnlPicture.Height - 2;
                picPreview.Width = pnlPicture.Width - 2;
                picPreview.Location = new Point(0, 0);
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            picPreview.Height = pnlPicture.Height - 2;
            picPreview.Width = pnlPicture.Width - 2;
            picPreview.Location = new Point(0, 0);
            picPreview.Cursor = Cursors.Default;
        }

        private void picPreview_MouseUp(object sender, MouseEventArgs e)
        {
            Dragging = false;
        }

        private void picPreview_MouseDown(object sender, MouseEventArgs e)
        {
            if (picPreview.Cursor == Cursors.Hand)
            {
                if (e.Button == MouseButtons.Left)
                {
                    Dragging = true;
                    xPos = e.X;
                    yPos = e.Y;
                }
            }
        }

        private void picPreview_MouseMove(object sender, MouseEventArgs e)
        {
            Control l = sender as Control;
            if (Dragging && l != null)
            {
                // e.X and e.Y are relative to the control, which moves during the drag, so adding
                // the offset from the grab point keeps that point under the pointer. Grabbed at
                // (10, 10) and moved to (15, 12), the control shifts 5 right and 2 down.
                l.Top = (e.Y + l.Top - yPos);
                l.Left = (e.X + l.Left - xPos);
            }
        }

        private void frmPrintPreview_Load(object sender, EventArgs e)
        {
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            // Toggles move mode; turning it off also puts the picture back at the top-left.
            if (picPreview.Cursor == Cursors.Hand )
            {
                picPreview.Cursor = Cursors.Default;
                picPreview.Location = new Point(0, 0);
            }
            else
            {
                picPreview.Cursor = Cursors.Hand;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string FnameTemp = "";
            SaveFileDialog dlgSavePng = new SaveFileDialog();
            dlgSavePng.Filter = "png file (*.png) |*.png| All files (*.*)|*.*";
            if (dlgSavePng.ShowDialog() == DialogResult.OK)
            {
                // The chosen extension is dropped and .png is always added, so "page.jpg" is
                // written as "page.png". FnameTemp stays empty when the dialog is cancelled.
                FnameTemp = Path.Combine(Path.GetDirectoryName(dlgSavePng.FileName), Path.GetFileNameWithoutExtension(dlgSavePng.FileName));
            }

            if(FnameTemp != "")
            {
                Preview[traPage.Value - 1].Save(FnameTemp + ".png", ImageFormat.Png);
            }
        }

        private void btnSaveAll_Click(object sender, EventArgs e)
        {
            string FnameTemp = "";
            SaveFileDialog dlgSavePng = new SaveFileDialog();
            dlgSavePng.Filter = "png file (*.png) |*.png| All files (*.*)|*.*";
            if (dlgSavePng.ShowDialog() == DialogResult.OK)
            {
                FnameTemp = Path.Combine(Path.GetDirectoryName(dlgSavePng.FileName), Path.GetFileNameWithoutExtension(dlgSavePng.FileName));
            }

            if (FnameTemp != "")
            {
                int i = 0;
                foreach (Bitmap Pv in Preview)
                {
                    i++;
                    // Pages are numbered from 1 with at least two digits, so the name "report"
                    // gives report-01.png, report-02.png and so on.
                    Pv.Save(FnameTemp + "-" + i.ToString("D2") + ".png", ImageFormat.Png);
                }
            }
        }
    }
}
