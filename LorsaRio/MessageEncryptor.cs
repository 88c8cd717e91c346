/*
 * Turns a string into a password-protected byte array and back again. EncryptMessage draws a
 * random salt and derives an AES key from the password and salt with PBKDF2-SHA256. It then
 * generates a fresh IV and returns salt, IV and ciphertext joined in that order. DecryptMessage
 * reads the salt and IV back from the front of the array, derives the same key and decrypts the
 * remainder. Both methods must therefore agree on salt length, iteration count, hash algorithm and
 * layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRio
{
    public class MessageEncryptor
    {
        /// <summary>
        /// DecryptMessage reads exactly this many leading bytes as salt, so changing it makes
        /// earlier output unreadable.
        /// </summary>
        private const int SaltLength = 16; // For the Password/Salt/IV design
        /// <summary>
        /// Encryption and decryption must use the same count, or they derive different keys.
        /// </summary>
        private const int Iterations = 100000; // For the Password/Salt/IV design
        private HashAlgorithmName Pbkdf2HashAlgorithm = HashAlgorithmName.SHA256; // For the Password/Salt/IV design

        /// <summary>
        /// Encrypts a string message using AES with the Password/Salt/IV approach.
        /// Generates a random salt internally and includes it with the encrypted data.
        /// </summary>
        /// <param name="plainText">The message string to encrypt.</param>
        /// <param name="password">The password used for key derivation.</param>
        /// <returns>A byte array containing the random salt, IV, and encrypted data.</returns>
        public byte[] EncryptMessage(string plainText, string password)
        {
            // Because empty text is rejected, the output always holds at least one ciphertext
            // block after the salt and IV.
            if (string.IsNullOrEmpty(plainText))
                throw new ArgumentException("Plain text cannot be null or empty.", nameof(plainText));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            // Each call uses a new salt, so encrypting the same message with the same password
            // gives a different key and output every time.
            byte[] salt = GenerateRandomSalt(SaltLength); // Call the private helper
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Use MemoryStream to build salt + IV + ciphertext
            using (MemoryStream outputStream = new MemoryStream())
            {
                // The salt goes first, then the IV, then the ciphertext. With the default 16-byte
                // AES block, a 5-byte UTF-8 message becomes 16 + 16 + 16 = 48 bytes, with the
                // padded ciphertext filling one block.
                outputStream.Write(salt, 0, salt.Length); // Write salt

                using (SymmetricAlgorithm aes = Aes.Create())
                {
                    using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                    {
                        // KeySize is in bits, so the default 256-bit AES key takes 32 derived
                        // bytes.
                        aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    }
                    aes.GenerateIV(); // IV after salt

                    outputStream.Write(aes.IV, 0, aes.IV.Length); // Write IV

                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                    // Disposing the CryptoStream writes the final padded block. It must finish
                    // before ToArray, which still works after the MemoryStream is closed.
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    }
                    return outputStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Decrypts an encrypted message using AES with the Password/Salt/IV approach.
        /// Extracts salt and IV from the beginning of the encrypted data.
        /// </summary>
        /// <param name="encryptedDataWithSaltAndIV">The encrypted data, which includes salt and IV prepended.</param>
        /// <param name="password">The password used for key derivation.</param>
        /// <returns>The decrypted message string.</returns>
        public string DecryptMessage(byte[] encryptedDataWithSaltAndIV, string password)
        {
            if (encryptedDataWithSaltAndIV == null || encryptedDataWithSaltAndIV.Length == 0)
                throw new ArgumentException("Encrypted data cannot be null or empty.", nameof(encryptedDataWithSaltAndIV));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            using (MemoryStream inputStream = new MemoryStream(encryptedDataWithSaltAndIV))
            {
                using (SymmetricAlgorithm aes = Aes.Create())
                {
                    byte[] salt = new byte[SaltLength];
                    // The IV length equals the block size in bytes, matching the IV that
                    // EncryptMessage writes with the same defaults.
                    byte[] iv = new byte[aes.BlockSize / 8];

                    // A short read here means the array is smaller than the salt-plus-IV header.
                    int saltBytesRead = inputStream.Read(salt, 0, salt.Length);
                    if (saltBytesRead != salt.Length)
                        throw new InvalidDataException("Could not read enough salt bytes from the encrypted data.");

                    int ivBytesRead = inputStream.Read(iv, 0, iv.Length);
                    if (ivBytesRead != iv.Length)
                        throw new InvalidDataException("Could not read enough IV bytes from the encrypted data.");

                    // The salt read from the data and the shared constants rebuild the exact key
                    // used for encryption.
                    using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                    {
                        aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                        aes.IV = iv; // Use IV read from data
                    }

                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    // The input stream now sits just past the salt and IV, so the decryptor sees
                    // only the ciphertext.
                    using (CryptoStream cryptoStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (MemoryStream resultFromDecryptionMemoryStream = new MemoryStream())
                        {
                            try
                            {
                                // A wrong password or altered data usually shows up as a padding
                                // error when the last block is read. It is rethrown with the
                                // original as the inner exception.
                                cryptoStream.CopyTo(resultFromDecryptionMemoryStream);
                            }
                            catch (CryptographicException ex)
                            {
                                throw new CryptographicException("Decryption failed. Password might be incorrect or data is corrupted.", ex);
                            }
                            // The bytes are decoded as UTF-8, mirroring the encoding in
                            // EncryptMessage.
                            return Encoding.UTF8.GetString(resultFromDecryptionMemoryStream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates a cryptographically secure random salt. (Copied from StreamCipher for self-containment)
        /// </summary>
        private static byte[] GenerateRandomSalt(int length)
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] salt = new byte[length];
                rng.GetBytes(salt);
                return salt;
            }
        }
    }
}
