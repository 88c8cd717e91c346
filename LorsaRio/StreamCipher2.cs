/*
 * Produces the same layout as StreamCipher (salt, then IV, then ciphertext) with the same PBKDF2
 * settings, so output from either class decrypts with the other. Here the result comes back as a
 * new MemoryStream that the caller owns and must dispose. Inputs are read from their current
 * position and never rewound. The result stream stays open because the CryptoStream is created
 * with leaveOpen.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRio
{
    public class StreamCipher2
    {
        private const int SaltLength = 16;
        private const int Iterations = 100000;

        private HashAlgorithmName Pbkdf2HashAlgorithm = HashAlgorithmName.SHA256;

        public static byte[] GenerateRandomSalt(int length = SaltLength)
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] salt = new byte[length];
                rng.GetBytes(salt);
                return salt;
            }
        }

        /// <summary>
        /// The returned stream holds the 32 header bytes plus the padded ciphertext, positioned at
        /// 0. For example, a 100-byte input gives 16 + 16 + 112 = 144 bytes.
        /// </summary>
        public MemoryStream EncryptToMemoryStream(Stream inputStream, string password, byte[] salt)
        {
            if (inputStream == null)
                throw new ArgumentNullException(nameof(inputStream));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));
            if (salt == null || salt.Length != SaltLength)
                throw new ArgumentException($"Salt must be exactly {SaltLength} bytes long.", nameof(salt));

            // Created outside the try so that the catch can dispose it; on success, ownership
            // passes to the caller.
            MemoryStream resultStream = new MemoryStream(); // The stream to be returned

            try
            {
                using (SymmetricAlgorithm aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                    {
                        aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    }
                    aes.GenerateIV();

                    // Write salt and IV to the RESULT STREAM at the beginning, BEFORE encryption.
                    // This is how our DecryptStream expects to read them.
                    resultStream.Write(salt, 0, salt.Length);
                    resultStream.Write(aes.IV, 0, aes.IV.Length);

                    ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                    // CryptoStream writes the encrypted output to the 'resultStream' (MemoryStream)
                    // Crucially, tell CryptoStream to keep the MemoryStream open (leaveOpen: true).
                    using (CryptoStream cryptoStream = new CryptoStream(resultStream, encryptor, CryptoStreamMode.Write, leaveOpen: true))
                    {
                        inputStream.CopyTo(cryptoStream); // Copy data from input to the crypto stream
                        // Without this, the last padded block would not reach resultStream before
                        // Position is reset below. Disposing the CryptoStream would flush it too,
                        // but only after this line.
                        cryptoStream.FlushFinalBlock(); // Ensure all data is written
                    } // CryptoStream closes, but 'resultStream' remains open.
                }

                resultStream.Position = 0; // Reset position for caller to read from the beginning
                return resultStream; // Return the MemoryStream to the caller
            }
            catch // Catch any exceptions during encryption
            {
                // Unlike StreamCipher, this rethrows exceptions unchanged, so callers see the
                // original CryptographicException or IOException.
                resultStream.Dispose(); // Dispose the result stream on error
                throw; // Re-throw the exception
            }
        }

        /// <summary>
        /// Expects the input to be positioned at the first byte of the salt. A caller that has
        /// already read from the stream must rewind it first, because this method does not.
        /// </summary>
        public MemoryStream DecryptToMemoryStream(Stream inputStream, string password)
        {
            if (inputStream == null)
                throw new ArgumentNullException(nameof(inputStream));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));

            MemoryStream resultStream = new MemoryStream(); // The stream to be returned

            try
            {
                using (SymmetricAlgorithm aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    byte[] salt = new byte[SaltLength];
                    byte[] iv = new byte[aes.BlockSize / 8];

                    // Read salt and IV from the INPUT STREAM (which contains the encrypted data header)
                    if (inputStream.Read(salt, 0, salt.Length) != salt.Length ||
                        inputStream.Read(iv, 0, iv.Length) != iv.Length)
                    {
                        // The || short-circuits, so the IV is never read when the salt read comes
                        // up short. Both cases throw the same InvalidDataException, which the
                        // catch below rethrows after disposing resultStream.
                        throw new InvalidDataException("Could not read salt/IV from the input stream. File may be corrupted.");
                    }

                    using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                    {
                        aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                        aes.IV = iv;
                    }

                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                    // CryptoStream writes the decrypted output to the 'resultStream' (MemoryStream)
                    // Tell CryptoStream to keep the MemoryStream open (leaveOpen: true).
                    using (CryptoStream cryptoStream = new CryptoStream(resultStream, decryptor, CryptoStreamMode.Write, leaveOpen: true))
                    {
                        inputStream.CopyTo(cryptoStream); // Copy encrypted data from input to crypto stream
                        // With a wrong password, the padding check here normally fails with
                        // CryptographicException. resultStream may already be partly filled when
                        // it is disposed.
                        cryptoStream.FlushFinalBlock(); // Process any remaining bytes
                    } // CryptoStream closes, but 'resultStream' remains open.
                }

                // Writing leaves Position at the end, so without this reset a caller reading the
                // stream would get zero bytes.
                resultStream.Position = 0; // Reset position
                return resultStream; // Return the MemoryStream to the caller
            }
            catch // Catch any exceptions during decryption
            {
                resultStream.Dispose(); // Dispose the result stream on error
                throw; // Re-throw the exception
            }
        }
    }
}
