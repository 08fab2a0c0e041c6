/*
 * Establishes communication with a local PD device through the CLIQ API. It first checks the
 * current settings, then autodetects a COM port and speed, writes them into the API settings and
 * checks again. If that fails and silent mode is off, it keeps asking the user to retry or cancel,
 * repeating autodetection each time. It returns true once a check succeeds, and false on cancel or
 * in silent mode. Each step is written to the technical log.
 */
#region Using specifications

using Telerik.Windows.Controls.GridView;

using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views;

#endregion Using specifications

namespace ElvoTor.Actions {

    /// <summary>
    /// Defines the <see cref="LocalPDActions" />
    /// </summary>
    public class LocalPDActions : ActionsBase, Interfaces.ILocalPDActions {

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalPDActions"/> class.
        /// </summary>
        public LocalPDActions() {

        }

        /// <summary>
        /// The SetupLocalPDComunication
        /// </summary>
        /// <param name="silentMode">The silentMode<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SetupLocalPDComunication(bool silentMode = false) {

            LogManager.LogTechnical("SetupLocalPD");

            // The existing settings are tried first, so a working configuration skips
            // autodetection entirely.
            if (CLIQAPI.LocalPD.CheckLocalPDCommunication()) {
                LogManager.LogTechnical("true");
                return true;
            }

            LogManager.LogTechnical("AutodetectLocalPD");

            CLIQAPIAutodetectedLocalPDInformation localPDInformation = CLIQAPI.LocalPD.AutodetectLocalPD();

            // Null means autodetection found nothing, so control goes straight to the silent-mode
            // check.
            if (localPDInformation != null) {

                LogManager.LogTechnical("PDInfo_ComPort: " + localPDInformation.ComPortNumber.ToString());
                LogManager.LogTechnical("PDInfo_ComPortSpeed: " + localPDInformation.ComPortSpeed.ToString());

                //Testing if the autodetected settings are corrects.
                CLIQAPI.Settings.ComPort = localPDInformation.ComPortNumber;
                // The check takes no arguments, so the detected port and speed have to be written
                // to Settings before it runs; they stay there even if the check then fails.
                CLIQAPI.Settings.ComSpeed = localPDInformation.ComPortSpeed;
                LogManager.LogTechnical("AutodetectLocalPD Check");

                if (CLIQAPI.LocalPD.CheckLocalPDCommunication()) {
                    LogManager.LogTechnical("true");
                    return true;
                }
            }

            // In silent mode no dialog is shown and the caller only sees false.
            if (silentMode) {
                return false;
            }

            bool retry = true;
            // The loop ends in one of two ways: a cancel returns false, and a successful check
            // breaks out; as long as the user keeps choosing Retry, it repeats.
            while (retry) {

                LogManager.LogTechnical("MessageDialogManager.ShowInformation_Cancel_Retry");

                // Any button other than Retry, including closing the dialog, is treated as cancel.
                if (MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[LanguageTag_Actions_LocalPDActions.NoPDDetected]) != MessageDialogButtonType.Retry) {
                    LogManager.LogTechnical("Cancel");
                    return false;
                }

                LogManager.LogTechnical("AutodetectLocalPD");

                localPDInformation = CLIQAPI.LocalPD.AutodetectLocalPD();

                // When autodetection finds nothing, the loop simply asks the user again.
                if (localPDInformation != null) {

                    LogManager.LogTechnical("PDInfo_ComPort: " + localPDInformation.ComPortNumber.ToString());
                    LogManager.LogTechnical("PDInfo_ComPortSpeed: " + localPDInformation.ComPortSpeed.ToString());

                    //Testing if the autodetected settings are corrects.
                    CLIQAPI.Settings.ComPort = localPDInformation.ComPortNumber;
                    CLIQAPI.Settings.ComSpeed = localPDInformation.ComPortSpeed;
                    LogManager.LogTechnical("AutodetectLocalPD Check");

                    if (CLIQAPI.LocalPD.CheckLocalPDCommunication()) {
                        // Breaking out rather than returning here sends the success case through
                        // the shared logging and return below.
                        break;
                    }

                }

            };

            // This point is reached only through the break after a successful check.
            LogManager.LogTechnical("true");
            return true;
        }

    }
}
