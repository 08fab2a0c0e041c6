/*
 * StringWriter that reports UTF-8 without a byte-order mark as its Encoding, instead of UTF-16.
 */
using System.IO;
using System.Text;

namespace ElvoTor.Utils.Encodings
{
    public class UTF8StringWriter : StringWriter
    {
        UTF8Encoding utf8encoding = new UTF8Encoding(false);
        public override Encoding Encoding
        {
            get { return utf8encoding; }
        }
    }
}
