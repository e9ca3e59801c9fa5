/*
 * Static text helpers: Base64 of UTF-8 text, a lowercase hex SHA-1 digest, and AES encryption
 * under a pass phrase. Encrypt and Decrypt both build their cipher through CreateAes, so the same
 * pass phrase and salt give the same key and IV. The Base64 output of Encrypt is the 16-byte salt
 * followed by the ciphertext, and Decrypt reads it back in that layout.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WelroTro.Controller
{
    public static class Crypt
    {
        private const int SaltLength = 16;

        public static string Encode64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// BitConverter writes bytes as "A1-B2-…", so the dashes are removed and the letters
        /// lowered; the 20-byte digest becomes 40 hex characters.
        /// </summary>
        public static string sha1(string text)
        {
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
        }

        // The text is encrypted with AES under a key drawn from the pass phrase and a random salt;
        // the salt goes in front of the result.
        public static string Encrypt(string text, string passPhrase)
        {
            byte[] salt = new byte[SaltLength];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            byte[] plain = Encoding.UTF8.GetBytes(text);
            using (ICryptoTransform encryptor = CreateAes(passPhrase, salt).CreateEncryptor())
                return Convert.ToBase64String(salt.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
        }

        /// <summary>
        /// Takes the first SaltLength bytes as the salt, so CreateAes rebuilds the key and IV that
        /// Encrypt used, then decrypts only the bytes after the salt.
        /// </summary>
        public static string Decrypt(string text, string passPhrase)
        {
            byte[] data = Convert.FromBase64String(text);
            using (ICryptoTransform decryptor = CreateAes(passPhrase, data.Take(SaltLength).ToArray()).CreateDecryptor())
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, SaltLength, data.Length - SaltLength));
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            // PBKDF2 with 1000 iterations. Key and IV come from one byte stream: the first 32
            // bytes are the AES-256 key, the next 16 the IV, so this order must match on both
            // sides. The caller owns the returned Aes.
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passPhrase, salt, 1000))
            {
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
            }
            return aes;
        }
    }
}
