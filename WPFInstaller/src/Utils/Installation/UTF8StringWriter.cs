/*
 * Reports UTF-8 without a byte-order mark as its Encoding, while the text itself stays an
 * in-memory string.
 */
using System.IO;
using System.Text;

namespace WPFInstaller.Utils.Installation
{
    public class UTF8StringWriter : StringWriter
    {
        UTF8Encoding encoding = new UTF8Encoding(false);

        public override Encoding Encoding
        {
            get { return encoding; }
        }
    }
}
