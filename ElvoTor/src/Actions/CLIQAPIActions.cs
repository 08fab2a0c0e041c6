/*
 * Reads the identity of the element in a PD port through CLIQAPI and compares it with what the
 * caller expects. GetElementIdentity does the reading for every check here and turns any failure
 * into null. The Is...Inserted methods classify that identity by FCode, Group and UID.
 * IsSameElementInserted first sets up local PD communication and then compares field by field. The
 * two CheckIf... methods build the expected values from the configuration, the current system and
 * a key record, then loop over IsSameElementInserted with Cancel/Retry dialogs until the element
 * matches or the user stops.
 */
#region [ GLOBAL USINGS ]

using System;
using ElvoTor.Utils.DependencyInjection;
using Security = ElvoTor.Utils.Security;

#endregion

namespace ElvoTor.Actions
{
    /// <summary>
    /// IsSameElementInserted and the CheckIf... methods fetch the ICLIQAPIActions instance
    /// registered in ServiceLocator rather than calling their own members, so the registration
    /// decides which implementation they use.
    /// </summary>
    public class CLIQAPIActions : Base.ActionsBase, Interfaces.ICLIQAPIActions
    {
        #region [ CONSTRUCTORS ] 

        public CLIQAPIActions() : base()
        {

        }

        #endregion

        #region [ METHODS ]

