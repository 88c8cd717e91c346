/*
 * Runs the screens in online mode against a shared database. Each test seeds rows directly through
 * the DataClassesPOS context, then checks both the screens and fresh contexts built from
 * menu.connString. Every test first empties the transactional tables so their identities restart
 * at 1 and logs in as ann. The Preference row is kept in place, and it supplies the VAT of 15 that
 * the invoice figures rely on. Dialog answers are given with Press and Input before the click that
 * raises them, and most tests end by requiring that no "Error" message was seen.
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
    // The online jobs, from the main menu in online mode, against the PostgreSQL database that .ci/run starts.
    public class OnlineScreenTests
    {
        // An empty database and the menu in online mode
        static frmMain StartOnline(out DataClassesPOS db)
        {
            frmMain menu = Ui.Start("ann");
            db = new DataClassesPOS(menu.connString);
            // RESTART IDENTITY makes the next invoice get ID 1 again, which the history test
            // relies on when it ties an item to InoviceID 2.
            db.ExecuteCommand("TRUNCATE TABLE [dbo].[Stock], [dbo].[CashierDetail], [dbo].[InvoiceItem], [dbo].[Invoice] RESTART IDENTITY");
            // Online mode is switched on only after the wipe, through the same check box a user
            // ticks.
            menu.chkOnline.Checked = true;
            return menu;
        }

        [Fact]
        public void Stock_AddsFindsUpdatesAndDeletesProductsInTheDatabase()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartOnline(out DataClassesPOS db);
                AddStock(menu, "A1", "Apple Juice", "600100", "12.50");
                AddStock(menu, "A2", "Apple Pie", "600200", "20.00");
                // A product added online records the logged-in user.
                Assert.Equal("ann", db.Stocks.Single(s => s.ProductCode == "A1").username);
                // B9 belongs to bob, so the later delete made as ann must leave it in place.
                db.Stocks.InsertOnSubmit(new Stock { ProductCode = "B9", Desp = "Bob's", BarCode = "", SellingPrice = 1f, BuyingPrice = 1f, QTY = 1, username = "bob" });
                db.SubmitChanges();
                // With VAT null, a new menu ends with internat set; the finally restores VAT 15
                // even if Show throws, since the invoice test expects 15.00.
                db.ExecuteCommand("UPDATE [dbo].[Preference] SET [VAT] = NULL WHERE [Code] = 'System'");
                frmMain noVat = new frmMain();
                try { noVat.Show(); }
                finally { db.ExecuteCommand("UPDATE [dbo].[Preference] SET [VAT] = 15 WHERE [Code] = 'System'"); }
                Assert.True(noVat.internat);

                frmStock stock = Ui.Open<frmStock>(menu.btnStock);
                Set(stock, "txtBarCode", "600200");
                Ui.Click(stock, "btnFindBarCode");
                Assert.Equal("A2", Get(stock, "txtProductCode"));
                // The lower-case apple finds both products, and Choose(0) loads A1.
                Set(stock, "txtDescription", "apple");
                Choose(0);
                Ui.Click(stock, "btnFindDesp");
                Assert.Equal("A1", Get(stock, "txtProductCode"));
                // Updating A1 asks the UPDATE question; Yes and OK save 13.00, which a new context
                // then reads back.
                Set(stock, "txtSellingPrice", "13.00");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(stock, "btnOK");
                Assert.Equal(13f, new DataClassesPOS(menu.connString).Stocks.Single(s => s.ProductCode == "A1").SellingPrice);
                // A is a new code, so OK asks the ADD question, and No leaves nothing saved.
                Set(stock, "txtProductCode", "A");
                Ui.Press("No");
                Ui.Click(stock, "btnOK");
                Assert.Equal("Do you want to ADD this product?", Ui.Seen.Last());

                // No answers are given for B9, which is bob's row and remains afterwards; A2 is
                // confirmed and removed.
                Set(stock, "txtProductCode", "B9");
                Ui.Click(stock, "btnDelete");
                Set(stock, "txtProductCode", "A2");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(stock, "btnDelete");
                Assert.Equal(new[] { "A1", "B9" }, new DataClassesPOS(menu.connString).Stocks.Select(s => s.ProductCode).OrderBy(c => c));
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        [Fact]
        public void Cashier_FindsSavesNewChecksOutAndReprints_NumberingPerDay()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartOnline(out DataClassesPOS db);
                // A row from yesterday numbered 0007 shows that the counter restarts each day:
                // today's first invoice is 0001, not 0008.
                string yesterday = DateTime.Today.AddDays(-1).ToString("yyyyMMdd"), today = DateTime.Today.ToString("yyyyMMdd");
                db.CashierDetails.InsertOnSubmit(new CashierDetail { ProductCode = "Z", Desp = "z", InoviceNo = yesterday + "0007", InvoiceDate = DateTime.Today.AddDays(-1), username = "ann" });
                db.SubmitChanges();
                AddStock(menu, "A1", "Apple Juice", "600100", "12.50");
                frmCashier cashier = Ui.Open<frmCashier>(menu.btnCashier);
                // With discount on, A1 asks for quantity 2, then discount 1.50: 25.00 − 1.50 =
                // 23.50; N1 is new and saved by AddSave at 1 × 7.00, so the total is 30.50.
                Ui.Field<CheckBox>(cashier, "chkDiscount").Checked = true;
                Set(cashier, "txtProductCode", "A1");
                Ui.Input("2");
                Ui.Input("1.50");
                Ui.Click(cashier, "btnFindProduct");
                Ui.Field<CheckBox>(cashier, "chkDiscount").Checked = false;
                Set(cashier, "txtProductCode", "N1");
                Set(cashier, "txtDescription", "Nuts");
                Set(cashier, "txtBarCode", "600900");
                Set(cashier, "txtUnitPrice", "7.00");
                Set(cashier, "txtCost", "4.00");
                Ui.Input("1");
                Ui.Click(cashier, "btnAddSave");
                Assert.Equal("30.50", Get(cashier, "lblTotal"));

                // The first pass checks out both lines as invoice 0001; the second adds 3 × N1 and
                // checks out 0002, each paid 100 in cash with printing declined.
                for (int i = 1; i <= 2; i++)
                {
                    if (i == 2)
                    {
                        Set(cashier, "txtBarCode", "600900");
                        Ui.Input("3");
                        Ui.Click(cashier, "btnBarCode");
                    }
                    PayCash(cashier, "rdoPdf", "100");
                    Ui.Press("No");
                    Ui.Click(cashier, "btnCheckOut");
                }
                DataClassesPOS check = new DataClassesPOS(menu.connString);
                Assert.Equal("ann", check.Stocks.Single(s => s.ProductCode == "N1").username);
                // Rows are read in insert order, so the expected list is A1 and N1 on 0001, then
                // N1 on 0002; yesterday's Z row is left out.
                Assert.Equal(new[] { "A1:" + today + "0001", "N1:" + today + "0001", "N1:" + today + "0002" },
                    check.CashierDetails.Where(c => c.username == "ann" && c.ProductCode != "Z").OrderBy(c => c.CashierDetailsID).ToList().Select(c => c.ProductCode + ":" + c.InoviceNo));

                // With an A1 line already on screen, reprint takes the number entered and loads
                // invoice 0001 while the preview is open, showing its two lines and 30.50; once
                // printing is declined the screen is back to the A1 line at 12.50.
                Set(cashier, "txtBarCode", "600100");
                Ui.Input("1");
                Ui.Click(cashier, "btnBarCode");
                Ui.Field<RadioButton>(cashier, "rdoA4").Checked = true;
                Ui.Input(today + "0001");
                Ui.Answer<PrintPreviewDialog>(preview =>
                {
                    Assert.Equal(2, Ui.Field<ListView>(cashier, "lsvInvoiceItems").Items.Count);
                    Assert.Equal("30.50", Get(cashier, "lblTotal"));
                    preview.Close();
                });
                Ui.Press("No");
                Ui.Click(cashier, "btnReprint");
                Assert.Equal(new[] { "A1" }, Ui.Field<ListView>(cashier, "lsvInvoiceItems").Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal("12.50", Get(cashier, "lblTotal"));
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        [Fact]
        public void CashierTransactions_ListTheDatesAndEditACompletedLine()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartOnline(out DataClassesPOS db);
                // Two rows from today total 10 + 10 = 20 with a quantity of 3; the one from three
                // days ago falls outside the default range.
                db.CashierDetails.InsertAllOnSubmit(new[]
                {
                    new CashierDetail { ProductCode = "A1", Desp = "Apple", SellingPrice = 5f, QTY = 2, Total = 10f, InoviceNo = "1", InvoiceDate = DateTime.Now, username = "ann" },
                    new CashierDetail { ProductCode = "Completed", Desp = "Till", SellingPrice = 10f, QTY = 1, Total = 10f, InoviceNo = "2", InvoiceDate = DateTime.Now, username = "ann" },
                    new CashierDetail { ProductCode = "A1", Desp = "Apple", SellingPrice = 5f, QTY = 1, Total = 5f, InoviceNo = "3", InvoiceDate = DateTime.Now.AddDays(-3), username = "ann" }
                });
                db.SubmitChanges();
                frmCashierTransaction transactions = Ui.Open<frmCashierTransaction>(menu.btnCashierTransaction);
                Ui.Click(transactions, "btnGo");
                ListView lines = Ui.Field<ListView>(transactions, "lsvInvoiceItems");
                Assert.Equal(2, lines.Items.Count);
                Assert.Equal("20.00", Get(transactions, "txtTotalAmount"));
                Assert.Equal("3", Get(transactions, "txtTotalQTY"));

                // The Completed row is found by its second column, since the row order is not
                // asserted.
                ListViewItem completed = lines.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Completed");
                completed.Selected = true;
                // After a right click, edit amount refuses abc and takes 12.50, so the total
                // becomes 10.00 + 12.50 = 22.50.
                Raise(lines, "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                Ui.Input("abc");
                Ui.Input("12.50");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Field<ToolStripMenuItem>(transactions, "ctmEditAmount").PerformClick();
                Assert.Equal("22.50", Get(transactions, "txtTotalAmount"));

                // Dates are taken as yyyy/MM/dd, and the first answer, in another format, is
                // refused; moving the row to yesterday drops it from today's list, leaving one
                // line.
                string newDate = DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd");
                lines.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Completed").Selected = true;
                Ui.Input("2026-01-01");
                Ui.Input(newDate);
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Field<ToolStripMenuItem>(transactions, "ctmEditDate").PerformClick();
                Assert.Single(lines.Items);

                // Widening the range to yesterday brings the row back so it can be deleted; only
                // today's A1 line remains.
                Ui.Field<DateTimePicker>(transactions, "dtpFrom").Value = DateTime.Today.AddDays(-1);
                Ui.Click(transactions, "btnGo");
                lines.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Completed").Selected = true;
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Field<ToolStripMenuItem>(transactions, "ctmDelete").PerformClick();
                Assert.False(new DataClassesPOS(menu.connString).CashierDetails.Any(c => c.ProductCode == "Completed"));
                Assert.Equal(new[] { "A1" }, lines.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        // A new invoice from the menu: lines of A1 (12.50) with the QTY given, saved with OK
        static void CreateInvoice(frmMain menu, params string[] qtys)
        {
            // Each pass looks up A1 by barcode, sets the quantity and adds a line.
            frmInvoice invoice = Ui.Open<frmInvoice>(menu.btnInvoice);
            foreach (string qty in qtys)
            {
                Set(invoice, "txtBarCode", "600100");
                Ui.Click(invoice, "btnBarCode");
                Set(invoice, "txtQTY", qty);
                Ui.Click(invoice, "btnAddItem");
            }
            // The answers follow the order in which the OK click raises them: the save question,
            // the save result, the preview, then the print question.
            Ui.Press("Yes");
            Ui.Press("OK");
            Ui.Answer<PrintPreviewDialog>(preview => preview.Close());
            Ui.Press("No");
            Ui.Click(invoice, "btnOk");
        }

        [Fact]
        public void Invoice_FindsAddsDeletesSavesNumbersAndPrints()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartOnline(out DataClassesPOS db);
                AddStock(menu, "A1", "Apple Juice", "600100", "12.50");
                AddStock(menu, "A2", "Apple Pie", "600200", "20.00");
                frmInvoice invoice = Ui.Open<frmInvoice>(menu.btnInvoice);
                // VAT shows 15.00, taken from the Preference row.
                Assert.Equal("15.00", Get(invoice, "txtVAT"));
                // Apple Pie comes to 2 × 20.00 less 5.00 = 35.00; the A1 line keeps the 2 still in
                // the quantity box, giving 25.00, so the total is 60.00 and VAT is 60 − 60 / 1.15
                // = 7.83.
                Set(invoice, "txtProductCode", "A");
                Choose(1);
                Ui.Click(invoice, "btnFindProduct");
                Assert.Equal("Apple Pie", Get(invoice, "txtDescription"));
                Set(invoice, "txtQTY", "2");
                Set(invoice, "txtDiscount", "5.00");
                Ui.Click(invoice, "btnAddItem");
                Set(invoice, "txtDescription", "juice");
                Ui.Click(invoice, "btnFindDesp");
                Assert.Equal("A1", Get(invoice, "txtProductCode"));
                Set(invoice, "txtDiscount", "0.00");
                Ui.Click(invoice, "btnAddItem");
                Assert.Equal("60.00", Get(invoice, "txtTotalAmount"));
                Assert.Equal("7.83", Get(invoice, "txtVATAmount"));
                ListView lines = Ui.Field<ListView>(invoice, "lsvInvoiceItems");
                // Deleting the A1 line brings the total back to 35.00.
                lines.Items[1].Selected = true;
                Raise(lines, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal("35.00", Get(invoice, "txtTotalAmount"));

                // The printed files are noted before the save so the new one can be picked out;
                // this time the print question is answered Yes and the print dialog's OK is
                // pressed.
                string[] before = PrintingTests.Printed();
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Answer<PrintPreviewDialog>(preview => preview.Close());
                Ui.Press("Yes");
                Ui.Answer<Form>(print => Ui.Find<Button>(print, b => b.Text == "OK").PerformClick());
                Ui.Click(invoice, "btnOk");
                string printed = PrintingTests.PrintedAfter(before, 1).Single();
                Assert.Contains("INV0001", PrintingTests.Text(printed));
                Assert.Contains("Apple Pie", PrintingTests.Text(printed));

                // A quantity of -1 makes a credit note in its own CRV series, so the three
                // invoices are INV0001, INV0002 and CRV0001.
                CreateInvoice(menu, "1");
                CreateInvoice(menu, "-1");
                DataClassesPOS check = new DataClassesPOS(menu.connString);
                Assert.Equal(new[] { "INV0001", "INV0002", "CRV0001" }, check.Invoices.OrderBy(i => i.InvoiceID).Select(i => i.InoviceNo));
                Invoice first = check.Invoices.Single(i => i.InoviceNo == "INV0001");
                Assert.Equal(35f, first.Total);
                Assert.Equal(new[] { "A2:2:5" }, first.InvoiceItems.Select(i => i.ProductCode + ":" + i.QTY + ":" + i.Discount));
                // With INV9999 and INV10000 present, the next number follows the numerically
                // highest and comes out as INV10001, even though INV9999 sorts last as text.
                AddInvoice(db, "INV9999", DateTime.Today, 10f);
                AddInvoice(db, "INV10000", DateTime.Today, 10f);
                CreateInvoice(menu, "1");
                Assert.True(new DataClassesPOS(menu.connString).Invoices.Any(i => i.InoviceNo == "INV10001"));

                // btnPrint asks for a number and prints that saved invoice.
                invoice = Ui.Open<frmInvoice>(menu.btnInvoice);
                before = PrintingTests.Printed();
                Ui.Input("INV0002");
                Ui.Answer<PrintPreviewDialog>(preview => preview.Close());
                Ui.Press("Yes");
                Ui.Answer<Form>(print => Ui.Find<Button>(print, b => b.Text == "OK").PerformClick());
                Ui.Click(invoice, "btnPrint");
                Assert.Contains("INV0002", PrintingTests.Text(PrintingTests.PrintedAfter(before, 1).Single()));
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }

        static void AddInvoice(DataClassesPOS db, string number, DateTime date, float total)
        {
            // The VAT split assumes 15%: a total of 115 gives 100 excluding VAT and 15 VAT.
            db.Invoices.InsertOnSubmit(new Invoice { InoviceNo = number, InvoiceDate = date, Total = total, TotalExVAT = total / 1.15f, VAT = total - total / 1.15f, TotalDiscount = 0f, CustIfo = "", SellerInfo = "" });
            db.SubmitChanges();
        }

        [Fact]
        public void InvoiceHistory_ListsOpensDeletesRenumbersRedatesAndPrints()
        {
            Ui.Run(() =>
            {
                frmMain menu = StartOnline(out DataClassesPOS db);
                DateTime today = DateTime.Today.AddHours(10);
                AddInvoice(db, "INV0001", today.AddDays(-5), 100f);
                AddInvoice(db, "INV0002", today, 115f);
                AddInvoice(db, "INV0003", DateTime.Today.AddDays(-1), 230f);
                AddInvoice(db, "CRV0001", today, -23f);
                // InoviceID 2 points at INV0002, the second insert after the identity restart.
                db.InvoiceItems.InsertOnSubmit(new InvoiceItem { InoviceID = 2, InvoiceItemNo = 1, ProductCode = "A1", Desp = "Apple", UnitPrice = 115f, QTY = 1, Discount = 0f, Total = 115f });
                // A till row from yesterday feeds the till totals: 46 / 1.15 = 40 excluding VAT.
                db.CashierDetails.InsertOnSubmit(new CashierDetail { ProductCode = "Completed", Desp = "Till", SellingPrice = 46f, QTY = 1, Total = 46f, InoviceNo = "9", InvoiceDate = DateTime.Today.AddDays(-1), username = "ann" });
                db.SubmitChanges();

                frmInvoiceHistory history = Ui.Open<frmInvoiceHistory>(menu.btnInvoiceHistory);
                ListView list = Ui.Field<ListView>(history, "lsvItem");
                Ui.Field<DateTimePicker>(history, "dtpFrom").Value = DateTime.Today.AddDays(-1);
                Ui.Field<RadioButton>(history, "rdoDate").Checked = true;
                // By date from yesterday, the list holds INV0003, INV0002 and CRV0001, INV0001
                // being five days old; positive invoices sum 115 + 230 = 345, and the credit
                // note's -23 is shown apart.
                Ui.Click(history, "btnGo");
                Assert.Equal(new[] { "INV0003", "INV0002", "CRV0001" }.OrderBy(x => x), list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).OrderBy(x => x));
                Assert.Equal("345.00", Get(history, "lblTotal"));
                Assert.Equal("-23.00", Get(history, "lblTotalM"));
                Assert.Equal(40f, Ui.Field<double>(history, "totaltillext"), 0);

                // By number, INV 0002 to 0003 lists just those two, and the till total is 0; the
                // abc left through OnLeave comes before the valid From value is typed.
                Ui.Field<RadioButton>(history, "rdoNumber").Checked = true;
                Set(history, "txtFromHead", "INV");
                Set(history, "txtFrom", "abc");
                Raise(Ui.Field<TextBox>(history, "txtFrom"), "OnLeave", EventArgs.Empty);
                Set(history, "txtFrom", "0002");
                Set(history, "txtTo", "0003");
                Ui.Click(history, "btnGo");
                Assert.Equal(new[] { "INV0002", "INV0003" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
                Assert.Equal(0, Ui.Field<double>(history, "totaltill"));

                // When the selected INV0002 is renumbered, the first two answers are not accepted
                // and INV0009 is the number saved.
                list.Items[0].Selected = true;
                Ui.Input("INV0003");
                Ui.Input("CRV0007");
                Ui.Input("INV0009");
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(history, "btnChange");
                Assert.True(new DataClassesPOS(menu.connString).Invoices.Any(i => i.InoviceNo == "INV0009"));

                Set(history, "txtTo", "0009");
                Ui.Click(history, "btnGo");
                list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "INV0009").Selected = true;
                // A wrong date format is refused first, then the invoice is moved to two days ago.
                Ui.Input("2026-12-01");
                Ui.Input(DateTime.Today.AddDays(-2).ToString("yyyy/MM/dd"));
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(history, "btnDate");
                Assert.Equal(DateTime.Today.AddDays(-2), new DataClassesPOS(menu.connString).Invoices.Single(i => i.InoviceNo == "INV0009").InvoiceDate);

                // CRV0001 alone gives a positive total of 0.00 and a credit of -23.00; with INV
                // and the same From value the list is INV0001, INV0003 and INV0009, the renumbered
                // one shown in red.
                Set(history, "txtFromHead", "CRV");
                Set(history, "txtFrom", "0001");
                Ui.Click(history, "btnCheckByInvoiceNo");
                Assert.Equal("0.00", Get(history, "lblTotal"));
                Assert.Equal("-23.00", Get(history, "lblTotalM"));
                Set(history, "txtFromHead", "INV");
                Ui.Click(history, "btnCheckByInvoiceNo");
                Assert.Equal(new[] { "INV0001", "INV0003", "INV0009" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
                Assert.Equal(System.Drawing.Color.Red, list.Items[2].ForeColor);
                list.Items[2].Selected = true;
                // Double-clicking opens the invoice with its single item and its new date.
                Ui.Answer<frmInvoice>(invoice =>
                {
                    Assert.Equal("INV0009", Get(invoice, "txtinvoiceno"));
                    Assert.Single(Ui.Field<ListView>(invoice, "lsvInvoiceItems").Items);
                    Assert.Equal(DateTime.Today.AddDays(-2), Ui.Field<DateTimePicker>(invoice, "dtpDate").Value.Date);
                    invoice.Close();
                });
                Raise(list, "OnDoubleClick", EventArgs.Empty);

                // Rearranging by date from two days ago renumbers in date order: the five-day-old
                // invoice stays INV0001, the one from two days ago becomes INV0002 and yesterday's
                // keeps INV0003; the totals stay 345, -23 and 40.
                Ui.Field<RadioButton>(history, "rdoDate").Checked = true;
                Ui.Field<DateTimePicker>(history, "dtpFrom").Value = DateTime.Today.AddDays(-2);
                Ui.Click(history, "btnRearrangeByDate");
                DataClassesPOS check = new DataClassesPOS(menu.connString);
                Assert.Equal(new[] { "INV0001", "INV0002", "INV0003" }, check.Invoices.Where(i => i.Total >= 0).OrderBy(i => i.InvoiceDate).Select(i => i.InoviceNo));
                Assert.Equal("345.00", Get(history, "lblTotal"));
                Assert.Equal("-23.00", Get(history, "lblTotalM"));
                Assert.Equal(40f, Ui.Field<double>(history, "totaltillext"), 0);

                // Deleting INV0002 also removes its item, the only one in the table.
                list.Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == "INV0002").Selected = true;
                Ui.Press("Yes");
                Ui.Press("OK");
                Ui.Click(history, "btnDel");
                Assert.False(new DataClassesPOS(menu.connString).Invoices.Any(i => i.InoviceNo == "INV0002"));
                Assert.Empty(new DataClassesPOS(menu.connString).InvoiceItems);

                // The report covers the range from two days ago, where INV0002 is now deleted:
                // INV0003's 230 splits into 200 and 30, and the till's 46 into 40 and 6.
                string[] before = PrintingTests.Printed();
                Ui.Answer<PrintPreviewDialog>(preview => preview.Close());
                Ui.Press("Yes");
                Ui.Answer<Form>(print => Ui.Find<Button>(print, b => b.Text == "OK").PerformClick());
                Ui.Click(history, "btnPrint");
                string report = PrintingTests.Text(PrintingTests.PrintedAfter(before, 1).Single());
                Assert.Contains("Output Tax Report", report);
                Assert.Matches(@"Invoices +200\.00 +30\.00 +230\.00", report);
                Assert.Matches(@"Till-Cash +40\.00 +6\.00 +46\.00", report);
                Assert.DoesNotContain("Error", Ui.Seen);
            });
        }
    }
}
