/*
 * Keeps key/value editor settings as child elements of an EditorSettings XML root, stored
 * DES-encrypted and Base64-encoded in a file in the current working directory. The single instance
 * is created on first access to Instance, which loads the file. Every Set call turns its value
 * into text, updates or adds the element and rewrites the whole file. Get calls read only the
 * in-memory document and fall back to a default when the key is missing or does not parse. A file
 * that cannot be read, decrypted or parsed is replaced in memory by an empty root.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;


/// <summary>
/// Persists editor preferences in a DES-encrypted XML settings file in the current working directory.
///
/// Usage:
///    lanroLia_PersistentEditorPrefs.Instance.SetBool( "lanroLiaEditorVar", true);
///
/// </summary>


public class lanroLia_PersistentEditorPrefs
{
    XDocument license;

    private static lanroLia_PersistentEditorPrefs instance;
    /// <summary>
    /// Private, so the only way to get an instance is the lazily created one behind Instance.
    /// </summary>
    private lanroLia_PersistentEditorPrefs()
    {
        LoadDocument();
    }

    public static lanroLia_PersistentEditorPrefs Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new lanroLia_PersistentEditorPrefs();
            }
            return instance;
        }
    }

    /// <summary>
    /// Encrypts and writes the whole document on each call, so every setter costs a full file
    /// rewrite.
    /// </summary>
    void SaveDocument()
    {
        string text = license.ToStringWithXmlDeclaration();
        String cryptoText = EncryptDES(text, "CHANGEME");
        File.WriteAllText( Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings", cryptoText );
    }

    /// <summary>
    /// Removes only the file and leaves the loaded document in memory, unlike ResetLicense, so the
    /// next Set call writes the old keys back to disk.
    /// </summary>
    public static void delFile()
    {
        File.Delete( Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings" );
    }

    void LoadDocument()
    {
        Debug.Log( "Load: " + Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings" );
        if( File.Exists( Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings" ) )
        {
            try
            {
                String cryptoText = File.ReadAllText( Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings" );
                string text = DecryptDES(cryptoText, "");

                license = null;
                license = XDocument.Parse( text );
            }
            catch( Exception )
            {
                license = new XDocument();
                license.Add( new XElement( "EditorSettings") );
            }
        }
        else
        {
            license = new XDocument();
            license.Add( new XElement( "EditorSettings") );
        }

    }

    /// <summary>
    /// The key becomes the element's tag, so it must be a valid XML name. Only the first element
    /// with that name is updated.
    /// </summary>
    void setKeyValue( String key, String value )
    {
        if( license.Root.Element( key ) != null )
        {
            license.Root.Element( key ).Value = value;
        }
        else
        {
            license.Root.Add( new XElement( key, value ) );
        }

        SaveDocument();
    }

    /// <summary>
    /// Nothing is written here; the file is created again on the next Set call.
    /// </summary>
    public void ResetLicense()
    {
        // just delete the Config and start with an empty document
        File.Delete( Directory.GetCurrentDirectory() + "/lanroLiaEditor.Settings" );
        license = new XDocument();
        license.Add( new XElement( "EditorSettings") );
    }

    string getKeyValue( string key )
    {
        XElement element = license.Root.Element( key );
        if( element != null )
        {
            return element.Value;
        }

        return null;
    }

    public void SetString( string key, string value )
    {
        setKeyValue( key, value );
    }

    public void SetInt( string key, int value )
    {
        setKeyValue( key, value.ToString() );
    }

    public void SetFloat( string key, float value )
    {
        // float.ToString here and float.TryParse in GetFloat both use the current culture, so a
        // value reads back correctly only while the culture stays the same.
        setKeyValue( key, value.ToString() );
    }

    public void SetBool( string key, bool value )
    {
        setKeyValue( key, value.ToString() );
    }

    public string GetString( string key, string defaultValue = "" )
    {
        var val = getKeyValue( key );
        if( val == null )
        {
            val = defaultValue;
        }
        return val;
    }

    public int GetInt( string key, int defaultValue = 0 )
    {
        var val = getKeyValue( key );
        int parsedVal;
        // A missing key and text that fails to parse both give the default; a stored "abc" read
        // with GetInt returns 0.
        if( val == null || !int.TryParse( val, out parsedVal ))
        {
            parsedVal = defaultValue;
        }
        return parsedVal;
    }

    public float GetFloat( string key, float defaultValue = 0 )
    {
        var val = getKeyValue( key );
        float parsedVal;
        if( val == null || !float.TryParse( val, out parsedVal ))
        {
            parsedVal = defaultValue;
        }
        return parsedVal;
    }

    public bool GetBool( string key, bool defaultValue = false )
    {
        var val = getKeyValue( key );
        bool parsedVal;
        if( val == null || !bool.TryParse( val, out parsedVal ))
        {
            parsedVal = defaultValue;
        }
        return parsedVal;
    }

    /// <summary>
    /// Uses the vector string's ASCII bytes as both the DES key and the IV, and returns the
    /// ciphertext as Base64 text.
    /// </summary>
    private string EncryptDES(string originalString, string vector)
    {
       Byte[] vectorBytes = Encoding.ASCII.GetBytes(vector);

       if (String.IsNullOrEmpty(originalString))
       {
           throw new ArgumentNullException("The string which needs to be encrypted can not be null.");
       }
       DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
       MemoryStream memoryStream = new MemoryStream();
       CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(vectorBytes, vectorBytes), CryptoStreamMode.Write);
       StreamWriter writer = new StreamWriter(cryptoStream);
       writer.Write(originalString);
       // The writer is flushed before FlushFinalBlock so every buffered character reaches the
       // crypto stream before the padded last block is written.
       writer.Flush();
       cryptoStream.FlushFinalBlock();
       writer.Flush();
       // GetBuffer can return more bytes than were written, so only the first Length bytes are
       // encoded.
       return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
     }

    /// <summary>
    /// Reverses EncryptDES: decodes the Base64, decrypts with the vector bytes as key and IV, and
    /// reads the result as text. Exceptions thrown here are caught by LoadDocument.
    /// </summary>
    private string DecryptDES(string cryptedString, string vector)
    {
       Byte[] vectorBytes = Encoding.ASCII.GetBytes(vector);

       if (String.IsNullOrEmpty(cryptedString))
       {
           throw new ArgumentNullException("The string which needs to be decrypted can not be null.");
       }
       DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
       MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
       CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(vectorBytes, vectorBytes), CryptoStreamMode.Read);
       StreamReader reader = new StreamReader(cryptoStream);
       return reader.ReadToEnd();
    }
}
