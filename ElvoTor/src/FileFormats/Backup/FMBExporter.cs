/*
 * Writes a full backup to a file: the content MBContext builds for all systems, followed by each
 * non-empty person photo of every system, XML-serialized, encrypted with a key derived from the
 * password and prefixed by its 4-byte length. Export opens a cancellable progress view that runs
 * DoBackup. The two methods share no fields and pass the outcome only through a
 * DoBackupResultParameter, which DoBackup adds on success or cancellation and Export reads
 * afterwards. Services are resolved lazily from the service locator and cached. CBFEncrypt also
 * checks for cancellation, so cancelling can stop the export between photos.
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
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.Security;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup
{
    public class FMBExporter : IFMBExporter
    {
        /// <summary>
        /// Resolved from the service locator on first access and cached in the backing field. The
        /// other four service properties follow the same pattern, so no service is looked up until
        /// it is needed.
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

        /// <summary>
        /// Returns the result DoBackup recorded. When no DoBackupResultParameter exists afterwards,
        /// the result is UnknownError; this is the case after any DoBackup failure other than
        /// cancellation.
        /// </summary>
        public MBExportResult Export(string filePath, ProtectedString password)
        {
            try
            {
                // The delegate runs DoBackup under the ExportBackup progress task. The same task
                // ID is used for every cancel check, text update and close inside DoBackup and
                // CBFEncrypt.
                _progressViewActions.ShowProgressView(ViewProgressTaskIDs.ExportBackup,
                                                      _languageManager[LanguageConstants.ExportingBackup],
                                                      true,
                                                      _languageManager[LanguageConstants.CancelBackupExport],
                                                      delegate () { this.DoBackup(filePath, password); },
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
                // TargetInvocationException, so the inner exception is logged and inspected.
                // Cancellation maps to Cancelled; anything else, CustomException included, maps to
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
                // Only a CustomException that reaches Export unwrapped is shown to the user as an
                // error dialog.
                _messageDialogManager.ShowError(ex.ToUserText());
                return MBExportResult.UnknownError;
            }
            catch (Exception ex)
            {
                _logManager.LogException(ex);
                return MBExportResult.UnknownError;
            }
        }

        private void DoBackup(string filePath, ProtectedString password)
        {
            // Buffers the serialized backup content. It is replaced by the stream
            // GetFullBackupContent returns and is disposed in finally.
            MemoryTributary tb = new MemoryTributary();

            FileStream fs = null;
            try
            {
                MBContext fileData = new MBContext();

                tb = fileData.GetFullBackupContent(tb, password);
                // Rewinds the buffer before its content is copied into the byte array that forms
                // the start of the file.
                tb.Position = 0;

                //Save to file
                byte[] backupBytes = tb.ToArray();

                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, _languageManager[LanguageConstants.Saving], "");

                // This is the last cancel point before FileMode.Create opens the target, which
                // truncates any existing file at filePath.
                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);

                fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Write(backupBytes, 0, backupBytes.Length);

                //Add all person photos

                foreach (var system in fileData.Data.Systems.Systems)
                {
                    // Persons are fetched per system. Each photo record carries that system's
                    // SystemNumber as MKS together with the person ID, so every photo can be
                    // matched back to its system.
                    var pers = ServiceLocator.Current.GetService<IPersonsTransceiver>().GetPersonsBySystem(system.ID);

                    XmlSerializer ser = new XmlSerializer(typeof(PersonPhoto));

                    for (int i = 0; i < pers.Count; i++)
                    {
                        PersonPhoto photo = new PersonPhoto
                        {
                            MKS = system.SystemNumber,
                            ID = pers[i].ID,
                            Photo = pers[i].Photo
                        };

                        // A person whose photo has zero length is skipped entirely, and no length
                        // prefix is written for it.
                        if (photo.Photo.Length > 0)
                        {
                            MemoryTributary mms = new MemoryTributary();
                            // Each photo gets its own buffer, so every record is serialized and
                            // encrypted independently of the others.
                            ser.Serialize(mms, photo);
                            var photoBytes = mms.ToArray();
                            // Encryption happens before the length is taken, so the 4-byte prefix
                            // counts ciphertext bytes. BitConverter uses machine byte order: on a
                            // little-endian machine, a 48-byte ciphertext is preceded by 30 00 00
                            // 00.
                            photoBytes = CBFEncrypt(photoBytes, password);
                            //Photos are preceded by 4 byte length value
                            fs.Write(BitConverter.GetBytes(photoBytes.Length), 0, 4);
                            fs.Write(photoBytes, 0, photoBytes.Length);
                        }
                    }
                }

                // Recorded only after every photo has been written; Export turns this into its
                // return value.
                _parameterManager.AddParameter(new DoBackupResultParameter(MBExportResult.OK));
            }
            catch (Exception ex)
            {
                // Cancellation records a Cancelled result. Other failures record nothing, so
                // Export falls back to UnknownError or maps whatever exception reaches it.
                if (ex is OperationCanceledException)
                {
                    _parameterManager.AddParameter(new DoBackupResultParameter(MBExportResult.Cancelled));
                }

                if (ex is OutOfMemoryException)
                {
                    // Adds a technical hint to the log. The whole backup and each photo are held
                    // in memory as byte arrays here.
                    _logManager.LogTechnical("Backup export haven't enough memory to finish. Try to increase Virtual Memory.");
                }

                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ExportBackup);

                // Passes the exception to the progress view for the ExportBackup task, and then
                // logs it.
                _progressViewActions.ThrowProgressException(ViewProgressTaskIDs.ExportBackup, ex);

                _logManager.LogException(ex);
            }
            finally
            {
                // Runs on success, cancellation and error alike. Both streams are released and the
                // progress view is closed, even if the catch block already closed it.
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

        // Encrypts a serialized photo with a key derived from the backup password
        private byte[] CBFEncrypt(byte[] data, ProtectedString password)
        {
            // Each photo encryption is a cancel point and updates the progress text.
            _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportBackup);
            _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ExportBackup, _languageManager[LanguageConstants.Encrypting], "");

            // HMAC-SHA256 of the UTF-8 password under this HMAC key yields a 32-byte value, which
            // becomes the AES key. The same password therefore always produces the same photo key.
            HMACSHA256 hmac = new HMACSHA256(new byte[64] /* key placeholder */);

            ProtectedBytes secret_key = new ProtectedBytes(hmac.ComputeHash(Encoding.UTF8.GetBytes(password.GetData())));

            // Only the method, mode and key are supplied here; the byte layout of the ciphertext
            // is determined by CLIQAPIEncrypter.
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES,
                                                              CLIQAPIEncryptionMode.CBC,
                                                              secret_key.GetData());

            data = encrypter.Encrypt(data);

            return data;
        }
    }
}
