// Stand-in for the embedded-assembly decoder: it decodes nothing. The bytes it returns are empty,
// so no assembly can be loaded from them.
using System.Diagnostics;
using System.IO;

namespace A
{
    internal static class c7da24944c2670c7bb43055f80a3144d7
    {
        public static byte[] cc2de600f5725ead6d3462546d088cbcb(long key, Stream stream)
        {
            Trace.TraceWarning("Stand-in decoder: the embedded assembly is not decoded.");
            return new byte[0];
        }
    }
}
