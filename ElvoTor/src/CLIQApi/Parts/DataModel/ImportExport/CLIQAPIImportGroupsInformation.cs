/*
 * Carries the per-group data of an import: a list of group entries, each with its MKS, FCode,
 * group number and two encrypted values, plus one encrypted value for the whole set.
 */
using System.Collections.Generic;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportGroupsInformation
    {
        public CLIQAPIImportGroupsInformation()
        {
            // The list starts empty so entries can be added at once. The setter is public, so a
            // caller can still replace it, even with null.
            this.Groups = new List<CLIQAPIImportGroupInformation>();
        }

        private List<CLIQAPIImportGroupInformation> _groups;
        public List<CLIQAPIImportGroupInformation> Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }

        private ProtectedBytes _encryptedRND;
        /// <summary>
        /// This is null until assigned, since the constructor leaves it unset.
        /// </summary>
        public ProtectedBytes encryptedRND
        {
            get { return _encryptedRND; }
            set { _encryptedRND = value; }
        }
    }

    public class CLIQAPIImportGroupInformation
    {
        public CLIQAPIImportGroupInformation()
        {
            // The defaults mark an entry not yet filled: empty MKS, FCode None, and GR -1, which
            // no non-negative group number can equal. Both encrypted fields stay null.
            this.MKS = "";
            this.FCode = CLIQAPIFCode.None;
            this.GR = -1;
        }

        private string _mks;
        public string MKS
        {
            get { return _mks; }
            set { _mks = value; }
        }

        private CLIQAPIFCode _fcode;
        public CLIQAPIFCode FCode
        {
            get { return _fcode; }
            set { _fcode = value; }
        }

        private int _gr;
        public int GR
        {
            get { return _gr; }
            set { _gr = value; }
        }

        private ProtectedBytes _encryptedSID;
        public ProtectedBytes EncryptedSID
        {
            get { return _encryptedSID; }
            set { _encryptedSID = value; }
        }

        private ProtectedBytes _encryptedKGR;
        public ProtectedBytes EncryptedKGR
        {
            get { return _encryptedKGR; }
            set { _encryptedKGR = value; }
        }
    }
}
