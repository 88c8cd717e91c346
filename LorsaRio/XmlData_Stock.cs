/*
 * Stores stock records in an XML document kept encrypted on disk as Stock.xml, using the password
 * passed to the constructor and a salt read from System.salt in the same folder. The whole
 * document is decrypted into memory once, at construction. Queries read that copy, and every
 * change re-encrypts and rewrites the entire file through SaveDocument. Each record carries a
 * TransactionType of ADD, UPDATE, DELETE or empty: Delete only marks a record, searches hide
 * marked ones, and CheckFileCleared reports whether any change mark remains. Helper methods map
 * between XML_Stock and the Stock model.
 */
using LorsaRio.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LorsaRio
{
    public class XmlData_Stock
    {
        private readonly string _filePath;
        private XDocument _document;
        /// <summary>
        /// Password and Salt are kept for the life of the object because every save encrypts with
        /// them again.
        /// </summary>
        private string Password;
        private byte[] Salt;

        public XmlData_Stock(string filePath, string password)
        {
            Password = password;
            // Paths are joined with a literal backslash, so filePath should be a folder with no
            // trailing separator; for example "Data" gives "Data\Stock.xml". The salt is loaded
            // first because InitializeDocument needs it to decrypt or to write the first file.
            Salt = FileEncryptor.loadSalt(filePath + "\\System.salt");
            _filePath = filePath + "\\Stock.xml";
            InitializeDocument();
        }

        // Load the XML document from the encrypted file using a stream
        private void InitializeDocument()
        {
            if (File.Exists(_filePath))
            {
                FileEncryptor fileEncryptor = new FileEncryptor();
                // Construction fails if the decrypted stream is not well-formed XML, because
                // XDocument.Load throws on it.
                MemoryStream memoryStream = fileEncryptor.DecryptFileStream(_filePath, Password, Salt);

                _document = XDocument.Load(memoryStream);
            }
            else
            {
                // A new store is an empty Stock root that is encrypted and written at once, so the
                // file exists from the first construction on.
                FileEncryptor fileEncryptor = new FileEncryptor();
                // Create a new document if the XML file doesn't exist
                _document = new XDocument(
                new XElement("Stock"));
                MemoryStream memoryStream = new MemoryStream();

                _document.Save(memoryStream);

                fileEncryptor.EncryptFile(memoryStream, _filePath, Password, Salt);
            }
        }

        // Save the XML document to the file
        private void SaveDocument()
        {
            // Each save serializes the full document. The cost grows with the number of records,
            // including ones marked DELETE, which stay in the file.
            MemoryStream memoryStream = new MemoryStream();
            FileEncryptor fileEncryptor = new FileEncryptor();
            _document.Save(memoryStream);

            fileEncryptor.EncryptFile(memoryStream, _filePath, Password, Salt);

        }

        // Get all Stock entities
        public IEnumerable<XML_Stock> GetAll()
        {
            // Returns every record, including ones marked DELETE. ToList takes a snapshot, so
            // later edits don't change the result. The int and float casts throw if ProductID,
            // SellingPrice, BuyingPrice or QTY is missing or is not a valid XML number. Missing
            // string fields come back as null.
            return _document.Root.Elements("Stock")
                .Select(e => new XML_Stock
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    SellingPrice = (float)e.Element("SellingPrice"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    BuyingPrice = (float)e.Element("BuyingPrice"),
                    QTY = (int)e.Element("QTY"),
                    TransactionType = (string)e.Element("TransactionType")
                }).ToList();
        }

        // Get Stock entities by a desp
        public IEnumerable<XML_Stock> SearchDesp(string SearchDesp)
        {
            // Matches a case-insensitive substring of Desp and skips DELETE records. An empty
            // search string matches every live record that has a Desp, because IndexOf of an empty
            // string returns 0, and a null search string throws. Every element is projected before
            // filtering, so one malformed record makes the whole search throw.
            return _document.Root.Elements("Stock")
                .Select(e => new XML_Stock
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    SellingPrice = (float)e.Element("SellingPrice"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    BuyingPrice = (float)e.Element("BuyingPrice"),
                    QTY = (int)e.Element("QTY"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .Where(a => a.Desp != null && a.TransactionType != "DELETE" && a.Desp.IndexOf(SearchDesp, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }

        // Get Stock entities by a product code
        public IEnumerable<XML_Stock> SearchProductCode(string SearchProductCode)
        {
            // Uses the same substring rule as SearchDesp, applied to ProductCode; for example "ab"
            // matches "XAB-12".
            return _document.Root.Elements("Stock")
                .Select(e => new XML_Stock
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    SellingPrice = (float)e.Element("SellingPrice"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    BuyingPrice = (float)e.Element("BuyingPrice"),
                    QTY = (int)e.Element("QTY"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .Where(a => a.ProductCode != null && a.TransactionType != "DELETE" && a.ProductCode.IndexOf(SearchProductCode, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }

        // Get Stock entities by barcode
        public IEnumerable<XML_Stock> SearchBarCode(string SearchBarcode)
        {
            // Unlike the other searches, barcode matching is exact and case-sensitive, so "abc"
            // does not match "ABC".
            return _document.Root.Elements("Stock")
                .Select(e => new XML_Stock
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    SellingPrice = (float)e.Element("SellingPrice"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    BuyingPrice = (float)e.Element("BuyingPrice"),
                    QTY = (int)e.Element("QTY"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .Where(a => a.BarCode != null && a.TransactionType != "DELETE" && a.BarCode == SearchBarcode)
                .ToList();
        }

        // Convert XML_Stocks to Stocks
        public List<Stock> ConvertStocks(IEnumerable<XML_Stock> input)
        {
            // TransactionType is dropped here, because Stock receives only the product fields.
            List<Stock> stocks = new List<Stock>();
            foreach (XML_Stock item in input)
            {
                Stock stock = new Stock
                {
                    ProductID = item.ProductID,
                    ProductCode = item.ProductCode,
                    Desp = item.Desp,
                    BarCode = item.BarCode,
                    SellingPrice = item.SellingPrice,
                    BuyingPrice = item.BuyingPrice,
                    QTY = item.QTY
                };
                stocks.Add(stock);
            }
            return stocks;
        }

        // Convert XML_Stock to Stock
        public Stock ConvertStock(XML_Stock input)
        {
            Stock stock = new Stock
            {
                ProductID = input.ProductID,
                ProductCode = input.ProductCode,
                Desp = input.Desp,
                BarCode = input.BarCode,
                SellingPrice = input.SellingPrice,
                BuyingPrice = input.BuyingPrice,
                QTY = input.QTY
            };
            return stock;
        }

        // Convert Stocks to XML_Stocks
        public List<XML_Stock> Convert_XML_Stocks(IEnumerable<Stock> input)
        {
            List<XML_Stock> stocks = new List<XML_Stock>();
            foreach (Stock item in input)
            {
                // Values pass through explicit casts into XML_Stock's float and int fields.
                // TransactionType is set empty, so records written by AddAll carry no change mark
                // and CheckFileCleared counts them as unchanged.
                XML_Stock stock = new XML_Stock
                {
                    ProductID = item.ProductID,
                    ProductCode = item.ProductCode,
                    Desp = item.Desp,
                    BarCode = item.BarCode,
                    SellingPrice = (float)item.SellingPrice,
                    BuyingPrice = (float)item.BuyingPrice,
                    QTY = (int)item.QTY,
                    TransactionType = ""
                };
                stocks.Add(stock);
            }
            return stocks;
        }

        // Get Stock by product code
        public XML_Stock GetById(string id)
        {
            // Returns the first record with that code, whether or not it is marked DELETE, or null
            // if there is none. Callers must check TransactionType themselves, as Add does.
            return _document.Root.Elements("Stock")
                .Where(e => (string)e.Element("ProductCode") == id)
                .Select(e => new XML_Stock
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    SellingPrice = (float)e.Element("SellingPrice"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    BuyingPrice = (float)e.Element("BuyingPrice"),
                    QTY = (int)e.Element("QTY"),
                    TransactionType = (string)e.Element("TransactionType")
                }).FirstOrDefault();
        }

        // Add a new Stock entity
        public void Add(XML_Stock stock)
        {
            // A live record with the same code blocks the add, but a record marked DELETE does
            // not.
            XML_Stock existing = GetById(stock.ProductCode);
            if (existing != null && existing.TransactionType != "DELETE")
            {
                throw new InvalidOperationException($"Product Code {stock.ProductCode} already exists.");
            }

            // A deleted record with the same code is removed before the new one is appended, so
            // the re-added code doesn't leave its old entry behind. On this path the file is
            // written twice. Using & evaluates both tests, but the result is the same as with &&.
            XElement deletedStock = _document.Root.Elements("Stock")
               .FirstOrDefault(e => (string)e.Element("ProductCode") == stock.ProductCode & (string)e.Element("TransactionType") == "DELETE");
            if (deletedStock != null)
            {
                deletedStock.Remove();
                SaveDocument();
            }
            // Add the new Stock entry to the XML document
            XElement newStock = new XElement("Stock",
new XAttribute("ProductID", stock.ProductID),
new XElement("Desp", stock.Desp),
new XElement("SellingPrice", stock.SellingPrice),
 new XElement("ProductCode", stock.ProductCode),
new XElement("BarCode", stock.BarCode),
new XElement("BuyingPrice", stock.BuyingPrice),
new XElement("QTY", stock.QTY),
new XElement("TransactionType", "ADD"));

            // New records always start as ADD, whatever TransactionType the argument carries.
            // Their numbers are written through XElement's own culture-invariant formatting.
            _document.Root.Add(newStock);
            SaveDocument(); // Save changes to file
        }

        public void AddAll(List<XML_Stock> stocks)
        {
            foreach (XML_Stock stock in stocks)
            {
                // Unlike Add, this makes no duplicate check, and each record keeps its own
                // TransactionType. The file is saved once after the loop, and an empty list still
                // rewrites it.
                XElement newStock = new XElement("Stock",
    new XAttribute("ProductID", stock.ProductID),
    new XElement("Desp", stock.Desp),
    new XElement("SellingPrice", stock.SellingPrice),
     new XElement("ProductCode", stock.ProductCode),
    new XElement("BarCode", stock.BarCode),
    new XElement("BuyingPrice", stock.BuyingPrice),
    new XElement("QTY", stock.QTY),
   new XElement("TransactionType", stock.TransactionType));

                _document.Root.Add(newStock);
            }
            SaveDocument(); // Save changes to file
        }

        // Update an existing Stock entity
        public void Update(XML_Stock stock)
        {
            // Picks the first record with the code that is not marked DELETE, so deleted entries
            // with the same code are skipped.
            XElement StockToUpdate = _document.Root.Elements("Stock")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == stock.ProductCode & (string)e.Element("TransactionType") != "DELETE");

            if (StockToUpdate != null)
            {
                StockToUpdate.Element("Desp").Value = stock.Desp;
                // Prices are rounded to two decimals in invariant culture; for example 12.5
                // becomes "12.50", so an update keeps less precision than Add wrote.
                StockToUpdate.Element("SellingPrice").Value = stock.SellingPrice.ToString("F2", CultureInfo.InvariantCulture);
                StockToUpdate.Element("ProductCode").Value = stock.ProductCode.ToString();
                StockToUpdate.Element("BarCode").Value = stock.BarCode.ToString();

                StockToUpdate.Element("BuyingPrice").Value = stock.BuyingPrice.ToString("F2", CultureInfo.InvariantCulture);
                StockToUpdate.Element("QTY").Value = stock.QTY.ToString("0");
                // An ADD mark is kept, so a record created and then edited still reports as new.
                // Any other mark, including an empty one, becomes UPDATE.
                if (StockToUpdate.Element("TransactionType").Value != "ADD")
                    StockToUpdate.Element("TransactionType").Value = "UPDATE";

                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Product Code {stock.ProductCode} not found for update.");
            }
        }

        // Mark a Stock entity as deleted by product code
        public void Delete(string id)
        {
            // Deletion only marks the record: the element stays in the file, and GetAll still
            // returns it. The first record with the code is chosen even if it is already marked,
            // in which case the file is saved again unchanged.
            XElement StockToDelete = _document.Root.Elements("Stock")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == id);

            if (StockToDelete != null)
            {
                StockToDelete.Element("TransactionType").Value = "DELETE";
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Product Code {id} not found for deletion.");
            }
        }

        // Delete the XML file and reinitialize the structure
        public void DeleteFile()
        {
            // The file is deleted without a save. It stays absent until the next change writes a
            // new encrypted file from this empty root.
            _document = new XDocument(
    new XElement("Stock"));

            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }

        public Boolean CheckFileExists()
        {
            return File.Exists(_filePath);
        }

        /// <summary>
        /// Returns true when no record carries ADD, DELETE or UPDATE, which includes an empty
        /// document. Records with an empty or other mark count as cleared.
        /// </summary>
        public Boolean CheckFileCleared()
        {
            // Filter elements based on critical attributes
            var changedElement = _document.Root.Elements("Stock")
                .FirstOrDefault(e => ((string)e.Element("TransactionType") == "ADD") ||
                                     ((string)e.Element("TransactionType") == "DELETE") ||
                                     ((string)e.Element("TransactionType") == "UPDATE"));

            if (changedElement == null) // If no Stock exist after filtering Stock cleared and return true
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
