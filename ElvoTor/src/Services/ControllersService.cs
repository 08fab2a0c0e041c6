using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CLIQ;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DST;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Context;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Types.UI;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Threading.Tasks;

namespace ElvoTor.Services
{
    /// <summary>
    /// ControllersService for Controllers service handling and logic
    /// </summary>
    sealed partial class ControllersService : DataServiceBase<Controller, int>, IControllersService
    {
        /// <summary>
        /// The controllers transceiver
        /// </summary>
        private IControllersTransceiver _transceiver;

        public ControllersService() : base(ListEntityType.Controllers)
        {
        }

        /// <summary>
        /// The transceiver providing access to the controllers in the database, resolved on first use
        /// </summary>
        private IControllersTransceiver Transceiver => _transceiver ?? (_transceiver = ServiceLocator.Current.GetService<IControllersTransceiver>());

        #region Controller database related methods

        public Controller GetControllerBySystem(int idSystem)
        {
            LoadControllerBySystem(idSystem);

            return Entities[0];
        }

        public void CreateController(Controller controller)
        {
            LoadControllerBySystem(controller.IDSystem);
            AddEntity(controller);

            Transceiver.CreateController(controller);
        }

        public void UpdateController(Controller controller)
        {
            LoadControllerBySystem(controller.IDSystem);
            Transceiver.UpdateController(controller);
        }

        public void Reset(int idSystem, bool forceReload)
        {
            DataLoaded = false;

            if (forceReload)
            {
                LoadControllerBySystem(idSystem);
                return;
            }

            ClearEntities();
        }

        #endregion

        #region Controller remote API related methods

        public Task<RestResult<bool>> SetAvailableWallPDsAsync(List<AvailableWallPD> availableWallPDs)
        {
            return AvailableWallPlacementData(availableWallPDs);
        }

        public Task<RestResult<bool>> SendJobsToController(AACode aaCode, string mks, List<Job> selectedSummarizedJobs)
        {
            return InsertControllerJobs(selectedSummarizedJobs, aaCode, mks);
        }

        public async Task RestartControllerAsync()
        {
            await PostRestartCommandAsync();
        }

        public async Task RestartControllerAfterRenewalAsync()
        {
            await PostRestartAfterRenewalCommandAsync();
        }

        public Task<RestResult<bool>> ConfirmControllerCertifcateRenewalAsync()
        {
            return PostActionAsync("certconfirmed");
        }

        public async Task ResetControllerToFactorySettings()
        {
            await PostActionAsync("reset");
        }

        /// <summary>
        /// Asks the controller which certificates are due and renews them when any is.
        /// </summary>
        public async Task RenewCertificatesIfNeeded()
        {
            Controller controller = GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

            RestResult<ControllerStatus> status = await GetControllerStatusAsync();

            if (!status.IsOK() || status.Data == null)
            {
                return;
            }

            if (status.Data.WallPDCertificatesRenewed || status.Data.CLMCertificateRenewed || status.Data.ControllerCertificateRenewed)
            {
                await ServiceLocator.Current.GetService<IControllerActions>().RenewCLIQCertificatesAsync(status, controller);
            }
        }

        #endregion

        /// <summary>
        /// Clears executed jobs from controller for Controllers service handling and logic
        /// </summary>
        /// <param name="transactionID">Transaction ID - Input parameter</param>
        /// <returns>Awaitable task returning a Boolean value indicating if the jobs have been cleared</returns>
        public async Task<RestResult<bool>> ClearExecutedJobsFromController(string transactionID)
        {
            return await ClearExecutedJobsDataFromController(transactionID);
        }

        /// <summary>
        /// Retrieves all job statuses from the controller for Controllers service handling and logic
        /// </summary>
        /// <returns>Awaitable task returning a collection with the jobs statuses</returns>
        public async Task<RestResult<List<ControllerJobStatusInformation>>> GetJobStatusesFromController()
        {
            return await GetControllerJobsStatus();
        }

        /// <summary>
        /// Asyncronously fetches the remotely updated keys from the controller
        /// </summary>
        /// <param name="aaCode">CLIQAAcode of Key</param>
        /// <param name="mks">Manufacturing key serial</param>
        /// <returns>Information on the remotely updated keys</returns>
        public async Task<RestResult<List<KeyRemoteUpdatedInformation>>> GetRemoteUpdatedKeys(AACode aaCode, String mks)
        {
            return await RequestGetKeyUpdatedLocalCopy(aaCode, mks);
        }

