namespace TELSANIA
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using SimpleJSON;

    ///<summary>
    /// The portal protocol's encoding: AES with a key made from the device key and the time of the message.
    ///</summary>
    public static class Encryption
    {
        public static JSONClass encrypt(string text)
        {
            string tim = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            using (Aes aes = CreateAes(tim))
            {
                JSONClass data = new JSONClass();
                data["tim"] = tim;
                data["p"] = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV));
                return data;
            }
        }

        public static string decrypt(string tim, string p)
        {
            using (Aes aes = CreateAes(tim))
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(p), aes.IV));
            }
        }

        private static Aes CreateAes(string tim)
        {
            Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(VB_Controller.deviceUniqueIdentifierEncryption + tim));
            aes.IV = MD5.HashData(Encoding.UTF8.GetBytes(tim + VB_Controller.deviceUniqueIdentifierEncryption));
            return aes;
        }
    }
}
