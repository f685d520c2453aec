/*
 * Groups string and buffer encryption helpers built on the .NET crypto classes. Encrypt and
 * Decrypt use DES with the settable KeyValue and the Keys array as IV, exchanging Base64 text. The
 * Lua and Proto pairs use Rijndael in CBC mode with their own keys and a fixed IV, also as Base64.
 * The DNS pair uses DES in ECB mode with a caller-supplied key and exchanges lowercase hex. Each
 * decrypt method reverses its matching encrypt method only when both use the same key, mode and
 * IV.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace PriveTec{
    public static class DataDecode{
        private static String KeyValue = "YOUR_KEY";
        private static byte[] Keys = new byte[8] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};

        private static String KeyValue_Lua = "YOUR-32-CHARACTER-LUA-KEY-HERE!!";
        private static String KeyValue_Proto = "YOUR-16-BYTE-KEY";
		
		/// <summary>
		/// Replaces the DES key for all later Encrypt and Decrypt calls; its UTF-8 form must be 8
		/// bytes for DES to accept it.
		/// </summary>
		public static void SetKeyValue(String key)
		{
			KeyValue = key;
		}

        public static String Encrypt(String toE)
        {
            try
            {
                // Plaintext is UTF-8 encoded and pushed through the encrypting CryptoStream.
                // FlushFinalBlock writes the last padded block before the buffer is read out as
                // Base64.
                var byKey = System.Text.Encoding.UTF8.GetBytes(KeyValue);
                var byIV = Keys;
                var byEnc = System.Text.Encoding.UTF8.GetBytes(toE);
             
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

                MemoryStream ms = new MemoryStream();
                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);
             
                cst.Write(byEnc, 0, byEnc.Length);
                cst.FlushFinalBlock();

                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                // Any failure, such as a key of the wrong length, is logged and the input is
                // returned unchanged, so callers get their plaintext back rather than an
                // exception.
                Debug.LogWarning("DataDecode: Encrypt - catch exception when do encrypt");
                return toE;
            }
        }
        
        public static String Decrypt(String toD)
        {
            try
            {
                var byKey = System.Text.Encoding.UTF8.GetBytes(KeyValue);
                var byIV = Keys;
                var byEnc = Convert.FromBase64String(toD);
			 
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Write);
			 
                cst.Write(byEnc, 0, byEnc.Length);
                cst.FlushFinalBlock();
			 
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch
            {
				// Bad Base64, a wrong key or broken padding all end here, and the caller receives
				// the still-encrypted input instead of an exception.
				Debug.LogWarning("DataDecode: Decrypt - catch exception when do decrypt");
                return toD;
            }
        }


        public static String EncryptLuaString(String srcStr)
        {
            // Rijndael accepts keys of 16, 24 or 32 bytes and, with its default 128-bit block, an
            // IV of exactly 16 bytes. Any other length throws here, since these methods have no
            // catch.
            byte[] key = Encoding.UTF8.GetBytes(KeyValue_Lua);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes("1234567890123456");

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] plainData = Encoding.UTF8.GetBytes(srcStr);
            // TransformFinalBlock encrypts the whole input in one call and adds PKCS7 padding, so
            // the output is the input length rounded up to the next multiple of 16: 20 bytes in
            // gives 32 out, and 16 in also gives 32.
            byte[] encryptedData = cTransform.TransformFinalBlock(plainData, 0, plainData.Length);

            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public static String DecryptLuaString(String encryptStr)
        {
            byte[] key = Encoding.UTF8.GetBytes(KeyValue_Lua);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes("1234567890123456");

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] encryptedData = Convert.FromBase64String(encryptStr);
            byte[] plainData = cTransform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            return Encoding.UTF8.GetString(plainData);
        }

        public static byte[] DecryptLuaBuffer(byte[] encryptBuffer)
        {
            // The buffer is treated as UTF-8 Base64 text, not raw ciphertext, and the decrypted
            // bytes are returned without being turned back into a string.
            String encryptStr = Encoding.UTF8.GetString(encryptBuffer);

            byte[] key = Encoding.UTF8.GetBytes(KeyValue_Lua);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes("1234567890123456");

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] encryptedData = Convert.FromBase64String(encryptStr);
            byte[] plainData = cTransform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            return plainData;
        }

        public static String EncryptLuaProto(String srcStr)
        {
            // Same scheme as the Lua methods but keyed with KeyValue_Proto, so data encrypted by
            // one pair cannot be read by the other.
            byte[] key = Encoding.UTF8.GetBytes(KeyValue_Proto);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes("1234567890123456");

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] plainData = Encoding.UTF8.GetBytes(srcStr);
            byte[] encryptedData = cTransform.TransformFinalBlock(plainData, 0, plainData.Length);

            return Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        public static String DecryptLuaProto(String encryptStr)
        {
            byte[] key = Encoding.UTF8.GetBytes(KeyValue_Proto);

            RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = System.Security.Cryptography.CipherMode.CBC;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            rDel.IV = Encoding.UTF8.GetBytes("1234567890123456");

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] encryptedData = Convert.FromBase64String(encryptStr);
            byte[] plainData = cTransform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            return Encoding.UTF8.GetString(plainData);
        }

        public static String EncryptDNS(String str,String key)
        {
            String encstr = string.Empty;
            // The caller's key must encode to 8 UTF-8 bytes; ECB mode needs no IV.
            byte[] Key = Encoding.UTF8.GetBytes(key);

            var DES = new DESCryptoServiceProvider();
            DES.Key = Key;
            DES.Mode = System.Security.Cryptography.CipherMode.ECB;
            DES.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            
            ICryptoTransform cTransform = DES.CreateEncryptor();

            byte[] plainData = Encoding.UTF8.GetBytes(str);
            byte[] encryptedData = cTransform.TransformFinalBlock(plainData, 0, plainData.Length);

            // Each byte becomes two lowercase hex digits, so 0x0A gives "0a" and the string is
            // twice the ciphertext length.
            for (int i = 0; i < encryptedData.Length; i++)
            {
                encstr += encryptedData[i].ToString("x2");
            }
            
            return encstr;
        }

        static private byte[] HexStringToBytes(String hexString)
        {
            // Spaces are removed first, then each pair of hex digits becomes one byte: "0a ff"
            // gives {0x0A, 0xFF}.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = System.Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }


        public static String DecryptDNS(String data, String key)
        {
            byte[] Key = Encoding.UTF8.GetBytes(key);

            var DES = new DESCryptoServiceProvider();
            DES.Key = Key;
            DES.Mode = System.Security.Cryptography.CipherMode.ECB;
            DES.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            ICryptoTransform cTransform = DES.CreateDecryptor();

            // The hex text from EncryptDNS is turned back into bytes before decryption; exceptions
            // from bad hex or a wrong key reach the caller.
            byte[] cipheredData = HexStringToBytes(data);
            byte[] plainData = cTransform.TransformFinalBlock(cipheredData, 0, cipheredData.Length);

            return Encoding.UTF8.GetString(plainData);
        }

        public static String EncryptForProxyAPI()
        {
            // The plaintext is the StrToMD5 result for a fixed salt followed by the device
            // identifier, both taken from DPlusManager.Instance.
            var token = DPlusManager.Instance.StrToMD5("YOUR_PROXY_SALT");

            token += DPlusManager.Instance.GetDeviceIdentifier();

            String encstr = string.Empty;
            byte[] Key = Encoding.UTF8.GetBytes(KeyValue_Proto);

            var aes = new RijndaelManaged();
            aes.Key = Key;
            // Unlike the Lua and Proto methods, this uses ECB with no IV, and the result is hex
            // rather than Base64.
            aes.Mode = System.Security.Cryptography.CipherMode.ECB;
            aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            ICryptoTransform cTransform = aes.CreateEncryptor();

            byte[] plainData = Encoding.UTF8.GetBytes(token);
            byte[] encryptedData = cTransform.TransformFinalBlock(plainData, 0, plainData.Length);

            for (int i = 0; i < encryptedData.Length; i++)
            {
                encstr += encryptedData[i].ToString("x2");
            }


            return encstr;
        }

        public static String GZipCompressString(String str)
        {
            // Delegates directly to ZipHelper; no encryption is applied.
            return ZipHelper.GZipCompressString(str);
        }
    }
}
