/*
 * Builds encrypted configuration codes and remote-controller parameter strings, and screens
 * controller traffic. It also queues and sends electronic-key audit-trail read jobs. Configuration
 * codes are assembled as a byte block, padded to a 16-byte multiple, encrypted with AES-CBC and
 * returned as Base64. Remote-controller parameters come from certificates that are decrypted per
 * lockchart key type and handed to the remote-PD API service. Services are resolved from the
 * ServiceLocator on each call, so no state is held between these methods.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using CsvHelper;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Controls;
using ElvoTor.DataModel.Lists;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Types.CLIQ;
using Telerik.Windows.Documents.Fixed;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.User;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Types.Lockchart;
using ElvoTor.Context;
using ElvoTor.DataModel;
using System.Windows;
using ElvoTor.Utils;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQ.CLIQObjects;
using System.Data;
using Microsoft.Win32;
using System.Windows.Forms;

using CLIQApiEncryptionMethod = ElvoTor.CLIQApi.Types.CLIQAPIEncryptionMethod;
using CLIQApiEncryptionMode = ElvoTor.CLIQApi.Types.CLIQAPIEncryptionMode;
using RemoteControllerDataModel = ElvoTor.RemoteController.DataModel;


namespace ElvoTor.Actions
{
    public partial class ControllerActions : ActionsBase, IControllerActions
    {
        #region Encrypt Configuration AA

        private string EncryptConfigurationAA(CLIQAACode configurationAACode, string configurationGUID,
                    ElvoTor.CLIQApi.Types.CLIQAPIFCode configurationFCode, int idSite, int idWall, DateTime syncTime,
                        string MCICode, ProtectedBytes configurationKey)
        {
            // Converts the fixed end date to the CLIQ date and time values that are packed into
            // the payload.
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            ArrayUtils arrayUtils = new ArrayUtils();
            byte[] configurationAABytes = { };

            // These 16 random bytes are added to the plaintext and also serve as the CBC initial
            // vector.
            byte[] randomKey = new ElvoTor.CLIQApi.Utils.CLIQAPIRandomKeyGenerator().GenerateRandomKey(16);
            // Built from the caller's MCICode followed by a fixed ASCII suffix.
            byte[] configurationGUIDBytes = Encoding.ASCII.GetBytes(MCICode + "StaticMCICode");
            // Fixed far-future expiry, so the encoded code does not expire in practice.
            DateTime endDateTime = new DateTime(2150, 12, 31, 23, 59, 0);
            byte[] cliqDate = BitConverter.GetBytes(cliqDateTime.GetCLIQDate(endDateTime));
            byte[] cliqTime = BitConverter.GetBytes(cliqDateTime.GetCLIQTime(endDateTime));
            byte[] MCICodeBytes = Encoding.ASCII.GetBytes("StaticMCICode");

            // Fields are combined through ArrayUtils in this sequence: random key, MCICode bytes,
            // date, time, then the fixed code bytes.
            configurationAABytes = arrayUtils.AppendArrayToArray(randomKey, configurationAABytes);
            configurationAABytes = arrayUtils.AppendArrayToArray(configurationGUIDBytes, configurationAABytes);
            configurationAABytes = arrayUtils.AppendArrayToArray(cliqDate, configurationAABytes);
            configurationAABytes = arrayUtils.AppendArrayToArray(cliqTime, configurationAABytes);
            configurationAABytes = arrayUtils.AppendArrayToArray(MCICodeBytes, configurationAABytes);

            // The padding always adds between 1 and 16 bytes so that the length becomes a multiple
            // of 16. For example, a 40-byte payload gives remainder 8 and rmd 8, so 7 bytes and a
            // length byte of 8 are added, giving 48 bytes. A 48-byte payload gives rmd 16, so a
            // whole extra block is added, 15 bytes plus a length byte of 16.
            var remainder = configurationAABytes.Length % 16;
            var rmd = 0;
            rmd = 16 - remainder;
            byte[] randomBlock = new byte[rmd - 1];
            byte[] randomBlockLength = new byte[1];
            // The last byte stores the total padding length, including this byte, so the pad can
            // be stripped after decryption.
            randomBlockLength[0] = (byte)rmd;

            configurationAABytes = arrayUtils.AppendArrayToArray(randomBlock, configurationAABytes);
            configurationAABytes = arrayUtils.AppendArrayToArray(randomBlockLength, configurationAABytes);

            // Both branches build an AES-CBC encrypter with the configuration key and the same IV.
            // The configured encryption method therefore does not change the output.
            if (cliqApi.Settings.EncryptionMethod == CLIQApiEncryptionMethod.AES)
            {
                ElvoTor.CLIQApi.Utils.Encryption.CLIQAPIEncrypter cliqApiEncrypterAES = new ElvoTor.CLIQApi.Utils.Encryption.CLIQAPIEncrypter(CLIQApiEncryptionMethod.AES, CLIQApiEncryptionMode.CBC, configurationKey.GetData());
                cliqApiEncrypterAES.SetInitialVector(randomKey);
                configurationAABytes = cliqApiEncrypterAES.Encrypt(configurationAABytes);
            }
            else
            {
                ElvoTor.CLIQApi.Utils.Encryption.CLIQAPIEncrypter cliqApiEncrypterAES = new ElvoTor.CLIQApi.Utils.Encryption.CLIQAPIEncrypter(CLIQApiEncryptionMethod.AES, CLIQApiEncryptionMode.CBC, configurationKey.GetData());
                cliqApiEncrypterAES.SetInitialVector(randomKey);
                configurationAABytes = cliqApiEncrypterAES.Encrypt(configurationAABytes);
            }

            // Base64 lets the ciphertext be carried as text.
            return Convert.ToBase64String(configurationAABytes);
        }

        #endregion

        #region Generate Remote Controller Configuration Stuff

        /// <summary>
        /// Each stored certificate is decrypted with the lockchart key type and read as ASCII text.
        /// The CA certificate comes from the controller, and the private and public wall-PD
        /// certificates come from the remote PD. All three go to the remote-PD service, which
        /// builds the configuration string.
        /// </summary>
        private string GenerateRemoteControllerConfigurationParameters(int lockchartKeyType, int idSystem, DataModel.RemotePD remotePD, DataModel.Controller controller)
        {
            ICLIQAPIRemotePD cliqAPIRemotePD = ServiceLocator.Current.GetService<ICLIQAPIRemotePD>();
            ProtectedBytes certificateCaBytes = cliqAPIRemotePD.DecryptWallPDCertificate(lockchartKeyType, new ProtectedBytes(controller.CertificateCA));
            string certificateCa = Encoding.ASCII.GetString(certificateCaBytes.GetData());

            ProtectedBytes wallPDCertificatePrivateBytes = cliqAPIRemotePD.DecryptWallPDCertificate(lockchartKeyType, new ProtectedBytes(remotePD.WallPDCertificatePrivate));
            string wallPDCertificatePrivate = Encoding.ASCII.GetString(wallPDCertificatePrivateBytes.GetData());

            ProtectedBytes wallPDCertificateBytes = cliqAPIRemotePD.DecryptWallPDCertificate(lockchartKeyType, new ProtectedBytes(remotePD.WallPDCertificate));
            string wallPDCertificate = Encoding.ASCII.GetString(wallPDCertificateBytes.GetData());

            return ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDConfigParameters(remotePD, idSystem, certificateCa, wallPDCertificatePrivate, wallPDCertificate);
        }

        /// <summary>
        /// Passes the supplied certificate strings through to the renewal-parameter builder as
        /// given. No decryption is done, and lockchartKeyType is not used.
        /// </summary>
        private string GenerateCertificateRenewalParameters(int lockchartKeyType, DataModel.RemotePD remotePD, string PDCertificate, string privateKeyCertificate)
        {
            return ServiceLocator.Current.GetService<ICLIQAPIRemotePD>().GenerateRemotePDRenewalCertificateParameters(remotePD, PDCertificate, privateKeyCertificate);
        }

        private bool CheckLocalPingIPAddress(IPAddress ipAddress)
        {
            string[] ipAddressArray = ipAddress.ToString().Split('.');

            if (ipAddressArray[0] == "192")
            {
                // The second octet is only read after the first matches 192.
                if (ipAddressArray[1] == "168")
                {
                    return true;
                }
            }

            if (ipAddressArray[0] == "172")
            {
                return true;
            }

            if (ipAddressArray[0] == "127")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Treats a reply as an error when it starts with an HTML or XML prologue, or with the text
        /// markers "No value", "No items" or "Failed". Any other content counts as a valid payload.
        /// The checks are case-sensitive, which is why both "&lt;html" and "&lt;HTML" are listed.
        /// </summary>
        private bool IsWithinAnError(string content)
        {
            if (content.StartsWith("<!DOCTYPE HTML PUBLIC"))
            {
                return true;
            }

            if (content.StartsWith("<html"))
            {
                return true;
            }

            if (content.StartsWith("<HTML"))
            {
                return true;
            }

            if (content.StartsWith("<?xml version="))
            {
                return true;
            }

            if (content.StartsWith("No value"))
            {
                return true;
            }

            if (content.StartsWith("No items"))
            {
                return true;
            }

            if (content.StartsWith("Failed"))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region HearBeat

        private async void SendHearBeat()
        {
            // Sends the configured AA code, cast to a byte, together with the current system
            // number to LockControllerAsync. The result is not used after the await.
            var result = await LockControllerAsync((byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber);
        }

        #endregion

        #region Validate Keys

        private async void CheckController()
        {
            // Issues the same LockControllerAsync call as SendHearBeat, with the same arguments.
            var result = await LockControllerAsync((byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber);
        }

        #endregion

        #region Key Audit Trail

        /// <summary>
        /// Returns false when a matching job is already at the controller, or when any step throws.
        /// The exception is logged in that case. Otherwise it returns true once the send has been
        /// started.
        /// </summary>
        private bool GetElectronicKeyAuditTrail(ElectronicKey electronicKey, DateTime upToDate)
        {
            try
            {
                JobExtraDataAuditTrailFilter filter = null;

                // MinValue means no date was chosen, so the default filter is used. Any other date
                // gives a one-year window that starts at upToDate.
                if (upToDate == DateTime.MinValue)
                {
                    filter = new JobExtraDataAuditTrailFilter();
                }
                else
                {
                    filter = new JobExtraDataAuditTrailFilter(upToDate, upToDate.AddYears(1));
                }

                var actions = ServiceLocator.Current.GetService<IJobActions>();
                // Looks up an existing audit-trail read job for this key, so that at most one is
                // kept.
                var checkForJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(electronicKey.IDSystem, electronicKey.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.None);

                if (checkForJobs != null)
                {
                    // A job that is already with the controller is left in place, and the user is
                    // informed instead.
                    if (checkForJobs.Status == JobStatus.SentToController)
                    {
                        MessageDialogManager.ShowInformation(this.LanguageManager["LC_099"]);
                        return false;
                    }
                    else
                    {
                        // An existing job that has not been sent is deleted and recreated with the
                        // current filter, so the new date range takes effect.
                        ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(checkForJobs);
                        actions.CreateElectronicKeyReadAuditTrailJob(electronicKey, JobType.AuditTrail, JobReason.ReadAuditTrail, filter.Serialize());
                    }
                }
                else
                {
                    actions.CreateElectronicKeyReadAuditTrailJob(electronicKey, JobType.AuditTrail, JobReason.ReadAuditTrail, filter.Serialize());
                }

                // Collects every job for this key that has not reached the controller, including
                // the job just created.
                var pendingJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetKeyJobsNotInControllerByKey(electronicKey, true);

                // The returned task is not awaited here. A true result therefore means the jobs
                // were handed to the send routine, not that they were delivered.
                var result = ServiceLocator.Current.GetService<IControllerActions>().SendJobsToControllerAsync(pendingJobs, false);

                return true;
            }
            catch (Exception err)
            {
                LogManager.LogException(err);

                return false;
            }
        }

        #endregion
    }
}
