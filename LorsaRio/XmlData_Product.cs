/*
 * Keeps the product catalogue in an XML document in memory and mirrors it to an encrypted
 * Product.xml in the folder given to the constructor. Construction loads the shared salt, then
 * decrypts the file or writes an empty one. Every later read queries _document, and every change
 * edits it and rewrites the whole encrypted file through SaveDocument. Records are keyed by
 * ProductCode and carry a TransactionType marker: ADD for new rows, UPDATE for edited ones, DELETE
 * for soft-deleted ones, or empty for rows loaded by AddAll from Convert_XML_Products. Searches
 * hide DELETE rows, and CheckFileCleared reports whether any marker is still present.
 */
using LorsaRio.DatabaseModel;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Data.Odbc;

namespace LorsaRio
{
    public class XmlData_Product
    {
        /// <summary>
        /// Path of the encrypted file, fixed at construction as the given folder plus
        /// "\Product.xml".
        /// </summary>
        private readonly string _filePath;
        /// <summary>
        /// Whole catalogue in memory. InitializeDocument loads it before any other member runs, and
        /// only DeleteFile replaces it afterwards.
        /// </summary>
        private XDocument _document;
        /// <summary>
        /// Password and Salt are passed unchanged to every encrypt and decrypt call. They must
        /// match the pair used when the file was written, or DecryptFileStream cannot give back the
        /// stored XML.
        /// </summary>
        private string Password;
        private byte[] Salt;

        public XmlData_Product(string filePath, string password)
        {
            Password = password;
            // The salt file must be read before InitializeDocument, which needs it to decrypt or
            // create Product.xml.
            Salt = FileEncryptor.loadSalt(filePath + "\\System.salt");
            _filePath = filePath + "\\Product.xml";

            InitializeDocument();
        }

        private void InitializeDocument()
        {
            // An existing file is decrypted and parsed. A missing one is created straight away
            // with an empty Product root, so CheckFileExists returns true after construction.
            if (File.Exists(_filePath))
            {
                // Decrypt the file and load it into the XDocument
                FileEncryptor encryptor = new FileEncryptor();

                // Load the data from the decrypted file
                MemoryStream decryptedContent = encryptor.DecryptFileStream(_filePath, Password, Salt);
                _document = XDocument.Load(decryptedContent);
            }
            else
            {
                // The root shares the name Product with each record. Queries use Root.Elements,
                // which sees only direct children, so the root is never read as a product.
                FileEncryptor encryptor = new FileEncryptor();
                // Create a new XDocument with the root element
                _document = new XDocument(new XElement("Product"));
                MemoryStream contentStream = new MemoryStream();
                _document.Save(contentStream);

                // Pass the MemoryStream directly to EncryptFile
                encryptor.EncryptFile(contentStream, _filePath, Password, Salt);
            }
        }


        /// <summary>
        /// Every change rewrites the full file from memory. Any edit to _document without a
        /// following save is not in the file that a new instance reloads.
        /// </summary>
        private void SaveDocument()
        {
            MemoryStream contentStream = new MemoryStream();
            FileEncryptor encryptor = new FileEncryptor();
            // Save the content of the XDocument to a MemoryStream
            _document.Save(contentStream);

            // Encrypt the content from the MemoryStream
            encryptor.EncryptFile(contentStream, _filePath, Password, Salt);
        }


        public IEnumerable<XML_Product> GetAll()
        {
            // Returns every record, DELETE-marked ones included. The int casts throw if Height,
            // Width, Length, Weight, Warranty or the ProductID attribute is missing, while missing
            // text elements come back as null. ToList makes the result a snapshot that later edits
            // do not change.
            return _document.Root.Elements("Product")
                .Select(e => new XML_Product
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    Height = (int)e.Element("Height"),
                    Width = (int)e.Element("Width"),
                    Length = (int)e.Element("Length"),
                    Weight = (int)e.Element("Weight"),
                    Colour = (string)e.Element("Colour"),
                    Material = (string)e.Element("Material"),
                    BrandCode = (string)e.Element("BrandCode"),
                    Type = (string)e.Element("Type"),
                    Warranty = (int)e.Element("Warranty"),
                    Specification = (string)e.Element("Specification"),
                    Remark = (string)e.Element("Remark"),
                    PicPath = (string)e.Element("PicPath"),
                    PicFolder = (string)e.Element("PicFolder"),
                    TransactionType = (string)e.Element("TransactionType"),
                })
                .ToList();
        }

