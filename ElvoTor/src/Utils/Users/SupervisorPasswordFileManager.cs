/*
 * Keeps supervisor credentials in an encrypted file under the users' application data folder and
 * moves single passwords in and out of backups. Every public edit follows one path: create an
 * empty file if none exists, read and decrypt all items with GetItemsInFile, change the list, then
 * rewrite the whole file with WriteItemsToFile. The file holds an eight-byte signature and an item
 * count. Each item then has a header of system id, cipher length and plain length, followed by the
 * AES-encrypted, length-prefixed system number, username and password. Backup helpers move or copy
 * that file to and from a second name in the same folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Context;

namespace ElvoTor.Utils.Users
{
    /// <summary>
    /// Holds no state beyond its constant fields, so every call reads the file again from disk and
    /// nothing is cached between calls.
    /// </summary>
    public class SupervisorPasswordFileManager
    {
        /// <summary>
        /// WriteSignature writes this first and ValidateSignature compares it byte for byte, so
        /// changing it makes every existing file fail with "Invalid file format".
        /// </summary>
        private byte[] _passwordFileSignature = { 10, 167, 34, 219, 250, 56, 76, 112 };
        /// <summary>
        /// Both names resolve inside GetUsersApplicationDataLocation(). The second is the target of
        /// BackupSupervisorPasswordFile and CloneSupervisorPasswordFile and the source for
        /// RestoreBackupSupervisorPasswordFile.
        /// </summary>
        private const string _secureFileName = "GPUxData.dll";
        private const string _backupSecureFileName = "Temp_GPUxData.dll";

        /// <summary>
        /// Per-item records use CalculateInitIV(_baseKey, IDSystem) as the key argument and _baseIV
        /// as the IV, so changing either array makes stored items undecryptable.
        /// </summary>
        private byte[] _baseKey = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F }; //MUST have 16 bytes for AES-128
        private byte[] _baseIV = { 200, 196, 46, 211, 10, 55, 97, 214, 11, 203, 209, 15, 94, 35, 78, 123 }; //MUST have 16 bytes
        /// <summary>
        /// Used only by the backup password methods, apart from the per-item material, so a backup
        /// blob can be decrypted without the password file.
        /// </summary>
        private byte[] _backupKey = { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F }; //MUST have 16 bytes for AES-128
        private byte[] _backupIV = { 202, 12, 74, 220, 171, 163, 70, 221, 227, 158, 8, 51, 185, 240, 200, 131 }; //MUST have 16 bytes

        public SupervisorPasswordFileManager()
        {
        }

        /// <summary>
        /// Appends without checking for an existing IDSystem. Calling it twice for one system
        /// leaves two records, and GetItem and EncryptSupervisorPasswordForBackup then see only the
        /// first.
        /// </summary>
        public void AddSupervisorInfo(int idSystem, string systemNumber, string username, ProtectedString supervisorPassword)
        {
            // Creating an empty file first lets GetItemsInFile open it, since FileMode.Open would
            // throw on a missing file.
            if (!ExistsPasswordFile())
            {
                CreateSupervisorPasswordFile();
            }

            List<SupervisorPasswordItem> items = GetItemsInFile();

            //add
            SupervisorPasswordItem newItem = new SupervisorPasswordItem();
            newItem.IDSystem = idSystem;
            newItem.SystemNumber = systemNumber;
            newItem.Username = username;
            newItem.Password = supervisorPassword;

            items.Add(newItem);

            //re-write file
            WriteItemsToFile(items);
        }

        /// <summary>
        /// Removes only the first item with the given id, and rewrites the file even when no item
        /// matched.
        /// </summary>
        public void RemoveSupervisorInfo(int idSystem)
        {
            if (!ExistsPasswordFile())
            {
                CreateSupervisorPasswordFile();
            }

            List<SupervisorPasswordItem> items = GetItemsInFile();

            SupervisorPasswordItem item = GetItem(items, idSystem);
            if (item != null)
            {
                bool ret = items.Remove(item);
            }

            WriteItemsToFile(items);
        }

        /// <summary>
        /// Upserts by user.IDSystem. An existing item only gets its password replaced and keeps its
        /// username and system number, while a new item takes the system number of the currently
        /// loaded system.
        /// </summary>
        public void ChangeSupervisorPassword(User user, ProtectedString supervisorPassword)
        {
            if (!ExistsPasswordFile())
            {
                CreateSupervisorPasswordFile();
            }

            List<SupervisorPasswordItem> items = GetItemsInFile();
            SupervisorPasswordItem item = GetItem(items, user.IDSystem);
            if (item == null)
            {
                SupervisorPasswordItem newItem = new SupervisorPasswordItem();
                newItem.IDSystem = user.IDSystem;
                newItem.Username = user.Name;
                newItem.Password = supervisorPassword;

                // ProgramContext.Current.System.CurrentSystem must be set here; it is read only
                // when no item exists yet.
                newItem.SystemNumber = ProgramContext.Current.System.CurrentSystem.SystemNumber;
                items.Add(newItem);
            }
            else
            {
                item.IDSystem = user.IDSystem;
                item.Password = supervisorPassword;
            }

            WriteItemsToFile(items);
        }

        /// <summary>
        /// Upserts like ChangeSupervisorPassword, but an existing item only gets its username
        /// replaced. For a new item, the password comes from IUsersTransceiver.GetUserPassword and
        /// is wrapped in a ProtectedString.
        /// </summary>
        public void ChangeSupervisorName(User user)
        {
            if (!ExistsPasswordFile())
            {
                CreateSupervisorPasswordFile();
            }

            List<SupervisorPasswordItem> items = GetItemsInFile();
            SupervisorPasswordItem item = GetItem(items, user.IDSystem);
            if (item == null)
            {
                SupervisorPasswordItem newItem = new SupervisorPasswordItem();
                newItem.IDSystem = user.IDSystem;
                newItem.Username = user.Name;
                newItem.Password = new ProtectedString(ServiceLocator.Current.GetService<IUsersTransceiver>().GetUserPassword(user));

                newItem.SystemNumber = ProgramContext.Current.System.CurrentSystem.SystemNumber;
                items.Add(newItem);
            }
            else
            {
                item.IDSystem = user.IDSystem;
                item.Username = user.Name;
            }

            WriteItemsToFile(items);
        }
        /// <summary>
        /// Returns the AES ciphertext of the UTF-8 password for idSystem, made with the backup key
        /// and IV. Returns null when the file is missing or no item has that id.
        /// </summary>
        public byte[] EncryptSupervisorPasswordForBackup(int idSystem)
        {
            if (!ExistsPasswordFile())
            {
                return null;
            }
            List<SupervisorPasswordItem> items = GetItemsInFile();

            //there should only be one (in theory...)
            for (int i = 0, count = items.Count; i < count; ++i)
            {
                // Returns at the first match, so if duplicates exist, only the first stored
                // password is used.
                if (items[i].IDSystem == idSystem)
                {
                    ProtectedString password = items[i].Password;
                    // Zero padding extends the ciphertext to the next multiple of 16 bytes: a
                    // 5-byte password becomes 16 bytes, and a 16-byte one stays at 16.
                    return EncryptWithAES(Encoding.UTF8.GetBytes(password.GetData()), _backupKey,_backupIV);
                }
            }

            return null;
        }

        /// <summary>
        /// Uses only the backup key and IV, so it needs nothing from the password file.
        /// </summary>
        public ProtectedString DecryptSupervisorPasswordFromBackup(byte[] backupEncryptedPassword)
        {
            byte[] decryptedPassword = DecryptWithAES(backupEncryptedPassword, _backupKey, _backupIV);
            return new ProtectedString(Encoding.UTF8.GetString(decryptedPassword));
        }

        /// <summary>
        /// Both checks only test that the file exists; neither opens it nor validates its
        /// signature.
        /// </summary>
        public bool ExistsPasswordFile()
        {
            return File.Exists(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetUsersApplicationDataLocation(),_secureFileName));
        }

        public bool ExistsBackupSupervisorPasswordFile()
        {
            return File.Exists(Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetUsersApplicationDataLocation(), _backupSecureFileName));
        }
        /// <summary>
        /// Moves the main file to the backup name and replaces any old backup. Afterwards
        /// ExistsPasswordFile() is false, so the next edit starts a new empty file. Returns false
        /// when there is no main file or any IO call throws.
        /// </summary>
        public bool BackupSupervisorPasswordFile()
        {
            ILocationManager lm = ServiceLocator.Current.GetService<ILocationManager>();
            try
            {
                if (ExistsPasswordFile())
                {
                    string origFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _secureFileName);
                    string destFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _backupSecureFileName);
                    // File.Move throws when the destination exists, so the old backup is removed
                    // first.
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    File.Move(origFile, destFile);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Works like BackupSupervisorPasswordFile but copies, so the main file stays in place and
        /// later edits don't touch the backup.
        /// </summary>
        public bool CloneSupervisorPasswordFile()
        {
            ILocationManager lm = ServiceLocator.Current.GetService<ILocationManager>();
            try
            {
                if (ExistsPasswordFile())
                {
                    string origFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _secureFileName);
                    string destFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _backupSecureFileName);
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    File.Copy(origFile, destFile, true);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the backup back to the main name, deleting the current main file first because
        /// File.Move fails on an existing destination. The backup file is gone afterwards.
        /// </summary>
        public bool RestoreBackupSupervisorPasswordFile()
        {
            ILocationManager lm = ServiceLocator.Current.GetService<ILocationManager>();
            try
            {
                if (ExistsBackupSupervisorPasswordFile())
                {
                    string origFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _backupSecureFileName);
                    string destFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _secureFileName);
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    File.Move(origFile, destFile);
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Treats a missing backup as success, so it returns false only when the delete itself
        /// throws.
        /// </summary>
        public bool DeleteBackupSupervisorPasswordFile()
        {
            ILocationManager lm = ServiceLocator.Current.GetService<ILocationManager>();
            try
            {
                if (!ExistsBackupSupervisorPasswordFile())
                {
                    
                    return true;
                }
                string destFile = Path.Combine(lm.GetUsersApplicationDataLocation(), _backupSecureFileName);
                File.Delete(destFile);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// FileMode.CreateNew throws if the file already exists, which is why every caller checks
        /// ExistsPasswordFile() first. The result is 12 bytes: the signature plus a zero item
        /// count.
        /// </summary>
        private void CreateSupervisorPasswordFile()
        {
            string path = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetUsersApplicationDataLocation(),_secureFileName);
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write);
                WriteSignature(fs);
                MemoryStream stream = new MemoryStream();
                WriteInt32(stream, 0); //write total registers

                byte[] buffer = stream.ToArray();
                fs.Write(buffer, 0, buffer.Length);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        private void WriteSignature(FileStream fs)
        {
            fs.Write(_passwordFileSignature, 0, _passwordFileSignature.Length);
        }

        /// <summary>
        /// Reads eight bytes and throws "Invalid file format" on the first mismatch. A short read
        /// leaves the rest of the buffer zero before the comparison.
        /// </summary>
        private void ValidateSignature(FileStream fs)
        {
            try
            {
                byte[] buffer = new byte[8];
                int itemsRead = fs.Read(buffer, 0, 8);
                for (int i = 0; i < 8; ++i)
                {
                    if (buffer[i] != _passwordFileSignature[i])
                    {
                        throw new Exception();
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Invalid file format", exc);
            }
        }

        /// <summary>
        /// ReadInt32 and ReadInt32Raw behave the same: they decode four bytes in the machine's byte
        /// order, matching BitConverter.GetBytes on the write side. A short read leaves the missing
        /// bytes zero, so a truncated stream yields a value rather than an error.
        /// </summary>
        private int ReadInt32(MemoryStream fs)
        {
            try
            {
                byte[] buffer = new byte[4];
                int itemsRead = fs.Read(buffer, 0, 4);
                return BitConverter.ToInt32(buffer, 0);
            }
            catch (Exception exc)
            {
                throw new Exception("Invalid file format", exc);
            }
        }

        private int ReadInt32Raw(MemoryStream fs)
        {
            try
            {
                byte[] buffer = new byte[4];
                int itemsRead = fs.Read(buffer, 0, 4);
                return BitConverter.ToInt32(buffer, 0);
            }
            catch (Exception exc)
            {
                throw new Exception("Invalid file format", exc);
            }
        }
        /// <summary>
        /// Reads a four-byte length and then that many UTF-8 bytes, the layout WriteStringRaw
        /// produces. For example, "bob" is 03 00 00 00 followed by three bytes on a little-endian
        /// machine. A negative length throws when the array is allocated, which surfaces as
        /// "Invalid file format".
        /// </summary>
        private string ReadStringRaw(MemoryStream fs)
        {
            try
            {
                int length = ReadInt32Raw(fs);
                byte[] buffer = new byte[length];
                int itemsRead = fs.Read(buffer, 0, length);
                return Encoding.UTF8.GetString(buffer);
            }
            catch (Exception exc)
            {
                throw new Exception("Invalid file format", exc);
            }
        }

        /// <summary>
        /// Both int writers emit the four bytes of BitConverter.GetBytes, which the read methods
        /// decode back.
        /// </summary>
        private void WriteInt32(MemoryStream fs, int val)
        {
            byte[] buffer = BitConverter.GetBytes(val);
            fs.Write(buffer, 0, buffer.Length);
        }

        private void WriteInt32Raw(MemoryStream fs, int val)
        {
            byte[] buffer = new byte[4];
            buffer = BitConverter.GetBytes(val);
            fs.Write(buffer, 0, 4);
        }
        /// <summary>
        /// A null string throws in Encoding.UTF8.GetBytes and is rethrown as "Invalid file format".
        /// The defaults in SupervisorPasswordItem keep fresh items from reaching that case.
        /// </summary>
        private void WriteStringRaw(MemoryStream fs, string str)
        {
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(str);
                WriteInt32Raw(fs, buffer.Length);
                fs.Write(buffer, 0, buffer.Length);
            }
            catch (Exception exc)
            {
                throw new Exception("Invalid file format", exc);
            }
        }

        /// <summary>
        /// Throws if the file is missing. Otherwise it loads everything after the signature into
        /// memory, reads the item count and then that many records. Parse errors reach the caller,
        /// and the file handle is released in finally either way.
        /// </summary>
        private List<SupervisorPasswordItem> GetItemsInFile()
        {
            string path = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetUsersApplicationDataLocation(), _secureFileName);
            List<SupervisorPasswordItem> items = new List<SupervisorPasswordItem>();
            FileStream fs = null;

            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                ValidateSignature(fs);
                // Position is 8 after ValidateSignature, so the buffer holds the count and all the
                // records.
                byte[] buffer = new byte[fs.Length - fs.Position];
                int itemsRead = fs.Read(buffer, 0, buffer.Length);
                MemoryStream m = new MemoryStream(buffer);

                int totalItems = ReadInt32(m);
                for (int i = 0; i < totalItems; ++i)
                {
                    SupervisorPasswordItem item = ReadItem(m);
                    items.Add(item);
                }

                return items;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Each record starts with three raw ints: IDSystem, ciphertext length and plaintext
        /// length. The ciphertext is decrypted with a key derived from that IDSystem, so the header
        /// id and the data are tied together.
        /// </summary>
        private SupervisorPasswordItem ReadItem(MemoryStream fs)
        {
            try
            {
                SupervisorPasswordItem item = new SupervisorPasswordItem();
                int idsystembytearraylength = ReadInt32Raw(fs);
                int itemtotalbytes = ReadInt32Raw(fs);
                int itemdecryptedlength = ReadInt32Raw(fs);
                byte[] buffer = new byte[itemtotalbytes];
                int itemsRead = fs.Read(buffer, 0, itemtotalbytes);
                byte[] newIV = CalculateInitIV(_baseKey, idsystembytearraylength);
                byte[] decrypted = DecryptWithAES(buffer, newIV, _baseIV);

                //read items
                MemoryStream itemStream = new MemoryStream();
                // Only the first itemdecryptedlength bytes are copied, because decryption leaves
                // the zero padding in place. For example, 19 plaintext bytes come back as 32, and
                // the 13 extra zeros are dropped here.
                itemStream.Write(decrypted,0, itemdecryptedlength);
                itemStream.Position = 0;
                // Field order must match WriteItem: system number, username, then password.
                string systemNumber = ReadStringRaw(itemStream);
                string username = ReadStringRaw(itemStream);
                ProtectedString password = new ProtectedString(ReadStringRaw(itemStream));

                item.IDSystem = idsystembytearraylength;
                item.SystemNumber = systemNumber;
                item.Username = username;
                item.Password = password;

                return item;
            }
            catch (Exception exc)
            {
                throw new Exception("Error parsing file", exc);
            }
        }

        /// <summary>
        /// Builds the plaintext as three length-prefixed strings, encrypts it with the key
        /// CalculateInitIV derives from item.IDSystem, and appends a 12-byte header plus the
        /// ciphertext to fs. For system number "A1", username "bob" and password "pw", the
        /// plaintext is 6+7+6 = 19 bytes, the ciphertext is 32 bytes and the record is 44 bytes.
        /// </summary>
        private void WriteItem(MemoryStream fs, SupervisorPasswordItem item)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                WriteStringRaw(ms, item.SystemNumber);
                WriteStringRaw(ms, item.Username);
                WriteStringRaw(ms, item.Password.GetData());
                byte[] decryptedData = ms.ToArray();
                // The unpadded length goes into the header so ReadItem can drop the zero padding.
                int decryptedLength = decryptedData.Length;

                //encrypt
                byte[] initIV = CalculateInitIV(_baseKey, item.IDSystem);
                decryptedData = EncryptWithAES(decryptedData, initIV, _baseIV);

                //write
                MemoryStream mst = new MemoryStream();
                // IDSystem is stored unencrypted because ReadItem needs it to derive the key
                // before decrypting.
                WriteInt32Raw(mst, item.IDSystem);
                WriteInt32Raw(mst, decryptedData.Length);
                WriteInt32Raw(mst, decryptedLength);
                mst.Write(decryptedData, 0, decryptedData.Length); //data

                decryptedData = mst.ToArray();
                fs.Write(decryptedData, 0, decryptedData.Length);
                
            }
            catch (Exception exc)
            {
                throw new Exception("Error writing registry", exc);
            }
        }

        /// <summary>
        /// Generates a new file with new items (overwrites file)
        /// </summary>
        private void WriteItemsToFile(List<SupervisorPasswordItem> items)
        {
            // FileMode.Create truncates any existing file, so the list passed in fully replaces
            // the stored items.
            string path = Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetUsersApplicationDataLocation(), _secureFileName);
      
            FileStream fs = null;

            try
            {
                fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                WriteSignature(fs);

                // The body is built in memory and written after the signature in one call; its
                // layout is exactly what GetItemsInFile reads back.
                MemoryStream stream = new MemoryStream();
                WriteInt32(stream,items.Count); //write total registers
                foreach (SupervisorPasswordItem item in items)
                {
                    WriteItem(stream, item);
                }
                byte[] buffer = stream.ToArray();
                fs.Write(buffer, 0, buffer.Length);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }
        /// <summary>
        /// Uses AES with a 128-bit key in CBC mode with zero padding. CreateEncryptor takes the key
        /// and IV passed in, so binputKey must be 16 bytes. Disposing the CryptoStream flushes the
        /// final block before c.ToArray() reads the result.
        /// </summary>
        private byte[] EncryptWithAES(byte[] binputData, byte[] binputKey, byte[] initVector)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();

            myRijndael.KeySize = 128;
            myRijndael.Padding = PaddingMode.Zeros;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.IV = _baseIV;

            ICryptoTransform encryptor = myRijndael.CreateEncryptor(binputKey, initVector);
            using (MemoryStream c = new MemoryStream())
            {
                
                using (CryptoStream d = new CryptoStream(c, encryptor, CryptoStreamMode.Write))
                {
                    d.Write(binputData, 0, binputData.Length);
                }
                return c.ToArray();
            }
        }

        /// <summary>
        /// Mirrors EncryptWithAES. Zero padding stays in the output, so callers that need the exact
        /// plaintext must trim it, as ReadItem does with its stored length. MemoryStream.ToArray
        /// still works after the CryptoStream has closed the stream.
        /// </summary>
        private byte[] DecryptWithAES(byte[] binputData, byte[] binputKey, byte[] initVector)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();

            myRijndael.KeySize = 128;
            myRijndael.Padding = PaddingMode.Zeros;
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.IV = _baseIV;

            using (MemoryStream decrypted = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(decrypted, myRijndael.CreateDecryptor(binputKey, initVector), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(binputData, 0, binputData.Length);
                    cryptoStream.Close();
                }
                return decrypted.ToArray();
            }
        }
        /// <summary>
        /// Copies the first 16 bytes of the base array and overwrites positions 6, 11, 2 and 14
        /// with the bytes of idSystem in BitConverter order. For idSystem 258 on a little-endian
        /// machine, the bytes are 02 01 00 00, so position 6 becomes 0x02, position 11 becomes
        /// 0x01, and positions 2 and 14 become 0x00.
        /// </summary>
        private byte[] CalculateInitIV(byte[] baseIV, int idSystem)
        {
            byte[] bytes = BitConverter.GetBytes(idSystem);
            byte[] newIV_16_bytes = new byte[16]; //must be 16 bytes
            Array.Copy(baseIV, newIV_16_bytes, 16);
            newIV_16_bytes[6] = bytes[0];
            newIV_16_bytes[11] = bytes[1];
            newIV_16_bytes[2] = bytes[2];
            newIV_16_bytes[14] = bytes[3];

            return newIV_16_bytes;
        }
        /// <summary>
        /// A linear search that returns the first match or null; callers use null to choose between
        /// adding and updating.
        /// </summary>
        private SupervisorPasswordItem GetItem(List<SupervisorPasswordItem> items, int idSystem)
        {
            for (int i = 0, count = items.Count; i < count; ++i)
            {
                if (items[i].IDSystem == idSystem)
                {
                    return items[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The in-memory form of one record, with IDSystem as the lookup key used by GetItem.
    /// </summary>
    public class SupervisorPasswordItem
    {
        private int iDSystem;
        private string systemNumber;
        private string username;
        private ProtectedString password;

        /// <summary>
        /// Non-null defaults let WriteItem serialize an item whose fields were never set.
        /// </summary>
        public SupervisorPasswordItem()
        {
            IDSystem = 0;
            SystemNumber = "";
            Username = "";
            Password = new ProtectedString();
        }

        public int IDSystem { get => iDSystem; set => iDSystem = value; }
        public string SystemNumber { get => systemNumber; set => systemNumber = value; }
        public string Username { get => username; set => username = value; }
        public ProtectedString Password { get => password; set => password = value; }
    }

}
