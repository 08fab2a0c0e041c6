/*
 * Formats an encrypted firmware's log identity as the localized Type label with the firmware
 * type's ToString text, then the localized Version label with the version written as
 * Major.Minor.Stamp.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Managers.Logs.Types;
using System;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class EncryptedFirmwareCustomIDGenerator
    {

        public EncryptedFirmwareCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(EncryptedFirmware encryptedFirmware)
        {
            string result = Resources.Type + ": ";
            result += encryptedFirmware.Type.ToString() + ", ";

            result += Resources.Version + ": ";
            // Each component uses plain ToString with no padding, so Major 2, Minor 10, Stamp 5
            // gives "2.10.5".
            result += encryptedFirmware.Version.Major.ToString() + "." + encryptedFirmware.Version.Minor.ToString() + "." + encryptedFirmware.Version.Stamp.ToString();

            return result;
        }
    }
}