        public IEnumerable<XML_Product> SearchDesp(string SearchDesp)
        {
            // Substring match on Desp: "lamp" finds "Desk Lamp". An empty search string matches
            // every record that has a Desp, and a null one makes IndexOf throw.
            return _document.Root.Elements("Product")
                .Select(e => new XML_Product
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    Height = (int)e.Element("Height"),
                    Width = (int)e.Element("Width"),
                    Length = (int)e.Element("Length"),
                    Weight = (int)e.Element("Weight"),
                    Colour = (string)e.Element("Colour"),
                    Material = (string)e.Element("Material"),
                    BrandCode = (string)e.Element("BrandCode"),
                    Type = (string)e.Element("Type"),
                    Warranty = (int)e.Element("Warranty"),
                    Specification = (string)e.Element("Specification"),
                    Remark = (string)e.Element("Remark"),
                    PicPath = (string)e.Element("PicPath"),
                    PicFolder = (string)e.Element("PicFolder"),
                    TransactionType = (string)e.Element("TransactionType"),
                }
             ).Where(a => a.Desp != null && a.TransactionType!= "DELETE" && a.Desp.IndexOf(SearchDesp, StringComparison.OrdinalIgnoreCase) >= 0) // Exclude product with "DELETE" and Case-insensitive search
            .ToList();
        }

        public IEnumerable<XML_Product> SearchProductCode(string SearchProductCode)
        {
            // Uses the same substring rule on ProductCode, so "a1" finds "XA12" as well as "A1".
            // GetById is the exact lookup.
            return _document.Root.Elements("Product")
                .Select(e => new XML_Product
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    Height = (int)e.Element("Height"),
                    Width = (int)e.Element("Width"),
                    Length = (int)e.Element("Length"),
                    Weight = (int)e.Element("Weight"),
                    Colour = (string)e.Element("Colour"),
                    Material = (string)e.Element("Material"),
                    BrandCode = (string)e.Element("BrandCode"),
                    Type = (string)e.Element("Type"),
                    Warranty = (int)e.Element("Warranty"),
                    Specification = (string)e.Element("Specification"),
                    Remark = (string)e.Element("Remark"),
                    PicPath = (string)e.Element("PicPath"),
                    PicFolder = (string)e.Element("PicFolder"),
                    TransactionType = (string)e.Element("TransactionType"),
                }
             ).Where(a => a.ProductCode != null && a.TransactionType != "DELETE" && a.ProductCode.IndexOf(SearchProductCode, StringComparison.OrdinalIgnoreCase) >= 0) // Exclude product with "DELETE" and Case-insensitive search
            .ToList();
        }

        public IEnumerable<XML_Product> SearchBarCode(string SearchBarcode)
        {
            // Unlike the other searches, this needs the whole barcode in the same case; "12345"
            // does not find "012345".
            return _document.Root.Elements("Product")
                .Select(e => new XML_Product
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    Height = (int)e.Element("Height"),
                    Width = (int)e.Element("Width"),
                    Length = (int)e.Element("Length"),
                    Weight = (int)e.Element("Weight"),
                    Colour = (string)e.Element("Colour"),
                    Material = (string)e.Element("Material"),
                    BrandCode = (string)e.Element("BrandCode"),
                    Type = (string)e.Element("Type"),
                    Warranty = (int)e.Element("Warranty"),
                    Specification = (string)e.Element("Specification"),
                    Remark = (string)e.Element("Remark"),
                    PicPath = (string)e.Element("PicPath"),
                    PicFolder = (string)e.Element("PicFolder"),
                    TransactionType = (string)e.Element("TransactionType"),
                }
             ).Where(a => a.BarCode != null && a.TransactionType != "DELETE" && a.BarCode == SearchBarcode) // Exclude product with "DELETE" and exact barcode match
            .ToList();
        }

        /// <summary>
        /// Copies each XML row into the Product model field by field. TransactionType is dropped,
        /// so the result no longer shows which rows have pending changes.
        /// </summary>
        public List<Product> ConvertProducts(IEnumerable<XML_Product> input)
        {
            List<Product> outputList = new List<Product>();
            foreach (XML_Product item in input)
            {
                Product output = new Product
                {
                    ProductID = item.ProductID,
                    ProductCode = item.ProductCode,
                    Desp = item.Desp,
                    BarCode = item.BarCode,

                    Height = item.Height,
                    Width = item.Width,
                    Length = item.Length,
                    Weight = item.Weight,

                    Colour = item.Colour,
                    Material = item.Material,
                    BrandCode = item.BrandCode,
                    Type = item.Type,

                    Warranty = item.Warranty,
                    Specification = item.Specification,
                    Remark = item.Remark,
                    PicPath = item.PicPath,

                    PicFolder = item.PicFolder
                };
                outputList.Add(output);
            }
            return outputList;
        }

        /// <summary>
        /// Single-row form of ConvertProducts, using the same field mapping.
        /// </summary>
        public Product ConvertProduct(XML_Product input)
        {
            Product output = new Product
            {
                ProductID = input.ProductID,
                ProductCode = input.ProductCode,
                Desp = input.Desp,
                BarCode = input.BarCode,

                Height = input.Height,
                Width = input.Width,
                Length = input.Length,
                Weight = input.Weight,

                Colour = input.Colour,
                Material = input.Material,
                BrandCode = input.BrandCode,
                Type = input.Type,

                Warranty = input.Warranty,
                Specification = input.Specification,
                Remark = input.Remark,
                PicPath = input.PicPath,

                PicFolder = input.PicFolder
            };
            return output;
        }




        /// <summary>
        /// Reverse mapping. The model's nullable sizes and Warranty become 0 when null, so a
        /// product with no Weight is stored as 0 and reads back as 0, not null. TransactionType is
        /// set empty, so rows loaded through AddAll count as unchanged.
        /// </summary>
        public List<XML_Product> Convert_XML_Products(IEnumerable<Product> input)
        {
            List<XML_Product> outputList = new List<XML_Product>();
            foreach (Product item in input)
            {
                XML_Product output = new XML_Product {
                    ProductID = item.ProductID,
                    ProductCode = item.ProductCode,
                    Desp = item.Desp,
                    BarCode = item.BarCode,

                    Height = item.Height.GetValueOrDefault(),
                    Width = item.Width.GetValueOrDefault(),
                    Length = item.Length.GetValueOrDefault(),
                    Weight = item.Weight.GetValueOrDefault(),

                    Colour = item.Colour,
                    Material = item.Material,
                    BrandCode = item.BrandCode,
                    Type = item.Type,

                    Warranty = item.Warranty.GetValueOrDefault(),
                    Specification = item.Specification,
                    Remark = item.Remark,
                    PicPath = item.PicPath,

                    PicFolder = item.PicFolder,

                    TransactionType = "",
                    
                };
                outputList.Add(output);
            }
            return outputList;
        }

        // Gets the product with the given product code
        public XML_Product GetById(string id)
        {
            // Matches the code exactly, case included, and returns the first record whatever its
            // marker, including a DELETE-marked one, or null when nothing matches.
            return _document.Root.Elements("Product")
                .Where(e => (string)e.Element("ProductCode") == id)
                .Select(e => new XML_Product
                {
                    ProductID = (int)e.Attribute("ProductID"),
                    Desp = (string)e.Element("Desp"),
                    ProductCode = (string)e.Element("ProductCode"),
                    BarCode = (string)e.Element("BarCode"),
                    Height = (int)e.Element("Height"),
                    Width = (int)e.Element("Width"),
                    Length = (int)e.Element("Length"),
                    Weight = (int)e.Element("Weight"),
                    Colour = (string)e.Element("Colour"),
                    Material = (string)e.Element("Material"),
                    BrandCode = (string)e.Element("BrandCode"),
                    Type = (string)e.Element("Type"),
                    Warranty = (int)e.Element("Warranty"),
                    Specification = (string)e.Element("Specification"),
                    Remark = (string)e.Element("Remark"),
                    PicPath = (string)e.Element("PicPath"),
                    PicFolder = (string)e.Element("PicFolder"),
                    TransactionType = (string)e.Element("TransactionType"),
                })
                .FirstOrDefault();
        }





        /// <summary>
        /// Any live record with the same code makes the add fail before anything is changed. The
        /// single &amp; evaluates both comparisons but gives the same result as &amp;&amp;.
        /// </summary>
        public void Add(XML_Product product)
        {
            // Perform a duplicate check on ProductCode.
            if (_document.Root.Elements("Product")
                .Any(e => (string)e.Element("ProductCode") == product.ProductCode & (string)e.Element("TransactionType") != "DELETE"))
            {
                throw new System.InvalidOperationException($"Product Code {product.ProductCode} already exists.");
            }

            //check if this product code previous is deleted
            XElement element_previousDelete = _document.Root.Elements("Product")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == product.ProductCode & (string)e.Element("TransactionType") == "DELETE");
            if (element_previousDelete != null)
            {
                // Remove the original element from the existing document.
                // If delete has no save then it will still available ( As one-side edit policy, Side XML Data need to be purge away to make sure not save changes )
                element_previousDelete.Remove();

                // Save the modified document back to the file.
                SaveDocument();
            }

            // Add the new record.
            XElement productElement = new XElement("Product",
                new XAttribute("ProductID", product.ProductID),
                new XElement("Desp", product.Desp),
                new XElement("ProductCode", product.ProductCode),
                new XElement("BarCode", product.BarCode),
                new XElement("Height", product.Height),
                new XElement("Width", product.Width),
                new XElement("Length", product.Length),
                new XElement("Weight", product.Weight),
                new XElement("Colour", product.Colour),
                new XElement("Material", product.Material),
                new XElement("BrandCode", product.BrandCode),
                new XElement("Type", product.Type),
                new XElement("Warranty", product.Warranty),
                new XElement("Specification", product.Specification),
                new XElement("Remark", product.Remark),
                new XElement("PicPath", product.PicPath),
                new XElement("PicFolder", product.PicFolder),
                new XElement("TransactionType", "ADD"));

            // New records are always marked ADD, whatever TransactionType the caller set. When the
            // purge above ran, the file is written a second time here.
            _document.Root.Add(productElement);
            SaveDocument();
        }



        public void AddAll(List<XML_Product>  products)
        {
            // Appends every product as given, keeping its own TransactionType and skipping the
            // duplicate check that Add performs. One save follows the loop, so a failure partway
            // through leaves the earlier rows only in memory.
            foreach (XML_Product product in products)
            {
                // Add the new record.
                XElement productElement = new XElement("Product",
                    new XAttribute("ProductID", product.ProductID),
                    new XElement("Desp", product.Desp),
                    new XElement("ProductCode", product.ProductCode),
                    new XElement("BarCode", product.BarCode),
                    new XElement("Height", product.Height),
                    new XElement("Width", product.Width),
                    new XElement("Length", product.Length),
                    new XElement("Weight", product.Weight),
                    new XElement("Colour", product.Colour),
                    new XElement("Material", product.Material),
                    new XElement("BrandCode", product.BrandCode),
                    new XElement("Type", product.Type),
                    new XElement("Warranty", product.Warranty),
                    new XElement("Specification", product.Specification),
                    new XElement("Remark", product.Remark),
                    new XElement("PicPath", product.PicPath),
                    new XElement("PicFolder", product.PicFolder),
                    new XElement("TransactionType", product.TransactionType));

                _document.Root.Add(productElement);
            }
            SaveDocument();
        }


        public void Update(XML_Product product)
        {
            // Only a live record is edited. A code whose only record is DELETE-marked leads to the
            // not-found exception, so restoring a deleted product has to go through Add.
            XElement productElement = _document.Root.Elements("Product")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == product.ProductCode & (string)e.Element("TransactionType") != "DELETE");

            if (productElement != null)
            {
                // Null text fields are written as empty strings. This matches the empty element
                // Add creates for a null value, so both read back as "".
                productElement.Element("Desp").Value = product.Desp ?? "";
                productElement.Element("ProductCode").Value = product.ProductCode.ToString();
                productElement.Element("BarCode").Value = product.BarCode ?? "";
                // Sizes and Warranty are written as their plain integer text, such as "120", which
                // the int casts in the read methods parse back.
                productElement.Element("Height").Value = product.Height.ToString();
                productElement.Element("Width").Value = product.Width.ToString();
                productElement.Element("Length").Value = product.Length.ToString();
                productElement.Element("Weight").Value = product.Weight.ToString();
                productElement.Element("Colour").Value = product.Colour ?? "";
                productElement.Element("Material").Value = product.Material ?? "";
                productElement.Element("BrandCode").Value = product.BrandCode ?? "";
                productElement.Element("Type").Value = product.Type ?? "";
                productElement.Element("Warranty").Value = product.Warranty.ToString();
                productElement.Element("Specification").Value = product.Specification ?? "";
                productElement.Element("Remark").Value = product.Remark ?? "";
                productElement.Element("PicPath").Value = product.PicPath ?? "";
                productElement.Element("PicFolder").Value = product.PicFolder ?? "";

                // A row still marked ADD keeps that marker, so a product that was added and then
                // edited is reported only as an addition. A row marked UPDATE or empty becomes
                // UPDATE.
                if(productElement.Element("TransactionType").Value != "ADD")
                {
                    productElement.Element("TransactionType").Value = "UPDATE";
                }


                // Saved only after every field is set, so the file never holds a half-edited
                // record.
                SaveDocument();
            }
            else
            {
                throw new System.InvalidOperationException($"Product Code {product.ProductCode} not found for update.");
            }
        }


        public void Delete(string id)
        {
            // Soft delete: the first record with the code is marked DELETE and kept. GetAll and
            // GetById still return it while the searches hide it, and a later Add with the same
            // code replaces it.
            XElement productElement = _document.Root.Elements("Product")
                .FirstOrDefault(e => (string)e.Element("ProductCode") == id);

            if (productElement != null)
            {
                productElement.Element("TransactionType").Value = "DELETE";
                SaveDocument();
            }
            else
            {
                throw new System.InvalidOperationException($"Product Code {id} not found for deletion.");
            }
        }



        /// <summary>
        /// Resets memory to an empty Product root and removes the file without writing a new one.
        /// The file reappears on the next save with whatever _document holds then.
        /// </summary>
        public void DeleteFile()
        {
            // Create a new empty XDocument
            _document = new XDocument(new XElement("Product"));

            // Check if the file exists on the disk
            if (File.Exists(_filePath))
            {
                // If the file exists, delete it
                File.Delete(_filePath);
            }
        }


        /// <summary>
        /// Checks only the disk. After DeleteFile it is false until the next save, even though the
        /// in-memory catalogue is usable.
        /// </summary>
        public bool CheckFileExists()
        {
            return File.Exists(_filePath);
        }


        /// <summary>
        /// An empty catalogue counts as cleared. Rows with an empty marker, such as those loaded
        /// through AddAll from Convert_XML_Products, also count as cleared.
        /// </summary>
        public bool CheckFileCleared()
        {
            // Find a record with TransactionType equal to "ADD", "DELETE" or "UPDATE"
            XElement changedRecord = 
                _document.Root.Elements("Product")
                
                 .FirstOrDefault(e => ((string)e.Element("TransactionType") == "ADD" || (string)e.Element("TransactionType") == "DELETE") || (string)e.Element("TransactionType") == "UPDATE");

            // If there are no records with the specified transaction types, return true
            if (changedRecord == null)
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
