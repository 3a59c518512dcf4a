/*
 * Turns UTF-8 text into AES ciphertext and back with one key and IV fixed for all instances, so
 * bytes from the encrypt method are read by the decrypt method.
 */
using System.Security.Cryptography;
using System.Text;

namespace LocalTool.Tools
{
    /// <summary>
    /// AES-256-CBC 加密，PKCS7 填充，使用程序固定的密钥和 IV：用户文件和工程文件的格式。文本为 UTF-8。
    /// </summary>
    public class AESSystem
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("SafConfig.UserAndProjectFile.Key");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("SafConfig.AES.IV");

        public byte[] EncryptStringToBytes_Aes(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                // Aes.Create defaults to CBC with PKCS7 padding, so the output grows to the next
                // 16-byte multiple: 5 bytes give 16, and exactly 16 give 32.
                return encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
        }

        public string DecryptStringFromBytes_Aes(byte[] cipherText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length));
            }
        }
    }
}
