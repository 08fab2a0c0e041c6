/*
 * Bundles the parts of one import into a single object: company, encryption method in both enum
 * and text form, header, KPWD data, system data, groups, system keys and random modifiers. The
 * constructor sets nothing, so every reference property starts null, and AACompany and
 * EncryptionMethod start at their enums' zero value. Whoever builds the object must assign each
 * part before anything reads it.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.ImportExport
{
    public class CLIQAPIImportInformation
    {
        public CLIQAPIImportInformation()
        {

        }

        /// <summary>
        /// AACompany.
        /// </summary>
        private CLIQAPIAACompany _aacompany;
        public CLIQAPIAACompany AACompany
        {
            get { return _aacompany; }
            set { _aacompany = value; }
        }

        /// <summary>
        /// Encryption method.
        /// </summary>
        private CLIQAPIEncryptionMethod _encryptionMethod;
        public CLIQAPIEncryptionMethod EncryptionMethod
        {
            get { return _encryptionMethod; }
            set { _encryptionMethod = value; }
        }

        /// <summary>
        /// Import header.
        /// </summary>
        private CLIQAPIImportHeader _header;
        public CLIQAPIImportHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        /// <summary>
        /// KPWD related information.
        /// </summary>
        private CLIQAPIImportKPWDInformation _kpwdInformation;
        public CLIQAPIImportKPWDInformation KPWDInformation
        {
            get { return _kpwdInformation; }
            set { _kpwdInformation = value; }
        }

        /// <summary>
        /// Encryption method.
        /// </summary>
        private string _encryptionMethodText;
        /// <summary>
        /// This text is kept beside the EncryptionMethod enum, but nothing in this class ties the
        /// two together. They agree only if the code filling the object sets both.
        /// </summary>
        public string EncryptionMethodText
        {
            get { return _encryptionMethodText; }
            set { _encryptionMethodText = value; }
        }

        /// <summary>
        /// System related information.
        /// </summary>
        private CLIQAPIImportSystemInformation _systemInformation;
        public CLIQAPIImportSystemInformation SystemInformation
        {
            get { return _systemInformation; }
            set { _systemInformation = value; }
        }

        /// <summary>
        /// Information about groups.
        /// </summary>
        private CLIQAPIImportGroupsInformation _groupsInformation;
        /// <summary>
        /// Unlike the group list inside it, this reference has no default. Reading
        /// GroupsInformation.Groups before this part is assigned throws a NullReferenceException.
        /// </summary>
        public CLIQAPIImportGroupsInformation GroupsInformation
        {
            get { return _groupsInformation; }
            set { _groupsInformation = value; }
        }

        /// <summary>
        /// Information about the system keys.
        /// </summary>
        private CLIQAPIImportSystemKeysInformation _systemKeysInformation;
        public CLIQAPIImportSystemKeysInformation SystemKeysInformation
        {
            get { return _systemKeysInformation; }
            set { _systemKeysInformation = value; }
        }

        /// <summary>
        /// Information about the random modifiers.
        /// </summary>
        private CLIQAPIImportRandomModifiersInformation _randomModifiersInformation;
        /// <summary>
        /// Like the other parts, this starts null and must be assigned before its Files list can be
        /// reached.
        /// </summary>
        public CLIQAPIImportRandomModifiersInformation RandomModifiersInformation
        {
            get { return _randomModifiersInformation; }
            set { _randomModifiersInformation = value; }
        }
    }
}
