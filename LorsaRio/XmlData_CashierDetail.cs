/*
 * Keeps cashier sale lines in an XML document in memory and mirrors it to an encrypted file on
 * disk. The constructor loads the salt, then either decrypts the existing file or writes a new
 * empty one. After that, every read queries _document, and every change edits it and rewrites the
 * whole encrypted file through SaveDocument. Records are matched by ProductCode and carry a
 * TransactionType marker of ADD, UPDATE, DELETE or empty. Deletes only set the marker, so the
 * searches filter out DELETE rows, and CheckFileCleared reports whether any marker is still
 * present. The converters copy rows between XML_CashierDetail and the CashierDetail model.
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
    public class XmlData_CashierDetail
    {
        /// <summary>
        /// Full path of the encrypted data file, built once in the constructor from the folder that
        /// was passed in.
        /// </summary>
        private readonly string _filePath;
        /// <summary>
        /// In-memory copy of the whole file. All reads query it and all writes edit it before
        /// SaveDocument re-encrypts it, so it must be loaded before any other member runs.
        /// </summary>
        private XDocument _document;
        /// <summary>
        /// Password and Salt are passed unchanged to every encrypt and decrypt call. The same pair
        /// must be used as when the file was written, or the stored file cannot be read back.
        /// </summary>
        private string Password;
        private byte[] Salt;

        public XmlData_CashierDetail(string filePath, string password)
        {
            Password = password;
            // filePath is a folder: the salt comes from System.salt and the data from
            // CashierDetail.xml inside it, joined with a backslash, so "C:\Data" gives
            // "C:\Data\CashierDetail.xml". The salt is loaded first because InitializeDocument
            // needs it.
            Salt = FileEncryptor.loadSalt(filePath + "\\System.salt");
            _filePath = filePath + "\\CashierDetail.xml";
            // Runs last so that both Password and Salt are set before the file is decrypted or
            // created.
            InitializeDocument();
        }

        private void InitializeDocument()
        {
            // An existing file is decrypted into a stream and parsed. Otherwise an empty root is
            // created and written encrypted straight away, so the file exists once construction
            // finishes.
            if (File.Exists(_filePath))
            {
                FileEncryptor encryptor = new FileEncryptor();
                MemoryStream decryptedData = encryptor.DecryptFileStream(_filePath, Password, Salt);
                _document = XDocument.Load(decryptedData);
            }
            else
            {
                FileEncryptor encryptor = new FileEncryptor();

                // The root has the same name as each record. Queries use Root.Elements, which
                // looks only at direct children, so the root is never read as a record.
                _document = new XDocument(new XElement("CashierDetail"));

                MemoryStream doc = new MemoryStream();

                _document.Save(doc);
                encryptor.EncryptFile(doc, _filePath, Password, Salt);
            }
        }

        private void SaveDocument()
        {
            // Serializes the whole document into memory and hands it to EncryptFile, so every
            // change rewrites the full file contents.
            MemoryStream document = new MemoryStream();
            FileEncryptor encryptor = new FileEncryptor();

            _document.Save(document);

            encryptor.EncryptFile(document, _filePath, Password, Salt);
        }

        public IEnumerable<XML_CashierDetail> GetAll()
        {
            // Turns every child element into an XML_CashierDetail, including DELETE-marked ones.
            // The explicit casts throw if a numeric or date element is missing, while missing text
            // elements come back as null. ToList runs the query now, so callers get a snapshot
            // that later edits do not alter.
            return _document.Root.Elements("CashierDetail").Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).ToList();
        }

        public IEnumerable<XML_CashierDetail> SearchProductCode(string SearchProductCode)
        {

            // Keeps records whose ProductCode contains the search text in any case, skipping
            // DELETE-marked ones; "ab" finds "XAB1". An empty search string matches every record
            // that has a ProductCode, and a null one makes IndexOf throw.
            return _document.Root.Elements("CashierDetail").Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).Where(a => a.ProductCode != null && a.TransactionType != "DELETE" && a.ProductCode.IndexOf(SearchProductCode, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public IEnumerable<XML_CashierDetail> SearchInvoiceNo(string InvoiceNo)
        {

            // Applies the same substring rule to InoviceNo, then sorts by invoice number and
            // reverses the result to get descending string order. Strings compare character by
            // character, so "INV9" comes before "INV10".
            return _document.Root.Elements("CashierDetail").Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).Where(a => a.InoviceNo != null && a.TransactionType != "DELETE" && a.InoviceNo.IndexOf(InvoiceNo, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(a => a.InoviceNo).Reverse().ToList();

        }

        public IEnumerable<XML_CashierDetail> SearchTransactionType(string input)
        {

            // Needs an exact, case-sensitive TransactionType match and orders results by
            // descending invoice number. DELETE rows are excluded first, so asking for "DELETE"
            // always returns an empty list.
            return _document.Root.Elements("CashierDetail").Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).Where(a => a.TransactionType != null && a.TransactionType != "DELETE" && a.TransactionType == input).OrderBy(a => a.InoviceNo).Reverse().ToList();
        }

        public IEnumerable<XML_CashierDetail> SearchInvoiceDate(DateTime DateFrom, DateTime DateTo)
        {

            // Both bounds are inclusive and compare the full date and time. With DateTo at
            // midnight, records later that same day are left out. Results come back in ascending
            // InvoiceDate order.
            return _document.Root.Elements("CashierDetail").Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).Where(k => k.TransactionType != "DELETE" && k.InvoiceDate >= DateFrom && k.InvoiceDate <= DateTo).OrderBy(a => a.InvoiceDate).ToList();

        }

        /// <summary>
        /// Copies each row into the CashierDetail model field by field. TransactionType is not
        /// carried over, so the result no longer shows which rows have pending changes.
        /// </summary>
        public List<CashierDetail> ConvertCashierDetails(IEnumerable<XML_CashierDetail> input)
        {
            List<CashierDetail> ReturnCashierDetails = new List<CashierDetail>();

            foreach (XML_CashierDetail cashierDetail in input)
            {
                CashierDetail NewCashierDetail = new CashierDetail
                {
                    CashierDetailsID = cashierDetail.CashierDetailsID,

                    ProductCode = cashierDetail.ProductCode,
                    Desp = cashierDetail.Desp,
                    SellingPrice = cashierDetail.SellingPrice,
                    QTY = cashierDetail.QTY,
                    InoviceNo = cashierDetail.InoviceNo,
                    InvoiceDate = cashierDetail.InvoiceDate,
                    Discount = cashierDetail.Discount,
                    Total = cashierDetail.Total
                };

                ReturnCashierDetails.Add(NewCashierDetail);
            }
            return ReturnCashierDetails;
        }

        /// <summary>
        /// Single-row form of ConvertCashierDetails, using the same field mapping.
        /// </summary>
        public CashierDetail ConvertCashierDetail(XML_CashierDetail input)
        {
            CashierDetail NewCashierDetail = new CashierDetail
            {
                CashierDetailsID = input.CashierDetailsID,

                ProductCode = input.ProductCode,
                Desp = input.Desp,
                SellingPrice = input.SellingPrice,
                QTY = input.QTY,
                InoviceNo = input.InoviceNo,
                InvoiceDate = input.InvoiceDate,
                Discount = input.Discount,
                Total = input.Total
            };

            return NewCashierDetail;
        }

        /// <summary>
        /// Builds XML rows from model rows with an empty TransactionType. Once AddAll writes them,
        /// CheckFileCleared treats them as unchanged.
        /// </summary>
        public List<XML_CashierDetail> Convert_XML_CashierDetails(IEnumerable<CashierDetail> input)
        {
            List<XML_CashierDetail> ReturnCashierDetails = new List<XML_CashierDetail>();

            foreach (CashierDetail cashierDetail in input)
            {
                XML_CashierDetail NewCashierDetail = new XML_CashierDetail
                {
                    CashierDetailsID = cashierDetail.CashierDetailsID,

                    ProductCode = cashierDetail.ProductCode,
                    Desp = cashierDetail.Desp,
                    SellingPrice = cashierDetail.SellingPrice,
                    QTY = cashierDetail.QTY,
                    InoviceNo = cashierDetail.InoviceNo,
                    InvoiceDate = cashierDetail.InvoiceDate,
                    Discount = cashierDetail.Discount,
                    Total = cashierDetail.Total,
                    TransactionType = ""
                };

                ReturnCashierDetails.Add(NewCashierDetail);
            }
            return ReturnCashierDetails;
        }

        public XML_CashierDetail GetById(string id)
        {
            // Returns the first record with exactly that ProductCode whatever its marker,
            // including a DELETE-marked one, or null when none matches.
            return _document.Root.Elements("CashierDetail").Where(e => (string)e.Element("ProductCode") == id).Select(e => new XML_CashierDetail
            {
                CashierDetailsID = (int)e.Attribute("CashierDetailsID"),

                ProductCode = (string)e.Element("ProductCode"),
                Desp = (string)e.Element("Desp"),
                SellingPrice = (float)e.Element("SellingPrice"),
                QTY = (int)e.Element("QTY"),
                InoviceNo = (string)e.Element("InoviceNo"),
                InvoiceDate = (DateTime)e.Element("InvoiceDate"),
                Discount = (float)e.Element("Discount"),
                Total = (float)e.Element("Total"),
                TransactionType = (string)e.Element("TransactionType")

            }).FirstOrDefault();
        }

        public void Add(XML_CashierDetail CashierDetail)
        {
            // A code can be added again only when its first matching record is absent or
            // DELETE-marked. A live record makes the add fail before anything changes.
            XML_CashierDetail existing = GetById(CashierDetail.ProductCode);
            if (existing != null && existing.TransactionType != "DELETE")
            {
                throw new InvalidOperationException($"Product Code {CashierDetail.ProductCode} already exists.");
            }

            // A DELETE-marked record with the same code is removed and saved before the new one
            // goes in, so the file never holds both the deleted and the new row for one code.
            XElement Cashier_detail = _document.Root.Elements("CashierDetail")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == CashierDetail.ProductCode && (string)e.Element("TransactionType") == "DELETE");
            if (Cashier_detail != null)
            {
                Cashier_detail.Remove();
                SaveDocument();
            }

            // New records are always marked ADD, whatever TransactionType the caller passed.
            // Values are written through XElement content conversion, which the casts in the read
            // methods parse back.
            XElement CashierDetailElement = new XElement("CashierDetail",
                new XAttribute("CashierDetailsID", CashierDetail.CashierDetailsID),
                new XElement("ProductCode", CashierDetail.ProductCode),
                new XElement("Desp", CashierDetail.Desp),
                new XElement("SellingPrice", CashierDetail.SellingPrice),
                new XElement("QTY", CashierDetail.QTY),
                new XElement("InoviceNo", CashierDetail.InoviceNo),
                new XElement("InvoiceDate", CashierDetail.InvoiceDate),
                new XElement("Discount", CashierDetail.Discount),
                new XElement("Total", CashierDetail.Total),
                new XElement("TransactionType", "ADD")
            );

            _document.Root.Add(CashierDetailElement);
            SaveDocument();
        }

        public void AddAll(List<XML_CashierDetail> CashierDetails)
        {

            // Appends rows as given, keeping their own TransactionType, without checking for
            // existing codes. The file is saved once after the loop, so an exception partway
            // through leaves the earlier rows only in memory.
            foreach (XML_CashierDetail CashierDetail in CashierDetails)
            {
                XElement CashierDetailElement = new XElement("CashierDetail",
                new XAttribute("CashierDetailsID", CashierDetail.CashierDetailsID),
                new XElement("ProductCode", CashierDetail.ProductCode),
                new XElement("Desp", CashierDetail.Desp),
                new XElement("SellingPrice", CashierDetail.SellingPrice),
                new XElement("QTY", CashierDetail.QTY),
                new XElement("InoviceNo", CashierDetail.InoviceNo),
                new XElement("InvoiceDate", CashierDetail.InvoiceDate),
                new XElement("Discount", CashierDetail.Discount),
                new XElement("Total", CashierDetail.Total),
                new XElement("TransactionType", CashierDetail.TransactionType)
                );
                _document.Root.Add(CashierDetailElement);
            }
            SaveDocument();
        }

        public void Update(XML_CashierDetail CashierDetail)
        {
            // Only a live record can be updated; a code whose only record is DELETE-marked leads
            // to the not-found exception. Every child element must already exist, because each
            // assignment goes through Element(...).Value.
            XElement CashierDetailElement = _document.Root.Elements("CashierDetail")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == CashierDetail.ProductCode && (string)e.Element("TransactionType") != "DELETE");
            if (CashierDetailElement != null)
            {
                // ProductCode, Desp and InoviceNo must be non-null, since ToString is called on
                // each of them.
                CashierDetailElement.Element("ProductCode").Value = CashierDetail.ProductCode.ToString();
                CashierDetailElement.Element("Desp").Value = CashierDetail.Desp.ToString();
                // Prices are written with two decimals in the invariant culture, so 12.5 becomes
                // "12.50" with a dot in any locale, which the float cast reads back.
                CashierDetailElement.Element("SellingPrice").Value = CashierDetail.SellingPrice.ToString("F2", CultureInfo.InvariantCulture);
                CashierDetailElement.Element("QTY").Value = CashierDetail.QTY.ToString("0");
                CashierDetailElement.Element("InoviceNo").Value = CashierDetail.InoviceNo.ToString();
                // The date is stored without a time, so an InvoiceDate at 14:30 reads back as
                // midnight of the same day.
                CashierDetailElement.Element("InvoiceDate").Value = CashierDetail.InvoiceDate.ToString("yyyy-MM-dd");
                CashierDetailElement.Element("Discount").Value = CashierDetail.Discount.ToString("F2", CultureInfo.InvariantCulture);
                CashierDetailElement.Element("Total").Value = CashierDetail.Total.ToString("F2", CultureInfo.InvariantCulture);
                // A record still marked ADD keeps that marker, so a row that was added and then
                // edited is still reported as an addition. Any other live marker becomes UPDATE.
                if (CashierDetailElement.Element("TransactionType").Value != "ADD")
                {
                    CashierDetailElement.Element("TransactionType").Value = "UPDATE";
                }
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Product Code {CashierDetail.ProductCode} not found for update.");
            }
        }

        public void Delete(string id)
        {
            // Deletion only marks the first record with the code and keeps the element, so the
            // record stays in the file and still appears in GetAll and GetById.
            XElement CashierDetailElement = _document.Root.Elements("CashierDetail")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == id);
            if (CashierDetailElement != null)
            {
                CashierDetailElement.Element("TransactionType").Value = "DELETE";
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Product Code {id} not found for deletion.");
            }
        }

        /// <summary>
        /// Clears the in-memory records and removes the file without writing a new one. The next
        /// save recreates the file with whatever _document holds at that point.
        /// </summary>
        public void DeleteFile()
        {
            _document = new XDocument(new XElement("CashierDetail"));
            if (File.Exists(_filePath))
                File.Delete(_filePath);
        }

        public bool CheckFileExists()
        {
            return File.Exists(_filePath);
        }

        public bool CheckFileCleared()
        {
            // Returns true when no record carries ADD, DELETE or UPDATE, which includes an empty
            // document. Records with an empty marker, such as those loaded by AddAll from
            // Convert_XML_CashierDetails, count as cleared.
            XElement changedElement = _document.Root.Elements("CashierDetail")
                    .FirstOrDefault(e => (string)e.Element("TransactionType") == "ADD" || (string)e.Element("TransactionType") == "DELETE" || (string)e.Element("TransactionType") == "UPDATE");

            if (changedElement == null)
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
