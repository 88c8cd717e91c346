/*
 * Encrypts a stream into a file with AES, and decrypts such files back to a file or to a
 * MemoryStream, deriving the key from a password and salt with PBKDF2 (SHA-256, 100000
 * iterations). Every encrypted file starts with a 16-byte slot, then the 16-byte IV, then the
 * ciphertext. The overloads without a salt store their random salt in that slot and read it back,
 * so the password alone opens the file. The overloads that take a salt fill the slot with random
 * filler and skip it when reading, so the same salt must be passed again; the static helpers can
 * keep it in a ".salt" file beside the encrypted one. Mixing the two kinds derives the wrong key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRio
{
    // Main class for encrypting and decrypting files using AES encryption
    public class FileEncryptor
    {
        // Encrypts a stream and saves it to a file with a specified password - generates random salt internally.
        public void EncryptFile(Stream unencryptedStream, string encryptedFilePath, string password)
        {
            // Sixteen bytes by default, which is exactly the slot that the decrypt overloads
            // without a salt read back as the salt.
            byte[] salt = GenerateRandomSalt(); // Generate salt here

            if (unencryptedStream == null)
                throw new ArgumentNullException(nameof(unencryptedStream));
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));
            if (salt == null || salt.Length < 8)
                throw new ArgumentException("Salt must be at least 8 bytes long (16 bytes recommended for AES).", nameof(salt));

            // Make sure stream is at beginning - improved check for seekable streams
            if (unencryptedStream.CanSeek)
            {
                // Rewinding means the whole stream is encrypted even if it was already read from;
                // a non-seekable stream only gets a console warning and is encrypted from wherever
                // it stands.
                unencryptedStream.Position = 0;
            }
            else
            {
                Console.WriteLine("Warning: Input stream cannot seek. Ensure it's positioned at the beginning or is a fresh stream.");
            }

            // Use using statement for proper disposal
            using (FileStream fileStream = new FileStream(encryptedFilePath, FileMode.Create, FileAccess.Write))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                // Derive key from password and salt using PBKDF2.
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    // Aes.Create defaults to a 256-bit key, so KeySize / 8 asks PBKDF2 for 32
                    // bytes. The same password, salt, iteration count and hash always give the
                    // same key, which is what lets decryption rebuild it.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                }
                // The IV is random per call, so encrypting the same input twice with the same
                // password gives different files. It is stored in the header because decryption
                // needs it.
                aes.GenerateIV(); // Use a fresh IV for each encryption operation

                // Write the salt and then the IV to the file *at the beginning*.
                fileStream.Write(salt, 0, salt.Length);
                // The header order is fixed, salt then IV, and every decrypt method reads them in
                // that order before treating the rest as ciphertext.
                fileStream.Write(aes.IV, 0, aes.IV.Length); // Store IV with encrypted data

                // Set up cryptographic stream for encryption
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                // Disposing the CryptoStream writes the final padded block and closes fileStream;
                // the outer using then disposes fileStream again, which FileStream allows.
                using (CryptoStream cryptoStream = new CryptoStream(fileStream, encryptor, CryptoStreamMode.Write))
                {
                    // Copy input data to encryption stream
                    unencryptedStream.CopyTo(cryptoStream);
                }
            }

            Console.WriteLine($"File encrypted successfully to: {encryptedFilePath}");
        }

        // Encrypts a stream and saves it to a file with a specified password - takes in a salt.
        public void EncryptFile(Stream unencryptedStream, string encryptedFilePath, string password, byte[] salt)
        {
            // Same steps as the overload above, except that the salt comes from the caller and is
            // never written to the file.
            if (unencryptedStream == null)
                throw new ArgumentNullException(nameof(unencryptedStream));
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));
            // The salt is checked up front because the file will not contain it: the caller must
            // keep this exact array to decrypt later.
            if (salt == null || salt.Length < 8)
                throw new ArgumentException("Salt must be at least 8 bytes long (16 bytes recommended for AES).", nameof(salt));

            // Make sure stream is at beginning - improved check for seekable streams
            if (unencryptedStream.CanSeek)
            {
                unencryptedStream.Position = 0;
            }
            else
            {
                Console.WriteLine("Warning: Input stream cannot seek. Ensure it's positioned at the beginning or is a fresh stream.");
            }

            // Use using statement for proper disposal
            using (FileStream fileStream = new FileStream(encryptedFilePath, FileMode.Create, FileAccess.Write))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                // Derive key from password and salt using PBKDF2.
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                }
                aes.GenerateIV(); // Use a fresh IV for each encryption operation

                // Write random filler bytes in place of the salt, then the IV, to the file *at the beginning*.
                byte[] filler = GenerateRandomSalt(16);
                // Random filler keeps the header 16 + 16 bytes long, so the shared layout holds;
                // the decrypt overloads that take a salt skip these bytes.
                fileStream.Write(filler, 0, filler.Length);
                fileStream.Write(aes.IV, 0, aes.IV.Length); // Store IV with encrypted data

                // Set up cryptographic stream for encryption
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                using (CryptoStream cryptoStream = new CryptoStream(fileStream, encryptor, CryptoStreamMode.Write))
                {
                    // Copy input data to encryption stream
                    unencryptedStream.CopyTo(cryptoStream);
                }
            }

            Console.WriteLine($"File encrypted successfully to: {encryptedFilePath}");
        }

        // Decrypts an encrypted file and saves the decrypted content to a specified file - reads salt from file,
        // generates key internally using PBKDF2 with the *persisted IV from the file*
        public void DecryptFile(string encryptedFilePath, string decryptedFilePath, string password)
        {
            // Validate input parameters
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(decryptedFilePath))
                throw new ArgumentException("Decrypted file path cannot be null or empty.", nameof(decryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            // Check if encrypted file exists
            if (!File.Exists(encryptedFilePath))
            {
                throw new FileNotFoundException("Encrypted file not found: " + encryptedFilePath);
            }

            // Use using statements for proper disposal
            using (FileStream encryptedFileStream = new FileStream(encryptedFilePath, FileMode.Open, FileAccess.Read))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                // Fixed at 16 to match the salt that the first EncryptFile overload always
                // generates.
                byte[] salt = new byte[16]; // Salt size used in encryption
                // AES has a 128-bit block, so this is a 16-byte IV, the same length that
                // GenerateIV wrote.
                byte[] iv = new byte[aes.BlockSize / 8]; // IV size for AES block size

                // Read salt and then IV from the encrypted file header
                int saltBytesRead = encryptedFileStream.Read(salt, 0, salt.Length);
                // A file shorter than the header fails here or at the IV check. For example, a
                // 20-byte file fills the 16-byte salt but leaves only 4 bytes for the IV.
                if (saltBytesRead != salt.Length)
                    throw new InvalidDataException("Could not read enough salt bytes from the encrypted file. File might be corrupted or not properly encrypted.");

                int ivBytesRead = encryptedFileStream.Read(iv, 0, iv.Length);
                if (ivBytesRead != iv.Length)
                    throw new InvalidDataException("Could not read enough IV bytes from the encrypted file. File might be corrupted or not properly encrypted.");


                // Derive decryption key and IV from password and salt using PBKDF2
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    // PBKDF2 over the header's salt reproduces the key that EncryptFile derived. A
                    // wrong password gives a different key, which usually surfaces as a padding
                    // error on the final block.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    aes.IV = iv; // *Use the IV read from the file*, do not regenerate it here!
                }

                // Set up cryptographic stream for decryption
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // FileMode.Create overwrites any existing output. The file is created before any
                // byte is decrypted, so a failed run can leave a partial file at this path.
                using (FileStream decryptedFileStream = new FileStream(decryptedFilePath, FileMode.Create, FileAccess.Write))
                using (CryptoStream cryptoStream = new CryptoStream(decryptedFileStream, decryptor, CryptoStreamMode.Write))
                {
                    try
                    {
                        // Copy decrypted data from stream to output file
                        encryptedFileStream.CopyTo(cryptoStream);
                    }
                    catch (CryptographicException ex)
                    {
                        // Rethrows with a message naming the likely causes and keeps the original
                        // exception as InnerException.
                        throw new CryptographicException("Decryption failed. Password might be incorrect or file is corrupted.", ex);
                    }
                }
            }

            Console.WriteLine($"File decrypted successfully to: {decryptedFilePath}");
        }

        // Decrypts an encrypted file and saves the decrypted content to a specified file - takes in Salt.
        public void DecryptFile(string encryptedFilePath, string decryptedFilePath, string password, byte[] salt)
        {
            // Validate input parameters
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(decryptedFilePath))
                throw new ArgumentException("Decrypted file path cannot be null or empty.", nameof(decryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            // Check if encrypted file exists
            if (!File.Exists(encryptedFilePath))
            {
                throw new FileNotFoundException("Encrypted file not found: " + encryptedFilePath);
            }

            // Use using statements for proper disposal
            using (FileStream encryptedFileStream = new FileStream(encryptedFilePath, FileMode.Open, FileAccess.Read))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                // These 16 bytes are the filler written by the salt-taking EncryptFile; they are
                // read only to move past them to the IV.
                byte[] trashSalt = new byte[16]; // Salt size used in encryption
                byte[] iv = new byte[aes.BlockSize / 8]; // IV size for AES block size

                // Read salt and then IV from the encrypted file header
                int saltBytesRead = encryptedFileStream.Read(trashSalt, 0, trashSalt.Length);
                if (saltBytesRead != trashSalt.Length)
                    throw new InvalidDataException("Could not read enough salt bytes from the encrypted file. File might be corrupted or not properly encrypted.");

                int ivBytesRead = encryptedFileStream.Read(iv, 0, iv.Length);
                if (ivBytesRead != iv.Length)
                    throw new InvalidDataException("Could not read enough IV bytes from the encrypted file. File might be corrupted or not properly encrypted.");


                // Derive decryption key from password and salt using PBKDF2
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    // The key comes from the caller's salt, so it must be the same array that was
                    // given to EncryptFile, for example one read back with loadSalt.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    aes.IV = iv; // Use the IV read from the file
                }

                // Set up cryptographic stream for decryption
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (FileStream decryptedFileStream = new FileStream(decryptedFilePath, FileMode.Create, FileAccess.Write))
                using (CryptoStream cryptoStream = new CryptoStream(decryptedFileStream, decryptor, CryptoStreamMode.Write))
                {
                    try
                    {
                        // Copy decrypted data from stream to output file
                        encryptedFileStream.CopyTo(cryptoStream);
                    }
                    catch (CryptographicException ex)
                    {
                        throw new CryptographicException("Decryption failed. Password might be incorrect or file is corrupted.", ex);
                    }
                }
            }

            Console.WriteLine($"File decrypted successfully to: {decryptedFilePath}");
        }




        // Decrypts an encrypted file and returns the decrypted content as a MemoryStream
        public MemoryStream DecryptFileStream(string encryptedFilePath, string password)
        {
            // The MemoryStream is created before validation and returned to the caller, who owns
            // it and must dispose it.
            MemoryStream resultStream = new MemoryStream(); // Create the MemoryStream to hold decrypted data

            // Validate input parameters
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            // Check if encrypted file exists
            if (!File.Exists(encryptedFilePath))
            {
                 throw new FileNotFoundException("Encrypted file not found: " + encryptedFilePath);
            }

            // Use using statements for proper disposal
            using (FileStream encryptedFileStream = new FileStream(encryptedFilePath, FileMode.Open, FileAccess.Read))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                byte[] salt = new byte[16]; // Salt size used in encryption
                byte[] iv = new byte[aes.BlockSize / 8]; // IV size for AES block size

                // Read salt and then IV from the encrypted file header
                int saltBytesRead = encryptedFileStream.Read(salt, 0, salt.Length);
                if (saltBytesRead != salt.Length)
                    throw new InvalidDataException("Could not read enough salt bytes from the encrypted file. File might be corrupted or not properly encrypted.");

                int ivBytesRead = encryptedFileStream.Read(iv, 0, iv.Length);
                if (ivBytesRead != iv.Length)
                    throw new InvalidDataException("Could not read enough IV bytes from the encrypted file. File might be corrupted or not properly encrypted.");


                // Derive decryption key and IV from password and salt using PBKDF2
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    // Same derivation as DecryptFile, with the salt taken from the file's first 16
                    // bytes and the IV from the next 16.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    aes.IV = iv; // *Use the IV read from the file*, do not regenerate it here!
                }

                // Set up cryptographic stream for decryption
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // With leaveOpen set, disposing the CryptoStream does not close resultStream;
                // without it the returned MemoryStream could no longer be read or rewound.
                using (CryptoStream cryptoStream = new CryptoStream(resultStream, decryptor, CryptoStreamMode.Write, true)) // LeaveOpen = true
                {
                    try
                    {
                        // Copy directly from the encrypted file stream to the crypto stream writing to resultStream
                        encryptedFileStream.CopyTo(cryptoStream);
                        // FlushFinalBlock runs inside the try, so a padding error from a wrong key
                        // or damaged file is raised here and wrapped with the message below.
                        cryptoStream.FlushFinalBlock(); // Ensure all decrypted data is written to resultStream
                    }
                    catch (CryptographicException ex)
                    {
                        throw new CryptographicException("Decryption failed. Password might be incorrect or file is corrupted.",ex);
                    }
                }
            }
            // resultStream is NOT disposed here, it's returned to the caller for them to manage!
            resultStream.Position = 0;
            // Rewound so the caller reads from the first decrypted byte rather than from the end,
            // where writing stopped.
            return resultStream;
        }

        // Decrypts an encrypted file and returns the decrypted content as a MemoryStream - Takes in salt.
        public MemoryStream DecryptFileStream(string encryptedFilePath, string password, byte[] salt)
        {
            // Same as the overload above, except that the header's first 16 bytes are skipped and
            // the key is built from the salt argument.
            MemoryStream resultStream = new MemoryStream(); // Create the MemoryStream to hold decrypted data

            // Validate input parameters
            if (string.IsNullOrEmpty(encryptedFilePath))
                throw new ArgumentException("Encrypted file path cannot be null or empty.", nameof(encryptedFilePath));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            // Check if encrypted file exists
            if (!File.Exists(encryptedFilePath))
            {
                throw new FileNotFoundException("Encrypted file not found: " + encryptedFilePath);
            }

            // Use using statements for proper disposal
            using (FileStream encryptedFileStream = new FileStream(encryptedFilePath, FileMode.Open, FileAccess.Read))
            using (SymmetricAlgorithm aes = Aes.Create())
            {
                byte[] trashSalt = new byte[16]; // Salt size used in encryption
                byte[] iv = new byte[aes.BlockSize / 8]; // IV size for AES block size

                // Read salt and then IV from the encrypted file header
                int saltBytesRead = encryptedFileStream.Read(trashSalt, 0, trashSalt.Length);
                if (saltBytesRead != trashSalt.Length)
                    throw new InvalidDataException("Could not read enough salt bytes from the encrypted file. File might be corrupted or not properly encrypted.");

                int ivBytesRead = encryptedFileStream.Read(iv, 0, iv.Length);
                if (ivBytesRead != iv.Length)
                    throw new InvalidDataException("Could not read enough IV bytes from the encrypted file. File might be corrupted or not properly encrypted.");


                // Derive decryption key from password and salt using PBKDF2
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
                {
                    // A salt that differs from the one used to encrypt gives a different key, and
                    // decryption then ends in the wrapped CryptographicException.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    aes.IV = iv; // Use the IV read from the file
                }

                // Set up cryptographic stream for decryption
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (CryptoStream cryptoStream = new CryptoStream(resultStream, decryptor, CryptoStreamMode.Write, true)) // LeaveOpen = true
                {
                    try
                    {
                        // Copy directly from the encrypted file stream to the crypto stream writing to resultStream
                        encryptedFileStream.CopyTo(cryptoStream);
                        // As in the overload above, the final block is flushed inside the try so
                        // that its padding check is wrapped.
                        cryptoStream.FlushFinalBlock(); // Ensure all decrypted data is written to resultStream
                    }
                    catch (CryptographicException ex)
                    {
                        throw new CryptographicException("Decryption failed. Password might be incorrect or file is corrupted.", ex);
                    }
                }
            }

            // Reset the position of resultStream to the beginning so the caller can read it
            resultStream.Position = 0;
            // The caller receives the stream positioned at zero and owns its disposal.
            return resultStream;
        }

        // Generates a cryptographically secure random salt
        public static byte[] GenerateRandomSalt(int length = 16)
        {
            // 128 bits is a good salt length for AES
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                // GetBytes fills the whole array with cryptographically strong random bytes; a
                // length of 0 returns an empty array.
                byte[] salt = new byte[length];
                rng.GetBytes(salt);
                return salt;
            }
        }

        /// <summary>
        /// Writes a fresh random 16-byte salt to the encrypted file's name plus ".salt", replacing
        /// any existing file. The salt is not returned, so callers read it back with loadSalt.
        /// </summary>
        public static void saveSalt(string encryptedFileName)
        {
            byte[] salt = FileEncryptor.GenerateRandomSalt(16);
            string SaltFile = encryptedFileName + ".salt";


            File.WriteAllBytes(SaltFile, salt);
        }

        /// <summary>
        /// Returns the whole file, whatever its length; nothing checks that it holds 16 bytes.
        /// </summary>
        public static byte[] loadSalt(string saltFilePath)
        {
            return File.ReadAllBytes(saltFilePath);
        }

        /// <summary>
        /// Writes a salt the caller already holds, using the same ".salt" naming as saveSalt, and
        /// overwrites any existing file.
        /// </summary>
        public static void DownloadSalt(string encryptedFileName, byte[] Salt)
        {
            string SaltFile = encryptedFileName + ".salt";


            File.WriteAllBytes(SaltFile, Salt);
        }

        /// <summary>
        /// Byte sequences that are not valid UTF-8, as random salt bytes often are, are replaced
        /// during decoding, so they do not come back unchanged through ConvertByte.
        /// </summary>
        public static string ConvertString(byte[] input)
        {
            // Convert the byte array to a string (UTF-8)
            return Encoding.UTF8.GetString(input);
        }

        /// <summary>
        /// Gives the UTF-8 bytes of the string; this round-trips with ConvertString only for data
        /// that started as text.
        /// </summary>
        public static byte[] ConvertByte(string input)
        {
            return Encoding.UTF8.GetBytes(input);
        }


    }
}
