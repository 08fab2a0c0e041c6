/*
 * Decodes a list of target entries from a byte array: a four-byte count, then that many fixed-size
 * records. Each record is filled into a new SGUFITargetInformation and appended to
 * TargetInformationList. A record starts with the same model, submodel and version layout as the
 * creator record, followed by a second version and a flags integer.
 */
using ElvoTor.Utils;
using System;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITargetInformationList
    {
        #region Fields

        private List<SGUFITargetInformation> _TargetInformationList;

        #endregion Fields

        #region Constructors

        public SGUFITargetInformationList()
        {
            TargetInformationList = new List<SGUFITargetInformation>();
        }

        #endregion Constructors

        #region Properties

        public List<SGUFITargetInformation> TargetInformationList
        {
            get
            {
                return _TargetInformationList;
            }
            set
            {
                _TargetInformationList = value;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Returns false instead of throwing when targetInfo is null or ends early. Records parsed
        /// before a failure stay in the list, and each call adds to the list instead of replacing
        /// it.
        /// </summary>
        public bool Parse(byte[] targetInfo)
        {
            try
            {
                // An empty array means no targets and counts as success. A non-empty array needs
                // at least the four count bytes.
                if (targetInfo.Length == 0)
                {
                    return true;
                }

                int index = 0;
                int numberOfEntries = BitConverter.ToInt32(targetInfo, index);
                index += 4;

                // Counting from 1 to numberOfEntries runs the same number of times as counting
                // from 0 to n-1, and a zero or negative count runs no iterations. Each record is 1
                // + 1 + 16 + 16 + 4 = 38 bytes, so a count of 2 needs 4 + 76 = 80 bytes.
                for (int i = 1; i <= numberOfEntries; i++)
                {
                    SGUFITargetInformation SGUFITargetInformation = new SGUFITargetInformation();
                    SGUFITargetInformation.SoftwareModel = (Types.SGUFISoftwareModel)targetInfo[index];
                    index += 1;

                    SGUFITargetInformation.SoftwareSubmodel = (Types.SGUFISoftwareSubmodel)targetInfo[index];
                    index += 1;

                    SGUFITargetInformation.SoftwareFromVersion.Version1 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareFromVersion.Version2 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareFromVersion.Version3 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareFromVersion.Build = BitConverter.ToInt32(targetInfo, index);
                    index += 4;


                    SGUFITargetInformation.SoftwareToVersion.Version1 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareToVersion.Version2 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareToVersion.Version3 = BitConverter.ToInt32(targetInfo, index);
                    index += 4;
                    SGUFITargetInformation.SoftwareToVersion.Build = BitConverter.ToInt32(targetInfo, index);
                    index += 4;


                    SGUFITargetInformation.SoftwareFlags = BitConverter.ToInt32(targetInfo, index);
                    index += 4;

                    this.TargetInformationList.Add(SGUFITargetInformation);
                }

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
