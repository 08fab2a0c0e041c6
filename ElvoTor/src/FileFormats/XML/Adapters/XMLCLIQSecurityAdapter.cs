/*
 * Imports a hex-encoded CLIQ security database from the XML adapter context into a system, either
 * as a first import (Save) or as a replacement (Update). Both paths decode the hex text to bytes,
 * parse it through the CLIQ API, and refuse a database whose AA company differs from the one
 * already recorded. They then find and decrypt the KSWID entry for the inserted C-key and
 * authenticate that key. Save also stores the AA company and skips authentication and persistence
 * in support mode; Update deletes the existing system before re-importing and puts back any common
 * update key it held. Each path ends by writing the system type onto the shared context.
 */
using System;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.ImportExport;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Systems;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Works through the AdapterContext inherited from XMLAdapterBase: the security hex string, the
    /// inserted C-key's FCode, group and UID, the system ID, the support-mode flag and the previous
    /// AA code are all read from it, and SystemType is written back to it.
    /// </summary>
    public class XMLCLIQSecurityAdapter : XMLAdapterBase
    {
        public XMLCLIQSecurityAdapter(XMLAdapterContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Save method
        /// </summary>
        public void Save()
        {
            // Progress starts at 0 of 1 and reaches 1 only at the end of the method, so any
            // exception thrown below leaves the bar at 0.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            HexadecimalUtils hexUtils = new();
            // SecurityDatabase holds the database as hexadecimal text; the same string is later
            // stored unchanged through the security-info transceiver.
            byte[] cliqSecurityBytes = hexUtils.HexadecimalToByteArray(AdapterContext.Data.MKSInfo.SecurityDatabase);
            CLIQAPIImportInformation information = cliqApi.ImportExport.ParseImportSystem(cliqSecurityBytes);

            // Check that the top level security barcode matches the database security barcode
            if (!TopLevelSecurityBarcodeMatches(information.AACompany))
            {
                // This check runs before SetAACompany and before anything is saved, so a
                // mismatched database is rejected without changing the API's AA company.
                MessageDialogManager.ShowInformation(LanguageManager["strCLIQSecurityTopLevelMismatch"]);
                throw new Exception("Import security barcode must match top level security barcode.");
            }

            // Set the AA Compnay
            SetAACompany(information.AACompany);

            //Get the encrypted KSWID for this key from the entries
            ProtectedBytes encryptedKSWID = GetEncryptedKSWIDForKey(information, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            // Set the encryption method
            cliqApi.Settings.EncryptionMethod = information.EncryptionMethod;

            // Only do the following if SUPPORT mode is NOT active
            if (!AdapterContext.SupportMode)
            {
                //Authenticate C-Key
                CLIQAPICKeyAuthenticationResult authenticationResult = AuthenticateCKey(encryptedKSWID);

                // Make sure authentication was successful
                if (authenticationResult == CLIQAPICKeyAuthenticationResult.Canceled)
                {
                    // A user cancel is thrown as OperationCanceledException, separate from the
                    // general failure below, so callers can catch the two cases apart.
                    throw new OperationCanceledException("User canceled c-key authentication");
                }
                else if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    // Any result other than Authenticated or Canceled lands here, and the database
                    // is not imported.
                    throw new Exception("Could not authenticate c-key, check the c-key and try again");
                }

                // Import security XML
                cliqApi.ImportExport.SaveImportSystem(AdapterContext.IDSystem, information, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID, cliqApi.Settings.Ksys, ImportFileType.XML, MigrateImportRestoreOperation.Import);

                //Set authenticated key as system key
                SetAuthenticatedSystemKey(AdapterContext.IDSystem, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

                // Save security information
                ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>().CreateCLIQSecInfo(AdapterContext.IDSystem, AdapterContext.Data.MKSInfo.SecurityDatabase);
            }

            // Set IS System Type
            AdapterContext.SystemType = GetSystemType(information);

            // Reached only when every step above succeeded, including the support-mode path that
            // imports nothing.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 1);
        }

        /// <summary>
        /// Update security database info
        /// </summary>
        public void Update()
        {
            // Update runs in this order: parse, check the AA company, authenticate, read the
            // common update key, delete the system, re-import, set the system key, update the
            // stored info, and then restore the common key.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 0);

            // Unlike Save, Update neither sets the API's AA company nor checks support mode, so
            // the C-key is always authenticated here.
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            HexadecimalUtils hexUtils = new();
            byte[] cliqSecurityBytes = hexUtils.HexadecimalToByteArray(AdapterContext.Data.MKSInfo.SecurityDatabase);
            CLIQAPIImportInformation information = cliqApi.ImportExport.ParseImportSystem(cliqSecurityBytes);

            // The same AA company check as in Save, run before the existing system is deleted so
            // that a mismatch leaves it untouched.
            if (!TopLevelSecurityBarcodeMatches(information.AACompany))
            {
                MessageDialogManager.ShowInformation(LanguageManager["strCLIQSecurityTopLevelMismatch"]);
                throw new Exception("Import security barcode must match top level security barcode.");
            }

            //Get the encrypted KSWID for this key from the entries
            ProtectedBytes encryptedKSWID = GetEncryptedKSWIDForKey(information, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            // Set the encryption method
            cliqApi.Settings.EncryptionMethod = information.EncryptionMethod;

            //Authenticate C-Key
            CLIQAPICKeyAuthenticationResult authenticationResult = AuthenticateCKey(encryptedKSWID);

            //Make sure authentication was successful
            if (authenticationResult == CLIQAPICKeyAuthenticationResult.Canceled)
            {
                // Thrown before GetCommonUpdateKey and DeleteSystem, so a canceled authentication
                // changes nothing.
                throw new OperationCanceledException("User canceled c-key authentication");
            }
            else if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // Also thrown before the delete, so a failed authentication keeps the existing
                // system as it is.
                throw new Exception("Could not authenticate c-key, check the c-key and try again");
            }

            // Get common security key
            ProtectedBytes commonKey = cliqApi.Systems.GetCommonUpdateKey(AdapterContext.IDSystem);

            //First, delete the existing system
            cliqApi.Systems.DeleteSystem(AdapterContext.IDSystem);

            //Import security XML
            cliqApi.ImportExport.SaveImportSystem(AdapterContext.IDSystem, information, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID, cliqApi.Settings.Ksys, ImportFileType.XML, MigrateImportRestoreOperation.Update);

            //Set authenticated key as system key
            SetAuthenticatedSystemKey(AdapterContext.IDSystem, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            // Update stored database info
            ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>().UpdateCLIQSecInfo(AdapterContext.IDSystem, AdapterContext.Data.MKSInfo.SecurityDatabase);

            // Only update common security key if one already exists
            if (commonKey != null)
            {
                // Set common security key on all component keys
                bool success = cliqApi.Systems.SetCommonUpdateKey(AdapterContext.IDSystem, commonKey);
            }

            // Set IS System Type
            AdapterContext.SystemType = GetSystemType(information);

            // The common key is read before DeleteSystem, because once the system is deleted it
            // can no longer be read back; it is set again only when the earlier read returned a
            // value.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 1);
        }

        /// <summary>
        /// Check top-level AA company
        /// </summary>
        /// <returns></returns>
        private bool TopLevelSecurityBarcodeMatches(CLIQAPIAACompany security)
        {
            // When no AA code was recorded before (None), any database is accepted; for example, a
            // first import with PreviousAACode None returns true whatever company the database
            // carries.
            if (AdapterContext.PreviousAACode.Value == ElvoTor.Types.CLIQ.CLIQAACode.None)
            {
                return true;
            }
            else if (AdapterContext.PreviousAACode.Value != AACode.FromCLIQAACompany(security).Value)
            {
                // A recorded code that differs from the code derived from the parsed company
                // rejects the database.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set AA Compay
        /// </summary>
        private void SetAACompany(CLIQAPIAACompany security)
        {
            // This is the only place the parsed AA company is written to the API settings, and
            // only Save calls it.
            ServiceLocator.Current.GetService<ICLIQAPI>().Settings.AACompany = security;
        }

        /// <summary>
        /// Get encrypted KSWID for given key from imported database entries
        /// </summary>
        /// <returns></returns>
        private ProtectedBytes GetEncryptedKSWIDForKey(CLIQAPIImportInformation information, CLIQAPIFCode fCode, int groupID, int uid)
        {
            // Stays null when no entry matches all three identifiers, or when the method is
            // neither AES nor TripleDES; callers pass that null on to AuthenticateCKey.
            ProtectedBytes encryptedKSWID = null;

            int nSystemKeys = information.SystemKeysInformation.SystemKeys.Count;
            // The scan is linear over the parsed system keys, and the break below means the first
            // matching entry wins.
            for (int i = 0; i < nSystemKeys; i++)
            {
                CLIQAPIImportSystemKeyInformation systemKeyInformation = information.SystemKeysInformation.SystemKeys[i];

                // An entry must match the FCode, the group and the UID all at once; a match on
                // only some of them is skipped.
                if (systemKeyInformation.FCode == fCode)
                {
                    if (systemKeyInformation.GR == groupID)
                    {
                        if (systemKeyInformation.UID == uid)
                        {
                            if (information.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                            {
                                // For AES the entry's stored KSWID is decrypted in ECB mode using
                                // the database's KPWD as the key, and the decrypted bytes are
                                // wrapped in a new ProtectedBytes.
                                CLIQAPIEncrypter encrypter = new(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, information.KPWDInformation.KPWD.GetData());
                                encryptedKSWID = new(encrypter.Decrypt(systemKeyInformation.EncryptedKSWID.GetData()));
                            }

                            if (information.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                            {
                                // For TripleDES the same KPWD is used in CBC mode; the two method
                                // checks exclude each other, so at most one decrypt runs.
                                CLIQAPIEncrypter encrypter = new(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, information.KPWDInformation.KPWD.GetData());
                                encryptedKSWID = new(encrypter.Decrypt(systemKeyInformation.EncryptedKSWID.GetData()));
                            }

                            // The loop stops at the first matching entry even if its method
                            // matched neither branch, which leaves the result null.
                            break;
                        }
                    }
                }
            }

            return encryptedKSWID;
        }

        /// <summary>
        /// Authenticate c-key info
        /// </summary>
        /// <returns></returns>
        private CLIQAPICKeyAuthenticationResult AuthenticateCKey(ProtectedBytes encryptedKSWID)
        {
            // Authentication is delegated to the authentication actions, using the C-key port from
            // the context, true, and the KSWID found above; the result is returned unchanged for
            // Save and Update to branch on.
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            // Authenticate the c-key
            return ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCKey(AdapterContext.CKeyPDPort, true, encryptedKSWID);
        }

        /// <summary>
        /// Set the authenticated key as the system key in the system
        /// </summary>
        private void SetAuthenticatedSystemKey(int idSystem, int groupID, int uid)
        {
            // This must run after SaveImportSystem, because the key is looked up by system, group
            // and UID among the keys that the import has just written.
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            // Get the new system key that was parsed from the import xml file
            CLIQAPISystemKeyInformation key = cliqApi.SystemKeys.GetSystemKey(idSystem, groupID, uid);

            // The API is told which system key is authenticated by the stored key's ID, not by its
            // group or UID.
            cliqApi.Settings.IDAuthenticatedSystemKey = key.IDSystemKey;
        }

        /// <summary>
        /// Get system type
        /// </summary>
        private SystemType GetSystemType(CLIQAPIImportInformation information)
        {
            //Check the system type
            switch (information.SystemInformation.SystemType)
            {
                // The V1 and V2 variants of the AES and DES normal types all map to Normal.
                case CLIQAPISystemType.NormalAESV2:
                case CLIQAPISystemType.NormalDES:
                case CLIQAPISystemType.NormalAES:
                case CLIQAPISystemType.NormalDESV2:
                    {
                        return SystemType.Normal;
                    }
                // The remote variants likewise collapse to Remote, whatever their encryption type
                // or version.
                case CLIQAPISystemType.RemoteAESV2:
                case CLIQAPISystemType.RemoteDES:
                case CLIQAPISystemType.RemoteDESV2:
                case CLIQAPISystemType.RemoteAES:
                    {
                        return SystemType.Remote;
                    }
                // Any other parsed system type is recorded on the context as None.
                default:
                    {
                        return SystemType.None;
                    }
            }
        }
    }
}
