using System;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Handles all software-related commands to the PD device.
    /// </summary>
    public class CLIQAPISoftware : CLIQAPIBase, ICLIQAPISoftware
    {
        /// <summary>
        /// Handles all software-related commands to the PD device.
        /// </summary>
        public CLIQAPISoftware()
        {
        }

        /// <summary>
        /// Gets the software information.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <returns>The software information.</returns>
        public CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem)
        {
            return base.Transceiver.GetSoftwareInformation(idSystem);
        }

        /// <summary>
        /// Gets the KPWD from the given system.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        public ProtectedBytes GetKPWD(int idSystem)
        {
            try
            {
                // The source data is indexed up to 0x77, so it must hold at least 0x78 bytes or
                // the catch returns null.
                var data = base.Transceiver.GetKPWDData(idSystem).GetData();
                // Produces 16 bytes, each the XOR of two source bytes chosen by two cursors that
                // advance at different steps.
                var kpwd = new byte[0x10];
                var first = 0x43;
                var second = 0x41;

                // Both cursors wrap modulo 0x78. Example: on the first pass first = 0x43 + 0x11 =
                // 0x54 and second = 0x41 + 0x07 = 0x48, so kpwd[0] = data[0x54] ^ data[0x48].
                for (var i = 0; i < kpwd.Length; i++)
                {
                    first += 0x11;
                    second += 0x07;

                    // A single subtraction is enough because each step is below 0x78 and the
                    // cursor was already below 0x78.
                    if (first >= 0x78)
                    {
                        first -= 0x78;
                    }

                    if (second >= 0x78)
                    {
                        second -= 0x78;
                    }

                    kpwd[i] = (byte)(data[first] ^ data[second]);
                }

                return new ProtectedBytes(kpwd);
            }
            catch (Exception ex)
            {
                // Any failure, including short data, is logged and returned as null, so callers
                // must check for null.
                LogManager.LogException(ex);
                return null;
            }
        }
    }
}
