/*
 * Stores login records in an encrypted XML file: the constructor reads the shared salt and
 * decrypts login.xml, or creates it empty. Every later read queries _document, and every change
 * rewrites the whole encrypted file through SaveDocument. Records are keyed by username, and
 * deletion removes the element outright instead of marking it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LorsaRio.DatabaseModel;

namespace LorsaRio
{
    public class XmlData_Login
    {
        /// <summary>
        /// Full path of login.xml inside the folder passed to the constructor.
        /// </summary>
        private readonly string _filePath;
        private XDocument _document;
        /// <summary>
        /// Password and Salt are passed unchanged to every encrypt and decrypt call and must match
        /// the pair used when the file was written.
        /// </summary>
        private string Password;
        private byte[] Salt;
        public XmlData_Login(string filePath, string password) {
            Password = password;

            // Reads System.salt from the same folder, so every store built on one folder uses the
            // same salt. It is loaded before InitializeDocument, which needs it.
            Salt = FileEncryptor.loadSalt(filePath + "\\System.salt");
            _filePath = filePath + "\\login.xml";
            InitializeDocument();
        }
        private void InitializeDocument()
        {
            // An existing file is decrypted and parsed; otherwise an empty Login root is written
            // encrypted at once, so the file exists after construction.
            if (File.Exists(_filePath))
            {
                FileEncryptor fileEncryptor = new FileEncryptor();
                MemoryStream decryptedData = fileEncryptor.DecryptFileStream(_filePath, Password, Salt);
                _document = XDocument.Load(decryptedData);
            }
            else
            {
                FileEncryptor fileEncryptor = new FileEncryptor();
                _document = new XDocument(new XElement("Login"));
                MemoryStream stream = new MemoryStream();
                _document.Save(stream);
                fileEncryptor.EncryptFile(stream, _filePath, Password,Salt);
            }
        }

        private void SaveDocument() {
            MemoryStream decryptedData = new MemoryStream();
            FileEncryptor fileEncryptor = new FileEncryptor();
            _document.Save(decryptedData);
            fileEncryptor.EncryptFile(decryptedData, _filePath, Password, Salt);
        }

        /// <summary>
        /// The bool cast accepts both the lowercase text Add writes and the capitalized text Update
        /// writes. A missing loginID, offline or logValidTime element makes its cast throw. ToList
        /// returns a snapshot.
        /// </summary>
        public IEnumerable<DatabaseModel.XML_Login> GetAll()
        {
            return _document.Root.Elements("Login")
                .Select(e => new DatabaseModel.XML_Login
                {
                    loginID = (int)e.Attribute("loginID"),
                    username = (string)e.Element("username"),
                    password = (string)e.Element("password"),
                    offline = (bool)e.Element("offline"),
                    logValidTime = (DateTime)e.Element("logValidTime")
                })
                .ToList();
        }

        public DatabaseModel.XML_Login GetById(string id)
        {
            // Returns the first record whose username matches exactly, case included, or null.
            return _document.Root.Elements("Login")
                .Where(e => (string)e.Element("username") == id)
                .Select(e => new DatabaseModel.XML_Login
                {
                    loginID = (int)e.Attribute("loginID"),
                    username = (string)e.Element("username"),
                    password = (string)e.Element("password"),
                    offline = (bool)e.Element("offline"),
                    logValidTime = (DateTime)e.Element("logValidTime")
                })
                .FirstOrDefault();
        }
        public void Add(DatabaseModel.XML_Login login)
        {
            // Rejects any username that already has a record, which keeps usernames unique in the
            // file.
            if (GetById(login.username) != null)
            {
                throw new InvalidOperationException($"Username {login.username} already exists.");
            }

            var existing = _document.Root.Elements("Login")
                .FirstOrDefault(e => (string)e.Element("username") == login.username);
            if (existing != null)
            {
                existing.Remove();
                SaveDocument();
            }

            // loginID comes from the caller and is not checked for uniqueness.
            var loginElement = new XElement("Login",
                new XAttribute("loginID", login.loginID),
                new XElement("username", login.username),
                new XElement("password", login.password),
                new XElement("offline", login.offline),
                new XElement("logValidTime", login.logValidTime)
            );

            _document.Root.Add(loginElement);
            SaveDocument();
        }
        public void Update(DatabaseModel.XML_Login login)
        {
            // Only password, offline and logValidTime change; loginID and username stay as stored.
            // bool.ToString writes offline as "True" or "False".
            var loginElement = _document.Root.Elements("Login")
                .FirstOrDefault(e => (string)e.Element("username") == login.username);

            if (loginElement != null)
            {
                loginElement.Element("password").Value = login.password;
                loginElement.Element("offline").Value = login.offline.ToString();
                // SetValue formats the DateTime the same way the XElement constructor in Add does,
                // so the cast in the read methods parses it back.
                loginElement.Element("logValidTime").SetValue(login.logValidTime);
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Username {login.username} not found for update.");
            }
        }
        public void Delete(string id)
        {
            var loginElement = _document.Root.Elements("Login")
                .FirstOrDefault(e => (string)e.Element("username") == id);

            if (loginElement != null)
            {
                // The element is removed for good and the file saved, so no DELETE marker is kept
                // as in the product and cashier stores.
                loginElement.Remove();
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"Username {id} not found for deletion.");
            }
        }
        /// <summary>
        /// Resets memory to an empty Login root and removes the file without writing a new one; the
        /// next save recreates it.
        /// </summary>
        public void DeleteFile() {
            _document = new XDocument(new XElement("Login"));
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }

        public bool CheckFileExists() {
            return File.Exists(_filePath);
        }

       
    }
}
