/*
 * Writes a backup of one system to a file: the content MBContext builds for idSystem, followed by
 * each non-empty photo of that system's persons, XML-serialized, encrypted with a constant key and
 * prefixed by its 4-byte length. Export opens a cancellable progress view that runs DoBackup, then
 * reads the DoBackupResultParameter that DoBackup adds on success or cancellation. Services are
 * resolved lazily from the service locator and cached. Unlike the full exporter, no password is
 * involved, and persons come from IPersonsService instead of a transceiver.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts;
using ElvoTor.FileFormats.Backup.Interfaces;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;


namespace ElvoTor.FileFormats.Backup
{
    public class SMBExporter : ISMBExporter
    {
        /// <summary>
        /// Resolved from the service locator on first access and cached in the backing field. The
        /// other service properties repeat this pattern.
        /// </summary>
        private IProgressViewActions _progressViewActions
        {
            get
            {
                if (_progressViewActionsBacking == null)
                {
                    _progressViewActionsBacking = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressViewActionsBacking;
            }
        }
        private IProgressViewActions _progressViewActionsBacking;
        private ILanguageManager _languageManager
        {
            get
            {
                if (_languageManagerBacking == null)
                {
                    _languageManagerBacking = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return _languageManagerBacking;
            }
        }
        private ILanguageManager _languageManagerBacking;
        private IParameterManager _parameterManager
        {
            get
            {
                if (_parameterManagerBacking == null)
                {
                    _parameterManagerBacking = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return _parameterManagerBacking;
            }
        }
        private IParameterManager _parameterManagerBacking;
        private ILogManager _logManager
        {
            get
            {
                if (_logManagerBacking == null)
                {
                    _logManagerBacking = ServiceLocator.Current.GetService<ILogManager>();
                }
                return _logManagerBacking;
            }
        }
        private ILogManager _logManagerBacking;
        private IMessageDialogManager _messageDialogManager
        {
            get
            {
                if (_messageDialogManagerBacking == null)
                {
                    _messageDialogManagerBacking = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }
                return _messageDialogManagerBacking;
            }
        }
        private IMessageDialogManager _messageDialogManagerBacking;

        // Exports backup for specific system from active database
        public MBExportResult Export(string filePath, int idSystem)
        {
            try
            {
                // The delegate runs DoBackup under the ExportBackup progress task, and every
                // cancel check and text update below uses that same task ID.
                _progressViewActions.ShowProgressView(ViewProgressTaskIDs.ExportBackup,
                                                      _languageManager[LanguageConstants.ExportingBackup],
                                                      true,
                                                      _languageManager[LanguageConstants.CancelBackupExport],
                                                      delegate () { this.DoBackup(filePath, idSystem); },
                                                      true);

                if (!_parameterManager.ExistsParameter<DoBackupResultParameter>())
                {
                    return MBExportResult.UnknownError;
                }
                else
                {
                    return _parameterManager.GetParameter<DoBackupResultParameter>().Result;
                }
            }
            catch (TargetInvocationException ex)
            {
                // Exceptions raised by the delegate can arrive wrapped in
                // TargetInvocationException, so the inner exception decides the result.
                // Cancellation maps to Cancelled; CustomException and everything else map to
                // UnknownError without a dialog.
                _logManager.LogException(ex.InnerException);

                if (ex.InnerException is CustomException)
                    return MBExportResult.UnknownError;
                else if (ex.InnerException is OperationCanceledException)
                    return MBExportResult.Cancelled;
                else
                    return MBExportResult.UnknownError;
            }
            catch (CustomException ex)
            {
                _logManager.LogException(ex);
                // Only an unwrapped CustomException is shown to the user as an error dialog.
                _messageDialogManager.ShowError(ex.ToUserText());
                return MBExportResult.UnknownError;
            }
            catch (Exception ex)
            {
                _logManager.LogException(ex);
                return MBExportResult.UnknownError;
            }
        }

        private void DoBackup(string filePath, int idSystem)
        {
            // Buffers the serialized system content. It is replaced by the returned stream and is
            // disposed in finally.
            MemoryTributary tb = new MemoryTributary();

            FileStream fs = null;
            try
            {
                // Exports database system data (without photos)
                MBContext backupFile = new MBContext(idSystem);
                // MBContext is built for idSystem and asked for that system's content. Its
                // Header.MKS is later written as the system number on every photo record.
                tb = backupFile.GetSystemBackupContent(tb, idSystem);
                tb.Position = 0;

                //Saves to CLIQBackup file (.cbf)
                byte[] backupBytes = tb.ToArray();

                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, _languageManager[LanguageConstants.Saving], "");

                // This is the last cancel point before FileMode.Create truncates any existing file
                // at filePath.
                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

                fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Write(backupBytes, 0, backupBytes.Length);

                // Get all system persons/items with a photo from database
                var pers = ServiceLocator.Current.GetService<IPersonsService>().GetPersonsBySystem(idSystem);

                // Persons are looked up by idSystem. One serializer serves the whole loop, since
                // every record is a PersonPhoto.
                XmlSerializer ser = new XmlSerializer(typeof(PersonPhoto));

                for (int i = 0; i < pers.Count; i++)
                {

                    // All photos share backupFile.Header.MKS, because only one system is exported.
                    PersonPhoto photo = new PersonPhoto
                    {
                        MKS = backupFile.Header.MKS,
                        ID = pers[i].ID,
                        Photo = pers[i].Photo
                    };

                    // Only photos with length > 0 are stored in file
                    if (photo.Photo.Length > 0)
                    {
                        // Each photo is serialized into its own buffer and encrypted on its own.
                        MemoryTributary mms = new MemoryTributary();
                        ser.Serialize(mms, photo);
                        var photoBytes = mms.ToArray();
                        // The length is taken after encryption, so the 4-byte prefix written next
                        // counts ciphertext bytes in machine byte order: on a little-endian
                        // machine, 48 bytes become 30 00 00 00.
                        photoBytes = CBFEncrypt(photoBytes);
                        fs.Write(BitConverter.GetBytes(photoBytes.Length), 0, 4);
                        fs.Write(photoBytes, 0, photoBytes.Length);
                    }
                }

                // Recorded only after the last photo is written; Export returns it.
                _parameterManager.AddParameter(new DoBackupResultParameter(MBExportResult.OK));
            }
            catch (Exception ex)
            {
                // Only cancellation records a result. Any other failure leaves none, and Export
                // reports UnknownError or maps the exception that reaches it.
                if (ex is OperationCanceledException)
                {
                    _parameterManager.AddParameter(new DoBackupResultParameter(MBExportResult.Cancelled));
                }

                if (ex is OutOfMemoryException)
                {
                    _logManager.LogTechnical("Backup export haven't enough memory to finish. Try to increase Virtual Memory.");
                }

                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ExportBackup);

                // Passes the exception to the progress view for the ExportBackup task. This catch
                // block does not log it.
                _progressViewActions.ThrowProgressException(ViewProgressTaskIDs.ExportBackup, ex);
            }
            finally
            {
                // Runs on every path: both streams are disposed and the progress view is closed,
                // even after the catch block has closed it.
                if (tb != null)
                {
                    tb.Dispose();
                }

                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }

                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ExportBackup);
            }
        }

        // Encrypts a serialized photo with a constant 128 bit key
        private byte[] CBFEncrypt(byte[] data)
        {
            // Each photo encryption is a cancel point and refreshes the progress text.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, _languageManager[LanguageConstants.Encrypting], "");

            // The same key is used for every photo and every export and does not depend on any
            // user input.
            ProtectedBytes key = new ProtectedBytes(new byte[16] /* key placeholder */);

            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES,
                                                              CLIQAPIEncryptionMode.CBC,
                                                              key.GetData());

            data = encrypter.Encrypt(data);

            return data;
        }
    }
}