        #region Electronic Keys Revalidation
        /// <summary>
        /// Ask the controllers to set a list with revalidable electronic keys
        /// </summary>
        /// <param name="revalidableKeys">Electronic keys to set</param>
        /// <returns>Awaitable task returning a Boolean value indicating if the operation has been carried out</returns>
        public async Task<RestResult<bool>> SetElectronicKeysForRevalidationAsync(List<RevalidableElectronicKey> revalidableKeys)
        {
            return await RevalidateRemoteElectronicKeysAsync(revalidableKeys);
        }

        /// <summary>
        /// Ask the controller to set or unSET the elementary revalidation decision in the electronic key
        /// </summary>
        /// <param name="aaCode">Electronic key manufacturer</param>
        /// <param name="mks">Manufacturing key serial</param>
        /// <param name="fCode">Electronic key Association/System code</param>
        /// <param name="cliqGroup">Identifier of CLIQ group</param>
        /// <param name="cliqUID">Unique electronic key serial</param>
        /// <param name="revalidable">Decision indicating if the addressed electronic key must be revalidated or not</param>
        /// <param name="endRevalidation">End Revalidation Date to set in the key</param>
        /// <param name="wallPDTransactionID">Transaction identifier received from WallPDC</param>
        /// <param name="revalidationCommand">Revalidation command received from WallPDC</param>
        /// <returns>Awaitable task returning a Boolean value indicating if the operation has been carried out</returns>
        public async Task<RestResult<bool>> SetElectronicKeyRevalidationInfoAsync(CLIQAACode aaCode, string mks,
            CLIQAPIFCode fCode, int cliqGroup, int cliqUID,
            bool revalidable, DateTime endRevalidation, string wallPDTransactionID, string revalidationCommand)
        {
            return await SetElectronicKey(revalidable, endRevalidation, aaCode, mks, fCode, cliqGroup, cliqUID,
                wallPDTransactionID, revalidationCommand);
        }

        /// <summary>
        /// Ask the controller to retrieve the keys which are in revalidation process
        /// </summary>
        /// <returns>Awaitable task returning the Revalidated Keys Report List of Objects of managed controllers</returns>
        public async Task<RestResult<RevalidatedKeysControllerInformation>> GetRevalidatedKeysReportAsync()
        {
            return await GetRevalidatedKeysController();
        }

        /// <summary>
        /// Ask the controller to confirm that the keys in revalidation process were properly sent to WallPD
        /// </summary>
        /// <returns>Awaitable task returning a Boolean value indicating if the confirmation has been carried out</returns>
        public async Task<RestResult<bool>> ConfirmRevalidatedKeysAsync(string transactionID)
        {
            return await ConfirmRevalidatedKeysController(transactionID);
        }

        /// <summary>
        /// Ask the controller to delete all revalidation jobs
        /// </summary>
        /// <returns>Awaitable task returning a Boolean value indicating if the jobs have been correctly deleted</returns>
        public async Task<RestResult<bool>> DeleteRevalidationJobs()
        {
            return await DeleteRevalidatedKeysController();
        }
        #endregion

        #region Sending KRL to the controller
        /// <summary>
        /// Ask the controller to enable the keys inside the KRL
        /// </summary>
        /// <returns>Awaitable task returning a Boolean value indicating if the KRL has been correctly sent</returns>
        public async Task<RestResult<bool>> SendLostKeysAsync(byte[] krlHeader, byte[] krlBody, List<KRLKey> keys)
        {
            return await SendKRLData(krlHeader, krlBody, keys);
        }
        #endregion

