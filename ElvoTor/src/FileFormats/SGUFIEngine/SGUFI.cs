/*
 * Reads an encrypted, CRC-checked container file in a fixed order: header, trick information,
 * creator information, target information and table of systems, then the rest of the file, whose
 * per-system sections become typed records. The header's date yields the eight-byte key kept in
 * mPassword, and the trick information decides which transforms the later blocks and the body
 * need. So ReadHeader must run first, and ReadTrickInformation must run before the creator, target
 * and section reads. Event subscribers can cancel at each stage, pick which systems and sections
 * to read, confirm a password and follow progress. Decoded records go to post-reader classes found
 * by reflection, which fill the shared SGUFIImportContext that the full parse returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

using ElvoTor.Utils.Security;
using ElvoTor.Utils.IO;
using ElvoTor.Utils.Extensions;
using ElvoTor.Utils.Exceptions;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Languages.Interfaces;

using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.EventArguments;

using ElvoTor.CustomExceptions.Jobs;


namespace ElvoTor.FileFormats.SGUFIEngine {
    /// <summary>
    /// Keeps the state of one parse in fields that each Parset method overwrites. One instance
    /// therefore serves one parse at a time, and each stage reader relies on the fields that
    /// earlier stages filled in.
    /// </summary>
    public class SGUFI : ISGUFI {
        /// <summary>
        /// Key built from the header date in ReadHeader. It decrypts the header zone, the trick,
        /// creator and target blocks, and the trick block of each table-of-contents item.
        /// </summary>
        private ProtectedBytes mPassword;
        /// <summary>
        /// Maps each section type to the highest-version data class that BuildSGUFISectionTypes
        /// found. It is filled only inside ReadTables, so section lookups fail before that point.
        /// </summary>
        private Dictionary<SGUFISectionType, SGUFISectionDataClassInstanceInformation> SGUFISectionTypes;
        /// <summary>
        /// Maps each section type to the post-reader class that writes decoded records into
        /// SGUFIImportContext.
        /// </summary>
        private Dictionary<SGUFISectionType, Type> SGUFISectionPostReaderTypes;
        private SGUFIHeader Header;
        /// <summary>
        /// Trick set for the block being resolved. It starts as the file-level set and is replaced
        /// by each decoded section's own set in ReadSection.
        /// </summary>
        private SGUFITrickInformation Tricks;
        private SGUFICreatorInformation CreatorInfo;
        private SGUFITargetInformationList TargetInfo;
        private SGUFITableOfSystems TOS;
        private SGUFIForwardCompatibilityInformation ForwardCompatibility;
        /// <summary>
        /// Result of the current parse. Each Parset method creates it anew, and post-readers fill
        /// it during ReadTables.
        /// </summary>
        private SGUFIImportContext SGUFIImportContext;
		private readonly ILocationManager LocationManager = ServiceLocator.Current.GetService<ILocationManager>();

		#region [Events]
		public event SGUFIReadHeaderEventHandler ReadHeaderEvent;
        public event SGUFIReadCreatorInformationEventHandler ReadCreatorInformationEvent;
        public event SGUFIReadTargetInformationEventHandler ReadTargetInformationEvent;
		public event SGUFIReadPreviewInformationEventHandler ReadPreviewInformationEvent;
		public event SGUFISystemListReadEventHandler SystemListReadEvent;
        public event SGUFIResolveTrickEventHandler ResolveGeneralTrickEvent;
        public event SGUFICheckPasswordEventHandler CheckPasswordEvent;
        public event SGUFIShowCommentEventHandler ShowCommentEvent;

        /// <summary>
        /// Raised once per section before decoding. A handler that sets Read to false makes
        /// ReadSection skip that section's bytes.
        /// </summary>
        public event SGUFIDecideReadSectionEventHandler DecideReadSectionEvent;
        public event SGUFIRecordReadEventHandler RecordReadEvent;
        public event SGUFIDecideReadSystemEventHandler DecideReadSystemEvent;
        public event SGUFIReadSystemEventHandler ReadSystemEvent;
		#endregion

		/// <summary>
		/// Full parse. If a stage's event is cancelled, the method returns null and reads nothing
		/// beyond that stage. Read and parse errors leave as the stage-specific exceptions, and the
		/// reader is still disposed in the finally block.
		/// </summary>
		public SGUFIImportContext ParsetELSFile(string filePath)
		{
			SGUFIImportContext = new SGUFIImportContext();
			ICustomStreamReader sr = null;
            try
            {
                // Create the stream-reader
                sr = CreateStreamReader(filePath);

                // Reading the final header first
                Header = this.ReadHeader(sr);
                if(!RaiseReadHeader(Header)) {
                    return null;
                }

				// Reading the trick-information now
				ForwardCompatibility = new SGUFIForwardCompatibilityInformation();
				// No event is raised for the trick block. Its flags must be in place before the
				// creator and target reads, which check them.
				Tricks = this.ReadTrickInformation(sr);

                CreatorInfo = this.ReadCreatorInformation(sr);
                if(!RaiseReadCreatorInformation(CreatorInfo)) {
                    return null;
                }

                TargetInfo = this.ReadTargetInformation(sr);
                if(!RaiseReadTargetInformation(TargetInfo)) {
                    return null;
                }

                TOS = this.ReadTableOfSystems(sr);
                if(!RaiseReadTableOfSystems(TOS)) {
                    return null;
                }

                // ReadTables returns false when the body cannot be copied into memory or when a
                // preview or password handler declines. The partly filled context is then dropped
                // and null is returned.
                if(!ReadTables(sr)) {
                    return null;
                }

                return SGUFIImportContext;
            }
            finally
            {
                // Runs on every exit path, including the early null returns and the wrapped
                // exceptions thrown by the stage readers.
                if (sr != null)
                {
                    sr.Dispose();
                    sr = null;
                }
            }
		}

		/// <summary>
		/// Runs the same stage sequence and returns the same kind of context as ParsetELSFile.
		/// </summary>
		public SGUFIImportContext ParsetA2BFile(string filePath)
		{
			SGUFIImportContext = new SGUFIImportContext();
			ICustomStreamReader sr = null;
            try
            {
                // Create the stream-reader
                sr = CreateStreamReader(filePath);

                // Reading the final header first
                Header = this.ReadHeader(sr);
                if(!RaiseReadHeader(Header)) {
                    return null;
                }

				// Reading the trick-information now
				ForwardCompatibility = new SGUFIForwardCompatibilityInformation();
				Tricks = this.ReadTrickInformation(sr);

                CreatorInfo = this.ReadCreatorInformation(sr);
                if(!RaiseReadCreatorInformation(CreatorInfo)) {
                    return null;
                }

                TargetInfo = this.ReadTargetInformation(sr);
                if(!RaiseReadTargetInformation(TargetInfo)) {
                    return null;
                }

                TOS = this.ReadTableOfSystems(sr);
                if(!RaiseReadTableOfSystems(TOS)) {
                    return null;
                }

                if(!ReadTables(sr)) {
                    return null;
                }

                return SGUFIImportContext;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Dispose();
                    sr = null;
                }
            }
		}

		/// <summary>
		/// Reads only up to the table of systems to get the first system's number. The
		/// table-of-systems event is not raised, and the body and sections are never read.
		/// </summary>
		public string ParsetSystemNumberFromELSFile(string filePath)
		{
			this.SGUFIImportContext = new SGUFIImportContext();
			ICustomStreamReader sr = null;
            try
            {
                // Create the stream-reader
                sr = CreateStreamReader(filePath);

                // Reading the final header first
                Header = this.ReadHeader(sr);
                if(!RaiseReadHeader(Header)) {
                    return null;
                }

				// Reading the trick-information now
				ForwardCompatibility = new SGUFIForwardCompatibilityInformation();
				Tricks = this.ReadTrickInformation(sr);

                CreatorInfo = this.ReadCreatorInformation(sr);
                if(!RaiseReadCreatorInformation(CreatorInfo)) {
                    return null;
                }

                TargetInfo = this.ReadTargetInformation(sr);
                if(!RaiseReadTargetInformation(TargetInfo)) {
                    return null;
                }

                TOS = this.ReadTableOfSystems(sr);
				// A table with no systems gives null rather than an empty string.
				if(TOS.NumberOfSystems <= 0)
					return null;

				string systemNrText = TOS.Systems[0].IDText;
				// Keeps at most the first 15 characters, then trims trailing whitespace. For
				// example, "AB12" followed by 36 spaces becomes "AB12" plus 11 spaces after the
				// cut, and "AB12" after the trim. A shorter text is only trimmed.
				if(systemNrText.Length >= 15)
					systemNrText = systemNrText.Substring(0, 15).TrimEnd();
				else
					systemNrText = systemNrText.TrimEnd();
				return systemNrText;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Dispose();
                    sr = null;
                }
            }
		}

		/// <summary>
		/// Like ParsetSystemNumberFromELSFile, but collects the number of every listed system. Each
		/// number is taken from character 25 of IDText onward instead of from the first 15
		/// characters.
		/// </summary>
		public ObservableCollection<string> ParsetSystemNumbersFromA2BFile(string filePath)
		{
			this.SGUFIImportContext = new SGUFIImportContext();
			ICustomStreamReader sr = null;
            try
            {
                // Create the stream-reader
                sr = CreateStreamReader(filePath);

                // Reading the final header first
                Header = this.ReadHeader(sr);
                if(!RaiseReadHeader(Header)) {
                    return null;
                }

				// Reading the trick-information now
				ForwardCompatibility = new SGUFIForwardCompatibilityInformation();
				Tricks = this.ReadTrickInformation(sr);

                CreatorInfo = this.ReadCreatorInformation(sr);
                if(!RaiseReadCreatorInformation(CreatorInfo)) {
                    return null;
                }

                TargetInfo = this.ReadTargetInformation(sr);
                if(!RaiseReadTargetInformation(TargetInfo)) {
                    return null;
                }

                TOS = this.ReadTableOfSystems(sr);
				if(TOS.NumberOfSystems <= 0)
					return null;

				ObservableCollection<string> systems = new ObservableCollection<string>();
				int systemsCount = TOS.NumberOfSystems;
				for(int i = 0;i < systemsCount;i++)
				{
					// Entries whose IDSystem is -1 are left out. Every other entry's IDText must
					// be at least 25 characters long, or Substring throws
					// ArgumentOutOfRangeException; exactly 25 characters gives an empty string.
					if(TOS.Systems[i].IDSystem != -1)
						systems.Add(TOS.Systems[i].IDText.Substring(25).TrimEnd());
				}
				return systems;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Dispose();
                    sr = null;
                }
            }
		}

		/// <summary>
		/// Opens the file read-only while letting other readers open it too. The calling Parset
		/// method owns the returned reader and disposes it.
		/// </summary>
		private ICustomStreamReader CreateStreamReader(string path)
        {
            return new CustomSGUFIFileStreamReader(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        }

        /// <summary>
        /// Checks every length taken from the file before bytes are read. A negative value, or one
        /// larger than the bytes left after the current position, throws InvalidDataException. For
        /// example, 100 with Length 500 and Position 460 leaves only 40 bytes and throws.
        /// </summary>
        private static int CheckLength(ICustomStreamReader sr, int length)
        {
            if (length < 0 || length > sr.Length - sr.Position)
                throw new System.IO.InvalidDataException();
            return length;
        }

        /// <summary>
        /// Reads the plain signature, date and version, and builds mPassword from the raw date
        /// bytes. It then reads an eight-byte zone and its CRC, checks the CRC, decrypts the zone,
        /// and takes the file type from byte 0 and the company from byte 1. Every failure,
        /// including a wrong signature or version, reaches the caller wrapped in
        /// SGUFIHeaderCannotBeReadException.
        /// </summary>
        private SGUFIHeader ReadHeader(ICustomStreamReader sr)
		{
			// BEGINN METHODE //

			try
			{
                // Instance the header
                SGUFIHeader h = new SGUFIHeader();

                // Read the fitle type
                h.FileSignature = sr.ReadFixedString(SGUFIHeader.SGUFIFileSignature.Length);
                // The signature is read with exactly the expected signature's length, so a
                // mismatch means a file of another kind.
                if (h.FileSignature != SGUFIHeader.SGUFIFileSignature) throw new SGUFIFileSignatureNotValidException(h.FileSignature);

                // Read the date 
                double sgdate = sr.ReadDouble();
                // The raw double stays in sgdate because the key is built from its bytes, not from
                // the converted DateTime.
                h.DateTime = SGUFIDateTime.FromSGUFI(sgdate);

                // Read the versionheader
                h.Version.Major = sr.ReadInteger();
                h.Version.Minor = sr.ReadInteger();


                // Validate the version
                ValidateVersion(h);


                // Create password
                mPassword = CreatePassword(sgdate);


                // Read all the cryptzone
                byte[] cryptzone = sr.ReadFixedBytes(8);
                string cryptstring = System.Text.Encoding.ASCII.GetString(cryptzone);
                byte[] cryptstringBytes = System.Text.Encoding.ASCII.GetBytes(cryptstring);

                // Read CRC
                int crc = sr.ReadInteger();

                // Start CRC-Logic
                // Check the CRC
                if (!SGUFICRC.CheckCRC(cryptzone, crc, SGUFICRCMode.Module))
                {
                    // The Header CRC is not valid
                    throw new SGUFIHeaderCRCNotValidException();
                }

                // Create the encrypter
                SGUFIEncrypter en = new SGUFIEncrypter();
                // The CRC above is checked over the still-encrypted bytes, so a corrupted zone is
                // rejected before decryption. Decryption needs mPassword, which is why the key is
                // built just before this step.
                cryptzone = en.Decrypt(cryptzone, mPassword);


                // Save decrypted cryptzone
                h.FileType = (SGUFIFileType)cryptzone[0];
                h.Company = (SGUFICompany)cryptzone[1];


                // Return the instanced header
                return h;
            }
            catch (Exception ex)
            {
                throw new SGUFIHeaderCannotBeReadException(ex);
            }
            // END METHODE //
        }
        /// <summary>
        /// Accepts only version 2.0. Any other major or minor number throws, and the exception
        /// reports both numbers.
        /// </summary>
        private void ValidateVersion(SGUFIHeader head)
        {
            if (head.Version.Major != 2) throw new SGUFIHeaderVersionNotValidException(head.Version.Major, head.Version.Minor);
            if (head.Version.Minor != 0) throw new SGUFIHeaderVersionNotValidException(head.Version.Major, head.Version.Minor);
        }
        /// <summary>
        /// Builds the eight-byte key by putting the date's eight bytes in a fixed order.
        /// BitConverter.GetBytes follows the machine's byte order, so the same date gives different
        /// key bytes on a big-endian machine.
        /// </summary>
        private ProtectedBytes CreatePassword(double sgdate)
        {
            // Create the password
            byte[] cryptpw = new byte[8];
            byte[] bytesgdate = BitConverter.GetBytes(sgdate);


            // Shuffle the date bytes into the password
            cryptpw[0] = bytesgdate[6];
            cryptpw[1] = bytesgdate[3];
            cryptpw[2] = bytesgdate[1];
            cryptpw[3] = bytesgdate[7];
            cryptpw[4] = bytesgdate[4];
            cryptpw[5] = bytesgdate[0];
            cryptpw[6] = bytesgdate[2];
            cryptpw[7] = bytesgdate[5];

            // Return the password
            return new ProtectedBytes(cryptpw);
        }

        private SGUFITrickInformation ReadTrickInformation(ICustomStreamReader sr)
		{
			// BEGINN METHODE //

			try
            {
                // Layout: a length field, the encrypted payload, then a CRC. ParseTableOfContent
                // also calls this method on in-memory table bytes, because each table item carries
                // a trick block in the same layout.
                SGUFITrickInformation tricks = new SGUFITrickInformation();

                // Read the length in byte
                int il = sr.ReadInteger();
                // The stored length is 8 more than the payload. For example, a stored 40 reads a
                // 32-byte zone and then the CRC.
                il = il - 8;

                // Read all the cryptzone
                byte[] cryptzone = sr.ReadFixedBytes(CheckLength(sr, il));

                // Read CRC
                int crc = sr.ReadInteger();


                // Start CRC-Logic
                // Check the CRC
                if (!SGUFICRC.CheckCRC(cryptzone, crc, SGUFICRCMode.Module))
                {
                    // The Header CRC is not valid
                    throw new SGUFIHeaderCRCNotValidException();
                }

                // Create the encrypter
                SGUFIEncrypter en = new SGUFIEncrypter();
                // The CRC is checked before this decryption, as in the header.
                cryptzone = en.Decrypt(cryptzone, mPassword);

                // A false result from Parse, like any earlier failure, reaches the caller as
                // SGUFITrickInformationCannotBeReadException with the cause as its inner
                // exception.
                if (!tricks.Parse(cryptzone)) throw new SGUFITrickInformationCannotBeParsedException();

                // Return the instanced trick info
                return tricks;
            }
            catch (Exception ex)
            {
                throw new SGUFITrickInformationCannotBeReadException(ex);
            }
            // END METHODE //
        }

        private SGUFICreatorInformation ReadCreatorInformation(ICustomStreamReader sr)
		{
			// BEGINN METHODE //

			try
            {
                // Read the length in byte
                int il = sr.ReadInteger();
                // Same length rule as the trick block: a stored 40 means 32 payload bytes followed
                // by the CRC.
                il = il - 8;

                // Read all the cryptzone
                byte[] cryptzone = sr.ReadFixedBytes(CheckLength(sr, il));

                // Read all crc
                int crc = sr.ReadInteger();


                // Start CRC-Logic
                // Check the CRC
                if (!SGUFICRC.CheckCRC(cryptzone, crc, SGUFICRCMode.Module))
                {
                    // The Header CRC is not valid
                    throw new SGUFIHeaderCRCNotValidException();
                }


                // Resolve tricks if used
                if (Tricks.GetTrickFlag(SGUFITrickType.CreatorInfoCoded))
                {
                    // Create the Trick-Resolver
                    SGUFITrickResolver tr = new SGUFITrickResolver();
                    // The payload is decoded only when the file-level CreatorInfoCoded flag is
                    // set; otherwise Parse gets the bytes as read. Tricks must already hold the
                    // file's trick block.
                    cryptzone = tr.ResolveCreatorInfoCoded(Tricks, cryptzone, mPassword);
                }


                // Create information class
                SGUFICreatorInformation ci = new SGUFICreatorInformation();

                // Parse the information
                if (!ci.Parse(cryptzone))
                {
                    throw new SGUFICreatorInformationCannotBeParsedException();
                }

                // Return the instanced creator info
                return ci;
            }
            catch (Exception ex)
            {
                // A CRC mismatch raises the header CRC exception type here as well, but the caller
                // sees it wrapped in SGUFICreatorInformationCannotBeReadException.
                throw new SGUFICreatorInformationCannotBeReadException(ex);
            }
            // END METHODE //
        }

        private SGUFITargetInformationList ReadTargetInformation(ICustomStreamReader sr)
		{
			// BEGINN METHODE //

			try
            {
                // Read the length in byte
                int il = sr.ReadInteger();
                // The stored length is 8 more than the payload, as in the creator block.
                il = il - 8;

                // Read all the cryptzone
                byte[] cryptzone = sr.ReadFixedBytes(CheckLength(sr, il));

                // Read all crc
                int crc = sr.ReadInteger();


                // Start CRC-Logic
                // Check the CRC
                if (!SGUFICRC.CheckCRC(cryptzone, crc, SGUFICRCMode.Module))
                {
                    // The Header CRC is not valid
                    throw new SGUFIHeaderCRCNotValidException();
                }


                // Resolve tricks if used
                if (Tricks.GetTrickFlag(SGUFITrickType.TargetInfoCoded))
                {
                    // Create the Trick-Resolver
                    SGUFITrickResolver tr = new SGUFITrickResolver();
                    // The payload is decoded only when the TargetInfoCoded flag is set, using the
                    // same key as the other blocks.
                    cryptzone = tr.ResolveTargetInfoCoded(Tricks, cryptzone, mPassword);
                }


                // Create information class
                SGUFITargetInformationList ti = new SGUFITargetInformationList();

                // Parse the information
                if (!ti.Parse(cryptzone))
                {
                    throw new SGUFITargetInformationCannotBeParsedException();
                }

                // Return the instanced target info
                return ti;
            }
            catch (Exception ex)
            {
                throw new SGUFITargetInformationCannotBeReadException(ex);
            }
            // END METHODE //
        }

        /// <summary>
        /// Unlike the earlier blocks, the stored length is the payload size itself, with no CRC and
        /// no decryption. For example, a stored 200 reads exactly 200 bytes for Parse.
        /// </summary>
        private SGUFITableOfSystems ReadTableOfSystems(ICustomStreamReader sr)
        {
            try
            {
                // Read the length in byte
                int il = sr.ReadInteger();

                // Read all the cryptzone
                byte[] cryptzone = sr.ReadFixedBytes(CheckLength(sr, il));


                SGUFITableOfSystems tos = new SGUFITableOfSystems();
                if (!tos.Parse(cryptzone))
                {
                    throw new SGUFITableOfSystemsCannotBeParsedException();
                }

                return tos;
            }
            catch (Exception ex)
            {
                throw new SGUFITableOfSystemsCannotBeReadException(ex);
            }
        }

        /// <summary>
        /// Like the other cancellable Raise methods, this returns true when nobody is subscribed,
        /// so parsing continues by default. With a subscriber, a Cancel of true stops the parse.
        /// </summary>
        private bool RaiseReadHeader(SGUFIHeader currentHeader)
        {
            if (ReadHeaderEvent == null) return true;
            SGUFIReadHeaderEventArgs args = new SGUFIReadHeaderEventArgs(currentHeader);
            ReadHeaderEvent(this, args);
            return !args.Cancel;
        }
        private bool RaiseReadCreatorInformation(SGUFICreatorInformation currentCreatorInfo)
        {
            if (ReadCreatorInformationEvent == null) return true;
            SGUFIReadCreatorInformationEventArgs args = new SGUFIReadCreatorInformationEventArgs(currentCreatorInfo);
            ReadCreatorInformationEvent(this, args);
            return !args.Cancel;
        }
        private bool RaiseReadTargetInformation(SGUFITargetInformationList currentTargetInfo)
        {
            if (ReadTargetInformationEvent == null) return true;
            SGUFIReadTargetInformationEventArgs args = new SGUFIReadTargetInformationEventArgs(currentTargetInfo);
            ReadTargetInformationEvent(this, args);
            return !args.Cancel;
        }
        /// <summary>
        /// Called only from ResolveTables for the PreviewInfo trick. Cancelling it makes
        /// ResolveTables, and then the whole parse, return null.
        /// </summary>
        private bool RaiseReadPreviewInformation(SGUFIPreviewInformationStandard currentPreviewInfo)
        {
            if (ReadPreviewInformationEvent == null) return true;
            SGUFIReadPreviewInformationEventArgs args = new SGUFIReadPreviewInformationEventArgs(currentPreviewInfo);
            ReadPreviewInformationEvent(this, args);
            return !args.Cancel;
        }
        private bool RaiseReadTableOfSystems(SGUFITableOfSystems currentTableOfSystems)
        {
            if (SystemListReadEvent == null) return true;
            SGUFISystemListReadEventArgs args = new SGUFISystemListReadEventArgs(currentTableOfSystems);
            SystemListReadEvent(this, args);
            return !args.Cancel;
        }
        /// <summary>
        /// Returns the handler's OK flag. With no handler the password counts as accepted.
        /// </summary>
        private bool RaiseCheckPassword(ProtectedString password)
        {
            if (CheckPasswordEvent == null) return true;
            SGUFICheckPasswordEventArgs args = new SGUFICheckPasswordEventArgs(password);
            CheckPasswordEvent(this, args);
            return args.OK;
        }
        /// <summary>
        /// Only notifies subscribers; nothing the handler sets changes how the trick is resolved.
        /// </summary>
        private void RaiseResolveTrick(SGUFITrickType trickType)
        {
            if (ResolveGeneralTrickEvent == null) return;
            SGUFIResolveTrickEventArgs args = new SGUFIResolveTrickEventArgs(trickType);
            ResolveGeneralTrickEvent(this, args);
        }
        private void RaiseShowComment(SGUFICommentInformation commentInfo)
        {
            if (ShowCommentEvent == null) return;
            SGUFIShowCommentEventArgs args = new SGUFIShowCommentEventArgs(commentInfo);
            ShowCommentEvent(this, args);
        }
        /// <summary>
        /// The event args take the total section count before the 1-based section number. A false
        /// Read makes ReadSection skip the section's bytes.
        /// </summary>
        private bool RaiseDecideReadSection(SGUFITableOfSystemsItem tosItem, SGUFITOCItem tocItem, int tocItemNumber, int tocCount)
        {
            if (DecideReadSectionEvent == null) return true;
            SGUFIDecideReadSectionEventArgs args = new SGUFIDecideReadSectionEventArgs(this.Header, tosItem, tocItem, tocCount, tocItemNumber);
            DecideReadSectionEvent(this, args);
            return args.Read;
        }
        /// <summary>
        /// A false Read skips the whole system, including its table of contents.
        /// </summary>
        private bool RaiseDecideReadSystem(SGUFITableOfSystemsItem tosItem)
        {
            if (DecideReadSystemEvent == null) return true;
            SGUFIDecideReadSystemEventArgs args = new SGUFIDecideReadSystemEventArgs(tosItem);
            DecideReadSystemEvent(this, args);
            return args.Read;
        }
        /// <summary>
        /// Raised after all sections of a system have been processed; it returns the handler's Done
        /// flag.
        /// </summary>
        private bool RaiseReadSystem(SGUFITableOfSystemsItem tosItem, SGUFIImportContext context)
        {
            if (ReadSystemEvent == null) return true;
            SGUFIReadSystemEventArgs args = new SGUFIReadSystemEventArgs(tosItem, context);
            ReadSystemEvent(this, args);
            return args.Done;
        }
        /// <summary>
        /// Progress notice after each record, with the total record count and the 1-based record
        /// number.
        /// </summary>
        private void RaiseRecordRead(SGUFITableOfSystemsItem tosItem, SGUFITOCItem tocItem, int recordCount, int currentRecord)
        {
            if (RecordReadEvent == null) return;
            SGUFIRecordReadEventArgs args = new SGUFIRecordReadEventArgs(this.Header, tosItem, tocItem, recordCount, currentRecord);
            RecordReadEvent(this, args);
        }

        /// <summary>
        /// Handles the body after the table of systems. It copies the rest of the file into memory,
        /// undoes the file-level tricks and registers the section classes. Then, for each system
        /// accepted by DecideReadSystem, it seeks to the system's offset, reads its table of
        /// contents and processes its sections in order. It returns false only when the copy fails
        /// or a preview or password handler declines; other errors throw.
        /// </summary>
        private bool ReadTables(ICustomStreamReader sr)
        {
            // From here on the method works on an in-memory copy, and the file reader has been
            // disposed.
            sr = DecompressStream(sr);
            if (sr == null)
                return false;

            // The system offsets used below are positions in the stream returned here, not in the
            // file.
            sr = ResolveTables(sr);
            if (sr == null)
                return false;

            // Build the section table
            BuildSGUFISectionTypes();

            // Reading all systems
            for (int i = 0, systemCount = TOS.Systems.Count; i < systemCount; i++)
            {
                // Check Event
                if (RaiseDecideReadSystem(TOS.Systems[i]))
                {
                    // Jump to the system
                    sr.Position = TOS.Systems[i].Offset;

                    // Read the table of contents
                    SGUFITOC toc = ReadTableOfContent(sr);

                    // Read all sections
                    int tableOfContentCount = toc.NumberOfSections;
                    // Sections lie directly after the table of contents and are consumed in table
                    // order.
                    for (int j = 0; j < tableOfContentCount; j++)
                    {
                        SGUFITOCItem tocItem = toc.TOCList[j];
                        // ReadSection returns the same reader, positioned just past the section it
                        // handled.
                        sr = ReadSection(sr, TOS.Systems[i], tocItem, tableOfContentCount, j + 1);
                    }

                    // Finally call for postread
                    bool res = RaiseReadSystem(TOS.Systems[i], SGUFIImportContext);
                }
            }

            return true;
        }
        /// <summary>
        /// Scans the executing assembly by reflection and rebuilds both maps on every call. For
        /// each type that implements ISGUFISectionData and has a SGUFISectionDataClass attribute,
        /// it keeps the class with the highest SectionVersion per section type. For each
        /// ISGUFISectionPostReader with a SGUFISectionPostReaderClass attribute, it registers one
        /// class per section type.
        /// </summary>
        private void BuildSGUFISectionTypes()
        {
			// Clear all the stored values
			SGUFISectionTypes?.Clear(); 
            SGUFISectionTypes = new Dictionary<SGUFISectionType, SGUFISectionDataClassInstanceInformation>();
			SGUFISectionPostReaderTypes?.Clear();
            SGUFISectionPostReaderTypes = new Dictionary<SGUFISectionType, Type>();

			// Search in the executing assembly for all the classes
			foreach (Type t in System.Reflection.Assembly.GetExecutingAssembly().GetTypes())
            {
                // Because of the else-if below, a type that implements both interfaces is
                // considered only as a data class.
                if (typeof(ISGUFISectionData).IsAssignableFrom(t))
                {
					// Scanning for section data classes
					SGUFISectionDataClass sectionDataClass = (SGUFISectionDataClass)t.GetCustomAttribute(typeof(SGUFISectionDataClass));
                    if (sectionDataClass != null)
                    {
                        // If there is a SGUFISectionData interface
                        SGUFISectionDataClassInstanceInformation classInfo;
                        // Compare returning 1 means the new class's version is higher, so it
                        // replaces the stored one. An equal or lower version leaves the class
                        // found first in place.
                        if (!SGUFISectionTypes.TryGetValue(sectionDataClass.SectionType, out classInfo))
                        {
							// If not found -> add
							SGUFISectionTypes.Add(sectionDataClass.SectionType, new SGUFISectionDataClassInstanceInformation(t, sectionDataClass.SectionVersion));
						}
                        else if (sectionDataClass.SectionVersion.Compare(classInfo.SectionDataClassVersion) == 1)
                        {
							// If already in Dictionary and of higher version -> replace
							SGUFISectionTypes[sectionDataClass.SectionType] = new SGUFISectionDataClassInstanceInformation(t, sectionDataClass.SectionVersion);
						}
					}
                }
				else if (typeof(ISGUFISectionPostReader).IsAssignableFrom(t))
				{
					// Scanning for section postreader classes
					SGUFISectionPostReaderClass sectionPostReaderClass = (SGUFISectionPostReaderClass)t.GetCustomAttribute(typeof(SGUFISectionPostReaderClass));
					if (sectionPostReaderClass != null)
					{
						// Dictionary.Add throws ArgumentException if two post-reader classes
						// declare the same section type.
						SGUFISectionPostReaderTypes.Add(sectionPostReaderClass.SectionType, t);
					}
				}
			}
        }
        /// <summary>
        /// The stored length is 4 more than the table data. For example, a stored 68 reads 64
        /// bytes, which ParseTableOfContent turns into items.
        /// </summary>
        private SGUFITOC ReadTableOfContent(ICustomStreamReader sr)
        {
            // LENGTH
            int len = sr.ReadInteger();
            len-=4;

            // TABLE OF CONTENT
            byte[] tocBytes = sr.ReadFixedBytes(CheckLength(sr, len));

            return ParseTableOfContent(tocBytes);
        }
        /// <summary>
        /// Copies everything from the current position to the end into a memory reader and disposes
        /// the file reader. On any failure it returns null instead of throwing, so ReadTables
        /// reports false.
        /// </summary>
        private ICustomStreamReader DecompressStream(ICustomStreamReader sr)
        {
            // BEGIN //

            try
            {
                // The remaining byte count is narrowed to int before the read.
                int datalen = (int)(sr.Length - sr.Position);

                // Create bytearray
                byte[] compressed = sr.ReadFixedBytes(datalen);

                // Close the old stream
                sr.Dispose();

                // Return the memory-stream
                return new CustomSGUFIMemoryStreamReader(compressed);
            }
            catch (Exception)
            {
                return null;
            }

            // END //
        }
        /// <summary>
        /// Undoes the tricks listed in Tricks.FlagOrder, walking from index TricksUsed - 1 down to
        /// 0, so the last-listed trick is handled first. Byte transforms read the rest of the
        /// stream and replace it with a new memory reader over the result. Preview, password and
        /// comment tricks only raise events and leave the stream as it is, and any other trick type
        /// only gets its ResolveTrick event. The method returns null when a preview or password
        /// handler declines.
        /// </summary>
        private ICustomStreamReader ResolveTables(ICustomStreamReader sr)
        {
            // BEGIN //

            SGUFITrickResolver tr = new SGUFITrickResolver();

            // All Tricks
            for (int i = Tricks.TricksUsed - 1; i >= 0; i--)
            {
                // Get the current Trick
                SGUFITrickType curTrick = (SGUFITrickType)Tricks.FlagOrder[i];

                // Check the trick-flag
                if (!Tricks.GetTrickFlag(curTrick))
                {
                    // Every trick named in the order list must also have its flag set; otherwise
                    // the trick information is rejected.
                    throw new SGUFITrickInformationNotCorrectException();
                }

                // Create bytearrays for tricks
                byte[] ba = new byte[0];

                // Raise Event
                this.RaiseResolveTrick(curTrick);

                // Resolve trick
                switch (curTrick)
                {
                    // Reads no stream bytes. A handler that cancels the preview aborts the whole
                    // parse.
                    case SGUFITrickType.PreviewInfo:
                        SGUFIPreviewInformationStandard previewInfo = tr.ResolvePreviewInfo(Tricks);
                        if (RaiseReadPreviewInformation(previewInfo))
                        {
                            // Do nothing
                        }
                        else
                        {
                            // Abort
                            return null;
                        }
                        break;
                    case SGUFITrickType.CesarTable:
                        ba = sr.ReadToEnd();
                        ba = tr.ResolveCesarTable(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.Compression:
                        ba = sr.ReadToEnd();
                        ba = tr.ResolveCompression(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.ASCIIChange:
                        ba = sr.ReadToEnd();
                        ba = tr.ResolveASCIIChange(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.Ghost:
                        ba = sr.ReadToEnd();
                        // An empty remainder is left as it is, and ResolveGhost is not called.
                        if (ba.Length == 0)
                            break;

                        ba = tr.ResolveGhost(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.CRC:
                        ba = sr.ReadToEnd();
                        // ResolveCRC only checks the bytes. The same bytes become the new stream,
                        // and a false result then throws SGUFITrickCRCNotValidException.
                        bool success = tr.ResolveCRC(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        if (!success)
                        {
                            // Bad CRC
                            throw new SGUFITrickCRCNotValidException();
                        }
                        break;
                    case SGUFITrickType.Noise:
                        ba = sr.ReadToEnd();
                        ba = tr.ResolveNoise(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.TripleDES:
                        ba = sr.ReadToEnd();
                        ba = tr.Resolve3DES(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.DES:
                        ba = sr.ReadToEnd();
                        ba = tr.ResolveDES(Tricks, ba);

                        // Recreate the Stream
                        sr = new CustomSGUFIMemoryStreamReader(ba);
                        break;
                    case SGUFITrickType.Password:
                        // The password comes from the trick data alone. A handler that does not
                        // confirm it makes this method return null, and the parse ends.
                        ProtectedString password = tr.ResolveTrickPassword(Tricks);

                        if (RaiseCheckPassword(password))
                        {
                            // Do nothing
                        }
                        else
                        {
                            // Abort
                            return null;
                        }
                        break;
                    case SGUFITrickType.Comment:
                        SGUFICommentInformation comment = tr.ResolveTrickComment(Tricks);

                        // The comment only goes to subscribers and changes neither the stream nor
                        // the parse result.
                        RaiseShowComment(comment);
                        break;
                }
            }


            return sr;

            // END //
        }
        /// <summary>
        /// Reads a count, then per item six integers (section type, offset, length, record count,
        /// major and minor version) followed by a trick block in ReadTrickInformation's layout,
        /// which needs mPassword. A count of 3 yields three such items read back to back, and a
        /// count of zero or less yields an empty table.
        /// </summary>
        private SGUFITOC ParseTableOfContent(byte[] cryptzone)
        {
            // BEGIN //

            SGUFITOC toc = new SGUFITOC();

            // Create a memory stream for the information
            ICustomStreamReader sr = new CustomSGUFIMemoryStreamReader(cryptzone);

            // Read the number of items
            int count = sr.ReadInteger();

            // Loop for all elements
            for (int i = 0; i < count; i++)
            {
                // Create a new item
                SGUFITOCItem tocitem = new SGUFITOCItem();

                tocitem.SectionType = (SGUFISectionType)sr.ReadInteger();
                tocitem.Offset = sr.ReadInteger();
                tocitem.Length = sr.ReadInteger();
                tocitem.Records = sr.ReadInteger();

                var majorVersion = sr.ReadInteger();
                var minorVersion = sr.ReadInteger();
                tocitem.Version = new SGUFIVersion(majorVersion, minorVersion);

                // Each item's trick block has its own length field and CRC and is decrypted with
                // the header key.
                SGUFITrickInformation tricks = ReadTrickInformation(sr);
                tocitem.Tricks = tricks;

                toc.TOCList.Add(tocitem);
            }

            return toc;
            // END //
        }
        /// <summary>
        /// If the handler declines, the section's Length bytes are skipped. Otherwise they are
        /// copied into their own memory reader, the section's tricks are undone and its records
        /// decoded. In both cases the outer reader ends just past the section, so sections are read
        /// back to back, and the item's Offset is not used for seeking here.
        /// </summary>
        private ICustomStreamReader ReadSection(ICustomStreamReader sr, SGUFITableOfSystemsItem tosItem, SGUFITOCItem tocItem, int tocCount, int tocIndex)
        {
            // BEGIN //

            // Decide to read
            if (!RaiseDecideReadSection(tosItem, tocItem, tocIndex, tocCount))
            {
                // CheckLength also applies to skipped sections, so a Length that runs past the
                // data throws even when the section is not wanted.
                sr.ReadFixedBytes(CheckLength(sr, tocItem.Length));
                return sr;
            }

            // Read all bytes
            ICustomStreamReader newStream = new CustomSGUFIMemoryStreamReader(sr.ReadFixedBytes(CheckLength(sr, tocItem.Length)));

            // Resolve eventual tricks
            Tricks = tocItem.Tricks;
            // This replaces the shared Tricks field, so after the first decoded section the
            // file-level trick set is no longer held by this instance.
            newStream = ResolveTables(newStream);

            // Calculate the datavalue
            PostReadSection(newStream, tosItem, tocItem);


            // The outer reader, not the section's reader, is returned, so the caller keeps reading
            // sections from where this one ended.
            return sr;
            // END //
        }
        /// <summary>
        /// When forward compatibility is active, reads the record's length prefix and notes where
        /// the record ends. For example, a length of 20 read when the position is then at 104 gives
        /// RecordStart 104 and RecordEnd 124.
        /// </summary>
        private ICustomStreamReader PreReadRecord(ICustomStreamReader sr)
        {
            if (ForwardCompatibility.Active)
            {
                ForwardCompatibility.RecordLength = sr.ReadInteger();
                ForwardCompatibility.RecordStart = (int)sr.Position;
                ForwardCompatibility.RecordEnd = (ForwardCompatibility.RecordStart + ForwardCompatibility.RecordLength);
            }
            return sr;
        }
        private void PostReadRecord(ICustomStreamReader sr)
        {
            if (ForwardCompatibility.Active)
            {
                // Jumps to the noted end, so bytes the data class did not read are skipped and the
                // next record starts at its own prefix.
                sr.Position = ForwardCompatibility.RecordEnd;
            }
        }
        private Type GetReadDataClassFromSectionType(SGUFISectionType sectionType)
        {
            SGUFISectionDataClassInstanceInformation classInfo;

            // The section type must have been registered by BuildSGUFISectionTypes; otherwise
            // SGUFISectionDataClassNotFoundException is thrown.
            if (!SGUFISectionTypes.TryGetValue(sectionType, out classInfo))
            {
                // There is no class with this section type
                throw new SGUFISectionDataClassNotFoundException(sectionType);
            }

            return classInfo.SectionDataClass;
        }
        private ISGUFISectionData CreateDataClassFromDataClassType(Type classType)
        {
            // A new instance is made for each record. Activator.CreateInstance needs a public
            // parameterless constructor on the class.
            return (ISGUFISectionData)Activator.CreateInstance(classType);
        }
        private ISGUFISectionPostReader CreatePostReaderFromSectionType(SGUFISectionType sectionType)
        {
            Type classInfo;
            if (!SGUFISectionPostReaderTypes.TryGetValue(sectionType, out classInfo))
            {
                // There is no class with this section type
                throw new SGUFISectionPostReaderClassNotFoundException(sectionType);
            }

            // A new post-reader instance is made for each section that has records.
            return (ISGUFISectionPostReader)Activator.CreateInstance(classInfo);
        }
        /// <summary>
        /// Decodes all records of one section. A section with records first skips an offset table
        /// of 4 bytes per record and looks up its data and post-reader classes. Each record is then
        /// read with the section's version and passed to the post-reader with its 1-based index.
        /// With zero records nothing is read and no lookup is made.
        /// </summary>
        private void PostReadSection(ICustomStreamReader sr, SGUFITableOfSystemsItem tosItem, SGUFITOCItem tocItem)
        {
            Type dataClass = null;
            ISGUFISectionPostReader postReader = null;
            // A TaskList section with records throws MigrationJobsSentToCKeyException. An empty
            // TaskList section asks the user only if the context already holds previous task
            // lists; answering No cancels the parse.
            if (tocItem.SectionType == SGUFISectionType.TaskList)
            {
                if (tocItem.Records == 0)
				{
                    if (SGUFIImportContext.Data.PreviousTaskLists.Count > 0)
                    {
                        var result = ServiceLocator.Current.GetService<IMessageDialogManager>().ShowInformation_No_Yes(ServiceLocator.Current.GetService<ILanguageManager>()[SprachIndex.sidGeraetetausch_Meldung1]);
                        if (result == MessageDialogButtonType.Yes)
                        {
                        }
                        else
                        {
                            // OperationCanceledException is not caught here or in ReadTables, so
                            // it reaches the caller of the Parset method.
                            throw new OperationCanceledException();
                        }
                    }
                }
                if (tocItem.Records > 0)
                {
                    throw new MigrationJobsSentToCKeyException();
                }
            }

            // Check availability
            if (tocItem.Records > 0)
            {
                // Skip offset table
                sr.Position += tocItem.Records * 4;
                // The offset table was skipped just above; for example, 3 records skip 12 bytes.
                // Records are then read in sequence without using those offsets.
                dataClass = GetReadDataClassFromSectionType(tocItem.SectionType);
                postReader = CreatePostReaderFromSectionType(tocItem.SectionType);
            }

            // Read all records
            for (int r = 1; r <= tocItem.Records; r++)
            {
                // Must come before the data class reads, so the length prefix is consumed first
                // when forward compatibility is active.
                sr = PreReadRecord(sr);
                ISGUFISectionData sectionData = CreateDataClassFromDataClassType(dataClass);
                sectionData.Read(sr, tocItem.Version);
                // The post-reader receives the shared import context, the decoded record and its
                // 1-based number, r.
                postReader.PostRead(SGUFIImportContext, Convert.ChangeType(sectionData, sectionData.GetType()), r);

                // Call event
                RaiseRecordRead(tosItem, tocItem, tocItem.Records, r);
                // Completes the PreReadRecord pair. The next record then starts at the noted end,
                // even if Read stopped earlier.
                PostReadRecord(sr);
            }
        }
    }
}
