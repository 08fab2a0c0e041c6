/*
 * Holds one fixed integer, 65535, the largest 16-bit unsigned value.
 */
namespace ElvoTor.CLIQ.CLIQObjects {
    public class MasterCKeyGroup {
        public MasterCKeyGroup() { }

        public static int Value {
            get { return 65535; }
        }
    }
}
