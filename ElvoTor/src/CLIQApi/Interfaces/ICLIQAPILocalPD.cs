/*
 * Checks the local PD link and autodetects a local PD.
 */
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPILocalPD
    {
        bool CheckLocalPDCommunication();
        CLIQAPIAutodetectedLocalPDInformation AutodetectLocalPD();
    }
}
