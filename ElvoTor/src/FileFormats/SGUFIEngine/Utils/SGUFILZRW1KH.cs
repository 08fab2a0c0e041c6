/*
 * Decodes one chunk held in Source into Destination and returns the number of bytes produced. A
 * first byte of 128 marks the rest of the chunk as stored bytes. Otherwise the body is a series of
 * 16-bit big-endian control words, each followed by the items its bits describe from the top bit
 * down: a literal byte, a back-reference into Destination, or a run of one repeated byte. Indexes
 * are checked with EnsureInRange before use, so a malformed chunk raises
 * SGUFITrickDecompressingException. BitWise does the shifts as multiplications and divisions by
 * powers of two.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.Utils.Arrays;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
	public class SGUFILZRW1KH
	{
		private const int FLAG_COPY = 128; // Original : #define FLAG_COPY 128
		private const int FLAG_SIZE = 64; // Original : #define FLAG_SIZE 64
		/// <summary>
		/// A 4096-slot table of positions; FreeTable fills it with -1, which marks a slot as empty.
		/// </summary>
		private short[] item;
		private const int dictionary = 32768; // Total dictionary size.
		private int length;
		private int hash;

		public byte[] Source = new byte[32783];
		public byte[] Destination = new byte[32783];
		/// <summary>
		/// The caller sets SourceSize to the number of valid bytes in Source before each
		/// Decompression call.
		/// </summary>
		public ushort SourceSize = dictionary;
		public ushort ChunkSize = dictionary;
		private BitWise bitWise = new BitWise();
		public SGUFILZRW1KH()
		{
			item = new short[4096];
			FreeTable();
		}

		/**
	 * Decompress the Source buffer into the Destination buffer.
	 */
		public int Decompression()
		{
			int i;
			int dest = 0;
			ushort input_bits;
			byte loops = 0;
			length = 0;
			hash = 0;
			int returnvalue = 0;

			if (SourceSize > Source.Length)
			{
				throw new SGUFITrickDecompressingException(
					SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
			}

			///Uncompressed chunk header(0x80): the chunk data follows, sequential.
			if (Source[0] == FLAG_COPY)
			{
				// Output byte k comes from Source[k + 1], and returnvalue ends as SourceSize - 1,
				// the count copied; e.g. SourceSize 5 yields 4 bytes, and a SourceSize of 1 or
				// less yields 0.
				dest = 1;
				while (dest < SourceSize)
				{
					Destination[dest - 1] = Source[dest];
					returnvalue = dest;
					dest++;
				}
				dest = returnvalue;
			}
			else///If it isn't Uncompressed data then it is compressed data;
			{
				dest = 0;
				i = 3;
				// The first control word is Source[1] * 256 + Source[2] and items begin at
				// Source[3]; loops counts the control bits left.
				input_bits = (ushort)(bitWise.shl(Source[1], 8u) + Source[2]);
				loops = 16;
				while (i < SourceSize)
				{
					// After 16 items a new control word is read from the next two bytes, so
					// control words sit between the data they describe.
					if (loops == 0)
					{
						EnsureInRange(i + 1, Source.Length);
						input_bits = (ushort)(bitWise.shl(Source[i], 8u) + Source[i + 1]);
						loops = 16;
						i = i + 2;
					}
					if ((input_bits  & 0x8000) == 0)
					{
						EnsureInRange(i, Source.Length);
						EnsureInRange(dest, Destination.Length);
						Destination[dest] = Source[i];
						++i;
						++dest;
					}
					else
					{
						EnsureInRange(i + 1, Source.Length);
						// A set bit starts an item whose first 12 bits form a back offset; e.g.
						// bytes 0x01 0x23 give offset 0x012 = 18.
						hash = (int)(bitWise.shl(Source[i], 4u) + bitWise.shr(Source[i + 1], 4u));
						// Offset 0 cannot name a back-reference, so it marks a four-byte run item
						// instead.
						if (hash == 0)
						{
							EnsureInRange(i + 3, Source.Length);
							// Source[i+1] is below 16 here, and length + 1 copies of Source[i+3]
							// are written; e.g. 0x00 0x00 0x01 0x41 gives length 16 and writes 17
							// bytes of 0x41.
							length = (int)bitWise.shl(Source[i + 1], 8u) + Source[i + 2] + 15;
							EnsureInRange(dest + length, Destination.Length);
							for (int k = 0; k < length + 1; k++)
							{
								Destination[dest + k] = Source[i + 3];
							}
							i = i + 4;
							dest = dest + length + 1;
						}
						else
						{
							// The low nibble plus 2 gives length, and length + 1 bytes are copied,
							// 3 to 18 in all; for 0x01 0x23 that is 6 bytes starting 18 back.
							length = (Source[i + 1] & 15) + 2;
							EnsureInRange(dest - hash, Destination.Length);
							EnsureInRange(dest + length, Destination.Length);
							// Copying forward one byte at a time lets a match overlap what it
							// writes, so offset 1 repeats the last byte.
							for (int k = 0; k < length + 1; k++)
							{
								Destination[dest + k] = Destination[dest - hash + k];
							}
							i = i + 2;
							dest = dest + length + 1;
						}
					}
					// The ushort overload of shl applies here; it drops the bit just used and
					// brings the next one to the top.
					input_bits = bitWise.shl(input_bits, 1);
					--loops;
				}
			}
			return dest;
		}

		private static void EnsureInRange(int index, int size)
		{
			if (index < 0 || index >= size)
			{
				throw new SGUFITrickDecompressingException(
					SGUFIAppStrings.SGUFIStringExceptionMessageUnpackErr, null);
			}
		}

		/**
		 * Looks up the hash of the next three bytes and measures the match length
		 * against the previous position stored in the hash table.*/
		private bool CompressAndHash(byte[] input, int p_src, long p_end, ref short[] item, ref ushort len, ref int p_sub)
		{
			ushort sixteen_hash;
			short hashed;
			bool copied = false;
			sixteen_hash = (ushort)(((40543 * ((((input[p_src] << 4) ^ input[p_src + 1]) << 4) ^ input[p_src + 2])) >> 4) & 0xFFF);
			hashed = item[sixteen_hash];
			if (hashed != -1)
			{
				if ((p_src - hashed) < 4096)
				{
					p_sub = hashed;
					len = 0;
					while ((len < 18) && (input[p_src + len] == input[p_sub + len]) && ((p_src + len) < p_end))
					{
						len++;
					}
					copied = (len >= 3);
				}
			}
			item[sixteen_hash] = (short)p_src;
			return copied;
		}

		private void ClearTable(ref short[] table, int count, byte value)
		{
			for (int i = 0; i < count; i++)
			{
				table[i] = -1;
			}
		}

		private void FreeTable()
		{
			for (int i = 1; i <= item.Length; i++)
			{
				item[i - 1] = -1;
			}
		}

		/// <summary>
		/// Each shift multiplies or divides by a power of two from a table, with the count masked
		/// to the type's width, so shl on a byte by 8 multiplies by 1.
		/// </summary>
		public class BitWise
		{
			private byte[] shrTable = new byte[8];
			private ushort[] LShrTable = new ushort[16];
			private uint[] LongShrTable = new uint[32];
			public BitWise()
			{
				shrTable[0] = 1;
				LShrTable[0] = 1;
				LongShrTable[0] = 1;
				for (int i = 1; i < 32; i++)
				{
					if (i < 8)
					{
						shrTable[i] = (byte)(shrTable[i - 1] * 2);
					}
					if (i < 16)
					{
						LShrTable[i] = (ushort)(LShrTable[i - 1] * 2);
					}
					LongShrTable[i] = LongShrTable[i - 1] * 2;
				}
			}

			public byte shr(byte basic, byte n)
			{
				return (byte)(basic / shrTable[n & 7]);
			}
			public byte shl(byte basic, byte n)
			{
				return (byte)(basic * shrTable[n & 7]);
			}

			public ushort shr(ushort basic, ushort n)
			{
				return (ushort)(basic / this.LShrTable[n & 15]);
			}
			public ushort shl(ushort basic, ushort n)
			{
				return (ushort)(basic * this.LShrTable[n & 15]);
			}
			public uint shr(uint basic, uint n)
			{
				return basic / this.LongShrTable[n & 31];
			}
			public uint shl(uint basic, uint n)
			{

				return basic * this.LongShrTable[n & 31];
			}
			public byte LO(ushort Word)
			{
				return ((byte)Word);
			}
			/// <summary>
			/// HI divides by 256 to give the high byte, and LO keeps the low byte by truncation.
			/// </summary>
			public byte HI(ushort Word)
			{
				return (byte)(shr(Word, 8));
			}
		}
	}
}
