/*
 * Applies the CLIQ Security data of an imported ELS package to a CLIQ system, either writing it as
 * a new import (Save) or replacing an existing system (Update). Both paths parse the raw imported
 * bytes through the CLIQ API and reject an import whose AACompany differs from the stored AA code.
 * They then decrypt the inserted CKey's KSWID from the import's system key list with the import's
 * KPWD and authenticate that CKey before anything is written. The CLIQ API settings object from
 * ServiceLocator is shared state: AACompany, EncryptionMethod and IDAuthenticatedSystemKey are set
 * on it and stay set after the method returns. Progress is reported as 0 of 1 on entry and as 1 of
 * 1 only when the method finishes without throwing.
 */
using System;
using System.Linq;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.ImportExport;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// A <see cref="Base.SGUFIELSAdapterBase" /> for managing CLIQ Security data used for updating a CLIQ System.
    /// </summary>
    public class SGUFIELSCLIQSecurityAdapter : Base.SGUFIELSAdapterBase
    {
        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="context">A SGUFI Adapter context.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="context" /> is null.</exception>
        public SGUFIELSCLIQSecurityAdapter(AdapterUtils.SGUFIAdapterContext context) : base(context) { }

        /// <inheritdoc />
        public void Save()
        {
            //Initialize progress
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, 1, 0);

            //Get the required services for this operation
            var cliqAPIService = ServiceLocator.Current.GetService<ICLIQAPI>();

            //Parse the imported information
            var cliqAPIImportInformation = cliqAPIService.ImportExport.ParseImportSystem(AdapterContext.ImportedData.CLIQSecurity.Data);

            //Check if the financial code of the import is equal to the financial code of the database (only when updating)
            bool validFinCode = CheckPreviousFinCode(cliqAPIImportInformation.AACompany);

            //Check if this CLIQ Security can be imported on this FinCode
            if (!validFinCode)
            {
                // The rejection happens before any key is decrypted or any data is saved, so the
                // stored system is left untouched. The localized dialog is shown first so the
                // operator sees the reason, and the progress bar stays at its starting value
                // because the final update is never reached.
                MessageDialogManager.ShowInformation(LanguageManager["eNoAccessToThirdPartyELS"]);
                // The exception message is the same resource key used for the dialog.
                throw new Exception("eNoAccessToThirdPartyELS");
            }

            else
            {
                //Temporarily set the AACompany
                SetAACompany(cliqAPIImportInformation.AACompany);

                //Get the CKey
                ProtectedBytes kswid = GetKSWIDFromImport(cliqAPIImportInformation, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

                //Set the adequate encryption method
                cliqAPIService.Settings.EncryptionMethod = cliqAPIImportInformation.EncryptionMethod;

                //If not support mode, authenticate the Master Key
                if (!AdapterContext.SupportMode)
                {
                    //Authenticate the master CKey
                    var authenticationResult = AuthenticateMasterKey(kswid);

                    //If cancelled by an operator, exit
                    if (authenticationResult == CLIQAPICKeyAuthenticationResult.Canceled)
                    {
                        // Cancellation is raised as OperationCanceledException rather than a plain
                        // Exception, which lets a caller tell an operator cancel apart from a
                        // failed authentication. Nothing has been saved at this point.
                        throw new OperationCanceledException();
                    }

                    //If not verified, show an error and exit
                    else if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                    {
                        // Any result other than Authenticated aborts here with a message-less
                        // exception, before SaveImportSystem runs, so an unverified CKey never
                        // leads to stored data.
                        throw new Exception();
                    }

                    //Save the CLIQ Security
                    cliqAPIService.ImportExport.SaveImportSystem(AdapterContext.IDSystem,
                                                                 cliqAPIImportInformation,
                                                                 cKeyFCode: AdapterContext.InsertedCKey.FCode,
                                                                 cKeyGroup: AdapterContext.InsertedCKey.Group,
                                                                 cKeyUID: AdapterContext.InsertedCKey.UID,
                                                                 ksys: cliqAPIService.Settings.Ksys,
                                                                 importFileType: ElvoTor.Types.MigrateImportRestore.ImportFileType.ELS,
                                                                 migrateImportRestoreOperation: ElvoTor.Types.MigrateImportRestore.MigrateImportRestoreOperation.Import);

                    //Update the system key
                    SetAuthenticatedSystemKey(AdapterContext.IDSystem, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

                    //Create the CLIQSecInfo entry
                    var cliqSecInfoTransceiver = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>();
                    // This block runs only outside support mode. In support mode, Save still
                    // parses the import, checks the AA code, sets AACompany and the encryption
                    // method and decrypts the KSWID. It writes no system, sets no authenticated
                    // system key and creates no CLIQSecInfo entry.
                    var hexUtils = new HexadecimalUtils();
                    // The untouched imported bytes, not the parsed import information, are stored
                    // as hexadecimal text. For example, a two-byte payload becomes a
                    // four-character string.
                    var secData = hexUtils.ByteArrayToHexadecimal(AdapterContext.ImportedData.CLIQSecurity.Data);
                    // Save creates a fresh entry for IDSystem, while Update calls
                    // UpdateCLIQSecInfo for an entry that already exists.
                    cliqSecInfoTransceiver.CreateCLIQSecInfo(AdapterContext.IDSystem, secData);
                }
            }

            //End progress
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, 1, 1);
        }

        /// <inheritdoc />
        public void Update()
        {
            //Initialize progress
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, 1, 0);

            //Get the required services for this operation
            var cliqAPIService = ServiceLocator.Current.GetService<ICLIQAPI>();

            //Parse the imported information
            var cliqAPIImportInformation = cliqAPIService.ImportExport.ParseImportSystem(AdapterContext.ImportedData.CLIQSecurity.Data);

            //Check if the financial code of the import is equal to the financial code of the database (only when updating)
            bool validFinCode = CheckPreviousFinCode(cliqAPIImportInformation.AACompany);

            //Check if this CLIQ Security can be imported on this FinCode
            if (!validFinCode)
            {
                // Update uses the same AA code check as Save, so a mismatched import is refused
                // before the existing system is deleted.
                MessageDialogManager.ShowInformation(LanguageManager["eNoAccessToThirdPartyELS"]);
                // Because this throw comes before DeleteSystem, a refused update leaves the
                // previous system in place.
                throw new Exception("eNoAccessToThirdPartyELS");
            }

            //Get the CKey
            var kswid = GetKSWIDFromImport(cliqAPIImportInformation, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            //Set the adequate encryption method
            cliqAPIService.Settings.EncryptionMethod = cliqAPIImportInformation.EncryptionMethod;

            // Unlike Save, Update authenticates the master CKey whatever SupportMode is. If no
            // system key matched the inserted CKey, kswid is null here, and how that is handled is
            // up to the authentication service.
            var authenticationResult = AuthenticateMasterKey(kswid);

            //If cancelled by an operator, exit
            if (authenticationResult == CLIQAPICKeyAuthenticationResult.Canceled)
            {
                // Cancelling here still comes before the Common Update Key is read and before
                // DeleteSystem, so the old system remains intact.
                throw new OperationCanceledException();
            }

            //If not verified, show an error and exit
            else if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // A failed authentication also aborts before the destructive steps that follow.
                throw new Exception();
            }

            //Get the Common Update Key from the previous System
            var commonUpdateKey = cliqAPIService.Systems.GetCommonUpdateKey(AdapterContext.IDSystem);

            //Delete the previous system
            cliqAPIService.Systems.DeleteSystem(AdapterContext.IDSystem);

            //Save the CLIQ Security
            cliqAPIService.ImportExport.SaveImportSystem(AdapterContext.IDSystem,
                                                         cliqAPIImportInformation,
                                                         cKeyFCode: AdapterContext.InsertedCKey.FCode,
                                                         cKeyGroup: AdapterContext.InsertedCKey.Group,
                                                         cKeyUID: AdapterContext.InsertedCKey.UID,
                                                         ksys: cliqAPIService.Settings.Ksys,
                                                         importFileType: ElvoTor.Types.MigrateImportRestore.ImportFileType.ELS,
                                                         migrateImportRestoreOperation: ElvoTor.Types.MigrateImportRestore.MigrateImportRestoreOperation.Update);

            //Update the system key
            SetAuthenticatedSystemKey(AdapterContext.IDSystem, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            //Update the CLIQSecInfo entry
            var cliqSecInfoTransceiver = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>();
            // The CLIQSecInfo entry is refreshed with the new raw import so that it matches the
            // system just rebuilt from that same data.
            var hexUtils = new HexadecimalUtils();
            // This uses the same conversion as Save: each imported byte becomes two hexadecimal
            // characters.
            var secData = hexUtils.ByteArrayToHexadecimal(AdapterContext.ImportedData.CLIQSecurity.Data);
            // Update relies on an entry for IDSystem already existing, normally the one created by
            // an earlier Save.
            cliqSecInfoTransceiver.UpdateCLIQSecInfo(AdapterContext.IDSystem, secData);

            //If the Common Update Key is set, set it on the new System
            if (commonUpdateKey != null)
            {
                // The Common Update Key is read before DeleteSystem and written back here, after
                // SaveImportSystem has recreated the system under the same IDSystem. A null value
                // means the old system had no key to carry over, so nothing is set.
                bool commonUpdateKeySet = cliqAPIService.Systems.SetCommonUpdateKey(AdapterContext.IDSystem, commonUpdateKey);
            }

            //End progress
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }

        /// <summary>
        /// Temporarily sets the property on <see cref="ICLIQAPISettings" /> to the SGUFI <paramref name="AACompany" />
        /// </summary>
        /// <param name="AACompany">The SGUFI Financial Code to be set in <see cref="ICLIQAPISettings" />.</param>
        private void SetAACompany(CLIQAPIAACompany AACompany)
        {
            //Set the Financial Code of SGUFI
            ServiceLocator.Current.GetService<ICLIQAPI>().Settings.AACompany = AACompany;
        }

        /// <summary>
        /// Returns the Master Key for the provided <paramref name="fCode" />, <paramref name="group" />, and <paramref name="uid" />.
        /// </summary>
        /// <param name="cliqAPIImportInformation">A <see cref="CLIQAPIImportInformation" /> entry.</param>
        /// <param name="fCode">A valid <see cref="CLIQAPIFCode" /> type.</param>
        /// <param name="group">A valid Group ID.</param>
        /// <param name="uid">A valid UID.</param>
        /// <returns>The decrypted KSWID, or <see langword="null"/> if no matching system key was found.</returns>
        private ProtectedBytes GetKSWIDFromImport(CLIQAPIImportInformation cliqAPIImportInformation, CLIQAPIFCode fCode, int group, int uid)
        {
            //Instantiate a variable to store the KSWID
            ProtectedBytes kswid = null;

            //Get the system key
            var systemKey = cliqAPIImportInformation.SystemKeysInformation.SystemKeys.Where(x => x.FCode == fCode &&
                                                                                                 x.GR == group &&
                                                                                                 x.UID == uid)
                                                                                     .FirstOrDefault();

            //If no system key matches, there is no KSWID
            if (systemKey == null)
            {
                // A null return means no system key in the import has the same FCode, GR and UID
                // as the inserted CKey. If several keys match, FirstOrDefault uses the first one
                // in list order.
                return kswid;
            }

            //Try decrypting the KSWID using AES
            if (cliqAPIImportInformation.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                //Decrypt the KSWID with AES
                var encrypterAES256 = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, cliqAPIImportInformation.KPWDInformation.KPWD.GetData());

                // For AES imports, the KPWD carried inside the same import is the decryption key,
                // in ECB mode. The decrypted bytes are wrapped in ProtectedBytes.
                kswid = new ProtectedBytes(encrypterAES256.Decrypt(systemKey.EncryptedKSWID.GetData()));
            }

            //Try decrypting the KSWID using Triple-DES
            if (cliqAPIImportInformation.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
            {
                //Decrypt the KSWID with TripleDES
                var encrypterTripleDES = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, cliqAPIImportInformation.KPWDInformation.KPWD.GetData());

                // For TripleDES imports, CBC mode is used with the same KPWD. If the encryption
                // method is neither AES nor TripleDES, both branches are skipped and null is
                // returned even though a system key matched.
                kswid = new ProtectedBytes(encrypterTripleDES.Decrypt(systemKey.EncryptedKSWID.GetData()));
            }

            //Return the KSWID
            return kswid;
        }

        /// <summary>
        /// Authenticates the master CKey, to ensure its integrity and set the card to the highest level possible.
        /// </summary>
        /// <param name="masterKSWID">The master KSWID.</param>
        private CLIQAPICKeyAuthenticationResult AuthenticateMasterKey(ProtectedBytes masterKSWID)
        {
            //Get the CLIQ API service, to authenticate with the depoted ID (thus ensuring the integrity of the card) before programming it
            var cliqAPIService = ServiceLocator.Current.GetService<ICLIQAPI>();

            //Get the CLIQ API Authentication Service
            var authenticationService = ServiceLocator.Current.GetService<IAuthenticationActions>();

            //Authenticate the CKey
            return authenticationService.AuthenticateCKey(AdapterContext.CKeyPDPort, true, masterKSWID);
        }

        /// <summary>
        /// Sets the PK Input Port to the CKey that was used to authenticate it
        /// </summary>
        /// <param name="idSystem">The system id of the System.</param>
        /// <param name="group">The group of the System.</param>
        /// <param name="uid">The uid of the System.</param>
        private void SetAuthenticatedSystemKey(int idSystem, int group, int uid)
        {
            //Get the services required for this operation
            var cliqAPIService = ServiceLocator.Current.GetService<ICLIQAPI>();

            //Get the system key information
            var systemKeyInformation = cliqAPIService.SystemKeys.GetSystemKey(idSystem, group, uid);

            //Set the system key
            cliqAPIService.Settings.IDAuthenticatedSystemKey = systemKeyInformation.IDSystemKey;
        }

        #region Validation

        /// <summary>
        /// Validates that <see cref="CLIQAPIAACompany"/> is the same as <see cref="CLIQAPIAACompany"/>.
        /// </summary>
        /// <param name="AACompanyImport">A <see cref="CLIQAPIAACompany"/> entry.</param>
        private bool CheckPreviousFinCode(CLIQAPIAACompany AACompanyImport)
        {
            //If runnting in support mode or creating a system, return as unchanged AA
            if (AdapterContext.PreviousAACode.Value == 0)
            {
                // A previous AA code of 0 means there is no stored code to compare against, so any
                // import's AACompany is accepted.
                return true;
            }
            //If the financial code isn't the same, return FinCodeUnchanged as false
            else if (AdapterContext.PreviousAACode.Value != AACode.FromCLIQAACompany(AACompanyImport).Value)
            {
                // The import's AACompany is converted with AACode.FromCLIQAACompany and only the
                // Value fields are compared. For example, a stored value of 5 against an import
                // converting to 7 returns false, and the caller then shows the dialog and throws.
                return false;
            }

            //The financial code is unchanged
            return true;
        }

        #endregion
    }
}
