/*
 * Encrypts and decrypts byte streams with AES-CBC, using a key derived from a password by
 * PBKDF2-SHA256 with 100000 iterations. EncryptStream writes a header of the 16-byte salt and then
 * the 16-byte IV, followed by the ciphertext. DecryptStream reads that same header back from the
 * start of its input, so the salt travels with the data. Both methods rewind a seekable input to
 * position 0 first, and both close the output stream when they finish.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LorsaRio
{
    /// <summary>
    /// Holds no per-call state besides the hash choice, so one instance can serve any number of
    /// calls. The salt length, iteration count and hash must stay the same on both sides, or
    /// earlier output can no longer be decrypted.
    /// </summary>
    public class StreamCipher
    {
        private const int SaltLength = 16;
        private const int Iterations = 100000;

        /// <summary>
        /// Changing this alters every derived key, so data encrypted before the change would fail
        /// to decrypt.
        /// </summary>
        private HashAlgorithmName Pbkdf2HashAlgorithm = HashAlgorithmName.SHA256;

        /// <summary>
        /// Generates a cryptographically secure random salt.
        /// This method is typically used by the application to get a salt *before* encryption,
        /// or to load it from storage *before* decryption.
        /// </summary>
        /// <param name="length">The desired salt length in bytes (defaults to 16).</param>
        /// <returns>A new random byte array for use as a salt.</returns>
        public static byte[] GenerateRandomSalt(int length = SaltLength)
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                // The length argument is used as given, with no check. EncryptStream accepts only
                // 16-byte salts, so only the default length gives a salt it will take.
                byte[] salt = new byte[length];
                rng.GetBytes(salt);
                return salt;
            }
        }

        /// <summary>
        /// Encrypts data from an input stream to an output stream using AES.
        /// The provided salt is prepended to the encrypted data in the output stream.
        /// The IV is also generated and stored *after* the salt.
        /// </summary>
        /// <param name="inputStream">The stream containing the data to encrypt (e.g., a CryptoStream from compression).</param>
        /// <param name="outputStream">The stream where the encrypted data, salt, and IV will be written (e.g., FileStream, MemoryStream).</param>
        /// <param name="password">The password used for key derivation.</param>
        /// <param name="salt">The salt to be used for key derivation (MUST match what's read during decryption).</param>
        public void EncryptStream(Stream inputStream, Stream outputStream, string password, byte[] salt)
        {
            // Arguments and Stream validation
            if (inputStream == null)
                throw new ArgumentNullException(nameof(inputStream));
            if (outputStream == null)
                throw new ArgumentNullException(nameof(outputStream));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));
            // The salt is written as-is into the header, and DecryptStream always reads back
            // exactly 16 bytes. Any other length would shift the IV and ciphertext boundaries.
            if (salt == null || salt.Length != SaltLength)
                throw new ArgumentException($"Salt must be exactly {SaltLength} bytes long.", nameof(salt));
            if (!inputStream.CanRead)
                throw new ArgumentException("Input stream must be readable.", nameof(inputStream));
            if (!outputStream.CanWrite)
                throw new ArgumentException("Output stream must be writable.", nameof(outputStream));

            // Position management: For input streams, ensure it's at the beginning if it's seekable.
            // For output streams, it's where we start writing.
            if (inputStream.CanSeek)
            {
                // Because of this rewind, bytes the caller has already consumed are encrypted too.
                // A non-seekable input is read from wherever it currently stands.
                inputStream.Position = 0;
            }
            // Note: outputStream position is where we write, typically 0 for FileStream/MemoryStream after creation.

            using (SymmetricAlgorithm aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                // Derive key from password and the PROVIDED salt
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                {
                    // Aes.Create defaults to a 256-bit key, so this takes 32 bytes from PBKDF2.
                    // The same password and salt always give the same key, which is why each call
                    // needs a fresh IV.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                }
                aes.GenerateIV(); // Random IV for each encryption

                // Write the salt and then the IV to the OUTPUT stream at the beginning.
                outputStream.Write(salt, 0, salt.Length);
                // Header layout: bytes 0-15 hold the salt, bytes 16-31 the IV (the AES block size
                // is 128 bits), and the ciphertext starts at byte 32. These writes run before the
                // try below, so a failure here is not wrapped.
                outputStream.Write(aes.IV, 0, aes.IV.Length);

                // CBC with PKCS7 always adds 1 to 16 bytes of padding. A 20-byte input becomes 32
                // bytes of ciphertext, and so does a 16-byte input; with the header, both outputs
                // are 64 bytes.
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                try
                {
                    // The CryptoStream writes the encrypted output directly to the provided 'outputStream'.
                    // Disposing the CryptoStream also closes outputStream.
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                    {
                        // Read data from the input stream and write through the crypto stream
                        inputStream.CopyTo(cryptoStream);

                        // This is CRUCIAL: ensure all final encrypted blocks are written to the underlying outputStream
                        // before the CryptoStream is disposed. This flushes any remaining bytes due to padding.
                        cryptoStream.FlushFinalBlock();
                    }
                }
                catch (CryptographicException ex)
                {
                    // Wrap and re-throw cryptographic errors for better diagnostics
                    throw new CryptographicException("Encryption failed due to a cryptographic error. See inner exception.", ex);
                }
                catch (Exception ex)
                {
                    // Catch any other unexpected errors during the process
                    throw new Exception("An unexpected error occurred during encryption stream processing. See inner exception.", ex);
                }
            }
        }

        /// <summary>
        /// Decrypts data from an input stream to an output stream using AES.
        /// It reads the salt and then the linking IV from the beginning of the encrypted input stream.
        /// </summary>
        /// <param name="inputStream">The stream containing the encrypted data, salt, and IV.</param>
        /// <param name="outputStream">The stream where the decrypted data will be written (e.g., a CryptoStream for decompression).</param>
        /// <param name="password">The password used for key derivation.</param>
        public void DecryptStream(Stream inputStream, Stream outputStream, string password)
        {
            // Arguments and Stream validation
            if (inputStream == null)
                throw new ArgumentNullException(nameof(inputStream));
            if (outputStream == null)
                throw new ArgumentNullException(nameof(outputStream));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentException("Password cannot be null or empty.", nameof(password));
            if (!inputStream.CanRead)
                throw new ArgumentException("Input stream must be readable.", nameof(inputStream));
            if (!outputStream.CanWrite)
                throw new ArgumentException("Output stream must be writable.", nameof(outputStream));

            // Position management: The salt and IV are at the beginning of the input stream.
            if (inputStream.CanSeek)
            {
                // The header sits at offset 0, so without this rewind a stream the caller had
                // already read from would yield the wrong salt and IV. A non-seekable input must
                // therefore still be at its start when passed in.
                inputStream.Position = 0;
            }

            using (SymmetricAlgorithm aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;

                // We PREPEND the salt to the encrypted data, so we need to read it from the INPUT stream first.
                byte[] salt = new byte[SaltLength]; // SaltLength is 16
                // AES has a 128-bit block size, so this buffer is 16 bytes, matching the IV that
                // EncryptStream wrote after the salt.
                byte[] iv = new byte[aes.BlockSize / 8];

                // Read salt and then IV from the encrypted data header (from the input stream)
                int saltBytesRead = inputStream.Read(salt, 0, salt.Length);
                // A read of fewer than 16 bytes is rejected with InvalidDataException, as happens
                // with an empty input. This check runs outside the try below, so its exception is
                // not wrapped.
                if (saltBytesRead != salt.Length)
                {
                    throw new InvalidDataException("Could not read enough salt bytes from the input stream. Data might be corrupted or not properly encrypted.");
                }

                int ivBytesRead = inputStream.Read(iv, 0, iv.Length);
                if (ivBytesRead != iv.Length)
                {
                    throw new InvalidDataException("Could not read enough IV bytes from the input stream. Data might be corrupted or not properly encrypted.");
                }

                // Derive decryption key and IV from password and the SALT READ FROM THE INPUT STREAM using PBKDF2
                using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, Iterations, Pbkdf2HashAlgorithm))
                {
                    // This re-derives the same 32-byte key as encryption only when both the
                    // password and the stored salt match. The IV comes straight from the header,
                    // not from PBKDF2.
                    aes.Key = pbkdf2.GetBytes(aes.KeySize / 8);
                    aes.IV = iv; // Use the IV read from the input stream
                }

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                try
                {
                    // The remaining input (positioned after salt/IV) is copied through the CryptoStream,
                    // which writes the *decrypted* output directly to the provided 'outputStream'.
                    // Disposing the CryptoStream also closes outputStream.
                    using (CryptoStream cryptoStream = new CryptoStream(outputStream, decryptor, CryptoStreamMode.Write))
                    {
                        // Only the bytes after the 32-byte header are copied, since the two Reads
                        // above have already advanced the input.
                        inputStream.CopyTo(cryptoStream);
                        // Ensure all remaining decrypted blocks are written and removed of padding
                        cryptoStream.FlushFinalBlock();
                    }
                }
                catch (CryptographicException ex)
                {
                    // A wrong password normally shows up at FlushFinalBlock as invalid PKCS7
                    // padding. It therefore lands here together with truncated or altered
                    // ciphertext, and the two cases are not told apart.
                    throw new CryptographicException("Decryption failed. Password might be incorrect or data is corrupted.", ex);
                }
                catch (Exception ex)
                {
                    // Any non-cryptographic failure, such as an I/O error on either stream, is
                    // wrapped in a plain Exception. Callers catching IOException directly will not
                    // see it.
                    throw new Exception("An unexpected error occurred during decryption stream processing. See inner exception.", ex);
                }
            }
        }
    }
}
