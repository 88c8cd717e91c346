/*
 * Drives the till screens through the menu so that they print to the PDF printer or save PDF
 * files, then reads the output back with the command-line PDF tools started by Run. Each test runs
 * inside Ui.Run on the UI thread. Before clicking the button that opens its dialogs, a test queues
 * the answers to those dialogs in the order they will appear. Printer output is found by listing
 * the printer folder before the action and then waiting in PrintedAfter for the new files. Saved
 * files are read directly once the click returns.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorsaRio;
using LorsaRio.DatabaseModel;
using Xunit;
using static GardeLia.Tests.Ui;

namespace GardeLia.Tests
{
    // Printing on the CUPS PDF printer and saving PDF files, from the menu; what came out is read back.
    public class PrintingTests
    {
        /// <summary>
        /// The folder the PDF printer writes into, under the user's home folder; Printed and
        /// PrintedAfter list it.
        /// </summary>
        static readonly string printed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");

        static string Run(string tool, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Standard output is read to its end before WaitForExit, so a tool whose output
                // fills the pipe buffer cannot block while it waits for a reader.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        internal static string Text(string pdf)
        {
            // -layout keeps the columns of a table row on one line, so the regexes in the tests
            // can match a product with its quantity, price and total; the trailing - sends the
            // text to standard output.
            return Run("pdftotext", "-layout \"" + pdf + "\" -");
        }

        static int Pages(string pdf)
        {
            // pdfinfo prints a line such as "Pages:    3"; dropping the six-character label and
            // trimming leaves "3". First throws when no such line is printed.
            return int.Parse(Run("pdfinfo", "\"" + pdf + "\"").Split('\n').First(l => l.StartsWith("Pages:")).Substring(6).Trim());
        }

        // The top of the first ruled line across the printed page, in 1/100 inch (the page rendered at 50 dpi)
        static int FirstRuledLine(string pdf)
        {
            string png = Path.Combine(Path.GetTempPath(), "gardelia-" + Guid.NewGuid().ToString("N"));
            Run("pdftoppm", "-r 50 -gray -png -singlefile \"" + pdf + "\" " + png);
            // With -singlefile pdftoppm adds the .png extension itself. A row counts as ruled when
            // more than three quarters of its pixels are darker than 128. The first such row at 50
            // dpi is doubled into hundredths of an inch, so row 92 gives 184. First throws when no
            // row is ruled.
            using (Bitmap page = new Bitmap(png + ".png"))
                return 2 * Enumerable.Range(0, page.Height).First(y => Enumerable.Range(0, page.Width).Count(x => page.GetPixel(x, y).R < 128) > page.Width * 3 / 4);
        }

        // The heights of the "pg N" footers of the pages, in whole points
        static double[] FooterHeights(string pdf)
        {
            // -bbox writes each word as an element with its box. The regex keeps the yMin of the
            // words whose text is exactly pg, and parses it with the invariant culture because the
            // value is written with a decimal dot.
            return System.Text.RegularExpressions.Regex.Matches(Run("pdftotext", "-bbox \"" + pdf + "\" -"), "yMin=\"([0-9.]+)\"[^>]*>pg<")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => Math.Round(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture))).ToArray();
        }

        static bool HasImage(string pdf)
        {
            // The listing has a header line and a dashes line, and splitting after the final
            // newline leaves an empty piece, so more than three pieces means at least one image
            // row.
            return Run("pdfimages", "-list \"" + pdf + "\"").Split('\n').Length > 3;
        }

        internal static string[] Printed()
        {
            // A missing folder, before anything has been printed, counts as no files.
            return Directory.Exists(printed) ? Directory.GetFiles(printed, "*.pdf") : new string[0];
        }

        // The files the PDF printer wrote after those given, once they are complete
        internal static string[] PrintedAfter(string[] before, int count)
        {
            // Up to 300 tries 100 ms apart, so at least 30 seconds. On timeout the empty array
            // makes the callers' Single throw.
            for (int i = 0; i < 300; i++)
            {
                // Ordered by write time, so that when there are several new files the first one
                // printed comes first.
                string[] files = Printed().Except(before).OrderBy(File.GetLastWriteTime).ToArray();
                // A file counts only when its text is not empty, since the printer can list a file
                // before it has finished writing it.
                if (files.Length >= count && files.All(f => Text(f) != ""))
                    return files;
                Thread.Sleep(100);
            }
            return new string[0];
        }

        static void SaveAs(string file)
        {
            // Answers the next dialog of any type as the save file dialog: the file name goes into
            // its editable combo box, and Save is found by its text. It must be queued before the
            // click that opens the dialog.
            Ui.Answer<Form>(dialog => { Ui.Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file; Ui.Find<Button>(dialog, b => b.Text == "Save").PerformClick(); });
        }

        static void ClosePreview()
        {
            // Matches only a PrintPreviewDialog; if another dialog is on top, the queue waits on
            // it until the idle limit in Ui.
            Ui.Answer<PrintPreviewDialog>(preview => preview.Close());
        }

        // Menu, QR image loaded in the cashier and one line of A1 x 2 on the till
        static frmCashier CashierWithALine(out frmMain menu)
        {
            menu = Ui.Start();
            menu.Company = "Garde Shop";
            AddStock(menu, "A1", "Apple Juice", "600100", "12.50");
            frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
            // The QR picture is a 40 by 40 bitmap with a black square, which gives the printed
            // invoice an image for HasImage to find.
            Bitmap qr = new Bitmap(40, 40);
            using (Graphics g = Graphics.FromImage(qr)) g.FillRectangle(Brushes.Black, 5, 5, 30, 30);
            Ui.Field<PictureBox>(cashier, "picQR").Image = qr;
            Set(cashier, "txtBarCode", "600100");
            // The quantity answer is queued before the barcode click that asks for it, so the till
            // line is A1 x 2.
            Ui.Input("2");
            Ui.Click(cashier, "btnBarCode");
            return cashier;
        }

        [Fact]
        public void Cashier_CheckOutAndReprint_PrintTheInvoiceOnTheReceiptAndA4Printers()
        {
            Ui.Run(() =>
            {
                frmCashier cashier = CashierWithALine(out frmMain menu);
                // The first invoice of today in the fresh data folder: the date as yyyyMMdd
                // followed by 0001.
                string invoice = DateTime.Now.ToString("yyyyMMdd") + "0001";
                string[] before = Printed();
                // Answers are queued in the order the dialogs appear: the check-out questions of
                // PayCash, closing the preview, then Yes. The btnCheckOut click uses them all up.
                PayCash(cashier, "rdoReceipt", "50");
                ClosePreview();
                Ui.Press("Yes");
                Ui.Click(cashier, "btnCheckOut");
                string receipt = PrintedAfter(before, 1).Single();
                Assert.Contains("ORIGINAL", Text(receipt));
                Assert.Contains(invoice, Text(receipt));
                Assert.Contains("Apple Juice", Text(receipt));
                Assert.True(HasImage(receipt));

                before = Printed();
                // The reprint asks for the invoice number in an InputBox, then previews and asks
                // to print, so the answers are queued in that order before btnReprint.
                Ui.Field<RadioButton>(cashier, "rdoA4").Checked = true;
                Ui.Input(invoice);
                ClosePreview();
                Ui.Press("Yes");
                Ui.Click(cashier, "btnReprint");
                string a4 = PrintedAfter(before, 1).Single();
                Assert.Contains("Re-Print", Text(a4));
                Assert.Contains(invoice, Text(a4));
                Assert.Matches(@"Apple Juice +2 +12\.50 +25\.00", Text(a4));
                Assert.True(HasImage(a4));
                // A range of 183 to 187 hundredths of an inch, about 1.85 inches, pins down how
                // far from the top the A4 layout starts its first ruled line.
                Assert.InRange(FirstRuledLine(a4), 183, 187);
                // No answered dialog may have shown text containing Error.
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        [Fact]
        public void Cashier_CheckOutThenDailyList_SaveTwoPdfFilesInOneRun()
        {
            Ui.Run(() =>
            {
                frmCashier cashier = CashierWithALine(out frmMain menu);
                string invoicePdf = Path.Combine(menu.filepath, "invoice.pdf");
                // With rdoPdf the invoice goes through a save dialog instead of the printer, so no
                // preview answer is queued: Yes, then the file name.
                PayCash(cashier, "rdoPdf", "50");
                Ui.Press("Yes");
                SaveAs(invoicePdf);
                Ui.Click(cashier, "btnCheckOut");
                string text = Text(invoicePdf);
                Assert.Contains("ORIGINAL", text);
                Assert.Contains(DateTime.Now.ToString("yyyyMMdd") + "0001", text);
                Assert.Matches(@"Apple Juice +2 +12\.50 +25\.00", text);
                Assert.True(HasImage(invoicePdf));

                // The daily list is saved after the invoice in the same run, to check that a
                // second PDF can be written.
                frmCashierTransaction transactions = Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction);
                Ui.Click(transactions, "btnGo");
                string dailyPdf = Path.Combine(menu.filepath, "daily.pdf");
                SaveAs(dailyPdf);
                Ui.Click(transactions, "btnPDF");
                Assert.Contains("Apple Juice", Text(dailyPdf));
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        // A long daily list: 80 cashier lines of today
        static frmCashierTransaction LongDailyList(out frmMain menu)
        {
            menu = Ui.Start();
            // The 80 records, each with a price and total of 1, are written straight into the
            // cashier detail data of the new folder. All carry today's date and one invoice
            // number, so the list totals 80.00.
            new XmlData_CashierDetail(menu.filepath, "secret").AddAll(Enumerable.Range(1, 80).Select(i => new XML_CashierDetail
            {
                ProductCode = "P" + i, Desp = "Item " + i, SellingPrice = 1f, QTY = 1, InoviceNo = DateTime.Now.ToString("yyyyMMdd") + "0001",
                InvoiceDate = DateTime.Now, Discount = 0f, Total = 1f, TransactionType = "ADD"
            }).ToList());
            frmCashierTransaction transactions = Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction);
            Ui.Click(transactions, "btnGo");
            Assert.Equal("80.00", Ui.Field<TextBox>(transactions, "txtTotalAmount").Text);
            return transactions;
        }

        [Fact]
        public void CashierTransactions_PrintAndPdf_PutTheLongDailyListOnSeveralPages()
        {
            Ui.Run(() =>
            {
                frmCashierTransaction transactions = LongDailyList(out frmMain menu);
                DateTimePicker to = Ui.Field<DateTimePicker>(transactions, "dtpTo");
                // A To date a week back leaves no lines, so empty.pdf is a PDF of an empty list.
                // Only that the click completes without a stuck dialog or an error is checked.
                to.Value = DateTime.Today.AddDays(-7);
                Ui.Click(transactions, "btnGo");
                SaveAs(Path.Combine(menu.filepath, "empty.pdf"));
                Ui.Click(transactions, "btnPDF");
                to.Value = DateTime.Today;
                Ui.Click(transactions, "btnGo");
                string pdf = Path.Combine(menu.filepath, "daily.pdf");
                SaveAs(pdf);
                Ui.Click(transactions, "btnPDF");
                // 80 lines do not fit on one page, so the PDF must have at least two pages and
                // still include the last item.
                Assert.True(Pages(pdf) >= 2);
                Assert.Contains("Item 80", Text(pdf));
                Assert.Contains("pg 1", Text(pdf));

                string[] before = Printed();
                ClosePreview();
                Ui.Press("Yes");
                // After the preview and the Yes, the print dialog, matched as any form, is
                // confirmed with OK.
                Ui.Answer<Form>(print => Ui.Find<Button>(print, b => b.Text == "OK").PerformClick());
                Ui.Click(transactions, "btnPrint");
                string printedList = PrintedAfter(before, 1).Single();
                Assert.True(Pages(printedList) >= 2);
                Assert.Contains("Till Sales Records", Text(printedList));
                double[] footers = FooterHeights(printedList);
                // Every page must carry exactly one pg footer, and rounding to whole points lets
                // all the footers compare equal when they sit at one height.
                Assert.Equal(Pages(printedList), footers.Length);
                Assert.Single(footers.Distinct());
            });
        }

        [Fact]
        public void PrintPreview_PagesZoomsMovesAndSavesThePagesAsPng()
        {
            Ui.Run(() =>
            {
                frmCashierTransaction transactions = LongDailyList(out frmMain menu);
                string png = Path.Combine(menu.filepath, "page.png");
                // The preview is answered while it is shown modally. The whole handler, including
                // the SaveAs answers it queues, runs while that dialog is open.
                Ui.Answer<frmPrintPreview>(preview =>
                {
                    PictureBox picture = preview.picPreview;
                    Assert.True(preview.Preview.Count >= 2);
                    Assert.Same(preview.Preview[0], picture.Image);
                    preview.traPage.Value = 2;
                    // Setting Value raises ValueChanged but not Scroll, so OnScroll is invoked by
                    // reflection to change the page as a drag of the slider would.
                    typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(preview.traPage, new object[] { EventArgs.Empty });
                    Assert.Same(preview.Preview[1], picture.Image);
                    Assert.Equal("2", Ui.Field<TextBox>(preview, "txtPageNo").Text);
                    Ui.Field<TextBox>(preview, "txtPageNo").Text = "1";
                    // Return in the page box moves to the page typed.
                    Raise(Ui.Field<TextBox>(preview, "txtPageNo"), "OnKeyDown", new KeyEventArgs(Keys.Return));
                    Assert.Same(preview.Preview[0], picture.Image);

                    int width = picture.Width;
                    Ui.Click(preview, "btnZoomIn");
                    // Zoom in scales the width by 1.2 and truncates it: 500 gives 600, and 451
                    // gives 541.
                    Assert.Equal((int)Math.Floor(width * 1.2), picture.Width);
                    Ui.Click(preview, "btnMove");
                    Assert.Equal(Cursors.Hand, picture.Cursor);
                    // In move mode, dragging from (10,10) to (30,25) shifts the picture by the
                    // mouse offset, 20 right and 15 down, from (0,0).
                    Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                    Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 30, 25, 0));
                    Raise(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 30, 25, 0));
                    Assert.Equal(new Point(20, 15), picture.Location);
                    // Two zoom-outs bring the picture back to the origin and drop the offset left
                    // by the drag.
                    Ui.Click(preview, "btnZoomOut");
                    Ui.Click(preview, "btnZoomOut");
                    Assert.Equal(new Point(0, 0), picture.Location);
                    Ui.Click(preview, "btnZoomIn");
                    Ui.Click(preview, "btnRestore");
                    // Restore fits the picture to the panel, two pixels narrower than the panel.
                    Assert.Equal(Ui.Field<Panel>(preview, "pnlPicture").Width - 2, picture.Width);

                    // Each save queues its dialog answer before its button is clicked. btnSaveAll
                    // numbers the files from the name given: pages-01, pages-02.
                    SaveAs(png);
                    Ui.Click(preview, "btnSave");
                    SaveAs(Path.Combine(menu.filepath, "pages.png"));
                    Ui.Click(preview, "btnSaveAll");
                    // Closing the preview lets the btnPreview click return, so the files can be
                    // checked.
                    preview.Close();
                });
                Ui.Click(transactions, "btnPreview");
                Assert.True(File.Exists(png));
                Assert.True(File.Exists(Path.Combine(menu.filepath, "pages-01.png")));
                Assert.True(File.Exists(Path.Combine(menu.filepath, "pages-02.png")));
            });
        }

        [Fact]
        public void DrawingContexts_DrawOnAGraphicsAndOnAPdfPage()
        {
            Ui.Run(() =>
            {
                Bitmap image = new Bitmap(200, 100);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                    VelmeVia.IDrawingContext gdi = new VelmeVia.GdiDrawingContext(g);
                    gdi.DrawRectangle(10, 10, 50, 30);
                    gdi.DrawLine(Pens.Black, 0, 90, 199, 90);
                    gdi.DrawString("Till", "Arial", 12, FontStyle.Bold, 100, 10);
                    Assert.True(gdi.MeasureString("Till", new Font("Arial", 12)).Width > 10);
                }
                // Pixel (10,20) lies on the left edge of the rectangle at x 10, and pixel (150,90)
                // lies on the line at y 90, so both must be black.
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(10, 20).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(150, 90).ToArgb());

                string pdf = Path.Combine(Path.GetTempPath(), "gardelia-" + Guid.NewGuid().ToString("N") + ".pdf");
                // The same interface then draws on a PdfSharp page. The text is read back with
                // pdftotext, and the drawn bitmap must appear as an embedded image.
                PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
                PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(document.AddPage());
                VelmeVia.IDrawingContext context = new VelmeVia.PdfDrawingContext(gfx);
                context.DrawString("Courier line", "Courier New", 12, FontStyle.Regular, 50, 50);
                // Both DrawString forms are exercised: one by font name, size and style, and one
                // by a Font and a Brush.
                context.DrawString("Arial line", new Font("Arial", 12, FontStyle.Italic), Brushes.Black, 50, 100);
                context.DrawRectangle(40, 40, 300, 100);
                context.DrawImage(image, new RectangleF(50, 150, 100, 50));
                Assert.True(context.MeasureString("Arial line", new Font("Arial", 12)).Width > 10);
                document.Save(pdf);
                Assert.Contains("Courier line", Text(pdf));
                Assert.Contains("Arial line", Text(pdf));
                Assert.True(HasImage(pdf));
            });
        }
    }
}
