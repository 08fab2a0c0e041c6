/*
 * Holds one encrypted firmware image together with the system ID it belongs to, its type and its
 * version. It is a plain holder: setters store the value as given, with no equality check, change
 * notification or validation. Version starts as a new FirmwareVersion object.
 */
using System;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.EncryptedFirmwares;

namespace ElvoTor.DataModel
{
    public class EncryptedFirmware
    {
        private int _IDSystem;
        private EncryptedFirmwareType _Type;
        private FirmwareVersion _Version = new FirmwareVersion();
        /// <summary>
        /// Firmware stays null until set; the setter keeps the array reference it is given.
        /// </summary>
        private byte[] _Firmware;

        public EncryptedFirmware()
        {
        }

        public int IDSystem
        {
            get
            {
                return _IDSystem;
            } set
            {
                _IDSystem = value;
            }
        }

        /// <summary>
        /// Der Typ der Firmware
        /// </summary>
        public EncryptedFirmwareType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Version der Firmware
        /// </summary>
        public FirmwareVersion Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }

        /// <summary>
        /// Die verschlüsselte Firmware
        /// </summary>
        public byte[] Firmware
        {
            get
            {
                return _Firmware;
            }
            set
            {
                _Firmware = value;
            }
        }
    }
}
