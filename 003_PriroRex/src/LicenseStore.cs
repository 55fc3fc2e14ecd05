/*
 * Keeps key/value pairs as child elements under a licenseDocument root and stores them as a
 * DES-encrypted, Base64-encoded file named lanrolia.slf in the scene manager's data folder. A
 * singleton is created on first access and loads the file then. If the file is missing or cannot
 * be read, decoded, decrypted or parsed, it starts from an empty root instead. Every Set call
 * updates or adds one element and then rewrites the whole file. Get calls only read the in-memory
 * document and fall back to the caller's default. ResetLicense deletes the file and clears memory,
 * and nothing is written again until the next Set.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

public class LicenseStore
{
    /// <summary>
    /// In-memory document that all Get and Set calls work on. The file is read into it only at
    /// construction or when LoadDocument is called again.
    /// </summary>
    private XDocument license;
    static private LicenseStore instance;
    private LicenseStore()
    {
        LoadDocument();
    }

    /// <summary>
    /// The store is created on first access, so the file is read at that moment rather than at
    /// program start.
    /// </summary>
    public static LicenseStore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LicenseStore();
            }

            return instance;
        }
    }
    /// <summary>
    /// Serializes the full document with its declaration, encrypts it with the same 8-character
    /// value as key and IV, and overwrites the file.
    /// </summary>
    private void SaveDocument()
    {
        string xml = license.ToStringWithXmlDeclaration();
        string encryptedXml = EncryptDES(xml, "ofJyDzcp");

        System.IO.File.WriteAllText(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf", encryptedXml, System.Text.Encoding.UTF8);
    }
    /// <summary>
    /// Deletes only the file. The in-memory document is kept, so the next Set call writes all of
    /// its values back to disk.
    /// </summary>
    public static void delFile()
    {
        System.IO.File.Delete(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf");
    }
    public bool LicenseFileExists()
    {
        return System.IO.File.Exists(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf");
    }

    /// <summary>
    /// Replaces the in-memory document from disk. Any exception while reading, Base64-decoding,
    /// decrypting or parsing is caught, and an empty licenseDocument root takes its place. The file
    /// itself is left as it is until the next Set overwrites it.
    /// </summary>
    public void LoadDocument()
    {
        if (System.IO.File.Exists(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf"))
        {
            try
            {
                string encryptedXml = System.IO.File.ReadAllText(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf", System.Text.Encoding.UTF8);
                string xml = DecryptDES(encryptedXml, "ofJyDzcp");
                // This log line runs before parsing, so it appears even when XDocument.Parse then
                // fails and the empty document is used.
                Debug.Log("ld: document loaded");
                license = null;
                license = XDocument.Parse(xml);
            }
            catch (System.Exception e)
            {
                license = new XDocument();
                license.Add(new XElement("licenseDocument"));
            }
        }
        else
        {
            license = new XDocument();
            license.Add(new XElement("licenseDocument"));
            Debug.Log("ld: new document");
        }
    }
    /// <summary>
    /// Works on the first child with this name: its value is replaced, or a new element is
    /// appended. Each call then costs a full encrypt-and-write. For example, SetInt("count", 3) on
    /// an empty store adds &lt;count&gt;3&lt;/count&gt; and saves. The key must be a valid XML
    /// name, or the XName conversion throws.
    /// </summary>
    private void setKeyValue(string key, string value)
    {
        if (license.Root.Element(key) != null)
        {
            license.Root.Element(key).Value = value;
        }
        else
        {
            license.Root.Add(new XElement(key, value));
        }
        SaveDocument();
    }
    /// <summary>
    /// Unlike delFile, this also empties the in-memory document, so stored values are gone even
    /// before the next save.
    /// </summary>
    public void ResetLicense()
    {
        if (System.IO.File.Exists(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf"))
        {
            System.IO.File.Delete(lanroLia_SceneManager.DataFilePath + "/lanrolia.slf");
        }

        license = new XDocument();
        license.Add(new XElement("licenseDocument"));
    }
    /// <summary>
    /// Returns null for a missing key, and the typed getters treat null as "use the default".
    /// </summary>
    private string getKeyValue(string key)
    {
        XElement element = license.Root.Element(key);
        if (element != null)
        {
            return element.Value;
        }
        else
        {
            return null;
        }
    }
    public void SetString(string key, string value)
    {
        setKeyValue(key, value);
    }
    public void SetInt(string key, int value)
    {
        setKeyValue(key, value.ToString());
    }
    public void SetFloat(string key, float value)
    {
        // Uses the current culture's number format, and GetFloat parses with the current culture
        // too. Values written under a comma-decimal culture may not parse under another one and
        // then yield the default.
        setKeyValue(key, value.ToString());
    }
    public string GetString(string key, string defaultValue)
    {
        string value = getKeyValue(key);

        if (value == null)
        {
            value = defaultValue;
        }
        return value;
    }
    public int GetInt(string key, int defaultValue)
    {
        int value;
        // TryParse returns false for null, so a missing key and a non-numeric value such as "12a"
        // both give defaultValue.
        if (!Int32.TryParse(getKeyValue(key), out value))
        {
            value = defaultValue;
        }
        return value;
    }
    public float GetFloat(string key, float defaultValue)
    {
        float value;
        if (!float.TryParse(getKeyValue(key), out value))
        {
            value = defaultValue;
        }
        return value;
    }

    /// <summary>
    /// DES needs an 8-byte key and IV, so vector must be exactly 8 ASCII characters. It serves as
    /// both. Null or empty input throws ArgumentNullException.
    /// </summary>
    private string EncryptDES(string originalString, string vector)
    {
        byte[] IV = Encoding.ASCII.GetBytes(vector);
        if (String.IsNullOrEmpty(originalString))
        {
            throw new ArgumentNullException
                   ("The string which needs to be encrypted can not be null.");
        }
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream,
            cryptoProvider.CreateEncryptor(IV, IV), CryptoStreamMode.Write);
        // StreamWriter encodes the text as UTF-8 without a byte-order mark by default, and
        // StreamReader in DecryptDES reads it back the same way.
        StreamWriter writer = new StreamWriter(cryptoStream);
        writer.Write(originalString);
        // The writer must be flushed before FlushFinalBlock so that all buffered characters reach
        // the cipher before the final block is padded. Otherwise the tail of the text would be
        // missing from the output.
        writer.Flush();
        cryptoStream.FlushFinalBlock();
        writer.Flush();
        // GetBuffer can return spare capacity past the written bytes, so only Length bytes are
        // Base64-encoded.
        return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }

    /// <summary>
    /// The method DecryptDES decrypts the provided string.
    /// </summary>
    /// <param name="cryptedString" type="string">
    /// <para>
    /// Encrypted string which needs to be decrypted.
    /// </para>
    /// </param>
    /// <returns>
    /// returns the decrypted string
    /// </returns>
    /// <exception cref="System.ArgumentNullException">
    ///  The exception is thrown if the encrypted string is null or empty.
    /// </exception>
    private string DecryptDES(string cryptedString, string vector)
    {
        // Reverses EncryptDES with the same vector as key and IV. Bad Base64 throws
        // FormatException, and a wrong key or altered data usually throws CryptographicException
        // on padding. LoadDocument catches both.
        byte[] IV = Encoding.ASCII.GetBytes(vector);

        if (String.IsNullOrEmpty(cryptedString))
        {
            throw new ArgumentNullException
               ("The string which needs to be decrypted can not be null.");
        }
        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream memoryStream = new MemoryStream
                (Convert.FromBase64String(cryptedString));
        CryptoStream cryptoStream = new CryptoStream(memoryStream,
            cryptoProvider.CreateDecryptor(IV, IV), CryptoStreamMode.Read);
        StreamReader reader = new StreamReader(cryptoStream);
        return reader.ReadToEnd();
    }
}
/// <summary>
/// Saving through a StringWriter includes the XML declaration, which XDocument.ToString leaves out.
/// Because StringWriter reports UTF-16, the declaration names utf-16. XDocument.Parse on a string
/// ignores that, so loading is unaffected.
/// </summary>
public static class XDocumentExtensions
{
    public static string ToStringWithXmlDeclaration(this XDocument doc)
    {
        var sb = new StringBuilder();
        using (TextWriter tw = new StringWriter(sb))
        {
            doc.Save(tw);
        }
        return sb.ToString();
    }
}
