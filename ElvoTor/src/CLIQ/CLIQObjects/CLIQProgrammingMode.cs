/*
 * Decodes a programming mode from the low four bits of a byte, mapping 0 to 4 to named modes and
 * every other value to Unknown.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQ.CLIQObjects {
    public class CLIQProgrammingMode {
        public CLIQProgrammingMode() { }

        public CLIQAPIProgrammingMode FromByte(byte mode) {
            // Mask for only 4 first bits
            mode &= 0x0F;

            // The upper bits are ignored, so 0x23 and 0x13 both mask to 3 and give CProtected,
            // while 0x05 to 0x0F give Unknown.
            switch (mode) {
                case 0:
                    return CLIQAPIProgrammingMode.Unprogrammed;

                case 1:
                    return CLIQAPIProgrammingMode.AAProtected;

                case 2:
                    return CLIQAPIProgrammingMode.DProtected;

                case 3:
                    return CLIQAPIProgrammingMode.CProtected;

                case 4:
                    return CLIQAPIProgrammingMode.Functional;

                default:
                    return CLIQAPIProgrammingMode.Unknown;
            }
        }
    }
}
