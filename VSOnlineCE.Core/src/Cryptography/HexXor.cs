/*
 * Masks text by XOR-ing its ASCII bytes with a repeating ASCII key and returns the result as
 * uppercase hex, two digits per byte. The one-argument Encrypt uses the built-in Key, converted
 * once and cached in _keyData. The two-argument overload converts the given key on every call.
 */
using System;
using System.Text;

namespace VSOnlineCE.Core.Cryptography
{
    public sealed class HexXor
    {
        private const string VeriAgeProductName = "VeriAge Wizz Mobile";
        private const string Key = "YOUR_XOR_KEY";

        private byte[] _keyData;

        public string Encrypt(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (_keyData == null)
            {
                _keyData = ToKeyData(Key);
            }
            return Encrypt(text, _keyData);
        }

        public string Encrypt(string text, string key)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            var keyData = ToKeyData(key);
            return Encrypt(text, keyData);
        }

        private string Encrypt(string text, byte[] keyData)
        {            
	        var data = ToBytes(text);

            // index walks the key and wraps to 0, so a 5-byte text with a 3-byte key uses key
            // bytes 0, 1, 2, 0, 1.
            int index = 0;
            var sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                if (index >= keyData.Length)
                {
                    index = 0;
                }
                data[i] ^= keyData[index];
                // Each masked byte becomes two hex digits; for example, 0x41 XOR 0x20 gives 0x61,
                // written "61".
                sb.AppendFormat(data[i].ToString("X2"));
                index++;
            }
            return sb.ToString();
        }

        private byte[] ToKeyData(string key)
        {
            return ToBytes(key);
        }

        private byte[] ToBytes(string str)
        {
            // Encoding.ASCII turns characters outside ASCII into '?' before they are masked.
            return Encoding.ASCII.GetBytes(str);
        }
    }
}
