/*
 * Keeps a ledger of cash entries as an XML document held in memory and stored encrypted in
 * Cash.xml, with the salt loaded from System.salt in the same folder. The constructor loads the
 * file or creates it. Reads query the in-memory XDocument, while Add and AddAll append elements
 * and then re-encrypt the whole document to disk. Entries are converted between XML_Cash and Cash,
 * new entries are always marked ADD, and CheckFileCleared reports whether any entry still carries
 * ADD, DELETE or UPDATE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LorsaRio.DatabaseModel;

namespace LorsaRio
{
    public class XmlData_Cash
    {
        private readonly string _filePath;
        private XDocument _document;
        private string Password;
        private byte[] Salt;
        /// <summary>
        /// Password and Salt must be set before InitializeDocument runs, since it encrypts or
        /// decrypts with them. filePath is the folder, and both file names are joined to it with a
        /// backslash.
        /// </summary>
        public XmlData_Cash(string filePath, string password) {
            Password = password;

            Salt = FileEncryptor.loadSalt(filePath + "\\System.salt");
            _filePath = filePath + "\\Cash.xml";
            InitializeDocument();
            
        }
        /// <summary>
        /// An existing file is decrypted and parsed. A missing one is written at once as an
        /// encrypted empty Cash root, so later loads take the first branch.
        /// </summary>
        private void InitializeDocument()
        {
            if (File.Exists(_filePath))
            {
                FileEncryptor fileEncryptor = new FileEncryptor();
                MemoryStream decryptedData = fileEncryptor.DecryptFileStream(_filePath,Password,Salt);
                _document = XDocument.Load(decryptedData);
            }
            else
            {
                FileEncryptor fileEncryptor = new FileEncryptor();
                _document = new XDocument(new XElement("Cash"));
                MemoryStream stream = new MemoryStream();
                _document.Save(stream);
                fileEncryptor.EncryptFile(stream, _filePath, Password, Salt);
            }
        }

        /// <summary>
        /// Always rewrites the entire document, so each save costs more as entries grow.
        /// </summary>
        private void SaveDocument() {
            MemoryStream decryptedData = new MemoryStream();
            FileEncryptor fileEncryptor = new FileEncryptor();
            _document.Save(decryptedData);
            fileEncryptor.EncryptFile(decryptedData, _filePath, Password, Salt);
        }

        /// <summary>
        /// Each child Cash element becomes one XML_Cash. A missing CashID, DateandTime or Amount
        /// makes its explicit cast throw, while missing string elements come back as null. The list
        /// is built eagerly, so later changes to the document do not affect it.
        /// </summary>
        public IEnumerable<DatabaseModel.XML_Cash> GetAll()
        {
            return _document.Root.Elements("Cash")
                .Select(e => new DatabaseModel.XML_Cash
                {
                    CashID = (int)e.Attribute("CashID"),
                    DateandTime = (DateTime)e.Element("DateandTime"),
                    CashType = (string)e.Element("CashType"),
                    Amount = (float)e.Element("Amount"),
                    Note = (string)e.Element("Note"),
                    DocNo = (string)e.Element("DocNo"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .ToList();
        }

        /// <summary>
        /// The match is exact and case-sensitive, and results are sorted oldest first. For example,
        /// input "ADD" selects entries still carrying the mark that Add and AddAll write.
        /// </summary>
        public IEnumerable<DatabaseModel.XML_Cash> SearchTransactionType(string input)
        {
            return _document.Root.Elements("Cash")
                .Select(e => new DatabaseModel.XML_Cash
                {
                    CashID = (int)e.Attribute("CashID"),
                    DateandTime = (DateTime)e.Element("DateandTime"),
                    CashType = (string)e.Element("CashType"),
                    Amount = (float)e.Element("Amount"),
                    Note = (string)e.Element("Note"),
                    DocNo = (string)e.Element("DocNo"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .Where(a => a.TransactionType != null && a.TransactionType == input)
                .OrderBy(a => a.DateandTime)
                .ToList();
        }


        /// <summary>
        /// TransactionType is not copied to the Cash objects.
        /// </summary>
        public List<Cash> ConvertCashes(IEnumerable<DatabaseModel.XML_Cash> input) {
            List<Cash> result = new List<Cash> ();
            foreach (DatabaseModel.XML_Cash xmlCash in input) {
                Cash cash = new Cash
                {
                    CashID = xmlCash.CashID,
                    CashType = xmlCash.CashType,
                    Amount = xmlCash.Amount,
                    Note = xmlCash.Note,
                    DateandTime = xmlCash.DateandTime,
                    DocNo = xmlCash.DocNo
                };
                result.Add(cash);
            }
            return result;
        }

        public Cash ConvertCash(DatabaseModel.XML_Cash input)
        {
            Cash cash = new Cash
            {
                CashID = input.CashID,
                CashType = input.CashType,
                Amount = input.Amount,
                Note = input.Note,
                DateandTime = input.DateandTime,
                DocNo = input.DocNo
            };
            return cash;
        }

        /// <summary>
        /// Each result gets an empty TransactionType; Add and AddAll write ADD in its place anyway.
        /// </summary>
        public List<DatabaseModel.XML_Cash> Convert_XML_Cash(IEnumerable<Cash> input)
        {
            List<DatabaseModel.XML_Cash> result = new List<DatabaseModel.XML_Cash>();
            foreach (Cash cash in input)
            {
                DatabaseModel.XML_Cash xmlCash = new DatabaseModel.XML_Cash
                {
                    CashID = cash.CashID,
                    CashType = cash.CashType,
                    Amount = (float)cash.Amount,
                    Note = cash.Note,
                    DateandTime = (DateTime)cash.DateandTime,
                    DocNo = cash.DocNo,
                    TransactionType = ""
                };
                result.Add(xmlCash);
            }
            return result;
        }

        /// <summary>
        /// Compares the attribute text to id as strings, so "7" matches but "07" does not. Returns
        /// null when nothing matches, and the first entry when several share a CashID, since
        /// nothing here enforces uniqueness.
        /// </summary>
        public DatabaseModel.XML_Cash GetById(string id)
        {
            return _document.Root.Elements("Cash")
                .Where(e => (string)e.Attribute("CashID") == id)
                .Select(e => new DatabaseModel.XML_Cash
                {
                    CashID = (int)e.Attribute("CashID"),
                    CashType = (string)e.Element("CashType"),
                    DateandTime = (DateTime)e.Element("DateandTime"),
                    Amount = (float)e.Element("Amount"),
                    Note = (string)e.Element("Note"),
                    DocNo = (string)e.Element("DocNo"),
                    TransactionType = (string)e.Element("TransactionType")
                })
                .FirstOrDefault();
        }

        public void Add(DatabaseModel.XML_Cash cash)
        {
            // The argument's TransactionType is ignored and ADD is written instead, which is one
            // of the values CheckFileCleared looks for.
            var cashElement = new XElement("Cash",
                new XAttribute("CashID", cash.CashID),
                new XElement("CashType", cash.CashType),
                new XElement("Amount", cash.Amount),
                new XElement("Note", cash.Note),
                new XElement("DocNo", cash.DocNo),
                new XElement("DateandTime", cash.DateandTime),
                new XElement("TransactionType", "ADD")
            );

            _document.Root.Add(cashElement);
            SaveDocument();
        }

        /// <summary>
        /// All elements are added in memory first, and the file is written once at the end rather
        /// than once per entry.
        /// </summary>
        public void AddAll(List<DatabaseModel.XML_Cash> cashes) {
            foreach (DatabaseModel.XML_Cash cash in cashes) {

                var cashElement = new XElement("Cash",
                    new XAttribute("CashID", cash.CashID),
                    new XElement("CashType", cash.CashType),
                    new XElement("Amount", cash.Amount),
                    new XElement("Note", cash.Note),
                    new XElement("DocNo", cash.DocNo),
                    new XElement("DateandTime", cash.DateandTime),
                    new XElement("TransactionType", "ADD")
                );

                _document.Root.Add(cashElement);
            }
            
            SaveDocument();
        }

        public void DeleteFile() {
            // Only the in-memory document is reset and no file is written. CheckFileExists returns
            // false until the next Add or AddAll saves again.
            _document = new XDocument(new XElement("Cash"));
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }

        public bool CheckFileExists() {
            return File.Exists(_filePath);
        }

        public bool CheckFileCleared() {
        
            // Returns true for an empty document, and for one whose entries have no
            // TransactionType or a value other than ADD, DELETE or UPDATE.
            var cash = _document.Root.Elements("Cash")
            .FirstOrDefault(e =>
            (string)e.Element("TransactionType") == "ADD" ||
            (string)e.Element("TransactionType") == "DELETE" ||
            (string)e.Element("TransactionType") == "UPDATE");

            if (cash == null)
            {
                return true;
            }
            else { 
                return false;
            }

        }
    }
}