        /// <summary>
        /// Returns null instead of throwing when the read fails for any reason, so an empty port
        /// and a communication error look the same to every caller.
        /// </summary>
        public CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity GetElementIdentity (CLIQApi.Types.CLIQAPIPDPort pdPort)
        {
            try
            {
                return CLIQAPI.Information.ReadElementIdentity(pdPort);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first mismatch decides the result. For example, an
        /// element whose AACompany and MKS match but whose FCode and Group both differ yields
        /// DifferentFCode, and Group is never compared. OK comes only when all five fields equal
        /// the arguments.
        /// </summary>
        public Types.CLIQ.SameElementInsertedResult IsSameElementInserted(CLIQApi.Types.CLIQAPIPDPort pdPort, CLIQApi.Types.CLIQAPIAACompany aaCompany, string mks, CLIQApi.Types.CLIQAPIFCode fCode, int group, int uid)
        {
            Interfaces.ILocalPDActions localPDActionsService = ServiceLocator.Current.GetService<Interfaces.ILocalPDActions>();
            Interfaces.ICLIQAPIActions cliqApiActionsService = ServiceLocator.Current.GetService<Interfaces.ICLIQAPIActions>();

            // Communication is set up on every call; when that fails, LocalPDNotConnected is
            // returned before any identity read is tried.
            if (!localPDActionsService.SetupLocalPDComunication(false))
                return Types.CLIQ.SameElementInsertedResult.LocalPDNotConnected;

            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = cliqApiActionsService.GetElementIdentity(pdPort);

            if (elementIdentity == null)
                return Types.CLIQ.SameElementInsertedResult.ElementNotInserted;

            if (elementIdentity.AACompany != aaCompany)
                return Types.CLIQ.SameElementInsertedResult.DifferentAACode;

            // MKS is compared with the string != operator, so the match is ordinal and
            // case-sensitive, and a null on only one side counts as different.
            if (elementIdentity.MKS != mks)
                return Types.CLIQ.SameElementInsertedResult.DifferentMKS;

            if (elementIdentity.FCode != fCode)
                return Types.CLIQ.SameElementInsertedResult.DifferentFCode;

            if (elementIdentity.Group != group)
                return Types.CLIQ.SameElementInsertedResult.DifferentGroup;

            if (elementIdentity.UID != uid)
                return Types.CLIQ.SameElementInsertedResult.DifferentUID;

            return Types.CLIQ.SameElementInsertedResult.OK;
        }

        /// <summary>
        /// True for a readable element whose FCode is Level3CKey; group and UID are not checked.
        /// </summary>
        public bool IsCKeyInserted (CLIQApi.Types.CLIQAPIPDPort pdPort)
        {
            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = GetElementIdentity(pdPort);

            if (elementIdentity == null)
                return false;
            if (elementIdentity.FCode != CLIQApi.Types.CLIQAPIFCode.Level3CKey)
                return false;
            return true;
        }

        /// <summary>
        /// Accepts any Level3CKey in the MasterCKeyGroup group whatever its UID, so it is true
        /// whenever IsMasterCKeyInserted or IsSubMasterCKeyInserted would be.
        /// </summary>
        public bool IsMasterOrSubMasterCKeyInserted (CLIQApi.Types.CLIQAPIPDPort pdPort)
        {
            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = GetElementIdentity(pdPort);

            if (elementIdentity == null)
                return false;
            if (elementIdentity.FCode != CLIQApi.Types.CLIQAPIFCode.Level3CKey)
                return false;
            if (elementIdentity.Group != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;
            return true;
        }

        public bool IsSubMasterCKeyInserted(CLIQApi.Types.CLIQAPIPDPort pdPort)
        {
            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = GetElementIdentity(pdPort);

            if (elementIdentity == null)
                return false;
            if (elementIdentity.FCode != CLIQApi.Types.CLIQAPIFCode.Level3CKey)
                return false;
            if (elementIdentity.Group != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;
            // The UID splits the master group: UID 32769 passes here as sub master, while 32768 is
            // rejected here and accepted by IsMasterCKeyInserted.
            if (elementIdentity.UID < 32769)
                return false;
            return true;
        }

        public bool IsMasterCKeyInserted(CLIQApi.Types.CLIQAPIPDPort pdPort)
        {
            ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity elementIdentity = GetElementIdentity(pdPort);

            if (elementIdentity == null)
                return false;
            if (elementIdentity.FCode != CLIQApi.Types.CLIQAPIFCode.Level3CKey)
                return false;
            if (elementIdentity.Group != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                return false;
            // Mirror of the sub master test: UID 32768 or below passes, 32769 and above is
            // rejected.
            if (elementIdentity.UID >= 32769)
                return false;
            return true;
        }

        /// <summary>
        /// Any exception from SetPIN is logged and turned into false; no dialog is shown here, so
        /// any message to the user is left to the caller.
        /// </summary>
        public bool SetPIN(CLIQApi.Types.CLIQAPIPDPort pdPort, Utils.Security.ProtectedString newPIN)
        {
            try
            {
                CLIQAPI.SystemKeys.SetPIN(pdPort, newPIN);
                return true;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                return false;
            }
        }

        /// <summary>
        /// Loops until the inserted element matches cKey. OK returns true, and LocalPDNotConnected
        /// returns false at once with no prompt. Every other result, including a missing element,
        /// shows the same Cancel/Retry message with the port number and reads again only on Retry.
        /// </summary>
        public bool CheckIfCKeyInserted(CLIQApi.Types.CLIQAPIPDPort pdPort, DataModel.CKey cKey)
        {
            try
            {
                Interfaces.ICLIQAPIActions cliqApiActionsService = ServiceLocator.Current.GetService<Interfaces.ICLIQAPIActions>();
                Services.Interfaces.IConfigurationService configurationService = ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>();

                while (true)
                {
                    Types.CLIQ.SameElementInsertedResult sameElementInsertedResult = Types.CLIQ.SameElementInsertedResult.None;

                    // Expected values are the configured AACode cast to CLIQAPIAACompany, the
                    // current system's SystemNumber as MKS, FCode fixed to Level3CKey, and group
                    // and UID from cKey. All of them are read again on each pass of the loop.
                    sameElementInsertedResult = cliqApiActionsService.IsSameElementInserted(
                        pdPort,
                        (CLIQApi.Types.CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
                        Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        CLIQApi.Types.CLIQAPIFCode.Level3CKey,
                        cKey.CLIQGroup,
                        cKey.CLIQUID);

                    switch (sameElementInsertedResult)
                    {
                        case Types.CLIQ.SameElementInsertedResult.OK:
                            return true;
                        case Types.CLIQ.SameElementInsertedResult.LocalPDNotConnected:
                            return false;
                        case Types.CLIQ.SameElementInsertedResult.ElementNotInserted:
                            // The port is formatted through its byte value, so the message shows
                            // the port number rather than the enum name.
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[Localization.Resource.ACTIONS_CLIQAPIACTIONS_CKEYSAMEMATCH_FALSE], ((byte)pdPort).ToString())) != Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)
                                return false;
                            break;
                        default:
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[Localization.Resource.ACTIONS_CLIQAPIACTIONS_CKEYSAMEMATCH_FALSE], ((byte)pdPort).ToString())) != Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)
                                return false;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from the configuration or system lookup, is logged
                // and reported as a read error for the port, and the method returns false.
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(string.Format(LanguageManager[Localization.Resource.LOCALPD_ERRORREADINGCLIQKEY], ((byte)pdPort).ToString()));
                return false;
            }
        }

        /// <summary>
        /// Same retry loop as CheckIfCKeyInserted, but the expected FCode comes from electronicKey.
        /// With silentMode set, a mismatch or missing element returns false without a dialog;
        /// silentMode does not suppress the error dialog in the catch block.
        /// </summary>
        public bool CheckIfElectronicKeyInserted(CLIQApi.Types.CLIQAPIPDPort pdPort, DataModel.ElectronicKey electronicKey, bool silentMode)
        {
            try
            {
                Interfaces.ICLIQAPIActions cliqApiActionsService = ServiceLocator.Current.GetService<Interfaces.ICLIQAPIActions>();
                Services.Interfaces.IConfigurationService configurationService = ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>();

                while (true)
                {
                    Types.CLIQ.SameElementInsertedResult sameElementInsertedResult = Types.CLIQ.SameElementInsertedResult.None;

                    sameElementInsertedResult = cliqApiActionsService.IsSameElementInserted(
                        pdPort,
                        (CLIQApi.Types.CLIQAPIAACompany)configurationService.Configuration.AACode.Value,
                        Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        electronicKey.CLIQFCode,
                        electronicKey.CLIQGroup,
                        electronicKey.CLIQUID);

                    switch (sameElementInsertedResult)
                    {
                        case Types.CLIQ.SameElementInsertedResult.OK:
                            return true;
                        case Types.CLIQ.SameElementInsertedResult.LocalPDNotConnected:
                            return false;
                        case Types.CLIQ.SameElementInsertedResult.ElementNotInserted:
                            if (silentMode)
                                return false;
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[Localization.Resource.ACTIONS_CLIQAPIACTIONS_ELECTRONICKEYSAMEMATCH_FALSE], ((byte)pdPort).ToString())) != Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)
                                return false;
                            break;
                        default:
                            if (silentMode)
                                return false;
                            if (MessageDialogManager.ShowInformation_Cancel_Retry(string.Format(LanguageManager[Localization.Resource.ACTIONS_CLIQAPIACTIONS_ELECTRONICKEYSAMEMATCH_FALSE], ((byte)pdPort).ToString())) != Managers.MessageDialogs.Types.MessageDialogButtonType.Retry)
                                return false;
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(string.Format(LanguageManager[Localization.Resource.LOCALPD_ERRORREADINGCLIQKEY], ((byte)pdPort).ToString()));
                return false;
            }
        }

        #endregion

    }
}
