// Stand-in for BouncyCastle's PemParser (Org.BouncyCastle.X509.PemParser), which the package
// Portable.BouncyCastle 1.9.0 keeps internal: reads the first PEM block of the given type
// ("-----BEGIN <type>-----" or "-----BEGIN X509 <type>-----") from a stream and decodes its
// base64 body as an ASN.1 sequence. The rest of BouncyCastle is the package itself.
using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Asn1;

namespace Org.BouncyCastle.X509
{
    public class PemParser
    {
        private readonly string header1;
        private readonly string header2;
        private readonly string footer1;
        private readonly string footer2;

        public PemParser(string type)
        {
            header1 = "-----BEGIN " + type + "-----";
            header2 = "-----BEGIN X509 " + type + "-----";
            footer1 = "-----END " + type + "-----";
            footer2 = "-----END X509 " + type + "-----";
        }

        /// <summary>The sequence in the first block of the type; null when the stream has none.</summary>
        public Asn1Sequence ReadPemObject(Stream inStream)
        {
            string line;
            while ((line = ReadLine(inStream)) != null)
            {
                line = line.Trim();
                if (line != header1 && line != header2) continue;
                var body = new StringBuilder();
                while ((line = ReadLine(inStream)) != null)
                {
                    line = line.Trim();
                    if (line == footer1 || line == footer2)
                        return (Asn1Sequence)Asn1Object.FromByteArray(Convert.FromBase64String(body.ToString()));
                    if (line.Length > 0 && line.IndexOf(':') < 0) body.Append(line);
                }
                throw new IOException("PEM block of type is missing its end line: " + footer1);
            }
            return null;
        }

        private static string ReadLine(Stream inStream)
        {
            var sb = new StringBuilder();
            int c;
            while ((c = inStream.ReadByte()) >= 0)
            {
                if (c == '\n') return sb.ToString();
                if (c != '\r') sb.Append((char)c);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }
    }
}
