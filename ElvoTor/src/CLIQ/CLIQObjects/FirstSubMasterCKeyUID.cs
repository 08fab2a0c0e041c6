/*
 * Holds one fixed integer, 32769, exposed as a static property.
 */
namespace ElvoTor.CLIQ.CLIQObjects {
    public class FirstSubMasterCKeyUID {
        public FirstSubMasterCKeyUID() { }

        public static int Value {
            get { return 32769; }
        }
    }
}
