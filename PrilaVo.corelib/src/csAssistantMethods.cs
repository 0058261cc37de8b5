using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace PrilaVo.corelib
{
    /// <summary>
    /// Helpers of the update program: the log, the separator of message fields and the message cipher.
    /// </summary>
    public static class csAssistantMethods
    {
        /// <summary>
        /// Separates the fields of a message, and stands for the spaces of a connection string
        /// passed as one argument.
        /// </summary>
        public const char separator = '|';

        // ключ и вектор инициализации шифра сообщений: родитель расшифровывает сообщения ими же
        private static readonly byte[] msgKey = Encoding.ASCII.GetBytes("PrilaVo.corelib.messages.key.256");
        private static readonly byte[] msgIV = Encoding.ASCII.GetBytes("PrilaVo.msg.IV16");

        /// <summary>
        /// Appends a dated line to Log.txt beside the running program.
        /// </summary>
        public static void LogWriter(string method, string message, string details)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + method + ": " + message + " " + details + Environment.NewLine);
        }

        /// <summary>
        /// Returns the message encrypted with AES under the class's key and IV, as Base64: the same
        /// message always gives the same text.
        /// </summary>
        public static string EncryptMsg(ref string msg)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(msgKey, msgIV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(msg);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
