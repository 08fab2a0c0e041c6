using System.Linq;

namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// The 8 option bytes of a cylinder side or a key. Bit 0 of byte 1 is the audit trail
    /// recording flag.
    /// </summary>
    public class CLIQAPICOptions
    {
        public CLIQAPICOptions(byte[] cOptions)
        {
            COptions = cOptions;
        }

        public byte[] COptions { get; set; }

        public bool AuditTrailEnabled
        {
            get { return (COptions[1] & 0x01) != 0; }
            set { COptions[1] = (byte)(value ? COptions[1] | 0x01 : COptions[1] & 0xFE); }
        }

        public CLIQAPICOptions CloneEntity()
        {
            return new CLIQAPICOptions((byte[])COptions.Clone());
        }

        public void AssignEntity(CLIQAPICOptions cOptions)
        {
            COptions = (byte[])cOptions.COptions.Clone();
        }

        public static bool Compare(CLIQAPICOptions cOptions1, CLIQAPICOptions cOptions2)
        {
            if (cOptions1 == null || cOptions2 == null)
            {
                return cOptions1 == cOptions2;
            }
            return cOptions1.COptions.SequenceEqual(cOptions2.COptions);
        }
    }
}
