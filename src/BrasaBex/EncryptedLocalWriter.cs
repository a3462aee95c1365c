using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BrasaBex
{
    /// <summary>
    /// Writes lines of text to a new file, encrypted with AES under a key made from the key string
    /// by SHA-256. An existing file is replaced.
    /// </summary>
    public class EncryptedLocalWriter
    {
        private StreamWriter m_writer;

        public EncryptedLocalWriter(string path, string key, byte[] iv)
        {
            ICryptoTransform encryptor = Aes.Create().CreateEncryptor(SHA256.HashData(Encoding.UTF8.GetBytes(key)), iv);
            this.m_writer = new StreamWriter(new CryptoStream(new FileStream(path, FileMode.Create), encryptor, CryptoStreamMode.Write));
        }

        public void WriteLine(string line)
        {
            this.m_writer.WriteLine(line);
        }

        /// <summary>
        /// Writes the last encrypted block and closes the file.
        /// </summary>
        public void Close()
        {
            this.m_writer.Close();
        }
    }
}
