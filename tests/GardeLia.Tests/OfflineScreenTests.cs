/*
 * Drives the offline screens from the main menu the way a user would, with every dialog handled by
 * the Ui helper. Press and Input answers are given before the click that raises the prompts, in
 * prompt order; Choose picks a hit from a search list, Answer handles a form as it opens, and Seen
 * records the messages shown. Each test runs inside Ui.Run, starts a menu, and usually adds stock
 * through the stock screen. It then checks both the screen fields and what the XML stores hold
 * when reopened from menu.filepath with the same "secret" argument the screens use.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorsaRio;
using Xunit;
using static GardeLia.Tests.Ui;

namespace GardeLia.Tests
{
    // The offline jobs, from the main menu as a user runs them.
    public class OfflineScreenTests
    {
        // Two products whose descriptions both hold "apple"
        static frmMain StartWithStock()
        {
            // The prices 12.50 and 20.00 and the barcodes 600100 and 600200 set here are the
            // figures every lookup and total in the tests below relies on.
            frmMain menu = Ui.Start();
            AddStock(menu, "A1", "Apple Juice", "600100", "12.50");
            AddStock(menu, "A2", "Apple Pie", "600200", "20.00");
            return menu;
        }

        [Fact]
        public void Start_ReadsSettingIniAndOpensTheScreensWithTheirFields()
        {
            Ui.Run(() =>
            {
                // Start is given a user name, and every screen opened from the menu must carry it
                // over; the cashier also takes the menu's filepath and connection string as they
                // are.
                frmMain menu = Ui.Start("ann");
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                Assert.Equal("R", Get(cashier, "lblCurrency"));
                Assert.Equal("ann", cashier.txtusername.Text);
                Assert.Equal(menu.filepath, cashier.filepath);
                // Stock.xml already exists right after start, before any product has been added.
                Assert.True(File.Exists(menu.filepath + "\\Stock.xml"));
                // The online check box is never ticked here, so the cashier opens with onlinemode
                // false.
                Assert.False(cashier.onlinemode);
                Assert.Equal(menu.connString, cashier.connString);
                Assert.Equal("ann", Ui.Open<frmStock>(menu.btnStock).txtusername.Text);
                Assert.Equal("ann", Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction).txtusername.Text);
                // A normal start raises none of the "Please ..." prompts, such as the salt renewal
                // one the reset test expects.
                Assert.Empty(Ui.Seen.Where(s => s.StartsWith("Please")));
            });
        }

        // Under Mono a Label that is not AutoSize draws no text when it is lower than one line of its font
        [Fact]
        public void Screens_EveryLabelIsTallEnoughToShowItsText()
        {
            Ui.Run(() =>
            {
                frmMain menu = Ui.Start();
                // The print preview, search result and cash input forms are constructed directly
                // rather than opened, so their labels are checked too.
                Form[] screens = { menu, Ui.Open<frmCashier>(menu.btnCashier), Ui.Open<frmStock>(menu.btnStock),
                    Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction), Ui.Open<frmInvoice>(menu.btnInvoice),
                    Ui.Open<frmInvoiceHistory>(menu.btnInvoiceHistory), new frmPrintPreview(), new frmSearchResult(), new frmCashInput() };
                // A label is flagged only when it has text, is not AutoSize and is shorter than
                // one line of its font; each is named as form name dot label name, so a failure
                // shows exactly which one.
                string[] hidden = screens.SelectMany(screen => Labels(screen))
                    .Where(label => label.Text != "" && !label.AutoSize && label.Height < label.Font.Height)
                    .Select(label => label.FindForm().Name + "." + label.Name).ToArray();
                Assert.Empty(hidden);
            });
        }

        /// <summary>
        /// Walks the control tree depth first: the direct Label children, then the labels inside
        /// every child control, so labels in panels and group boxes are found as well.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Label> Labels(Control parent)
        {
            return parent.Controls.OfType<Label>().Concat(parent.Controls.Cast<Control>().SelectMany(Labels));
        }

        [Fact]
        public void Reset_WritesANewSaltAndClearsTheFilesTheOldSaltOpened()
        {
            Ui.Run(() =>
            {
                // With reset false no salt is prepared, so opening the stock screen ends with the
                // salt renewal prompt, which the OK given first answers.
                frmMain menu = Ui.Start(reset: false);
                Ui.Press("OK");
                Ui.Open<frmStock>(menu.btnStock);
                Assert.StartsWith("Please renew the system salt", Ui.Seen.Last());

                // The first reset is confirmed with Yes and its result dismissed with OK; the salt
                // it writes is kept so the second reset can be compared against it.
                Ui.Press("Yes");
                Ui.Press("OK");
                menu.btnReset.PerformClick();
                byte[] salt = FileEncryptor.loadSalt(menu.filepath + "\\System.salt");
                // A product written under the first salt gives the second reset a file to clear.
                new XmlData_Stock(menu.filepath, "secret").Add(new LorsaRio.DatabaseModel.XML_Stock { ProductCode = "X", Desp = "x", BarCode = "" });

                Ui.Press("Yes");
                Ui.Press("OK");
                menu.btnReset.PerformClick();
                // After the second reset the salt differs, Stock.xml is gone and a fresh store
                // reads nothing, so data written under the old salt is not carried over.
                Assert.NotEqual(salt, FileEncryptor.loadSalt(menu.filepath + "\\System.salt"));
                Assert.False(File.Exists(menu.filepath + "\\Stock.xml"));
                Assert.Empty(new XmlData_Stock(menu.filepath, "secret").GetAll());

                // A declined reset must end with Stock.xml present.
                Ui.Press("No");
                menu.btnReset.PerformClick();
                Assert.True(File.Exists(menu.filepath + "\\Stock.xml"));
            });
        }

        [Fact]
        public void Stock_Ok_AddsANewProductAndUpdatesAnExistingOneAfterTheQuestion()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmStock stock = Ui.Open<frmStock>(menu.btnStock);
                // A1 already exists, so OK asks the UPDATE question; Yes saves 13.00 and OK
                // dismisses "Stock Updated".
                Set(stock, "txtProductCode", "A1");
                Set(stock, "txtSellingPrice", "13.00");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(stock, "btnOK");
                // This second update is answered No, so the stored price stays 13.
                Set(stock, "txtSellingPrice", "99.00");
                Ui.Press("No");
                Ui.Click(stock, "btnOK");

                // A fresh store reads the file back, showing the change reached disk and that A2
                // was left alone.
                XmlData_Stock store = new XmlData_Stock(menu.filepath, "secret");
                Assert.Equal(13f, store.GetById("A1").SellingPrice);
                Assert.Equal("Apple Pie", store.GetById("A2").Desp);
                // Skip(2) drops the two messages seen before the stock adds; the rest are each
                // AddStock's ADD question and confirmation, then both UPDATE questions, of which
                // only the first was confirmed.
                Assert.Equal(new[] { "Do you want to ADD this product?", "Stock Added", "Do you want to ADD this product?", "Stock Added",
                    "Do you want to UPDATE this product?", "Stock Updated", "Do you want to UPDATE this product?" }, Ui.Seen.Skip(2));
            });
        }

        [Fact]
        public void Stock_Find_ByCodeBarcodeAndDescription_ListsSeveralHits()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmStock stock = Ui.Open<frmStock>(menu.btnStock);
                // A barcode lookup fills the whole product: its code, the price to two places and
                // the total quantity 10.
                Set(stock, "txtBarCode", "600200");
                Ui.Click(stock, "btnFindBarCode");
                Assert.Equal("A2", Get(stock, "txtProductCode"));
                Assert.Equal("20.00", Get(stock, "txtSellingPrice"));
                Assert.Equal("10", Get(stock, "txtTotalQty"));

                // The upper-case APPLE still matches both descriptions, so a hit list opens and
                // Choose(0) takes the first, A1.
                Set(stock, "txtDescription", "APPLE");
                Choose(0);
                Ui.Click(stock, "btnFindDesp");
                Assert.Equal("A1", Get(stock, "txtProductCode"));

                // The code A matches both A1 and A2; cancelling the list leaves the typed code as
                // it was, while Choose(1) on the next search loads A2's description.
                Set(stock, "txtProductCode", "A");
                Ui.Answer<frmSearchResult>(list => { Assert.Equal(2, list.lsbList.Items.Count); Ui.Click(list, "btnCancel"); });
                Ui.Click(stock, "btnProductCode");
                Assert.Equal("A", Get(stock, "txtProductCode"));
                Choose(1);
                Ui.Click(stock, "btnProductCode");
                Assert.Equal("Apple Pie", Get(stock, "txtDescription"));
            });
        }

        [Fact]
        public void Stock_Delete_RemovesTheProductAndItsCodeCanBeAddedAgain()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmStock stock = Ui.Open<frmStock>(menu.btnStock);
                // Yes confirms the delete and OK dismisses its result message.
                Set(stock, "txtProductCode", "A1");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(stock, "btnDelete");
                Assert.Empty(new XmlData_Stock(menu.filepath, "secret").SearchProductCode("A1"));
                // A second delete of A1, which no longer exists, must not produce an "Error"
                // message; that is checked at the end.
                Ui.Click(stock, "btnDelete");

                // Re-adding the freed code leaves exactly one A1, carrying the new description.
                AddStock(menu, "A1", "Apple Cider", "600300", "30.00");
                Assert.Equal("Apple Cider", new XmlData_Stock(menu.filepath, "secret").SearchProductCode("A1").Single().Desp);
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        [Fact]
        public void Cashier_Find_ByCodeDescriptionAndBarcode_AddsLinesThroughTheQtyPrompt()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // Every lookup asks for a quantity: here 2 for A1, entered by pressing Return in
                // the code box.
                Set(cashier, "txtProductCode", "A1");
                Ui.Input("2");
                Raise(Ui.Field<TextBox>(cashier, "txtProductCode"), "OnKeyDown", new KeyEventArgs(Keys.Return));
                // The description apple gives two hits; Choose(1) picks A2, and its quantity 1.7
                // shows as 1 on the line.
                Set(cashier, "txtDescription", "apple");
                Choose(1);
                Ui.Input("1.7");
                Ui.Click(cashier, "btnFindDesp");
                // An empty quantity for barcode 600100 cancels the line, and OK dismisses the
                // "Cancelled" message, so no third line is added.
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("");
                Ui.Press("OK");
                Ui.Click(cashier, "btnBarCode");

                ListView lines = Ui.Field<ListView>(cashier, "lsvInvoiceItems");
                Assert.Equal(new[] { "A1", "A2" }, lines.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal("1", lines.Items[1].SubItems[3].Text);
                // The total is 45.00 = 2 × 12.50 + 1 × 20.00, and checkout is enabled once lines
                // exist.
                Assert.Equal("45.00", Get(cashier, "lblTotal"));
                Assert.Equal("Cancelled", Ui.Seen.Last());
                Assert.True(Ui.Field<Button>(cashier, "btnCheckOut").Enabled);
            });
        }

        [Fact]
        public void Cashier_ChangePriceAndDiscount_AskBeforeTheLineAndSetTheTotals()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                // VAT 15 is set on the menu before the cashier opens and drives the total
                // excluding VAT below.
                menu.VAT = "15";
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // With both boxes checked, each line asks for quantity, then price, then discount,
                // in that order.
                Ui.Field<CheckBox>(cashier, "chkPrice").Checked = true;
                Ui.Field<CheckBox>(cashier, "chkDiscount").Checked = true;
                // For A2, 3 at 25.00 less a 5.00 discount gives 75.00 gross and 70.00 net.
                Set(cashier, "txtBarCode", "600200");
                Ui.Input("3");
                Ui.Input("25");
                Ui.Input("5");
                Ui.Click(cashier, "btnBarCode");
                // A1 with a price of -4 and an empty discount ends with a unit price of 0.00.
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("1");
                Ui.Input("-4");
                Ui.Input("");
                Ui.Click(cashier, "btnBarCode");
                // Cancelling the price prompt keeps the stock price of 12.50 for the third line.
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("1");
                Ui.Press("Cancel");
                Ui.Input("");
                Ui.Click(cashier, "btnBarCode");

                ListView lines = Ui.Field<ListView>(cashier, "lsvInvoiceItems");
                Assert.Equal(new[] { "A2", "Apple Pie", "25.00", "3", "75.00", "5.00", "70.00" }, lines.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal("0.00", lines.Items[1].SubItems[2].Text);
                Assert.Equal("12.50", lines.Items[2].SubItems[2].Text);
                // The total is 70.00 + 0.00 + 12.50 = 82.50; excluding VAT it is 82.50 / 1.15 =
                // 71.739, shown as 71.74.
                Assert.Equal("82.50", Get(cashier, "lblTotal"));
                Assert.Equal("5.00", Get(cashier, "txtTotalDiscount"));
                Assert.Equal("71.74", Get(cashier, "txtTotalExcl"));
            });
        }

        [Fact]
        public void Cashier_New_SavesTheProductThenAddsTheLine()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // N1 is not in stock, so AddSave stores it with the typed fields and adds 2 at
                // 7.00.
                Set(cashier, "txtProductCode", "N1");
                Set(cashier, "txtDescription", "Nuts");
                Set(cashier, "txtBarCode", "600900");
                Set(cashier, "txtUnitPrice", "7.00");
                Set(cashier, "txtCost", "4.00");
                Ui.Input("2");
                Ui.Click(cashier, "btnAddSave");
                // For the existing A1, AddSave with 8.00 overwrites its stored selling price and
                // adds one line at 8.00, so the total is 14.00 + 8.00 = 22.00.
                Set(cashier, "txtUnitPrice", "8.00");
                Set(cashier, "txtProductCode", "A1");
                Ui.Input("1");
                Ui.Click(cashier, "btnAddSave");

                XmlData_Stock store = new XmlData_Stock(menu.filepath, "secret");
                Assert.Equal("Nuts", store.GetById("N1").Desp);
                Assert.Equal(8f, store.GetById("A1").SellingPrice);
                Assert.Equal("22.00", Get(cashier, "lblTotal"));
            });
        }

        [Fact]
        public void Cashier_DeleteKey_RemovesTheLineAndDisablesCheckOutWhenEmpty()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("1");
                Ui.Click(cashier, "btnBarCode");
                Set(cashier, "txtBarCode", "600200");
                Ui.Input("1");
                Ui.Click(cashier, "btnBarCode");
                ListView lines = Ui.Field<ListView>(cashier, "lsvInvoiceItems");
                // Delete removes only the selected line: 12.50 + 20.00 drops to 20.00, then to
                // 0.00, at which point checkout is disabled.
                lines.Items[0].Selected = true;
                Raise(lines, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal("20.00", Get(cashier, "lblTotal"));
                Assert.True(Ui.Field<Button>(cashier, "btnCheckOut").Enabled);
                lines.Items[0].Selected = true;
                Raise(lines, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal("0.00", Get(cashier, "lblTotal"));
                Assert.False(Ui.Field<Button>(cashier, "btnCheckOut").Enabled);
            });
        }

        [Fact]
        public void Cashier_QrImage_IsLoadedFromAFileAndRemoved()
        {
            Ui.Run(() =>
            {
                frmMain menu = Ui.Start();
                string png = Path.Combine(menu.filepath, "qr.png");
                // A blank 20 by 20 PNG is enough for the picture box to hold an image.
                new System.Drawing.Bitmap(20, 20).Save(png, System.Drawing.Imaging.ImageFormat.Png);
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // The open-file dialog is answered by typing the path into its editable combo box
                // and pressing Open.
                Ui.Answer<Form>(dialog => { Ui.Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = png; Ui.Find<Button>(dialog, b => b.Text == "Open").PerformClick(); });
                Ui.Click(cashier, "btnLoadQR");
                Assert.NotNull(Ui.Field<PictureBox>(cashier, "picQR").Image);
                Assert.Equal(png, Ui.Field<string>(cashier, "picQRFilePath"));
                Ui.Click(cashier, "btnRemoveQR");
                Assert.Null(Ui.Field<PictureBox>(cashier, "picQR").Image);
            });
        }

        [Fact]
        public void Cashier_TogglesAndFooter_AreKeptPerUserInCashierIni()
        {
            Ui.Run(() =>
            {
                frmMain menu = Ui.Start("ann");
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // The toggles and footer are changed and the form closed; reopening for ann reads
                // them back, while chkDiscount, never set, stays off.
                Ui.Field<CheckBox>(cashier, "chkPrice").Checked = true;
                Ui.Field<CheckBox>(cashier, "chkShowCostPrice").Checked = true;
                Ui.Field<RichTextBox>(cashier, "rchSet").Text = "Thank you";
                cashier.Close();
                cashier = Ui.Open<frmCashier>(menu.btnCashier);
                Assert.True(Ui.Field<CheckBox>(cashier, "chkPrice").Checked);
                Assert.False(Ui.Field<CheckBox>(cashier, "chkDiscount").Checked);
                Assert.True(Ui.Field<CheckBox>(cashier, "chkShowCostPrice").Checked);
                Assert.Equal("Thank you", Ui.Field<RichTextBox>(cashier, "rchSet").Text);
                Ui.Field<CheckBox>(cashier, "chkPrice").Checked = false;
                cashier.Close();

                // bob gets his own settings, so ann's cost-price toggle does not show for him;
                // back as ann, chkPrice is off, as it was at her last close.
                menu.txtUsername.Text = "bob";
                cashier = Ui.Open<frmCashier>(menu.btnCashier);
                Assert.False(Ui.Field<CheckBox>(cashier, "chkShowCostPrice").Checked);
                cashier.Close();
                menu.txtUsername.Text = "ann";
                Assert.False(Ui.Field<CheckBox>(Ui.Open<frmCashier>(menu.btnCashier), "chkPrice").Checked);
            });
        }

        [Fact]
        public void CashierTransactions_Go_ListsTheLinesOfTheDatesWithTheirTotals()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartWithStock();
                menu.VAT = "15";
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("2");
                Ui.Click(cashier, "btnBarCode");
                // Two sales, each paid in cash with PDF output and the print question answered No:
                // 2 × 12.50 = 25 paid with 30, then 1 × 20.00 paid with 20.
                PayCash(cashier, "rdoPdf", "30");
                Ui.Press("No");
                Ui.Click(cashier, "btnCheckOut");
                Set(cashier, "txtBarCode", "600200");
                Ui.Input("1");
                Ui.Click(cashier, "btnBarCode");
                PayCash(cashier, "rdoPdf", "20");
                Ui.Press("No");
                Ui.Click(cashier, "btnCheckOut");

                XmlData_CashierDetail details = new XmlData_CashierDetail(menu.filepath, "secret");
                string today = DateTime.Now.ToString("yyyyMMdd");
                // Invoice numbers are today's date plus a four-digit counter, listed newest first;
                // the cash records hold the sale amounts 25 and 20, not the 30 tendered.
                Assert.Equal(new[] { today + "0002", today + "0001" }, details.SearchInvoiceNo(today).Select(d => d.InoviceNo));
                Assert.Equal(new[] { 25f, 20f }, new XmlData_Cash(menu.filepath, "secret").GetAll().Select(c => c.Amount));

                frmCashierTransaction transactions = Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction);
                Ui.Click(transactions, "btnGo");
                Assert.Equal(2, Ui.Field<ListView>(transactions, "lsvInvoiceItems").Items.Count);
                // Today's totals are 45.00 and a quantity of 3, with VAT 45 − 45 / 1.15 = 5.87.
                Assert.Equal("45.00", Get(transactions, "txtTotalAmount"));
                Assert.Equal("3", Get(transactions, "txtTotalQTY"));
                Assert.Equal("5.87", Get(transactions, "txtTotalVAT"));
                // A range covering only tomorrow holds no sales, so the list empties.
                Ui.Field<DateTimePicker>(transactions, "dtpFrom").Value = DateTime.Now.AddDays(1);
                Ui.Field<DateTimePicker>(transactions, "dtpTo").Value = DateTime.Now.AddDays(1);
                Ui.Click(transactions, "btnGo");
                Assert.Empty(Ui.Field<ListView>(transactions, "lsvInvoiceItems").Items);
            });
        }
    }
}
