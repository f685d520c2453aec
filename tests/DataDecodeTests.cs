/*
 * Checks that each DataDecode encoding decodes back to a string mixing Chinese and ASCII text, and
 * that the proxy token is AES-ECB with PKCS7 padding over a salted hash followed by the device
 * identifier. The token check decrypts it with the private key field read by reflection. A last
 * test confirms that GZipCompressString gives Base64 of a gzip stream that SharpZipLib inflates
 * back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using PriveTec;
using UnityEngine;
using Xunit;

public class DataDecodeTests
{
    /// <summary>
    /// Multi-byte UTF-8 characters next to ASCII expose any mix-up between byte counts and
    /// character counts.
    /// </summary>
    const string Text = "{\"ServerList\":[\"厨房 kitchen\"]}";

    [Fact]
    public void EachEncryptionHasItsDecryption()
    {
        Assert.Equal(Text, DataDecode.Decrypt(DataDecode.Encrypt(Text)));
        Assert.Equal(Text, DataDecode.DecryptLuaString(DataDecode.EncryptLuaString(Text)));
        // DecryptLuaBuffer takes the UTF-8 bytes of an EncryptLuaString result and returns the
        // plain text as UTF-8 bytes.
        Assert.Equal(Encoding.UTF8.GetBytes(Text), DataDecode.DecryptLuaBuffer(Encoding.UTF8.GetBytes(DataDecode.EncryptLuaString(Text))));
        Assert.Equal(Text, DataDecode.DecryptLuaProto(DataDecode.EncryptLuaProto(Text)));
        string dns = DataDecode.EncryptDNS("gate.game.example", "8bytekey");
        // The DNS cipher is lowercase hex in whole groups of 16 digits, which is 8 bytes per
        // group.
        Assert.Matches("^([0-9a-f]{16})+$", dns);
        Assert.Equal("gate.game.example", DataDecode.DecryptDNS(dns, "8bytekey"));
        // The string and proto encodings give different output for the same text.
        Assert.NotEqual(DataDecode.EncryptLuaString(Text), DataDecode.EncryptLuaProto(Text));
        // A bad input to Decrypt comes back as it was.
        Assert.Equal("not base64!", DataDecode.Decrypt("not base64!"));
    }

    [Fact]
    public void ProxyTokenIsTheSaltedHashAndDeviceEncrypted()
    {
        using (new Harness())
        {
            DPlusManager dplus = new GameObject("DPlusManager").AddComponent<DPlusManager>();
            string token = DataDecode.EncryptForProxyAPI();
            byte[] cipher = new byte[token.Length / 2];
            // Each pair of hex digits becomes one byte, so a 64-digit token yields 32 bytes of
            // cipher.
            for (int i = 0; i < cipher.Length; i++) cipher[i] = Convert.ToByte(token.Substring(i * 2, 2), 16);
            string key = (string)typeof(DataDecode).GetField("KeyValue_Proto", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            RijndaelManaged aes = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(key), Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
            string plain = Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
            // StrToMD5 is an instance method, which is why a manager is created above.
            Assert.Equal(dplus.StrToMD5("YOUR_PROXY_SALT") + SystemInfo.deviceUniqueIdentifier, plain);
        }
    }

    [Fact]
    public void GZipCompressStringInflatesBack()
    {
        string zipped = DataDecode.GZipCompressString(Text);
        // Base64 is decoded first, then the gzip stream is read as UTF-8.
        using (StreamReader reader = new StreamReader(new GZipInputStream(new MemoryStream(Convert.FromBase64String(zipped))), Encoding.UTF8))
        {
            Assert.Equal(Text, reader.ReadToEnd());
        }
    }
}
