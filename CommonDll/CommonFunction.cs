/*
 * Converts text to and from XOR-masked hex under a key, and derives a salted check code for a
 * record string; the two GameCtrol2 overloads share no state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonDll
{
    public static class CommonFunction
    {
        //校验码的盐
        private const string checkSalt = "RunnerServer";

        /// <summary>
        /// mode 0 用key编码text，mode 1 解码
        /// </summary>
        public static string GameCtrol2(int mode, string text, string key)
        {
            byte[] k = Encoding.UTF8.GetBytes(key);
            byte[] data = mode == 0 ? Encoding.UTF8.GetBytes(text) : Convert.FromHexString(text);
            for (int i = 0; i < data.Length; i++)
            {
                // The pad byte is the key byte plus the index, wrapped to a byte: key byte 0x41 at
                // i = 1 gives 0x42. Because XOR undoes itself, mode 1 reverses mode 0.
                data[i] ^= (byte)(k[i % k.Length] + i);
            }
            return mode == 0 ? Convert.ToHexString(data) : Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// 里程的校验码
        /// </summary>
        public static string GameCtrol2(ref string record)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(checkSalt + record));
            // Takes the first 8 hash bytes as 16 uppercase hex characters; record is only read.
            return Convert.ToHexString(hash, 0, 8);
        }
    }
}
