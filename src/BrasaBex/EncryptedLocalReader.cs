using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BrasaBex
{
    /// <summary>
    /// Reads lines of text back from a file written by EncryptedLocalWriter with the same key and
    /// IV. Opening a missing file throws FileNotFoundException.
    /// </summary>
    public class EncryptedLocalReader
    {
        private StreamReader m_reader;

        public EncryptedLocalReader(string path, string key, byte[] iv)
        {
            ICryptoTransform decryptor = Aes.Create().CreateDecryptor(SHA256.HashData(Encoding.UTF8.GetBytes(key)), iv);
            this.m_reader = new StreamReader(new CryptoStream(new FileStream(path, FileMode.Open), decryptor, CryptoStreamMode.Read));
        }

        /// <summary>
        /// Returns null at the end of the file.
        /// </summary>
        public string ReadLine()
        {
            return this.m_reader.ReadLine();
        }

        public void Close()
        {
            this.m_reader.Close();
        }
    }
}
