/*
 * Decodes a creator record from a byte array into a software model and submodel, a four-part
 * software version, flags, a software name, an IUID, a user ID and a user name. Parse moves one
 * running offset through the buffer. It reads the two enum values as single bytes, reads integers
 * with BitConverter in the host byte order, and reads each string as a four-byte length followed
 * by that many ASCII bytes. The constructor's blank defaults are what callers see before Parse
 * runs. Parse overwrites properties one at a time, so a failure partway through leaves the earlier
 * fields updated and the later ones at their previous values.
 */
using System;
using System.Text;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFICreatorInformation
    {
        #region Fields

        private Types.SGUFISoftwareModel _SoftwareModel;
        private Types.SGUFISoftwareSubmodel _SoftwareSubmodel;
        private SGUFIVersionExtended _SoftwareVersion;
        private int _SoftwareFlags;
        private string _SoftwareName;
        private string _IUID;
        private int _UserID;
        private string _Username;

        #endregion Fields

        #region Constructors

        public SGUFICreatorInformation()
        {
            SoftwareModel = Types.SGUFISoftwareModel.None;
            SoftwareSubmodel = Types.SGUFISoftwareSubmodel.None;
            // Parse writes into this object's Version1, Version2, Version3 and Build instead of
            // replacing it, so the object must exist before Parse runs.
            SoftwareVersion = new SGUFIVersionExtended();
            SoftwareFlags = 0;
            SoftwareName = "";
            IUID = "";
            UserID = 0;
            Username = "";
        }

        #endregion Constructors

        #region Properties

        public Types.SGUFISoftwareModel SoftwareModel
        {
            get
            {
                return _SoftwareModel;
            }
            set
            {
                _SoftwareModel = value;
            }
        }

        public Types.SGUFISoftwareSubmodel SoftwareSubmodel
        {
            get
            {
                return _SoftwareSubmodel;
            }
            set
            {
                _SoftwareSubmodel = value;
            }
        }

        public SGUFIVersionExtended SoftwareVersion
        {
            get
            {
                return _SoftwareVersion;
            }
            set
            {
                _SoftwareVersion = value;
            }
        }

        public int SoftwareFlags
        {
            get
            {
                return _SoftwareFlags;
            }
            set
            {
                _SoftwareFlags = value;
            }
        }

        public string SoftwareName
        {
            get
            {
                return _SoftwareName;
            }
            set
            {
                _SoftwareName = value;
            }
        }

        public string IUID
        {
            get
            {
                return _IUID;
            }
            set
            {
                _IUID = value;
            }
        }

        public int UserID
        {
            get
            {
                return _UserID;
            }
            set
            {
                _UserID = value;
            }
        }

        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                _Username = value;
            }
        }

        #endregion Properties

        #region Public Methods
        
        /// <summary>
        /// Returns false instead of throwing when data is null, ends early or holds a negative
        /// length prefix, because every read sits inside the catch-all. A true result means every
        /// field through the user name was read.
        /// </summary>
        public bool Parse(byte[] data)
        {
            try
            {
                int index = 0;

                //SWModel
                this.SoftwareModel = (Types.SGUFISoftwareModel)data[index];
                index += 1;

                //SWSubmodel
                this.SoftwareSubmodel = (Types.SGUFISoftwareSubmodel)data[index];
                index += 1;

                // The fixed prefix is 2 enum bytes, then 16 version bytes, then 4 flag bytes. So
                // the software name's length prefix always sits at offset 22, and its text starts
                // at 26.
                this.SoftwareVersion.Version1 = BitConverter.ToInt32(data, index);
                index += 4;
                this.SoftwareVersion.Version2 = BitConverter.ToInt32(data, index);
                index += 4;
                this.SoftwareVersion.Version3 = BitConverter.ToInt32(data, index);
                index += 4;
                this.SoftwareVersion.Build = BitConverter.ToInt32(data, index);
                index += 4;

                //Flags
                this.SoftwareFlags = BitConverter.ToInt32(data, index);
                index += 4;

                //SWName
                int byteLength = BitConverter.ToInt32(data, index);
                index += 4;
                byte[] bufferSoftwareName = new byte[byteLength];
                Array.Copy(data, index, bufferSoftwareName, 0, byteLength);
                // Encoding.ASCII turns any byte above 0x7F into '?', so a name containing
                // non-ASCII bytes does not survive a decode and re-encode unchanged.
                this.SoftwareName = System.Text.Encoding.ASCII.GetString(bufferSoftwareName);
                index += byteLength;

                //IUID
                byteLength = BitConverter.ToInt32(data, index);
                index += 4;
                byte[] bufferIUID = new byte[byteLength];
                Array.Copy(data, index, bufferIUID, 0, byteLength);
                index += byteLength;
                this.IUID = System.Text.Encoding.ASCII.GetString(bufferIUID);


                //UsrID
                this.UserID = BitConverter.ToInt32(data, index);
                index += 4;

                //Anwendername
                byteLength = BitConverter.ToInt32(data, index);
                index += 4;
                byte[] bufferUsername = new byte[byteLength];
                Array.Copy(data, index, bufferUsername, 0, byteLength);
                this.Username = System.Text.Encoding.ASCII.GetString(bufferUsername);

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Public Methods
    }
}
