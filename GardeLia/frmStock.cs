/*
 * Edits one stock item, keyed by product code, in one of two stores chosen by onlinemode. One is
 * the Stocks table through DataClassesPOS, where every query is limited to the current username's
 * rows; the other is the XmlData_Stock store opened in the Load handler. The three Find buttons
 * search by product code, bar code or description and copy the chosen record into the text boxes,
 * going through frmSearchResult when there isn't exactly one match. OK adds or updates the record
 * from those boxes after a Yes/No prompt, and Delete removes it after a prompt. The Leave handlers
 * normalise the boxes beforehand.
 */
using LorsaRio;
using LorsaRio.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace GardeLia
{
    public class frmStock : Form
    {
        /// <summary>
        /// Connection string for DataClassesPOS; it is read only when onlinemode is true.
        /// </summary>
        public string connString;

        /// <summary>
        /// When true, the Load handler copies username into the read-only txtusername box.
        /// </summary>
        public bool login;

        public bool internat;

        /// <summary>
        /// Filters every database query and is written as the owner of new database rows; new
        /// offline records are created without it.
        /// </summary>
        public string username;

        /// <summary>
        /// Created in frmStock_Load, so every offline branch depends on Load having succeeded.
        /// </summary>
        private XmlData_Stock xmlData_Stock;

        /// <summary>
        /// Overwritten with each item's fields in the Load loop, so afterwards it holds the last
        /// item's values.
        /// </summary>
        private Stock stock = new Stock();

        /// <summary>
        /// All offline items as read at load time.
        /// </summary>
        private List<XML_Stock> xml_stocks = new List<XML_Stock>();

        /// <summary>
        /// Passed with filePath to the XmlData_Stock constructor in Load.
        /// </summary>
        public string Password;

        public string filePath;

        /// <summary>
        /// Selects the database (true) or the offline store (false) in every handler.
        /// </summary>
        public bool onlinemode;

        private System.ComponentModel.IContainer components = null;

        internal Button btnDelete;

        internal GroupBox grpInformation;

        internal Button btnFindDesp;

        internal TextBox txtDescription;

        internal Label lblDescription;

        internal Label lblRemark;

        internal GroupBox grpSale;

        internal Label lblBuyingPrice;

        internal TextBox txtBuyingPrice;

        internal Label lblSellingPrice;

        internal TextBox txtSellingPrice;

        internal TextBox txtTotalQty;

        internal Label lblTotalQTY;

        internal Button btnFindBarCode;

        internal TextBox txtBarCode;

        internal Label lblBarCode;

        internal GroupBox grpProduct;

        internal Label lblProductCode;

        internal TextBox txtProductCode;

        internal Button btnProductCode;

        internal Button btnOK;

        private Label label7;

        public TextBox txtusername;

        public TextBox txtNetwork;

        public frmStock()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Blank or space-only codes are ignored. Replace removes only spaces, but the Leave
            // handler has already stripped all other whitespace.
            if (txtProductCode.Text.Replace(" ", "") != "")
            {
                try
                {
                    DialogResult dialogResult;
                    if (onlinemode)
                    {
                        List<Stock> list;
                        DataClassesPOS db = new DataClassesPOS(connString);
                        // Exact match on the code within this user's rows; any hit means the
                        // product exists, and OK then offers an update.
                        list = (from s in db.Stocks
                                where s.username == username &
                                s.ProductCode == txtProductCode.Text
                                orderby s.ProductCode
                                select s).ToList();
                        if (list.Count() > 0)
                        {
                            // Button2 makes No the default, so pressing Enter on the prompt
                            // changes nothing.
                            dialogResult = MessageBox.Show("Do you want to UPDATE this product?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            if (dialogResult == DialogResult.Yes)
                            {
                                // db tracks the entity, so these assignments become an UPDATE on
                                // SubmitChanges. If a parse below throws, SubmitChanges is never
                                // reached and the edits are dropped along with db, leaving the row
                                // unchanged.
                                list.First().ProductCode = txtProductCode.Text;
                                list.First().Desp = txtDescription.Text;
                                list.First().BarCode = txtBarCode.Text;
                                list.First().SellingPrice = float.Parse(txtSellingPrice.Text);
                                list.First().BuyingPrice = float.Parse(txtBuyingPrice.Text);
                                list.First().QTY = int.Parse(txtTotalQty.Text);
                                db.SubmitChanges();
                                MessageBox.Show("Stock Updated", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            }
                        }
                        else
                        {
                            dialogResult = MessageBox.Show("Do you want to ADD this product?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            if (dialogResult == DialogResult.Yes)
                            {
                                // This local shadows the stock field. Setting username is what
                                // lets this user's later queries find the new row.
                                Stock stock = new Stock
                                {
                                    ProductCode = txtProductCode.Text,
                                    Desp = txtDescription.Text,
                                    BarCode = txtBarCode.Text,
                                    SellingPrice = float.Parse(txtSellingPrice.Text),
                                    BuyingPrice = float.Parse(txtBuyingPrice.Text),
                                    QTY = int.Parse(txtTotalQty.Text),
                                    username = username
                                };
                                db.Stocks.InsertOnSubmit(stock);
                                db.SubmitChanges();
                                MessageBox.Show("Stock Added", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                    else
                    {
                        // A record whose TransactionType is "DELETE" counts as absent, so saving
                        // that code again takes the add branch.
                        XML_Stock xmlStock = xmlData_Stock.GetById(txtProductCode.Text);
                        if (xmlStock != null && xmlStock.TransactionType != "DELETE")
                        {
                            dialogResult = MessageBox.Show("Do you want to UPDATE this product?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            if (dialogResult == DialogResult.Yes)
                            {
                                xmlStock.ProductCode = txtProductCode.Text;
                                xmlStock.Desp = txtDescription.Text;
                                xmlStock.BarCode = txtBarCode.Text;
                                xmlStock.SellingPrice = float.Parse(txtSellingPrice.Text);
                                xmlStock.BuyingPrice = float.Parse(txtBuyingPrice.Text);
                                xmlStock.QTY = int.Parse(txtTotalQty.Text);
                                // All the parses above run before Update, so bad numeric text
                                // throws before anything reaches the store.
                                xmlData_Stock.Update(xmlStock);
                                MessageBox.Show("Stock Updated", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            }
                        }
                        else
                        {
                            dialogResult = MessageBox.Show("Do you want to ADD this product?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            if (dialogResult == DialogResult.Yes)
                            {
                                // Unlike the database row, no owner is set here.
                                XML_Stock newStock = new XML_Stock
                                {
                                    ProductCode = txtProductCode.Text,
                                    Desp = txtDescription.Text,
                                    BarCode = txtBarCode.Text,
                                    SellingPrice = float.Parse(txtSellingPrice.Text),
                                    BuyingPrice = float.Parse(txtBuyingPrice.Text),
                                    QTY = int.Parse(txtTotalQty.Text)
                                };
                                xmlData_Stock.Add(newStock);
                                MessageBox.Show("Stock Added", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
                catch
                {
                    // Every failure, whether from a parse, the database or the store, ends here
                    // with one generic message.
                    MessageBox.Show("Error");
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    IQueryable<Stock> queryable = from s in db.Stocks
                                                  where s.username == username &
                                                  s.ProductCode == txtProductCode.Text
                                                  select s;
                    // Deletes only when exactly one row matches; zero or several matches do
                    // nothing and show no message.
                    if (queryable.Count() == 1)
                    {
                        DialogResult dialogResult = MessageBox.Show("Do you want to delete?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dialogResult == DialogResult.Yes)
                        {
                            db.Stocks.DeleteOnSubmit(queryable.First());
                            db.SubmitChanges();
                            MessageBox.Show("Deleted", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                else
                {
                    // An item already marked DELETE is treated as missing, so nothing is asked or
                    // done.
                    XML_Stock xmlStock = xmlData_Stock.GetById(txtProductCode.Text);
                    if (xmlStock != null && xmlStock.TransactionType != "DELETE")
                    {
                        DialogResult dialogResult = MessageBox.Show("Do you want to delete?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (dialogResult == DialogResult.Yes)
                        {
                            xmlData_Stock.Delete(txtProductCode.Text);
                            MessageBox.Show("Deleted", Text, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        private void btnProductCode_Click(object sender, EventArgs e)
        {
            try
            {
                List<Stock> list;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    // The text is wrapped in % for a LIKE substring match, so "12" finds A12 and
                    // 120B. A % or _ typed in the box acts as a wildcard, and an empty box matches
                    // every row of this user.
                    list = (from s in db.Stocks
                            where s.username == username &
                            SqlMethods.Like(s.ProductCode, "%" + txtProductCode.Text + "%")
                            orderby s.ProductCode
                            select s).ToList();
                }
                else
                {
                    // Offline hits are converted to Stock objects so that both branches share the
                    // fill code below.
                    list = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchProductCode(txtProductCode.Text));
                }
                // A single hit fills the boxes at once; zero or several hits go through the
                // pick-list.
                if (list.Count() == 1)
                {
                    txtProductCode.Text = list.First().ProductCode;
                    txtDescription.Text = list.First().Desp;
                    txtBarCode.Text = list.First().BarCode;
                    // Prices are shown with two decimals, so 12.5 becomes "12.50". .Value throws
                    // on a null column, and that lands in the catch.
                    txtSellingPrice.Text = list.First().SellingPrice.Value.ToString("F2");
                    txtBuyingPrice.Text = list.First().BuyingPrice.Value.ToString("F2");
                    txtTotalQty.Text = list.First().QTY.Value.ToString("0");
                }
                else
                {
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < list.Count(); i++)
                    {
                        // Items are added in list order, so a list box index is also an index into
                        // list; Skip(i).First() is list[i].
                        frmSearchResult.lsbList.Items.Add(list.Skip(i).First().ProductCode + " - " + list.Skip(i).First().Desp);
                    }
                    if (list.Count() > 0)
                    {
                        // Preselecting the first row lets OK or Enter take it straight away. With
                        // zero hits nothing is selected, and the empty dialog returns -1.
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    int selectedIndex = frmSearchResult.lsbList.SelectedIndex;
                    // The index is -1 after Cancel or closing the window, and then the boxes keep
                    // their current text.
                    if (selectedIndex >= 0)
                    {
                        txtProductCode.Text = list[selectedIndex].ProductCode;
                        txtDescription.Text = list[selectedIndex].Desp;
                        txtBarCode.Text = list[selectedIndex].BarCode;
                        txtSellingPrice.Text = list[selectedIndex].SellingPrice.Value.ToString("F2");
                        txtBuyingPrice.Text = list[selectedIndex].BuyingPrice.Value.ToString("F2");
                        txtTotalQty.Text = list[selectedIndex].QTY.Value.ToString("0");
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        private void btnFindBarCode_Click(object sender, EventArgs e)
        {
            try
            {
                List<Stock> list;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    // Same flow as the product code search, but with a LIKE substring match on
                    // BarCode; results are still ordered by product code.
                    list = (from s in db.Stocks
                            where s.username == username &
                            SqlMethods.Like(s.BarCode, "%" + txtBarCode.Text + "%")
                            orderby s.ProductCode
                            select s).ToList();
                }
                else
                {
                    // Offline bar code search, converted to Stock objects like the product code
                    // search.
                    list = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchBarCode(txtBarCode.Text));
                }
                if (list.Count() == 1)
                {
                    txtProductCode.Text = list.First().ProductCode;
                    txtDescription.Text = list.First().Desp;
                    txtBarCode.Text = list.First().BarCode;
                    txtSellingPrice.Text = list.First().SellingPrice.Value.ToString("F2");
                    txtBuyingPrice.Text = list.First().BuyingPrice.Value.ToString("F2");
                    txtTotalQty.Text = list.First().QTY.Value.ToString("0");
                }
                else
                {
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < list.Count(); i++)
                    {
                        frmSearchResult.lsbList.Items.Add(list.Skip(i).First().ProductCode + " - " + list.Skip(i).First().Desp);
                    }
                    if (list.Count() > 0)
                    {
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    int selectedIndex = frmSearchResult.lsbList.SelectedIndex;
                    if (selectedIndex >= 0)
                    {
                        txtProductCode.Text = list[selectedIndex].ProductCode;
                        txtDescription.Text = list[selectedIndex].Desp;
                        txtBarCode.Text = list[selectedIndex].BarCode;
                        txtSellingPrice.Text = list[selectedIndex].SellingPrice.Value.ToString("F2");
                        txtBuyingPrice.Text = list[selectedIndex].BuyingPrice.Value.ToString("F2");
                        txtTotalQty.Text = list[selectedIndex].QTY.Value.ToString("0");
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        private void btnFindDesp_Click(object sender, EventArgs e)
        {
            try
            {
                List<Stock> list;
                if (onlinemode)
                {
                    DataClassesPOS db = new DataClassesPOS(connString);
                    // Substring match on the description; otherwise identical to the product code
                    // search.
                    list = (from s in db.Stocks
                            where s.username == username &
                            SqlMethods.Like(s.Desp, "%" + txtDescription.Text + "%")
                            orderby s.ProductCode
                            select s).ToList();
                }
                else
                {
                    list = xmlData_Stock.ConvertStocks(xmlData_Stock.SearchDesp(txtDescription.Text));
                }
                if (list.Count() == 1)
                {
                    txtProductCode.Text = list.First().ProductCode;
                    txtDescription.Text = list.First().Desp;
                    txtBarCode.Text = list.First().BarCode;
                    txtSellingPrice.Text = list.First().SellingPrice.Value.ToString("F2");
                    txtBuyingPrice.Text = list.First().BuyingPrice.Value.ToString("F2");
                    txtTotalQty.Text = list.First().QTY.Value.ToString("0");
                }
                else
                {
                    frmSearchResult frmSearchResult = new frmSearchResult();
                    for (int i = 0; i < list.Count(); i++)
                    {
                        frmSearchResult.lsbList.Items.Add(list.Skip(i).First().ProductCode + " - " + list.Skip(i).First().Desp);
                    }
                    if (list.Count() > 0)
                    {
                        frmSearchResult.lsbList.SelectedIndex = 0;
                    }
                    frmSearchResult.ShowDialog();
                    int selectedIndex = frmSearchResult.lsbList.SelectedIndex;
                    if (selectedIndex >= 0)
                    {
                        txtProductCode.Text = list[selectedIndex].ProductCode;
                        txtDescription.Text = list[selectedIndex].Desp;
                        txtBarCode.Text = list[selectedIndex].BarCode;
                        txtSellingPrice.Text = list[selectedIndex].SellingPrice.Value.ToString("F2");
                        txtBuyingPrice.Text = list[selectedIndex].BuyingPrice.Value.ToString("F2");
                        txtTotalQty.Text = list[selectedIndex].QTY.Value.ToString("0");
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error");
            }
        }

        private void txtBuyingPrice_Leave(object sender, EventArgs e)
        {
            try
            {
                // Reformats to two decimals, so "3.5" becomes "3.50"; any unparsable text becomes
                // "0.00", so the float.Parse in OK normally sees a number.
                txtBuyingPrice.Text = float.Parse(txtBuyingPrice.Text).ToString("F2");
            }
            catch
            {
                txtBuyingPrice.Text = "0.00";
            }
        }

        private void txtSellingPrice_Leave(object sender, EventArgs e)
        {
            try
            {
                txtSellingPrice.Text = float.Parse(txtSellingPrice.Text).ToString("F2");
            }
            catch
            {
                txtSellingPrice.Text = "0.00";
            }
        }

        private void txtTotalQty_Leave(object sender, EventArgs e)
        {
            try
            {
                // "007" becomes "7"; a decimal such as "1.5", or any other text, fails int.Parse
                // and becomes "0".
                txtTotalQty.Text = int.Parse(txtTotalQty.Text).ToString();
            }
            catch
            {
                txtTotalQty.Text = "0";
            }
        }

        private void txtProductCode_Leave(object sender, EventArgs e)
        {
            // Removes all whitespace, so "AB 12" is saved and looked up as "AB12" and matches the
            // exact-code checks in OK and Delete.
            txtProductCode.Text = System.Text.RegularExpressions.Regex.Replace(txtProductCode.Text, @"\s+", "");
        }

        private void frmStock_Load(object sender, EventArgs e)
        {
            try
            {
                // If opening or reading the store throws, the message is shown, the form is
                // disposed and the rest of Load is skipped.
                xmlData_Stock = new XmlData_Stock(filePath, Password);
                xml_stocks = (List<XML_Stock>)xmlData_Stock.GetAll();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Please renew the system salt value before continue." + ex.Message.ToString());
                Dispose();
                return;
            }

            if (login)
            {
                txtusername.Text = username;
            }
            // Copies each item into the single stock field in turn; with no items the field keeps
            // its initial values.
            foreach (XML_Stock stock in xml_stocks)
            {
                this.stock.ProductID = stock.ProductID;
                this.stock.ProductCode = stock.ProductCode;
                this.stock.Desp = stock.Desp;
                this.stock.QTY = stock.QTY;
                this.stock.BarCode = stock.BarCode;
                this.stock.SellingPrice = stock.SellingPrice;
                this.stock.BuyingPrice = stock.BuyingPrice;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Builds the layout and wires the handlers: the three Find buttons, OK, Delete, Load, and
        /// the Leave handlers of the price and quantity boxes. The Leave handler of txtProductCode
        /// is hooked up in the btnProductCode section.
        /// </summary>
        private void InitializeComponent()
        {
            btnDelete = new Button();
            grpInformation = new GroupBox();
            btnFindDesp = new Button();
            txtDescription = new TextBox();
            lblDescription = new Label();
            lblRemark = new Label();
            grpSale = new GroupBox();
            lblBuyingPrice = new Label();
            txtBuyingPrice = new TextBox();
            lblSellingPrice = new Label();
            txtSellingPrice = new TextBox();
            txtTotalQty = new TextBox();
            lblTotalQTY = new Label();
            btnFindBarCode = new Button();
            txtBarCode = new TextBox();
            lblBarCode = new Label();
            grpProduct = new GroupBox();
            lblProductCode = new Label();
            txtProductCode = new TextBox();
            btnProductCode = new Button();
            btnOK = new Button();
            label7 = new Label();
            txtusername = new TextBox();
            txtNetwork = new TextBox();
            grpInformation.SuspendLayout();
            grpSale.SuspendLayout();
            grpProduct.SuspendLayout();
            SuspendLayout();
            // 
            // btnDelete
            // 
            btnDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnDelete.Location = new System.Drawing.Point(1026, 440);
            btnDelete.Margin = new Padding(4);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(132, 35);
            btnDelete.TabIndex = 27;
            btnDelete.Text = "Delete";
            btnDelete.Click += btnDelete_Click;
            // 
            // grpInformation
            // 
            grpInformation.Controls.Add(btnFindDesp);
            grpInformation.Controls.Add(txtDescription);
            grpInformation.Controls.Add(lblDescription);
            grpInformation.Controls.Add(lblRemark);
            grpInformation.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            grpInformation.Location = new System.Drawing.Point(38, 301);
            grpInformation.Margin = new Padding(4);
            grpInformation.Name = "grpInformation";
            grpInformation.Padding = new Padding(4);
            grpInformation.Size = new System.Drawing.Size(1440, 107);
            grpInformation.TabIndex = 20;
            grpInformation.TabStop = false;
            grpInformation.Text = "Product Information";
            // 
            // btnFindDesp
            // 
            btnFindDesp.Location = new System.Drawing.Point(1117, 34);
            btnFindDesp.Margin = new Padding(4);
            btnFindDesp.Name = "btnFindDesp";
            btnFindDesp.Size = new System.Drawing.Size(96, 36);
            btnFindDesp.TabIndex = 39;
            btnFindDesp.TabStop = false;
            btnFindDesp.Text = "Find";
            btnFindDesp.Click += btnFindDesp_Click;
            // 
            // txtDescription
            // 
            txtDescription.Location = new System.Drawing.Point(182, 39);
            txtDescription.Margin = new Padding(4);
            txtDescription.Name = "txtDescription";
            txtDescription.Size = new System.Drawing.Size(898, 26);
            txtDescription.TabIndex = 0;
            // 
            // lblDescription
            // 
            lblDescription.Location = new System.Drawing.Point(24, 39);
            lblDescription.Margin = new Padding(4, 0, 4, 0);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(138, 29);
            lblDescription.TabIndex = 6;
            lblDescription.Text = "Description";
            // 
            // lblRemark
            // 
            lblRemark.Location = new System.Drawing.Point(24, 298);
            lblRemark.Margin = new Padding(4, 0, 4, 0);
            lblRemark.Name = "lblRemark";
            lblRemark.Size = new System.Drawing.Size(120, 19);
            lblRemark.TabIndex = 16;
            lblRemark.Text = "Remark";
            // 
            // grpSale
            // 
            grpSale.Controls.Add(lblBuyingPrice);
            grpSale.Controls.Add(txtBuyingPrice);
            grpSale.Controls.Add(lblSellingPrice);
            grpSale.Controls.Add(txtSellingPrice);
            grpSale.Controls.Add(txtTotalQty);
            grpSale.Controls.Add(lblTotalQTY);
            grpSale.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            grpSale.Location = new System.Drawing.Point(833, 78);
            grpSale.Margin = new Padding(4);
            grpSale.Name = "grpSale";
            grpSale.Padding = new Padding(4);
            grpSale.Size = new System.Drawing.Size(381, 180);
            grpSale.TabIndex = 19;
            grpSale.TabStop = false;
            grpSale.Text = "Sale";
            // 
            // lblBuyingPrice
            // 
            lblBuyingPrice.Location = new System.Drawing.Point(24, 89);
            lblBuyingPrice.Margin = new Padding(4, 0, 4, 0);
            lblBuyingPrice.Name = "lblBuyingPrice";
            lblBuyingPrice.Size = new System.Drawing.Size(120, 36);
            lblBuyingPrice.TabIndex = 17;
            lblBuyingPrice.Text = "Buying Price";
            // 
            // txtBuyingPrice
            // 
            txtBuyingPrice.Location = new System.Drawing.Point(192, 89);
            txtBuyingPrice.Margin = new Padding(4);
            txtBuyingPrice.Name = "txtBuyingPrice";
            txtBuyingPrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            txtBuyingPrice.Size = new System.Drawing.Size(110, 26);
            txtBuyingPrice.TabIndex = 1;
            txtBuyingPrice.Text = "0.00";
            txtBuyingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtBuyingPrice.Leave += txtBuyingPrice_Leave;
            // 
            // lblSellingPrice
            // 
            lblSellingPrice.Location = new System.Drawing.Point(24, 39);
            lblSellingPrice.Margin = new Padding(4, 0, 4, 0);
            lblSellingPrice.Name = "lblSellingPrice";
            lblSellingPrice.Size = new System.Drawing.Size(108, 36);
            lblSellingPrice.TabIndex = 12;
            lblSellingPrice.Text = "Selling Price";
            // 
            // txtSellingPrice
            // 
            txtSellingPrice.Location = new System.Drawing.Point(192, 39);
            txtSellingPrice.Margin = new Padding(4);
            txtSellingPrice.Name = "txtSellingPrice";
            txtSellingPrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            txtSellingPrice.Size = new System.Drawing.Size(110, 26);
            txtSellingPrice.TabIndex = 0;
            txtSellingPrice.Text = "0.00";
            txtSellingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtSellingPrice.Leave += txtSellingPrice_Leave;
            // 
            // txtTotalQty
            // 
            txtTotalQty.BackColor = System.Drawing.Color.White;
            txtTotalQty.Location = new System.Drawing.Point(192, 133);
            txtTotalQty.Margin = new Padding(4);
            txtTotalQty.Name = "txtTotalQty";
            txtTotalQty.Size = new System.Drawing.Size(110, 26);
            txtTotalQty.TabIndex = 6;
            txtTotalQty.Text = "0";
            txtTotalQty.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtTotalQty.Leave += txtTotalQty_Leave;
            // 
            // lblTotalQTY
            // 
            lblTotalQTY.Location = new System.Drawing.Point(24, 133);
            lblTotalQTY.Margin = new Padding(4, 0, 4, 0);
            lblTotalQTY.Name = "lblTotalQTY";
            lblTotalQTY.Size = new System.Drawing.Size(96, 36);
            lblTotalQTY.TabIndex = 5;
            lblTotalQTY.Text = "Total QTY";
            // 
            // btnFindBarCode
            // 
            btnFindBarCode.Location = new System.Drawing.Point(556, 111);
            btnFindBarCode.Margin = new Padding(4);
            btnFindBarCode.Name = "btnFindBarCode";
            btnFindBarCode.Size = new System.Drawing.Size(96, 37);
            btnFindBarCode.TabIndex = 3;
            btnFindBarCode.Text = "Find";
            btnFindBarCode.Click += btnFindBarCode_Click;
            // 
            // txtBarCode
            // 
            txtBarCode.Location = new System.Drawing.Point(226, 112);
            txtBarCode.Margin = new Padding(4);
            txtBarCode.Name = "txtBarCode";
            txtBarCode.Size = new System.Drawing.Size(295, 26);
            txtBarCode.TabIndex = 2;
            // 
            // lblBarCode
            // 
            lblBarCode.Location = new System.Drawing.Point(42, 112);
            lblBarCode.Margin = new Padding(4, 0, 4, 0);
            lblBarCode.Name = "lblBarCode";
            lblBarCode.Size = new System.Drawing.Size(135, 36);
            lblBarCode.TabIndex = 3;
            lblBarCode.Text = "Bar Code";
            // 
            // grpProduct
            // 
            grpProduct.Controls.Add(lblProductCode);
            grpProduct.Controls.Add(txtProductCode);
            grpProduct.Controls.Add(btnFindBarCode);
            grpProduct.Controls.Add(btnProductCode);
            grpProduct.Controls.Add(txtBarCode);
            grpProduct.Controls.Add(lblBarCode);
            grpProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            grpProduct.Location = new System.Drawing.Point(38, 78);
            grpProduct.Margin = new Padding(4);
            grpProduct.Name = "grpProduct";
            grpProduct.Padding = new Padding(4);
            grpProduct.Size = new System.Drawing.Size(711, 180);
            grpProduct.TabIndex = 17;
            grpProduct.TabStop = false;
            grpProduct.Text = "Product";
            // 
            // lblProductCode
            // 
            lblProductCode.Location = new System.Drawing.Point(42, 46);
            lblProductCode.Margin = new Padding(4, 0, 4, 0);
            lblProductCode.Name = "lblProductCode";
            lblProductCode.Size = new System.Drawing.Size(176, 29);
            lblProductCode.TabIndex = 6;
            lblProductCode.Text = "Product Code";
            // 
            // txtProductCode
            // 
            txtProductCode.Location = new System.Drawing.Point(226, 46);
            txtProductCode.Margin = new Padding(4);
            txtProductCode.Name = "txtProductCode";
            txtProductCode.Size = new System.Drawing.Size(295, 26);
            txtProductCode.TabIndex = 0;
            // 
            // btnProductCode
            // 
            btnProductCode.Location = new System.Drawing.Point(556, 46);
            btnProductCode.Margin = new Padding(4);
            btnProductCode.Name = "btnProductCode";
            btnProductCode.Size = new System.Drawing.Size(96, 36);
            btnProductCode.TabIndex = 1;
            btnProductCode.Text = "Find";
            btnProductCode.Click += btnProductCode_Click;
            txtProductCode.Leave += txtProductCode_Leave;
            // 
            // btnOK
            // 
            btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnOK.Location = new System.Drawing.Point(1190, 440);
            btnOK.Margin = new Padding(4);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(132, 35);
            btnOK.TabIndex = 21;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(36, 25);
            label7.Margin = new Padding(4, 0, 4, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(52, 18);
            label7.TabIndex = 153;
            label7.Text = "Login :";
            // 
            // txtusername
            // 
            txtusername.Location = new System.Drawing.Point(130, 21);
            txtusername.Margin = new Padding(4);
            txtusername.Name = "txtusername";
            txtusername.ReadOnly = true;
            txtusername.Size = new System.Drawing.Size(148, 24);
            txtusername.TabIndex = 152;
            // 
            // txtNetwork
            // 
            txtNetwork.Location = new System.Drawing.Point(302, 21);
            txtNetwork.Margin = new Padding(4);
            txtNetwork.Name = "txtNetwork";
            txtNetwork.ReadOnly = true;
            txtNetwork.Size = new System.Drawing.Size(109, 24);
            txtNetwork.TabIndex = 151;
            txtNetwork.Text = "Network";
            txtNetwork.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // frmStock
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1364, 520);
            Controls.Add(label7);
            Controls.Add(btnDelete);
            Controls.Add(grpInformation);
            Controls.Add(txtusername);
            Controls.Add(grpSale);
            Controls.Add(grpProduct);
            Controls.Add(txtNetwork);
            Controls.Add(btnOK);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margin = new Padding(4);
            Name = "frmStock";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Stock";
            Load += frmStock_Load;
            grpInformation.ResumeLayout(false);
            grpInformation.PerformLayout();
            grpSale.ResumeLayout(false);
            grpSale.PerformLayout();
            grpProduct.ResumeLayout(false);
            grpProduct.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
