/*
 * xUnit tests for the library's encryptors and encrypted XML stores. Each test makes a fresh
 * folder under the temp path, writes through one store instance and reads back through a new
 * instance with the same password, so the checks cover what reached the file and not only
 * in-memory state. The stores need a salt file saved in the folder before they are opened, which
 * NewSaltedFolder supplies. Some updates run under a foreign culture through InCulture, checking
 * that numbers and dates read back unchanged. Wrong passwords or salts must either throw or yield
 * different text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LorsaRio;
using LorsaRio.DatabaseModel;
using Xunit;

namespace GardeLia.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A GUID-named folder keeps repeated or parallel runs from sharing files; the folders are
        /// not deleted afterwards.
        /// </summary>
        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "gardelia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// saveSalt adds the .salt extension itself, as the round-trip test's loadSalt of
        /// System.salt shows, so the stores find System.salt in the folder; this path is joined
        /// with a backslash.
        /// </summary>
        static string NewSaltedFolder()
        {
            string folder = NewFolder();
            FileEncryptor.saveSalt(folder + "\\System");
            return folder;
        }

        /// <summary>
        /// Any exception becomes null, so a wrong-password check passes whether decryption throws
        /// or returns different bytes.
        /// </summary>
        static string Decrypt(Func<MemoryStream> decrypt)
        {
            try { return Encoding.UTF8.GetString(decrypt().ToArray()); }
            catch (Exception) { return null; }
        }

        // Runs the action with the culture given, as on a machine set up for it
        static void InCulture(string name, Action action)
        {
            // The current culture is captured first so the finally block can put it back even when
            // the action throws.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
            try { action(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void FileEncryptor_RoundTripsWithTheSaltInTheFileOrKeptApart()
        {
            // The first half keeps the salt inside the encrypted file, so decrypting needs only
            // the password; the second half keeps the salt in a separate .salt file and passes it
            // back in explicitly.
            string folder = NewFolder();
            FileEncryptor encryptor = new FileEncryptor();
            encryptor.EncryptFile(new MemoryStream(FileEncryptor.ConvertByte("till roll")), folder + "/a.enc", "pw");
            encryptor.DecryptFile(folder + "/a.enc", folder + "/a.txt", "pw");
            Assert.Equal("till roll", File.ReadAllText(folder + "/a.txt"));
            Assert.Equal("till roll", FileEncryptor.ConvertString(encryptor.DecryptFileStream(folder + "/a.enc", "pw").ToArray()));
            Assert.Equal("till roll", new StreamReader(encryptor.DecryptFileStream(folder + "/a.enc", "pw")).ReadToEnd());

            FileEncryptor.saveSalt(folder + "/System");
            byte[] salt = FileEncryptor.loadSalt(folder + "/System.salt");
            // Salts are expected to be 16 bytes long, and DownloadSalt must write back exactly the
            // bytes it was given.
            Assert.Equal(16, salt.Length);
            FileEncryptor.DownloadSalt(folder + "/Copy", salt);
            Assert.Equal(salt, FileEncryptor.loadSalt(folder + "/Copy.salt"));
            encryptor.EncryptFile(new MemoryStream(Encoding.UTF8.GetBytes("kept apart")), folder + "/b.enc", "pw", salt);
            Assert.Equal("kept apart", Decrypt(() => encryptor.DecryptFileStream(folder + "/b.enc", "pw", salt)));
            encryptor.DecryptFile(folder + "/b.enc", folder + "/b.txt", "pw", salt);
            Assert.Equal("kept apart", File.ReadAllText(folder + "/b.txt"));
            Assert.NotEqual(FileEncryptor.GenerateRandomSalt(), FileEncryptor.GenerateRandomSalt());

            // Each wrong input must fail to give back the plaintext: a wrong password with the
            // embedded salt, a wrong password with the separate salt, or the right password with a
            // fresh salt.
            Assert.NotEqual("till roll", Decrypt(() => encryptor.DecryptFileStream(folder + "/a.enc", "wrong")));
            Assert.NotEqual("kept apart", Decrypt(() => encryptor.DecryptFileStream(folder + "/b.enc", "wrong", salt)));
            Assert.NotEqual("kept apart", Decrypt(() => encryptor.DecryptFileStream(folder + "/b.enc", "pw", FileEncryptor.GenerateRandomSalt())));
        }

        [Fact]
        public void MessageEncryptor_RoundTripsAndRefusesAWrongPassword()
        {
            MessageEncryptor encryptor = new MessageEncryptor();
            byte[] secret = encryptor.EncryptMessage("pay R12.50", "pw");
            Assert.Equal("pay R12.50", encryptor.DecryptMessage(secret, "pw"));
            string wrong;
            // A wrong password counts as refused whether DecryptMessage throws or returns other
            // text.
            try { wrong = encryptor.DecryptMessage(secret, "wrong"); } catch (Exception) { wrong = null; }
            Assert.NotEqual("pay R12.50", wrong);
        }

        [Fact]
        public void StreamCiphers_RoundTripWithPasswordAndSalt()
        {
            byte[] salt = StreamCipher.GenerateRandomSalt();
            MemoryStream encrypted = new MemoryStream();
            new StreamCipher().EncryptStream(new MemoryStream(Encoding.UTF8.GetBytes("stream one")), encrypted, "pw", salt);
            MemoryStream decrypted = new MemoryStream();
            // DecryptStream gets no salt, so EncryptStream is expected to write the salt into the
            // encrypted output.
            new StreamCipher().DecryptStream(new MemoryStream(encrypted.ToArray()), decrypted, "pw");
            Assert.Equal("stream one", Encoding.UTF8.GetString(decrypted.ToArray()));

            MemoryStream encrypted2 = new StreamCipher2().EncryptToMemoryStream(new MemoryStream(Encoding.UTF8.GetBytes("stream two")), "pw", StreamCipher2.GenerateRandomSalt());
            Assert.Equal("stream two", Encoding.UTF8.GetString(new StreamCipher2().DecryptToMemoryStream(new MemoryStream(encrypted2.ToArray()), "pw").ToArray()));
            // StreamCipher2 must reject an eight-byte salt with ArgumentException.
            Assert.Throws<ArgumentException>(() => new StreamCipher2().EncryptToMemoryStream(new MemoryStream(), "pw", new byte[8]));
        }

        [Fact]
        public void XmlDataStock_AddsSearchesUpdatesDeletesAndClears()
        {
            string folder = NewSaltedFolder();
            XmlData_Stock store = new XmlData_Stock(folder, "pw");
            // The constructor is expected to create the file, so it exists before any row is
            // added.
            Assert.True(store.CheckFileExists());
            store.Add(new XML_Stock { ProductID = 1, ProductCode = "A1", Desp = "Apple Juice", BarCode = "600100", SellingPrice = 12.5f, BuyingPrice = 8f, QTY = 10 });
            store.Add(new XML_Stock { ProductID = 2, ProductCode = "B1", Desp = "Banana", BarCode = "600200", SellingPrice = 3f, BuyingPrice = 1f, QTY = 5 });
            // ProductCode is the key: adding A1 a second time throws, even with a different
            // description.
            Assert.Throws<InvalidOperationException>(() => store.Add(new XML_Stock { ProductCode = "A1", Desp = "again", BarCode = "" }));
            Assert.False(store.CheckFileCleared());

            // A new instance makes the searches below read from the encrypted file instead of the
            // first instance's memory.
            store = new XmlData_Stock(folder, "pw");
            // SearchDesp matches by substring and ignores case, so juice finds Apple Juice.
            Assert.Equal("A1", store.SearchDesp("juice").Single().ProductCode);
            Assert.Equal("B1", store.SearchBarCode("600200").Single().ProductCode);
            // SearchProductCode also matches substrings, so 1 hits both A1 and B1.
            Assert.Equal(2, store.SearchProductCode("1").Count());
            // de-DE uses a comma as the decimal separator, and the fresh instance below must still
            // read the price back as 13.
            InCulture("de-DE", () => store.Update(new XML_Stock { ProductCode = "A1", Desp = "Apple Juice 1l", BarCode = "600100", SellingPrice = 13f, BuyingPrice = 8f, QTY = 9 }));
            Stock stock = store.ConvertStock(new XmlData_Stock(folder, "pw").GetById("A1"));
            Assert.Equal(13f, stock.SellingPrice);
            Assert.Equal(9, stock.QTY);
            // An update keeps the row's ADD transaction type.
            Assert.Equal("ADD", store.GetById("A1").TransactionType);

            store.Delete("B1");
            // Delete marks the row DELETE instead of removing it: GetById still finds it, searches
            // skip it, and Update on it throws as it does for an unknown code.
            Assert.Equal("DELETE", store.GetById("B1").TransactionType);
            Assert.Empty(store.SearchBarCode("600200"));
            Assert.Throws<InvalidOperationException>(() => store.Update(new XML_Stock { ProductCode = "B1", Desp = "x", BarCode = "" }));
            Assert.Throws<InvalidOperationException>(() => store.Delete("ZZ"));
            // A deleted code may be added again, and searches then return only the new row.
            store.Add(new XML_Stock { ProductID = 3, ProductCode = "B1", Desp = "Banana again", BarCode = "600200", SellingPrice = 3f, BuyingPrice = 1f, QTY = 1 });
            Assert.Equal("Banana again", store.SearchBarCode("600200").Single().Desp);

            // Rows go to Stock and back, so AddAll below rebuilds the file from converted copies.
            var rows = store.Convert_XML_Stocks(store.ConvertStocks(store.GetAll()));
            store.DeleteFile();
            Assert.False(store.CheckFileExists());
            store.AddAll(rows);
            // CheckFileCleared is expected to be true after DeleteFile followed by AddAll; after
            // the plain adds above it was false.
            Assert.True(store.CheckFileCleared());
            Assert.Equal(2, new XmlData_Stock(folder, "pw").GetAll().Count());
            // Opening the existing file with the wrong password must throw.
            Assert.ThrowsAny<Exception>(() => new XmlData_Stock(folder, "wrong"));
        }

        [Fact]
        public void XmlDataCashierDetail_KeepsInvoiceLinesNewestFirst()
        {
            string folder = NewSaltedFolder();
            XmlData_CashierDetail store = new XmlData_CashierDetail(folder, "pw");
            // The two lines are one minute apart (line i at minute i), with product codes P0 and
            // P1.
            store.AddAll(new[] { "202612100001", "202612100002" }.Select((no, i) => new XML_CashierDetail
            {
                CashierDetailsID = i, ProductCode = "P" + i, Desp = "line", SellingPrice = 2f, QTY = 2, InoviceNo = no,
                InvoiceDate = new DateTime(2026, 12, 10, 10, i, 0), Discount = 0.5f, Total = 3.5f, TransactionType = "ADD"
            }).ToList());
            store = new XmlData_CashierDetail(folder, "pw");
            // A search by invoice-number prefix returns the newest line first, so the second
            // invoice comes first.
            Assert.Equal("202612100002", store.SearchInvoiceNo("20261210").First().InoviceNo);
            // Both ends of the date range are inclusive: the range from minute 0 to minute 1
            // returns both lines.
            Assert.Equal(2, store.SearchInvoiceDate(new DateTime(2026, 12, 10, 10, 0, 0), new DateTime(2026, 12, 10, 10, 1, 0)).Count());
            Assert.Empty(store.SearchInvoiceDate(new DateTime(2026, 12, 11), new DateTime(2026, 12, 12)));
            Assert.Equal(2, store.SearchTransactionType("ADD").Count());
            // P1 is the second line, so converting it back must keep the second invoice number.
            CashierDetail row = store.ConvertCashierDetails(store.SearchProductCode("P1")).Single();
            Assert.Equal(3.5f, row.Total);
            Assert.Equal("202612100002", store.Convert_XML_CashierDetails(new[] { row }).Single().InoviceNo);
            store.Delete("P1");
            // After P1 is deleted, only one line remains in both the invoice search and the date
            // search.
            Assert.Single(store.SearchInvoiceNo("20261210"));
            Assert.Single(store.SearchInvoiceDate(new DateTime(2026, 12, 10), new DateTime(2026, 12, 11)));
            Assert.Throws<InvalidOperationException>(() => store.Delete("none"));
            store.Add(new XML_CashierDetail { CashierDetailsID = 3, ProductCode = "P1", Desp = "again", InoviceNo = "202612100003", InvoiceDate = new DateTime(2026, 12, 10) });
            // Update finds the row by ProductCode, which is now the re-added P1, and a fresh
            // instance must read its Total as 2.5 even though it was written under de-DE.
            InCulture("de-DE", () => store.Update(new XML_CashierDetail { ProductCode = "P1", Desp = "again", SellingPrice = 2.5f, QTY = 1, InoviceNo = "202612100003", InvoiceDate = new DateTime(2026, 12, 10), Total = 2.5f }));
            Assert.Equal(2.5f, new XmlData_CashierDetail(folder, "pw").SearchProductCode("P1").Single().Total);
            Assert.False(store.CheckFileCleared());
        }

        [Fact]
        public void XmlDataCash_RecordsPayments()
        {
            string folder = NewSaltedFolder();
            XmlData_Cash store = new XmlData_Cash(folder, "pw");
            store.Add(new XML_Cash { CashID = 1, CashType = "Cash", Amount = 20f, Note = "n", DocNo = "202612100001", DateandTime = DateTime.Now });
            store = new XmlData_Cash(folder, "pw");
            // GetById takes the CashID as text, so id 1 is looked up as "1".
            XML_Cash cash = store.GetById("1");
            Assert.Equal("202612100001", cash.DocNo);
            Assert.Equal(20f, store.ConvertCash(cash).Amount);
            Assert.Single(store.SearchTransactionType("ADD"));
            // AddAll appends converted copies without removing duplicates, so the count doubles to
            // two even though the CashID repeats.
            store.AddAll(store.Convert_XML_Cash(store.ConvertCashes(store.GetAll())));
            Assert.Equal(2, store.GetAll().Count());
            Assert.False(store.CheckFileCleared());
        }

        [Fact]
        public void XmlDataProductAndLogin_AddUpdateDelete()
        {
            string folder = NewSaltedFolder();
            XmlData_Product products = new XmlData_Product(folder, "pw");
            XML_Product product = new XML_Product
            {
                ProductID = 1, ProductCode = "C1", Desp = "Chair", BarCode = "700", Height = 90, Width = 40, Length = 40, Weight = 5,
                Colour = "Red", Material = "Oak", BrandCode = "B", Type = "T", Warranty = 12, Specification = "S", Remark = "R", PicPath = "", PicFolder = ""
            };
            products.Add(product);
            product.Colour = "Blue";
            // Update must accept a null Remark and still save the new colour.
            product.Remark = null;
            products.Update(product);
            Assert.Equal("Blue", new XmlData_Product(folder, "pw").SearchDesp("chair").Single().Colour);
            Assert.Equal(12, products.ConvertProduct(products.GetById("C1")).Warranty);
            Assert.Single(products.Convert_XML_Products(products.ConvertProducts(products.SearchBarCode("700"))));
            // A Product given only a code converts with default numeric fields, so Height reads 0.
            Assert.Equal(0, products.Convert_XML_Products(new[] { new Product { ProductCode = "D1" } }).Single().Height);
            products.Delete("C1");
            Assert.Empty(products.SearchProductCode("C1"));
            // Adding the same object again after Delete makes C1 visible to searches once more.
            products.Add(product);
            Assert.Single(products.SearchProductCode("C1"));

            // Logins share the folder and password with products; username is their key, so a
            // second add with the same name throws.
            XmlData_Login logins = new XmlData_Login(folder, "pw");
            logins.Add(new XML_Login { loginID = 1, username = "ann", password = "x", offline = true, logValidTime = DateTime.Today });
            Assert.Throws<InvalidOperationException>(() => logins.Add(new XML_Login { username = "ann", password = "y" }));
            // en-GB reads the day before the month, and the test date has different day and month
            // values, so the fresh instance must read back exactly the date written.
            InCulture("en-GB", () => logins.Update(new XML_Login { username = "ann", password = "y", offline = false, logValidTime = new DateTime(2026, 3, 4) }));
            Assert.Equal("y", new XmlData_Login(folder, "pw").GetById("ann").password);
            Assert.Equal(new DateTime(2026, 3, 4), new XmlData_Login(folder, "pw").GetById("ann").logValidTime);
            logins.Delete("ann");
            // After Delete, GetAll is empty and Update on the same name throws.
            Assert.Empty(logins.GetAll());
            Assert.Throws<InvalidOperationException>(() => logins.Update(new XML_Login { username = "ann", password = "z" }));
        }

        [Fact]
        public void SettingPreset_CreatesDefaultsAndKeepsUpdates()
        {
            // Settings are opened without a salt file, so a plain folder is enough.
            string folder = NewFolder();
            // The constructor is expected to write a file with defaults: data path Default and
            // currency R.
            frmSetting_Preset setting = new frmSetting_Preset(folder);
            Assert.True(setting.CheckFileExists());
            Assert.Equal("Default", setting.GetInfo().Datapath);
            Assert.Equal("R", setting.GetInfo().Currency);
            setting.Update(new DataSetting { Datapath = "/data", PreviousDatapath = "Default", Currency = "$" });
            // A new instance reads the updated currency, which shows that Update wrote it to the
            // file.
            Assert.Equal("$", new frmSetting_Preset(folder).GetInfo().Currency);
            setting.DeleteFile();
            Assert.False(setting.CheckFileExists());
        }
    }
}
