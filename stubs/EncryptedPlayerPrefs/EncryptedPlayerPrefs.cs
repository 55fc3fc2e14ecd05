// Stand-in for EncryptedPlayerPrefs: values kept in the engine's PlayerPrefs, encrypted. The stored
// key is a hash of the key; the stored value is AES-256 (CBC, a new random IV each time) of the
// value with its type, plus an HMAC-SHA256 over IV and ciphertext. A value that was changed outside
// (or stored with another type) reads as the default.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    private const string Passphrase = "EncryptedPlayerPrefs/stand-in/7c1f4e2a9b";
    private static readonly byte[] Salt = Encoding.ASCII.GetBytes("EPP-salt-2f8d61");
    private static byte[] encryptionKey;
    private static byte[] macKey;

    private static void Keys()
    {
        if (encryptionKey != null) return;
        using (var derive = new Rfc2898DeriveBytes(Passphrase, Salt, 10000))
        {
            byte[] material = derive.GetBytes(64);
            encryptionKey = new byte[32];
            macKey = new byte[32];
            Buffer.BlockCopy(material, 0, encryptionKey, 0, 32);
            Buffer.BlockCopy(material, 32, macKey, 0, 32);
        }
    }

    private static string StoredKey(string key)
    {
        Keys();
        using (var hmac = new HMACSHA256(macKey))
        {
            byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes("key:" + key));
            return "epp_" + BitConverter.ToString(hash, 0, 16).Replace("-", "").ToLowerInvariant();
        }
    }

    private static string Encrypt(string plain)
    {
        Keys();
        using (var aes = Aes.Create())
        {
            aes.Key = encryptionKey;
            aes.GenerateIV();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            byte[] data = Encoding.UTF8.GetBytes(plain);
            byte[] cipher;
            using (var enc = aes.CreateEncryptor()) cipher = enc.TransformFinalBlock(data, 0, data.Length);
            var ms = new MemoryStream();
            ms.Write(aes.IV, 0, aes.IV.Length);
            ms.Write(cipher, 0, cipher.Length);
            byte[] body = ms.ToArray();
            byte[] mac;
            using (var hmac = new HMACSHA256(macKey)) mac = hmac.ComputeHash(body);
            ms.Write(mac, 0, mac.Length);
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    /// <summary>The plain text, or null when the stored value is not one of ours.</summary>
    private static string Decrypt(string stored)
    {
        Keys();
        try
        {
            byte[] all = Convert.FromBase64String(stored);
            if (all.Length < 16 + 16 + 32) return null;
            int bodyLength = all.Length - 32;
            byte[] mac;
            using (var hmac = new HMACSHA256(macKey)) mac = hmac.ComputeHash(all, 0, bodyLength);
            int diff = 0;
            for (int i = 0; i < 32; i++) diff |= mac[i] ^ all[bodyLength + i];
            if (diff != 0) return null;
            using (var aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                var iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, bodyLength - 16));
            }
        }
        catch (FormatException)
        {
            return null;
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    private static string Read(string key, char type)
    {
        string stored = PlayerPrefs.GetString(StoredKey(key), null);
        if (stored == null) return null;
        string plain = Decrypt(stored);
        return plain != null && plain.Length > 0 && plain[0] == type ? plain.Substring(1) : null;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(StoredKey(key), Encrypt("s" + (value ?? "")));
    }

    public static string GetString(string key, string defaultValue)
    {
        return Read(key, 's') ?? defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(StoredKey(key), Encrypt("i" + value.ToString(CultureInfo.InvariantCulture)));
    }

    public static int GetInt(string key, int defaultValue)
    {
        int result;
        string v = Read(key, 'i');
        return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }
}
