using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Reads software element data and the KPWD for a system.
    /// </summary>
    public interface ICLIQAPISoftware
    {
        /// <summary>
        /// Reads the software and the remote PD information.
        /// </summary>
        /// <returns>SoftwareInformation</returns>
        CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem);

        /// <summary>
        /// Obtains the KPWD
        /// </summary>
        /// <returns>KPWD</returns>
        /// <exception cref="CLIQAPISoftwareKPWDNotFoundException"></exception>
        /// <exception cref="CLIQAPISoftwareKPWDInvalidLenghtException"></exception>
        ProtectedBytes GetKPWD(int idSystem);
    }
}
