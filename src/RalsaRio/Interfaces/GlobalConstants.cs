using System;

namespace RalsaRio.Interfaces
{
    /// <summary>
    /// Constants shared by the services.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Key and IV of DESEncrypt and DESDecrypt: DES takes exactly 8 ASCII characters.
        /// </summary>
        public const string GenerateKey = "Rs4@kQ7m";

        /// <summary>
        /// Key string of the one-argument EncryptString, DecryptString, EncryptFile and DecryptFile.
        /// </summary>
        public const string shuyuguid = "97ef74f3-9dbd-4b82-98c0-055a7d480d28";

        /// <summary>
        /// The application's base directory, under which WriteLog writes logs\yyyyMMdd.log.
        /// </summary>
        public static readonly string BasePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
    }
}
