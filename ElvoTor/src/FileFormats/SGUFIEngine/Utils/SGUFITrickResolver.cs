/*
 * Undoes the per-trick transformations of SGUFI data and decodes trick metadata. Each public
 * Resolve method looks up its own parameter with GetTrickFlagOrder, validates the bytes at that
 * index in FlagParameters, and then returns transformed data, a check result or a decoded record.
 * The byte-array methods are independent stages that a caller chains in the order the tricks
 * require. Some of them change the passed array in place and return that same array, while others
 * build a new one. In the CRC and noise stages the chunk size shapes the result, so those sizes
 * cannot be changed freely.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.Utils.IO;
using ElvoTor.Utils.Arrays;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    /// <summary>
    /// Holds no state; every call creates its own encrypter, readers and crypto transforms.
    /// </summary>
    public class SGUFITrickResolver
    {
        public SGUFITrickResolver()
        {
        }

        /// <summary>
        /// Resolves the creator info coded trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        /// <param name="generalDESKey">General DES key.</param>
        public byte[] ResolveCreatorInfoCoded(SGUFITrickInformation trickInfo, byte[] data, ProtectedBytes generalDESKey)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.CreatorInfoCoded);

            // GetTrickFlagOrder signals an absent trick with -1; any other value selects this
            // trick's entry in FlagParameters.
            if (parameterOrder == -1)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.CreatorInfoCoded);
            }

            byte[] encryptedKey = trickInfo.FlagParameters[parameterOrder];

            //Check data                          
            if (encryptedKey.Length != 8)
            {
                throw new SGUFITrickFlagParameterValueNotValidException(SGUFITrickType.CreatorInfoCoded);
            }

            //Decrypt with desKey
            SGUFIEncrypter encrypter = new SGUFIEncrypter();
            // Two-level key: the 8-byte parameter is itself encrypted with the general key, and
            // only its decrypted form is used on the data.
            byte[] decryptedKey = encrypter.Decrypt(encryptedKey, generalDESKey);

            // The decrypted key must still be 8 bytes; otherwise a bare Exception ends the call.
            if (decryptedKey.Length != 8)
            {
                throw new Exception();
            }

            data = encrypter.Decrypt(data, new ProtectedBytes(decryptedKey));

            return data;
        }

        /// <summary>
        /// Resolves the target info coded trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        /// <param name="generalDESKey">General DES key.</param>
        public byte[] ResolveTargetInfoCoded(SGUFITrickInformation trickInfo, byte[] data, ProtectedBytes generalDESKey)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.TargetInfoCoded);

            if (parameterOrder == -1)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.TargetInfoCoded);
            }

            byte[] encryptedKey = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (encryptedKey.Length != 8)
            {
                throw new SGUFITrickFlagParameterValueNotValidException(SGUFITrickType.TargetInfoCoded);
            }

            //Decrypt with desKey
            SGUFIEncrypter encrypter = new SGUFIEncrypter();
            // Same two-step decryption as ResolveCreatorInfoCoded: the stored 8-byte key is
            // decrypted with the general key, checked to still be 8 bytes, and then used on the
            // data.
            byte[] decryptedKey = encrypter.Decrypt(encryptedKey, generalDESKey);

            if (decryptedKey.Length != 8)
            {
                throw new Exception();
            }

            data = encrypter.Decrypt(data, new ProtectedBytes(decryptedKey));

            return data;
        }

        /// <summary>
        /// Resolves the preview info.
        /// </summary>
        /// <returns>The preview info.</returns>
        /// <param name="trickInfo">Trick info.</param>
        public SGUFIPreviewInformationStandard ResolvePreviewInfo(SGUFITrickInformation trickInfo)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.PreviewInfo);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.PreviewInfo);
            }

            byte[] paramBytes = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (paramBytes.Length < 1)
            {
                throw new SGUFITrickInformationNotCorrectException("Preview information wrong length", null);
            }

            // The parameter bytes are read as a small record: a version byte, then for version 1 a
            // 15-byte system number, a 100-byte project name, an export date, an integer version
            // and a modify date.
            ICustomStreamReader binaryReader = new CustomSGUFIPreviewInfoMemoryStreamReader(paramBytes);

            //Check version (only v1 for while)
            byte version = binaryReader.ReadByte();

            SGUFIPreviewInformationStandard previewInformationStandard;

            if (version == 1)
            {
                previewInformationStandard = new SGUFIPreviewInformationStandard();

                // Any failure while the fields are read is rethrown as
                // SGUFITrickInformationNotCorrectException, with the original exception as the
                // inner one.
                try
                {
                    //Fill info
                    previewInformationStandard.SystemNumber = binaryReader.ReadFixedString(15).Trim();
                    // Trim drops the whitespace padding that fills out the fixed-width field.
                    previewInformationStandard.Project = binaryReader.ReadFixedString(100).Trim();
                    previewInformationStandard.ExportDate = binaryReader.ReadDateTime();
                    previewInformationStandard.Version = binaryReader.ReadInteger();
                    previewInformationStandard.ModifyDate = binaryReader.ReadDateTime();
                }
                catch (Exception e)
                {
                    throw new SGUFITrickInformationNotCorrectException("Preview information seems to be corrupted", e);
                }
            }
            else
            {
                throw new SGUFITrickInformationNotCorrectException("Preview information version not supported", null);
            }

            return previewInformationStandard;
        }

        /// <summary>
        /// Resolves the ghost trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveGhost(SGUFITrickInformation trickInfo, byte[] data)
        {
            // Nothing is undone for this trick; the same array comes back unchanged.
            return data;
        }

        /// <summary>
        /// Resolves the Cesar table trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveCesarTable(SGUFITrickInformation trickInfo, byte[] data)
        {
            // The chunk size only bounds the temporary buffers; because each byte is mapped on its
            // own, the result is the same for any chunk size.
            int segmentLength = 80000;

            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.CesarTable);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.CesarTable);
            }

            byte[] parameter = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (parameter.Length < 256)
            {
                throw new SGUFITrickInformationNotCorrectException("Cesar cipher table cannot be smaller than 256", null);
            }

            //Resolve dataLength
            int dataLength = data.Length;

            // Only the first 256 parameter bytes are used; any extra bytes in a longer table are
            // ignored.
            byte[] translationTable = new ArrayUtils().CloneArray(parameter);
            byte[] recupTable = new byte[256];

            // Builds the inverse table: if the table maps byte 65 to 200, then recupTable[200] =
            // 65, so 200 in the data turns back into 65. The table must be a permutation of 0..255
            // for this to be exact; with a repeated value the later index wins and unfilled
            // entries stay 0.
            for (int i = 0; i <= 255; i++)
            {
                recupTable[translationTable[i]] = (byte)i;
            }

            // Example: 170000 bytes give two full 80000-byte segments and a 10000-byte remainder.
            int fullsegments = dataLength / segmentLength;
            int remainingData = dataLength % segmentLength;
            long posArray = 0;

            //Full segments
            if (fullsegments > 0)
            {
                byte[] segment = new byte[segmentLength];
                byte[] changedSegment = new byte[segmentLength];

                for (int i = 1; i <= fullsegments; i++)
                {
                    Array.Copy(data, posArray, segment, 0L, segmentLength);

                    for (int j = 0; j < segmentLength; j++)
                    {
                        changedSegment[j] = recupTable[segment[j]];
                    }

                    long nextPosArray = posArray + segmentLength;

                    // Writes the mapped bytes back over the input, so the caller's array is
                    // changed in place and returned.
                    Array.Copy(changedSegment, 0, data, posArray, segmentLength);

                    posArray = nextPosArray;
                }
            }

            //Remaining data
            if (remainingData > 0)
            {
                byte[] segment = new byte[remainingData];
                byte[] changedSegment = new byte[remainingData];

                Array.Copy(data, posArray, segment, 0L, remainingData);

                for (int i = 0; i < remainingData; i++)
                {
                    changedSegment[i] = recupTable[segment[i]];
                }

                Array.Copy(changedSegment, 0, data, posArray, remainingData);
            }

            return data;
        }

        /// <summary>
        /// Resolves the compression trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveCompression(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.Compression);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.Compression);
            }

            //Check compression type
            Byte compressionTypeByte;

            // The first parameter byte is read as a digit character: byte 0x32 becomes "2" and
            // parses to 2, which is then cast to SGUFICompressionType. A non-digit byte fails
            // TryParse.
            if (!Byte.TryParse(new string(Convert.ToChar(trickInfo.FlagParameters[parameterOrder][0]), 1), out compressionTypeByte))
            {
                throw new SGUFITrickCompressionTypeInvalid();
            }

            SGUFICompressionType compressionType = (SGUFICompressionType)compressionTypeByte;

            //Perform compression
            switch (compressionType)
            {
                case SGUFICompressionType.Zip:
                    data = DoZipCompression(data);
                    break;
                // Both LZH variants go through the same SGUFILZRW1 decoder.
                case SGUFICompressionType.GoodLZH:
                case SGUFICompressionType.FastLZH:
                    SGUFILZRW1 lzrw1 = new SGUFILZRW1();
                    MemoryTributary memoryTributaryDecompression = new MemoryTributary();
                    // The input is copied into a fresh stream and rewound to position 0 so
                    // Decompress reads from the first byte; the output collects in
                    // memoryTributaryDecompression.
                    BinaryWriter binaryWriterDecompression = new BinaryWriter(new MemoryTributary());
                    binaryWriterDecompression.Write(data);
                    BinaryReader binaryReaderDecompression = new BinaryReader(binaryWriterDecompression.BaseStream);
                    binaryReaderDecompression.BaseStream.Position = 0;
                    long l = binaryReaderDecompression.BaseStream.Seek(0, SeekOrigin.Begin);
                    lzrw1.Decompress(binaryReaderDecompression, memoryTributaryDecompression);
                    // The decompressed bytes replace data as the return value; the caller's input
                    // array is left as it was.
                    data = memoryTributaryDecompression.ToArray();
                    break;
                default:
                    throw new SGUFITrickCompressionTypeInvalid();
            }

            return data;
        }

        /// <summary>
        /// Does the zip compression.
        /// </summary>
        /// <returns>The zip compression.</returns>
        /// <param name="data">Data.</param>
        private byte[] DoZipCompression(byte[] data)
        {
            // Extracts every entry of the zip archive in Entries order and appends each one, so a
            // multi-entry archive yields the entries' concatenation and an archive with no entries
            // gives an empty array.
            byte[] resultData = new byte[0];

            using (var inputStream = new MemoryStream(data))
            {
                using (var archive = new ZipArchive(inputStream))
                {
                    foreach (var entry in archive.Entries)
                    {
                        byte[] decompressedEntry;

                        using (var entryStream = entry.Open())
                        using (var entryData = new MemoryStream())
                        {
                            entryStream.CopyTo(entryData);
                            decompressedEntry = entryData.ToArray();
                        }

                        //Add resultData
                        int posArray = resultData.Length;

                        Array.Resize<byte>(ref resultData, resultData.Length + decompressedEntry.Length);
                        Array.Copy(decompressedEntry, 0, resultData, posArray, decompressedEntry.Length);
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Resolves the ASCII change trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveASCIIChange(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.ASCIIChange);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.ASCIIChange);
            }

            byte[] paramBytes = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (paramBytes.Length != 2)
            {
                throw new SGUFITrickInformationNotCorrectException("ASCII table cannot be different from 2", null);
            }

            // Swaps the two byte values wherever they occur, in place. With {0x41, 0x42} every
            // 0x41 becomes 0x42 and every 0x42 becomes 0x41, so applying the method twice restores
            // the data. If both bytes are equal, nothing changes.
            byte byte1 = paramBytes[0];
            byte byte2 = paramBytes[1];

            int len = data.Length;

            for (int i = 0; i < len; i++)
            {
                if (data[i] == byte1)
                {
                    data[i] = byte2;
                }
                else if (data[i] == byte2)
                {
                    data[i] = byte1;
                }
            }

            return data;
        }

        /// <summary>
        /// Resolves the CRC trick.
        /// </summary>
        /// <returns><c>true</c>, if CRC was resolved, <c>false</c> otherwise.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public Boolean ResolveCRC(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.CRC);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.CRC);
            }

            byte[] paramBytes = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (paramBytes.Length < 1)
            {
                throw new SGUFITrickInformationNotCorrectException("Module or MAC CRC wrong length", null);
            }

            // The first parameter byte chooses the mode, and the remaining bytes are the expected
            // CRC.
            SGUFICRCMode crcMode = GetCRCMode(paramBytes);

            if (crcMode == SGUFICRCMode.None)
            {
                throw new SGUFITrickInformationNotCorrectException("CRC not type module or MAC", null);
            }

            //Get CRC byte from parameters
            byte[] originalCRC = new byte[paramBytes.Length - 1];
            Array.Copy(paramBytes, 1, originalCRC, 0, originalCRC.Length);

            //Calculate CRC
            byte[] currentCRC = new byte[0];

            //File is split to avoid memory exceptions. Each crc is calculated separately for each segment
            int segmentLength = 100000;
            // The stored value is the concatenation of one CRC per 100000-byte chunk, so this size
            // must match the one used when the CRC was written. Example: 250000 bytes give chunks
            // of 100000, 100000 and 50000, and their three CRCs are joined in that order.
            int wholeSegments = data.Length / segmentLength;
            int remainingBytes = data.Length % segmentLength;

            int totalSegments = wholeSegments;

            if (remainingBytes > 0)
            {
                totalSegments += 1;
            }

            int currentPos = 0;              

            // Empty data gives no chunks, so currentCRC stays empty and is compared as it is.
            for (int i = 0; i < totalSegments; i++ )
            {
                int sizeChunk = segmentLength;

                // Only the last chunk is shortened, and only when there is a remainder.
                if (i == totalSegments - 1 && remainingBytes > 0)
                {
                    sizeChunk = remainingBytes;
                }

                byte[] chunk = new byte[sizeChunk];

                Array.Copy(data, currentPos, chunk, 0, sizeChunk);

                byte[] chunkCRC = SGUFICRC.CalculateCRC(chunk, crcMode);

                //Add chunkCRC to currentCRC (concatenate arrays)
                int posArray = currentCRC.Length;

                Array.Resize<byte>(ref currentCRC, currentCRC.Length + chunkCRC.Length);
                Array.Copy(chunkCRC, 0, currentCRC, posArray, chunkCRC.Length);

                currentPos += sizeChunk;
            }

            // The outcome comes from ArrayUtils.CompareArrays on the stored and computed CRC
            // sequences; the data itself is never altered.
            return new ArrayUtils().CompareArrays(originalCRC, currentCRC);
        }

        /// <summary>
        /// Reads the mode from the first byte as a character: '1' is Module, '2' is MAC, and
        /// anything else gives None, which ResolveCRC rejects.
        /// </summary>
        private SGUFICRCMode GetCRCMode(byte[] data)
        {
            char crcType = Convert.ToChar(data[0]);

            switch (crcType)
            {
                case '1':
                    return SGUFICRCMode.Module;
                case '2':
                    return SGUFICRCMode.MAC;
                default:
                    return SGUFICRCMode.None;
            }
        }

        /// <summary>
        /// Resolves the noise trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveNoise(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Initialization            
            byte[] resolved = new byte[0];
            // Noise is removed segment by segment. Each of the first intervals segments holds
            // 50000 data bytes plus a percentage of extra noise bytes. One further segment of
            // intervalSize data bytes plus its own noise follows when data.Length is not a
            // multiple of 50000.
            int normalSegmentLength = 50000;

            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.Noise);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.Noise);
            }

            byte[] noiseParams = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (noiseParams.Length != 9)
            {
                throw new SGUFITrickInformationNotCorrectException("Noise parameters wrong length", null);
            }

            //Resolve parametersInteger! (int pattern percentage)
            byte patternPercentage = noiseParams[0];

            byte[] intBytes = new byte[4];
            Array.Copy(noiseParams, 5, intBytes, 0, 4);
            int intervalSize = SGUFIIntegerEncoder.DecodeInteger(intBytes, 0);

            intBytes = new byte[4];
            Array.Copy(noiseParams, 1, intBytes, 0, 4);
            int intervals = SGUFIIntegerEncoder.DecodeInteger(intBytes, 0);

            // The remainder is taken over the noisy input length and decides whether the extra
            // intervalSize segment exists.
            long lastSegmentLength = data.Length % normalSegmentLength;
            int wholeSegments = intervals;

            if (lastSegmentLength > 0)
            {
                wholeSegments++;
            }

            int difference = 0;
            int dataLength = 0;

            byte[] totalData = new byte[0];

            for (int i = 1; i <= wholeSegments; i++)
            {
                Array.Resize<byte>(ref totalData, 0);

                //Resolve segment length ()
                int sgmentLength = 0;
                int lastIntervalLength = 0;

                if (i <= intervals)
                {
                    sgmentLength = normalSegmentLength;
                }
                else
                {
                    sgmentLength = intervalSize;
                }

                if (i <= intervals)
                {
                    // Example: at 10 percent a normal segment carries ceil(50000 * 0.10) = 5000
                    // noise bytes, so 55000 input bytes are consumed.
                    lastIntervalLength = Convert.ToInt32(Math.Ceiling(sgmentLength * (patternPercentage / 100f)));
                }
                else
                {
                    lastIntervalLength = Convert.ToInt32(Math.Ceiling(intervalSize * (patternPercentage / 100f)));
                }
                //END Resolve segment length

                //Resolve segment and interval
                byte[] segment = new byte[sgmentLength + lastIntervalLength];
                // dataLength is the read offset in the input across segments, and it includes the
                // noise bytes consumed.
                Array.Copy(data, dataLength, segment, 0, segment.Length);
                dataLength += segment.Length;

                int sum = 0;
                int total = 0;
                int dif = 0;
                int divisor = 0;

                // The byte sum that triggers a skip. At 10 percent it is 65 * (50000 / 5000) =
                // 650; the ratio uses integer division.
                if (i <= intervals)
                {
                    divisor = Convert.ToByte('A') * (sgmentLength / lastIntervalLength);
                }
                else
                {
                    divisor = Convert.ToByte('A') * (intervalSize / lastIntervalLength);
                }

                // Walks the segment, keeping data bytes and jumping over noise. sum adds each kept
                // byte's value; when it reaches divisor, the noise skipped so far is brought up to
                // ceil(dif * percentage / 100), where dif counts kept bytes. Example at 10
                // percent: if the sum crosses 650 at the 30th kept byte, difference = 3, and with
                // total 0 the next 3 bytes are skipped.
                for (int j = 1; j <= segment.Length;)
                {
                    sum += segment[j - 1];

                    // When the bytes left equal the noise still owed, the rest of the segment is
                    // all noise, and j jumps past the end, which closes the loop.
                    if ((segment.Length - j + 1) == (lastIntervalLength - total))
                    {
                        j = j + (lastIntervalLength - total);
                    }
                    else
                    {
                        // Each kept byte grows totalData by one; totalData is emptied at the start
                        // of every segment and appended to resolved after it.
                        Array.Resize<byte>(ref totalData, totalData.Length + 1);

                        totalData[totalData.Length - 1] = segment[j - 1];

                        if (sum >= divisor)
                        {
                            dif++;
                            sum = 0;
                            j++;

                            difference = Convert.ToInt32(Math.Ceiling(dif * (patternPercentage / 100f)));

                            j = j + (difference - total);

                            total = difference;
                        }
                        else
                        {
                            dif++;
                            j++;
                        }
                    }
                }
                //END Resolve segment and interval

                //Add totalData to resolved (concatenate arrays)
                int posArray = resolved.Length;

                Array.Resize<byte>(ref resolved, resolved.Length + totalData.Length);
                Array.Copy(totalData, 0, resolved, posArray, totalData.Length);
            }

            return resolved;
        }

        /// <summary>
        /// Resolves the 3DES trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] Resolve3DES(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Initialization            
            byte[] resolved = new byte[0];
            // Chunks of 80000 bytes are a multiple of the 8-byte block size, and ECB handles each
            // block on its own, so splitting leaves the result unchanged. With PaddingMode.None
            // the total length must be a multiple of 8, or TransformFinalBlock throws
            // CryptographicException.
            int normalSegmentLength = 80000;

            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.TripleDES);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.TripleDES);
            }

            byte[] desKey = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (desKey.Length != 16)
            {
                throw new SGUFITrickInformationNotCorrectException("3DES key wrong length", null);
            }

            // The 16-byte key is two-key Triple DES, matching the KeySize of 128 set in
            // CreateTDESCryptoTransform.
            byte[] dataBytes = new byte[16];
            Array.Copy(desKey, 0, dataBytes, 0, 16);

            int wholeSegments = data.Length / normalSegmentLength;
            long remainingBytes = data.Length % normalSegmentLength;

            int totalSegments = wholeSegments;

            if (remainingBytes > 0)
            {
                totalSegments += 1;
            }

            int currentPos = 0;

            for (int i = 0; i < totalSegments; i++)
            {
                int segmentLength = normalSegmentLength;

                if (i == totalSegments - 1 && remainingBytes > 0)
                {
                    segmentLength = (int)remainingBytes;
                }

                byte[] chunkData = new byte[segmentLength];

                Array.Copy(data, currentPos, chunkData, 0, segmentLength);

                // A new transform is built for every chunk, and each one is finished with
                // TransformFinalBlock.
                byte[] chunkResolved = CreateTDESCryptoTransform(dataBytes).TransformFinalBlock(chunkData, 0, segmentLength);

                //Add data to resolved array
                int posArray = resolved.Length;

                Array.Resize<byte>(ref resolved, resolved.Length + chunkResolved.Length);
                Array.Copy(chunkResolved, 0, resolved, posArray, chunkResolved.Length);

                currentPos += segmentLength;
            }

            return resolved;
        }

        /// <summary>
        /// Creates the T de s crypto transform.
        /// </summary>
        /// <returns>The T de s crypto transform.</returns>
        /// <param name="key">Key.</param>
        private ICryptoTransform CreateTDESCryptoTransform(byte[] key)
        {
            // ECB without padding, so the output length equals the input length.
            TripleDESCryptoServiceProvider cryptoServiceProvider = new TripleDESCryptoServiceProvider();

            cryptoServiceProvider.KeySize = 128;
            cryptoServiceProvider.Mode = CipherMode.ECB;
            cryptoServiceProvider.Padding = PaddingMode.None;

            // The transform comes from a non-public instance method found by reflection. It
            // receives the key bytes directly, together with the mode, IV, feedback size and the
            // value 1, instead of taking the key through the Key property.
            var method = cryptoServiceProvider.GetType().GetMethod("_NewEncryptor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            object[] parameters = new object[] { key, cryptoServiceProvider.Mode, cryptoServiceProvider.IV, cryptoServiceProvider.FeedbackSize, 1 };
            return method.Invoke(cryptoServiceProvider, parameters) as ICryptoTransform;
        }

        /// <summary>
        /// Resolves the DES trick.
        /// </summary>
        /// <returns>The resolved data.</returns>
        /// <param name="trickInfo">Trick info.</param>
        /// <param name="data">Data to resolve.</param>
        public byte[] ResolveDES(SGUFITrickInformation trickInfo, byte[] data)
        {
            //Initialization            
            byte[] resolved = new byte[0];
            // Same chunked ECB scheme as Resolve3DES, but with an 8-byte single DES key.
            int normalSegmentLength = 80000;

            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.DES);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.DES);
            }

            byte[] desKey = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (desKey.Length != 8)
            {
                throw new SGUFITrickInformationNotCorrectException("DES key wrong length", null);
            }

            byte[] dataBytes = new byte[8];
            Array.Copy(desKey, 0, dataBytes, 0, 8);

            // Example: 170000 bytes give three chunks of 80000, 80000 and 10000.
            int wholeSegments = data.Length / normalSegmentLength;
            int remainingBytes = data.Length % normalSegmentLength;

            if (remainingBytes > 0)
            {
                wholeSegments++;
            }

            int currentPos = 0;

            for (int i = 0; i < wholeSegments; i++)
            {
                int segmentLength = normalSegmentLength;

                if (i == wholeSegments - 1 && remainingBytes > 0)
                {
                    segmentLength = remainingBytes;
                }

                byte[] chunkData = new byte[segmentLength];

                Array.Copy(data, currentPos, chunkData, 0, segmentLength);

                byte[] chunkResolved = CreateDESCryptoTransform(dataBytes).TransformFinalBlock(chunkData, 0, segmentLength);

                //Add data to resolved array
                int posArray = resolved.Length;

                Array.Resize<byte>(ref resolved, resolved.Length + chunkResolved.Length);
                Array.Copy(chunkResolved, 0, resolved, posArray, chunkResolved.Length);

                currentPos += segmentLength;
            }

            return resolved;
        }

        /// <summary>
        /// Creates the DES crypto transform.
        /// </summary>
        /// <returns>The DES crypto transform.</returns>
        /// <param name="key">Key.</param>
        private ICryptoTransform CreateDESCryptoTransform(byte[] key)
        {
            DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider();

            // A KeySize of 64 matches the 8-byte key checked in ResolveDES.
            cryptoServiceProvider.KeySize = 64;
            cryptoServiceProvider.Mode = CipherMode.ECB;
            cryptoServiceProvider.Padding = PaddingMode.None;

            var method = cryptoServiceProvider.GetType().GetMethod ("_NewEncryptor",System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            object[] parameters = new object[] { key, cryptoServiceProvider.Mode, cryptoServiceProvider.IV, cryptoServiceProvider.FeedbackSize, 1};
            return method.Invoke(cryptoServiceProvider, parameters) as ICryptoTransform;
        }

        public ProtectedString ResolveTrickPassword(SGUFITrickInformation trickInfo)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.Password);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.Password);
            }

            byte[] paramBytes = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (paramBytes.Length == 0)
            {
                throw new SGUFITrickInformationNotCorrectException("Password wrong length", null);
            }

            // ISO-8859-1 maps each byte to the character with the same code, so every byte value
            // survives the conversion.
            return new ProtectedString(Encoding.GetEncoding("ISO-8859-1").GetString(paramBytes));
        }

        public SGUFICommentInformation ResolveTrickComment(SGUFITrickInformation trickInfo)
        {
            //Get parameter
            int parameterOrder = trickInfo.GetTrickFlagOrder(SGUFITrickType.Comment);

            if (parameterOrder < 0)
            {
                throw new SGUFITrickFlagParameterIndexNotFoundException(SGUFITrickType.Comment);
            }

            byte[] paramBytes = trickInfo.FlagParameters[parameterOrder];

            //Check data
            if (paramBytes.Length < 9)
            {
                // Nine bytes is the smallest valid comment: the type byte and two 4-byte lengths,
                // with an empty title and empty text.
                throw new SGUFITrickInformationNotCorrectException("Comment wrong length", null);
            }

            return DecodeComment(paramBytes);
        }

        private SGUFICommentInformation DecodeComment(byte[] data)
        {
            SGUFICommentInformation comment = new SGUFICommentInformation();

            // Layout: byte 0 is the type, bytes 1-4 the title length, then the title, then a
            // 4-byte comment length and the comment. Example: a 2-byte title sits at bytes 5-6,
            // its comment length at 7-10, and the comment starts at 11.
            comment.CommentType = (SGUFICommentType)data[0];

            int lengthTitle = SGUFIIntegerEncoder.DecodeInteger(data, 1);
            byte[] arrayTitle = new byte[lengthTitle];

            // The lengths are not checked against the array size; a length that runs past the end
            // makes Array.Copy throw ArgumentException.
            Array.Copy(data, 5, arrayTitle, 0, lengthTitle);

            comment.Title = Encoding.GetEncoding("ISO-8859-1").GetString(arrayTitle);

            int lengthComment = SGUFIIntegerEncoder.DecodeInteger(data, 5 + lengthTitle);
            byte[] arrayComment = new byte[lengthComment];

            Array.Copy(data, 9 + lengthTitle, arrayComment, 0, lengthComment);

            comment.Comment = Encoding.GetEncoding("ISO-8859-1").GetString(arrayComment);

            return comment;
        }
    }
}
