/*
 * Unpacks a compressed input stream into a MemoryTributary, choosing the format from the first
 * four bytes after rewinding the input. Two header values select a chunked format. In that format
 * each chunk has a 16-bit length prefix, is decoded by SGUFILZRW1KH and is written straight to the
 * output. The header built from the characters L, Z, H and ! selects a format handled by SGUFILZH,
 * which pulls input through GetBlock and pushes output through PutBlock; these callbacks keep
 * 1-based cursors into fixed 32768-byte buffers held in fields. Both paths compare the bytes
 * produced with a size stored in the header and throw SGUFITrickDecompressingException when they
 * differ.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.Utils.Arrays;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class SGUFILZRW1
    {
        /// <summary>
        /// bufferIn holds input read ahead for GetBlock and bufferOut holds output gathered by
        /// PutBlock; both are SourceSize bytes long.
        /// </summary>
        private byte[] bufferIn;
        private byte[] bufferOut;
        private BinaryReader _inputStream;
        private MemoryTributary _outputStream;
        /// <summary>
        /// _metaCompressionCurrentOffset adds up the input bytes consumed, header fields included;
        /// totalout adds up the bytes PutBlock has written to the output stream.
        /// </summary>
        private long _metaCompressionCurrentOffset = 0, totalout = 0;
        private int _outbuffersize = 0;
        /// <summary>
        /// Either of these two header values selects the chunked path in Decompress.
        /// </summary>
        private uint MAYBE_LOSSY_MAGIC_0 = 1465014860u;
        private uint MAYBE_LOSSY_MAGIC_1 = 1280987735u;
        private int MAGIC_LZRW1 = (((Convert.ToInt32('L') << 8) + Convert.ToInt32('Z') << 8) + Convert.ToInt32('H') << 8) + Convert.ToInt32('!'); //'LZH!';
        private ushort SourceSize = 32768;//Compression buffer size. (Must be at least 1 to be useful)
        /// <summary>
        /// amountRead is the number of valid bytes currently in bufferIn.
        /// </summary>
        private long amountRead = 0, lastByte = 0;
        /// <summary>
        /// outStart is the 1-based position of the next unread byte in bufferIn and outIndex the
        /// 1-based position of the next free byte in bufferOut, so outIndex - 1 bytes are pending
        /// output.
        /// </summary>
        private ushort outStart = 0, outIndex = 0;
        /// <summary>
        /// Holds the byte count of the most recent refill read or flush write.
        /// </summary>
        private long outposition = 0;

        public SGUFILZRW1()
        {
            bufferIn = new byte[SourceSize];
            bufferOut = new byte[SourceSize];
        }

        private BinaryReader InputStream
        {
            get
            {
                return _inputStream;
            }
        }

        private MemoryTributary OutputStream
        {
            get
            {
                return _outputStream;
            }
        }

        public void Decompress(BinaryReader inputStream, MemoryTributary outputStream)
        {
            _inputStream = inputStream;
            _outputStream = outputStream;
            // The magic is read from the very start of the stream, whatever its current position.
            long startPosition = InputStream.BaseStream.Seek(0, SeekOrigin.Begin);
            uint inmagic = InputStream.ReadUInt32();
            _metaCompressionCurrentOffset += 4;
            // Setting this to SourceSize makes the chunk loop in Extract_LZRW1_Algorithm_A_Decomp
            // run at least once.
            _outbuffersize = SourceSize;//Compression buffer size. (Must be at least 1 to be useful)
            totalout = 0;
            if (inmagic == MAYBE_LOSSY_MAGIC_0 || inmagic == MAYBE_LOSSY_MAGIC_1)
            {
                Extract_LZRW1_Algorithm_A_Decomp();
            }
            else if (inmagic == MAGIC_LZRW1)
            {
                ExtractLZRW1TrickyAlgorithm();
            }
            else {
                throw new SGUFITrickDecompressingException(
                    SGUFIAppStrings.SGUFIStringExceptionMessageInvalidTrickyHeaderFlag, null);
            }
        }

        private void Extract_LZRW1_Algorithm_A_Decomp()
        {
            // One decoder object is reused for all chunks; each Decompression call starts writing
            // Destination at 0, so back-references never reach into an earlier chunk.
            SGUFILZRW1KH SGUFILZRW1KH = new SGUFILZRW1KH();

            // The header's second field is the total decompressed size, checked after the loop.
            uint totalexpected = InputStream.ReadUInt32(); _metaCompressionCurrentOffset += 4;
            int IN_SIZE = 0;
            SGUFILZRW1KH.SourceSize = 0;
            // Only a chunk that decodes to exactly 32768 bytes keeps the loop going, so the first
            // shorter chunk ends the stream; output that is an exact multiple of 32768 needs one
            // more chunk that yields fewer bytes.
            while (_outbuffersize == SourceSize)
            {
                SGUFILZRW1KH.SourceSize = InputStream.ReadUInt16();
                // Rejects a length prefix larger than the decoder's Source buffer before reading
                // into it.
                if (SGUFILZRW1KH.SourceSize > SGUFILZRW1KH.Source.Length)
                {
                    throw new SGUFITrickDecompressingException(
                                SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
                }
                int bytesRead = InputStream.Read(SGUFILZRW1KH.Source, 0, SGUFILZRW1KH.SourceSize);

                _outbuffersize = SGUFILZRW1KH.Decompression();
                OutputStream.Write(SGUFILZRW1KH.Destination, 0, _outbuffersize);
                IN_SIZE = IN_SIZE + _outbuffersize;
            }
            if (IN_SIZE != totalexpected)
            {
                throw new SGUFITrickDecompressingException(
                            SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
            }
            // Leaves the output positioned at its start for the caller.
            long rewoundPosition = OutputStream.Seek(0, SeekOrigin.Begin);
        }

        private void ExtractLZRW1TrickyAlgorithm()
        {
            ReadProc readProc = new ReadProc(GetBlock);
            WriteProc writeProc = new WriteProc(PutBlock);
            byte[] fileSizeBytes = new byte[4];
            if (InputStream.Read(fileSizeBytes, 0, 4) != 4)
            {
                throw new SGUFITrickDecompressingException(
                    SGUFIAppStrings.SGUFIStringExceptionMessageInvalidFile, null);
            }
            // The uncompressed size is a 4-byte integer in the machine's byte order, as
            // BitConverter reads it.
            int fileSize = BitConverter.ToInt32(fileSizeBytes, 0);

            _metaCompressionCurrentOffset += 4;

            // Both cursors start at 1 with amountRead 0, so the first GetBlock call sees outStart
            // > amountRead and fills bufferIn from the stream.
            outStart = 1;
            amountRead = 0;
            outIndex = 1;
            SGUFILZH LZH = new SGUFILZH();
            // LZHUnPack receives the expected size and both callbacks, which share this object's
            // buffer fields.
            LZH.LZHUnPack(fileSize, readProc, writeProc);
            ushort actualBytes = 0;
            byte b = 0;
            // A zero-byte PutBlock writes what is still pending in bufferOut; without it the tail
            // would be lost and totalout would fall short of fileSize, raising the exception
            // below.
            PutBlock(ref b, 0, ref actualBytes);
            lastByte = b;
            if (totalout != fileSize)
            {
                throw new SGUFITrickDecompressingException(
                    SGUFIAppStrings.SGUFIStringExceptionMessageInvalidFile, null);
            }
        }

        /// <summary>
        /// A callback gets a ref to the first byte of a block and the number of bytes asked for,
        /// and reports through actualBytes how many it handled.
        /// </summary>
        public delegate void ReadProc(ref byte target, ushort noBytes, ref ushort actualBytes);

        /// <summary>
        /// Supplies up to noBytes input bytes to the unpacker from bufferIn, into target and the
        /// bytes that follow it, refilling from the stream when the request does not fit.
        /// </summary>
        public void GetBlock(ref byte target, ushort noBytes, ref ushort actualBytes)
        {
            // Important stream still return something when the stream is ended 
            // until SGUFILZH sends a EOF because the file size is known beforehand.
            try
            {
                // The request fits when positions outStart through outStart + noBytes - 1 all lie
                // within the amountRead valid bytes.
                bool inBuffer = outStart <= amountRead && outStart + noBytes <= amountRead + 1;
                if (!inBuffer)
                {
                    // Everything buffered has been consumed, so the whole buffer is refilled from
                    // the stream.
                    if (outStart > amountRead)
                    {
                        amountRead = InputStream.Read(bufferIn, 0, SourceSize);
                        if (amountRead < 0)
                        {
                            throw new SGUFITrickDecompressingException(
                                SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
                        }
                        _metaCompressionCurrentOffset += amountRead;
                    }
                    else
                    {
                        // The amountRead - outStart + 1 unread bytes move to the front and the
                        // rest of the buffer is filled behind them; e.g. amountRead 32768 and
                        // outStart 32761 move 8 bytes and ask for up to 32760 more.
                        Array.Copy(bufferIn, outStart - 1, bufferIn, 0, amountRead - outStart + 1);
                        outposition = InputStream.Read(bufferIn, (int)amountRead - outStart + 1, SourceSize - ((int)amountRead - outStart + 1));
                        if (outposition < 0)
                        {
                            throw new SGUFITrickDecompressingException(
                                    SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
                        }
                        _metaCompressionCurrentOffset += outposition;
                        amountRead = amountRead - outStart + 1 + outposition;
                    }
                    // No bytes remain at all, so nothing is delivered.
                    if (amountRead == 0)
                    {
                        actualBytes = 0;
                        return;
                    }
                    else
                    {
                        outStart = 1;
                    }
                }

                byte[] buffer = new byte[noBytes];
                // Bytes are written through Unsafe.Add into target and the memory after it, so the
                // caller's ref must start a block with room for noBytes bytes.
                Array.Copy(bufferIn, outStart - 1, buffer, 0, noBytes);
                for (int i = 0; i < noBytes; i++)
                {
                    Unsafe.Add(ref target, i) = buffer[i];
                }
                outStart = (ushort)(outStart + noBytes);
                // Near the end of the stream fewer bytes are valid than were asked for; e.g.
                // amountRead 10, outStart 1 and noBytes 16 move outStart to 17 and report 16 - (17
                // - 11) = 10.
                if (outStart > amountRead + 1)
                {
                    actualBytes = (ushort)(noBytes - (outStart - (amountRead + 1)));
                    return;
                }
                else
                {
                    actualBytes = noBytes;
                }
            }
            catch (Exception)
            {
                return;//Not an error since I know the file size but the algrorithm tries to read past the last bytes
            }
        }

        public delegate void WriteProc(ref byte source, ushort noBytes, ref ushort actualBytes);

        /// <summary>
        /// Collects output, the noBytes bytes from source on, into bufferOut and writes it to the
        /// stream whenever the next chunk would not fit.
        /// </summary>
        public void PutBlock(ref byte source, ushort noBytes, ref ushort actualBytes)
        {
            if (noBytes == 0) //For clearing finishing ouput
            {
                OutputStream.Write(bufferOut, 0, outIndex - 1);
                outposition = outIndex - 1;
                totalout = totalout + outposition;
                return;
            }
            byte[] buffer = new byte[noBytes];
            // Pending output is flushed first when it plus noBytes would exceed SourceSize; e.g.
            // outIndex 32761 (32760 pending) with noBytes 16 gives 32777 > 32769, so 32760 bytes
            // are written and outIndex returns to 1. noBytes must not exceed SourceSize, the size
            // of bufferOut.
            if (outIndex > SourceSize || outIndex + noBytes > SourceSize + 1)
            {
                OutputStream.Write(bufferOut, 0, outIndex - 1);
                outposition = outIndex - 1;
                totalout = totalout + outposition;
                outIndex = 1;
            }
            for (int i = 0; i < noBytes; i++)
            {
                buffer[i] = Unsafe.Add(ref source, i);
            }
            Array.Copy(buffer, 0, bufferOut, outIndex - 1, noBytes);
            outIndex = (ushort)(outIndex + noBytes);
            // Every non-empty request is reported as fully accepted.
            actualBytes = noBytes;
            return;
        }
    }

}
