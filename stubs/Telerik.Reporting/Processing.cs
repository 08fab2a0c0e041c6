// Stand-in for Telerik Reporting's processing: only the members this project calls. It is a
// plain stand-in: rendering lays out nothing and gives an empty document.
using System.Collections;
using Telerik.Reporting;

namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        internal RenderingResult(byte[] documentBytes) { DocumentBytes = documentBytes; }

        public byte[] DocumentBytes { get; }
    }

    public class ReportProcessor
    {
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            return new RenderingResult(new byte[0]);
        }
    }
}
