/*
 * Imports the CLIQ security part of an A2B file into a target system. Save parses the imported
 * security bytes and rejects them if their AA code differs from one already recorded. It then puts
 * the company and encryption method into the shared CLIQ API settings and decrypts the inserted
 * C-key's KSWID with the file's KPWD. Outside support mode it then authenticates that key, saves
 * the imported system, records the authenticated system key and stores the raw bytes as
 * hexadecimal. Authentication must succeed before anything is saved.
 */
using System;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.ImportExport;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Security;
using System.Windows.Controls;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Actions.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BCLIQSecurityAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BCLIQSecurityAdapter(SGUFIAdapterContext context) : base(context)
        {

        }

        public void Save()
        {
            // Opens the SaveA2B progress task with 0 in the last argument; the matching call at
            // the end passes 1 once every step has finished.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);

            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            var cliqapiimportinformation = CLIQAPI.ImportExport.ParseImportSystem(AdapterContext.ImportedData.CLIQSecurity.Data);
            // A mismatch shows a message and throws before any settings are changed, so nothing
            // from this file is applied.
            if (!CheckUniquenessOfSystem(cliqapiimportinformation.AACompany))
            {
                MessageDialogManager.ShowInformation(LanguageManager["NewSystemTemplateIsNotUnique"]);
                throw new Exception(@"New system template is not created");
            }

            SetCLIQAPISystemInformation(cliqapiimportinformation.AACompany);
            

            // This is null when no system key matches the inserted key's FCode, group and UID, or
            // when the encryption method is neither AES nor TripleDES; it is passed on unchecked.
            var CKeyDefaultKSWIDKeyGroup = GetDefaultKSWIDKeyGroup(cliqapiimportinformation, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

            CLIQAPI.Settings.EncryptionMethod = cliqapiimportinformation.EncryptionMethod;

            // In support mode the settings above are still changed, but no key is authenticated
            // and nothing is saved or stored.
            if (!AdapterContext.SupportMode)
            {
                var authenticationResult = AuthenticateCKey(CKeyDefaultKSWIDKeyGroup);

                // Cancellation is raised as OperationCanceledException so callers can tell it
                // apart from a failed authentication, which throws a plain Exception.
                if (authenticationResult == CLIQAPICKeyAuthenticationResult.Canceled)
                {
                    throw new OperationCanceledException();
                }
                else if (authenticationResult != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    throw new Exception("Authentication error occurred.");
                }                

                // Saving happens only after authentication has succeeded and uses the Ksys
                // currently held in the shared settings.
                CLIQAPI.ImportExport.SaveImportSystem(AdapterContext.IDSystem, cliqapiimportinformation, AdapterContext.InsertedCKey.FCode, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID, CLIQAPI.Settings.Ksys, ElvoTor.Types.MigrateImportRestore.ImportFileType.None, ElvoTor.Types.MigrateImportRestore.MigrateImportRestoreOperation.Migrate);
                // The system-key lookup runs after the save, against the target system, for the
                // inserted key's group and UID.
                SetAuthenticatedSystemKey(AdapterContext.IDSystem, AdapterContext.InsertedCKey.Group, AdapterContext.InsertedCKey.UID);

                var CLIQSecInfoTransceiver = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>();
                var HexadecimalBinaryConverter = new HexadecimalUtils();
                // The untouched imported security bytes are hex-encoded so they can be stored as
                // text under the system ID.
                string Content = HexadecimalBinaryConverter.ByteArrayToHexadecimal(AdapterContext.ImportedData.CLIQSecurity.Data);
                CLIQSecInfoTransceiver.CreateCLIQSecInfo(AdapterContext.IDSystem, Content);
            }

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1);
        }

        private void SetCLIQAPISystemInformation(CLIQAPIAACompany aacompany)
        {
            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            CLIQAPI.Settings.AACompany = aacompany;
        }

        private bool CheckUniquenessOfSystem(CLIQAPIAACompany aacompany)
        {
            // With no previous AA code, any imported company is accepted; otherwise the code
            // derived from the company must equal it exactly.
            if (AdapterContext.PreviousAACode.Value == ElvoTor.Types.CLIQ.CLIQAACode.None)
            {
                return true;
            }
            else if (AdapterContext.PreviousAACode.Value != CLIQ.CLIQObjects.AACode.FromCLIQAACompany(aacompany).Value)
            {
                return false;
            }
            return true;
        }


        private ProtectedBytes GetDefaultKSWIDKeyGroup(CLIQAPIImportInformation A2BSecurityInformation, CLIQAPIFCode FacilityCode, int GroupNumber, int User)
        {
            ProtectedBytes DefaultKSWIDKeyGroup = null;

            // Only the first key matching FCode, group and UID is decrypted, because the loop
            // breaks after it.
            for (int i = 0, cnt = A2BSecurityInformation.SystemKeysInformation.SystemKeys.Count; i < cnt; ++i)
            {
                var SystemKeyInformation = A2BSecurityInformation.SystemKeysInformation.SystemKeys[i];

                if (SystemKeyInformation.FCode == FacilityCode && SystemKeyInformation.GR == GroupNumber && SystemKeyInformation.UID == User)
                {
                    if (A2BSecurityInformation.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        // The KPWD is the key in both branches, but AES uses ECB mode while
                        // TripleDES uses CBC, so the two must not be swapped.
                        var AESEncrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, A2BSecurityInformation.KPWDInformation.KPWD.GetData());
                        DefaultKSWIDKeyGroup = new ProtectedBytes(AESEncrypter.Decrypt(SystemKeyInformation.EncryptedKSWID.GetData()));
                    }
                    else if (A2BSecurityInformation.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                    {
                        var TDESEncrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, A2BSecurityInformation.KPWDInformation.KPWD.GetData());
                        DefaultKSWIDKeyGroup = new ProtectedBytes(TDESEncrypter.Decrypt(SystemKeyInformation.EncryptedKSWID.GetData()));
                    }
                    break;
                }
            }

            return DefaultKSWIDKeyGroup;
        }

        private CLIQAPICKeyAuthenticationResult AuthenticateCKey(ProtectedBytes KSWIDKeyGroup)
        {
            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            var AuthenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            // Authentication goes through the C-key port held in the adapter context with the
            // decrypted KSWID, which may be null.
            return AuthenticationActions.AuthenticateCKey(AdapterContext.CKeyPDPort, true, KSWIDKeyGroup);
        }

        private void SetAuthenticatedSystemKey(int IDSystem, int Group, int User)
        {
            var CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
            var SystemKeyInformation = CLIQAPI.SystemKeys.GetSystemKey(IDSystem, Group, User);
            // Later operations that read the shared settings see this ID as the authenticated
            // system key.
            CLIQAPI.Settings.IDAuthenticatedSystemKey = SystemKeyInformation.IDSystemKey;
        }
    }
}
