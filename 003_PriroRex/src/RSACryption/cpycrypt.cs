using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RSACryption
{
    public class cpycrypt
    {
        #region encrypt/decrypt methods


        /// <summary>
        /// Encrypt a string using a Base64 string representing a RSA public key
        /// </summary>
        public static byte[] Encrypt(string data, String publicKey, bool keyIsPEM)
        {
            byte[] dataBytes = Encoding.Default.GetBytes(data);
            RSAParameters RSAPublicKey = GenereateRsaParametersFromKeyString(publicKey, keyIsPEM, true);
            return Encrypt(dataBytes, RSAPublicKey);
        }

        /// <summary>
        /// Encrypt a byte array using a Base64 string representing a RSA public key
        /// </summary>
        public static byte[] Encrypt(byte[] data, RSAParameters publicKey)
        {

            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.ImportParameters(publicKey);
            byte[] encryptedData = RSA.Encrypt(data, true);
            return encryptedData;
        }

        /// <summary>
        /// Decrypt a byte array into a byte array using a Base64 string representing a RSA key
        /// </summary>
        public static byte[] Decrypt(string base64DAta, String privateKey, bool keyIsPEM)
        {
            byte[] data = Convert.FromBase64String(base64DAta);
            return Decrypt(data, privateKey, keyIsPEM);
        }
        /// <summary>
        /// Decrypt a byte array into a byte array using a Base64 string representing a RSA key
        /// </summary>
        public static byte[] Decrypt(byte[] data, String privateKey, bool keyIsPEM)
        {
            RSAParameters RSAPublicKey = GenereateRsaParametersFromKeyString(privateKey, keyIsPEM, true);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.ImportParameters(RSAPublicKey);
            byte[] encryptedData = RSA.Decrypt(data, true);
            return encryptedData;
        }


        #endregion

        #region signature methdos

        /// <summary>
        /// Sign a string using a Base64 string representing a RSA private key using sha1 for hash generation
        /// </summary>
        public static byte[] Sign(string data, String privateKey, bool keyIsPEM)
        {
            byte[] dataBytes = Encoding.Default.GetBytes(data);
            RSAParameters RSAPublicKey = GenereateRsaParametersFromKeyString(privateKey, keyIsPEM,true);
            return Sign(dataBytes, RSAPublicKey);
        }

        /// <summary>
        /// Sign a byte array using a Base64 string representing a RSA private key using sha1 for hash generation
        /// </summary>
        public static byte[] Sign(byte[] data, RSAParameters privateKey)
        {
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.ImportParameters(privateKey);
            byte[] signedData = RSA.SignData(data, new SHA1CryptoServiceProvider());
            return signedData;
        }

        /// <summary>
        /// Verify a string with a signature against a Base64 string representing a RSA public key
        /// </summary>
        public static bool Verify(string originalData, string signedDataBase64, String publicKey, bool keyIsPEM)
        {
            byte[] originaldataBytes = Encoding.Default.GetBytes(originalData);
            byte[] SignedData = Convert.FromBase64String(signedDataBase64);
            RSAParameters RSAPublicKey =GenereateRsaParametersFromKeyString(publicKey, keyIsPEM, false);
            return Verify(originaldataBytes, SignedData, RSAPublicKey);
        }
        #endregion

        #region helper methods

        /// <summary>
        /// Generate RSAParameters from a string
        /// </summary>
        private static RSAParameters GenereateRsaParametersFromKeyString(String publicKey, bool keyIsPEM, bool isPrivateKey)
       {
            RSAParameters RSAPublicKey;
            if (keyIsPEM)
            {
                RSAPublicKey = GetRSAParametersFromPEMString(publicKey, isPrivateKey);
            }
            else
            {
                RSA rsa = RSA.Create();
                rsa.FromXmlString(publicKey);
                RSAPublicKey = rsa.ExportParameters(false);
            }
            return RSAPublicKey;
        }
        /// <summary>
        /// Use Bouncy castle from
        /// https://stackoverflow.com/questions/22153508/asn-1-encoded-message-on-rsa-key/22154373#22154373
        /// </summary>
        private static RSAParameters GetRSAParametersFromPEMString(string publicKey, bool isPrivateKey)
        {
            RSAParameters ret;
            using (MemoryStream ms = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(ms))
            {
                sw.Write(publicKey);
                sw.Flush();
                ms.Position = 0;

                PemParser pp = new PemParser(isPrivateKey ? "PRIVATE KEY" : "PUBLIC KEY");

                Asn1Sequence seq = pp.ReadPemObject(ms);
                SubjectPublicKeyInfo info = SubjectPublicKeyInfo.GetInstance(seq);
                RsaKeyParameters par = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(info);

                RsaKeyParameters rsaPars = (RsaKeyParameters)par;
                ret = new RSAParameters();
                ret.Modulus = rsaPars.Modulus.ToByteArrayUnsigned();
                ret.Exponent = rsaPars.Exponent.ToByteArrayUnsigned();
            }
            return ret;
        }
        /// <summary>
        /// Verify a byte array  a signature against a RSAParameters object
        /// </summary>

        public static bool Verify(byte[] originaldata, byte[] signedData, RSAParameters publicKey)
        {
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.ImportParameters(publicKey);
            bool dataOK = RSA.VerifyData(originaldata, new SHA1CryptoServiceProvider(), signedData);
            return dataOK;
        }
        #endregion
    }
}