        #region Controller loading
        /// <summary>
        /// Loads the controller of the given system, unless the data is already loaded
        /// </summary>
        /// <param name="systemID">Identifier of the system</param>
        private void LoadControllerBySystem(int systemID)
        {
            // Once the data is loaded, later calls with any system ID return without asking the
            // transceiver again.
            if (DataLoaded)
            {
                return;
            }

            try
            {
                // LoadingData is reset in the finally block, so a failing transceiver call still
                // leaves the flag false while DataLoaded stays false.
                LoadingData = true;
                Controller controller = Transceiver.GetControllerBySystem(systemID);
                // Entities are cleared only after the controller was fetched, so a failed fetch
                // keeps the entities already held.
                ClearEntities();
                AddEntity(controller);
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
        #endregion

        #region Controller software
        /// <summary>
        /// Checks if the controller version is lower than the given version
        /// </summary>
        /// <param name="version">Controller version</param>
        /// <param name="majorVersion">Major version to compare with</param>
        /// <param name="minorVersion">Minor version to compare with</param>
        /// <returns>True if the controller version is lower</returns>
        private bool IsControllerVersionLower(ControllerVersion version, int majorVersion, int minorVersion)
        {
            // Versions are ordered first by major and then by minor number; e.g. 3.9 is lower than
            // 4.0, and 4.2 is lower than 4.5, but 4.5 is not lower than 4.5.
            if (version.MajorVersion < majorVersion)
            {
                return true;
            }

            if (version.MajorVersion > majorVersion)
            {
                return false;
            }

            if (version.MinorVersion < minorVersion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads a controller software file and builds its file information
        /// </summary>
        /// <param name="filePath">Path of the software file</param>
        /// <returns>File information, or null if the file could not be read</returns>
        private ControllerSoftwareFileInfo GetControllerSoftwareFileInfo(string filePath)
        {
            try
            {
                ControllerSoftwareFileInfo fileInfo = new ControllerSoftwareFileInfo();

                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] content = new byte[stream.Length];
                    // A single Read may return fewer bytes than asked; a short read is treated as
                    // a failed file rather than leaving zeros at the end of the content.
                    if (stream.Read(content, 0, content.Length) != content.Length)
                    {
                        return null;
                    }

                    string fileName = Path.GetFileName(filePath);
                    fileInfo.Filename = fileName;
                    // The original size is kept as an int, so the cast assumes software files stay
                    // below 2 GB.
                    fileInfo.OriginalSize = (int)stream.Length;
                    fileInfo.Content = Convert.ToBase64String(content);
                    stream.Position = 0L;

                    using (SHA256 sha256 = SHA256.Create())
                    {
                        // The hash is taken over the raw bytes, not the Base64 text, so it can be
                        // compared directly with a hash of decoded content.
                        fileInfo.FileHash = sha256.ComputeHash(content);
                    }
                }

                return fileInfo;
            }
            catch
            {
                // Any failure to open or read the file, such as a missing path or denied access,
                // is reported as null rather than as an exception.
                return null;
            }
        }

        /// <summary>
        /// Updates the next summer and winter daylight saving transitions
        /// </summary>
        private void UpdateDSTTransitions()
        {
            // When the local time zone has no daylight saving, both transitions are cleared to
            // null, so callers must handle a missing transition.
            if (TimeZoneInfo.Local.SupportsDaylightSavingTime)
            {
                _nextSummerTransition = new DSTUtils().GetNextSummerTransition();
                _nextWinterTransition = new DSTUtils().GetNextWinterTransition();
                return;
            }

            _nextSummerTransition = null;
            _nextWinterTransition = null;
        }

        /// <summary>
        /// Protects software content before sending it to the controller
        /// </summary>
        /// <param name="content">Software content</param>
        /// <returns>Protected content</returns>
        private byte[] ProtectSoftwareForController(byte[] content)
        {
            // A new protector is created for each call, so no state is shared between protect and
            // unprotect operations.
            ControllerSoftwareProtector protector = new ControllerSoftwareProtector();
            return protector.ProtectForSendingToController(content);
        }

        /// <summary>
        /// Finds the software file information with the given file name
        /// </summary>
        /// <param name="fileName">File name to look for</param>
        /// <param name="files">Software files information</param>
        /// <returns>The matching file information, or null if not found</returns>
        private ControllerSoftwareFileInfoForCLM FindSoftwareFileInfo(string fileName, ControllerSoftwareFileInfoForCLM[] files)
        {
            // The first entry whose name matches exactly is returned; names are compared by
            // case-sensitive ordinal equality, and a null array throws.
            for (int count = files.Length, index = 0; index < count; index++)
            {
                if (files[index].Filename == fileName)
                {
                    return files[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Unprotects software content received from the controller
        /// </summary>
        /// <param name="content">Protected content</param>
        /// <returns>Unprotected content</returns>
        private byte[] UnprotectSoftwareFromController(byte[] content)
        {
            ControllerSoftwareProtector protector = new ControllerSoftwareProtector();
            return protector.UnprotectForReceivingFromController(content);
        }

        /// <summary>
        /// Checks that the content matches the hash of the software file information
        /// </summary>
        /// <param name="content">Software content</param>
        /// <param name="fileInfo">Software file information</param>
        /// <returns>True if the hashes match</returns>
        private bool IsSoftwareHashValid(byte[] content, ControllerSoftwareFileInfo fileInfo)
        {
            ArrayUtils arrayUtils = new ArrayUtils();

            // Null and empty content are rejected before hashing, so an empty file can never count
            // as matching.
            if (content == null)
            {
                return false;
            }

            if (content.Length == 0)
            {
                return false;
            }

            byte[] hash = null;
            using (SHA256 sha256 = SHA256.Create())
            {
                hash = sha256.ComputeHash(content);
            }

            // The stored hash is SHA-256 over the unprotected content, so the content passed in
            // must already be unprotected for this comparison to match.
            return arrayUtils.CompareArrays(hash, fileInfo.FileHash);
        }

        /// <summary>
        /// Gets the software file information with the given file name
        /// </summary>
        /// <param name="files">Software files information</param>
        /// <param name="fileName">File name to look for</param>
        /// <returns>The matching file information, or null if not found</returns>
        private ControllerSoftwareFileInfoForCLM GetSoftwareFileInfoByName(ControllerSoftwareFileInfoForCLM[] files, string fileName)
        {
            // Only the first of any duplicate names is found; the comparison is case-sensitive and
            // a null array throws.
            for (int count = files.Length, index = 0; index < count; index++)
            {
                if (files[index].Filename == fileName)
                {
                    return files[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the text header of a general software file
        /// </summary>
        /// <param name="filePath">Path of the software file</param>
        /// <returns>The header text, or null if the file could not be read</returns>
        private string ReadSoftwareFileHeader(string filePath)
        {
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The first byte holds the header length, so a header is at most 255 bytes;
                    // ReadByte returns -1 on an empty file, and the array allocation then throws
                    // and is caught, giving null.
                    int headerLength = stream.ReadByte();
                    byte[] header = new byte[headerLength];
                    stream.Read(header, 0, headerLength);
                    // The header bytes are decoded as UTF-8 text; if the read returned fewer
                    // bytes, the unfilled tail stays zero and is decoded too.
                    return Encoding.UTF8.GetString(header);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads and unprotects the content of a general software file
        /// </summary>
        /// <param name="filePath">Path of the software file</param>
        /// <returns>The software content, or null if the file could not be read</returns>
        private byte[] ReadGeneralSoftwareContent(string filePath)
        {
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    int headerLength = stream.ReadByte();
                    byte[] header = new byte[headerLength];
                    stream.Read(header, 0, headerLength);

                    byte[] sizeBytes = new byte[4];
                    stream.Read(sizeBytes, 0, 4);
                    // BitConverter reads the size in the machine's byte order, so files written on
                    // a platform with the other byte order would give a different size.
                    int originalSize = BitConverter.ToInt32(sizeBytes, 0);

                    // The stored file is laid out as one length byte, a header of that many bytes,
                    // a four-byte original size, then the protected body; the body length is what
                    // remains, e.g. a 100-byte file with a 10-byte header leaves 100 - (1 + 10 +
                    // 4) = 85 bytes.
                    byte[] protectedContent = new byte[stream.Length - (1 + headerLength + 4)];
                    stream.Read(protectedContent, 0, protectedContent.Length);

                    ControllerSoftwareProtector protector = new ControllerSoftwareProtector();
                    byte[] content = protector.UnprotectGeneralSoftwareControllerLayer(protectedContent);
                    // Unprotecting can yield more bytes than the original file held, so the result
                    // is cut back to the stored original size before it is returned.
                    content = new ArrayUtils().Slice(content, 0, originalSize);
                    return content;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
