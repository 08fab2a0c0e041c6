using System;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    /// <summary>
    /// LZHUF unpacker (LZSS with an adaptive Huffman coder) for the LZH! compressed streams. Input
    /// and output go one byte at a time through the reader's ReadProc and WriteProc.
    /// </summary>
    public class SGUFILZH
    {
        private const int N = 4096;
        private const int F = 60;
        private const int THRESHOLD = 2;
        private const int N_CHAR = 256 - THRESHOLD + F;
        private const int T = N_CHAR * 2 - 1;
        private const int R = T - 1;
        private const int MAX_FREQ = 0x8000;

        private readonly int[] freq = new int[T + 1];
        private readonly int[] prnt = new int[T + N_CHAR];
        private readonly int[] son = new int[T];
        private readonly byte[] dCode = new byte[256];
        private readonly byte[] dLen = new byte[256];
        private uint getbuf;
        private int getlen;
        private SGUFILZRW1.ReadProc readProc;

        public SGUFILZH()
        {
            // Decoding tables of the upper 6 position bits, built from their code lengths:
            // 1 code of 3 bits, 3 of 4, 8 of 5, 12 of 6, 24 of 7 and 16 of 8 bits.
            int[] lengthCounts = { 0, 0, 0, 1, 3, 8, 12, 24, 16 };
            int index = 0, code = 0;
            for (int length = 3; length <= 8; length++)
            {
                for (int n = 0; n < lengthCounts[length]; n++, code++)
                {
                    for (int k = 0; k < (1 << (8 - length)); k++, index++)
                    {
                        dCode[index] = (byte)code;
                        dLen[index] = (byte)length;
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks textSize bytes, reading the packed data through read and writing the result
        /// through write.
        /// </summary>
        public void LZHUnPack(int textSize, SGUFILZRW1.ReadProc read, SGUFILZRW1.WriteProc write)
        {
            readProc = read;
            getbuf = 0;
            getlen = 0;
            if (textSize == 0)
            {
                return;
            }

            StartHuff();
            byte[] textBuf = new byte[N + F - 1];
            for (int i = 0; i < N - F; i++)
            {
                textBuf[i] = (byte)' ';
            }

            int r = N - F;
            ushort written = 0;
            for (int count = 0; count < textSize;)
            {
                int c = DecodeChar();
                if (c < 256)
                {
                    byte b = (byte)c;
                    write(ref b, 1, ref written);
                    textBuf[r++] = b;
                    r &= N - 1;
                    count++;
                }
                else
                {
                    int i = (r - DecodePosition() - 1) & (N - 1);
                    int j = c - 255 + THRESHOLD;
                    for (int k = 0; k < j; k++)
                    {
                        byte b = textBuf[(i + k) & (N - 1)];
                        write(ref b, 1, ref written);
                        textBuf[r++] = b;
                        r &= N - 1;
                        count++;
                    }
                }
            }
        }

        private int ReadByte()
        {
            byte b = 0;
            ushort got = 0;
            readProc(ref b, 1, ref got);
            return got == 0 ? 0 : b;
        }

        private int GetBit()
        {
            while (getlen <= 8)
            {
                getbuf = (getbuf | (uint)(ReadByte() << (8 - getlen))) & 0xFFFF;
                getlen += 8;
            }
            uint i = getbuf;
            getbuf = (getbuf << 1) & 0xFFFF;
            getlen--;
            return (int)((i >> 15) & 1);
        }

        private int GetByte()
        {
            while (getlen <= 8)
            {
                getbuf = (getbuf | (uint)(ReadByte() << (8 - getlen))) & 0xFFFF;
                getlen += 8;
            }
            uint i = getbuf;
            getbuf = (getbuf << 8) & 0xFFFF;
            getlen -= 8;
            return (int)(i >> 8);
        }

        private void StartHuff()
        {
            int i, j;
            for (i = 0; i < N_CHAR; i++)
            {
                freq[i] = 1;
                son[i] = i + T;
                prnt[i + T] = i;
            }
            i = 0;
            j = N_CHAR;
            while (j <= R)
            {
                freq[j] = freq[i] + freq[i + 1];
                son[j] = i;
                prnt[i] = prnt[i + 1] = j;
                i += 2;
                j++;
            }
            freq[T] = 0xFFFF;
            prnt[R] = 0;
        }

        /// <summary>
        /// Rebuilds the tree with halved frequencies when the root reaches MAX_FREQ.
        /// </summary>
        private void Reconst()
        {
            int i, j, k;
            j = 0;
            for (i = 0; i < T; i++)
            {
                if (son[i] >= T)
                {
                    freq[j] = (freq[i] + 1) / 2;
                    son[j] = son[i];
                    j++;
                }
            }
            for (i = 0, j = N_CHAR; j < T; i += 2, j++)
            {
                int f = freq[j] = freq[i] + freq[i + 1];
                for (k = j - 1; f < freq[k]; k--) { }
                k++;
                Array.Copy(freq, k, freq, k + 1, j - k);
                freq[k] = f;
                Array.Copy(son, k, son, k + 1, j - k);
                son[k] = i;
            }
            for (i = 0; i < T; i++)
            {
                if ((k = son[i]) >= T)
                {
                    prnt[k] = i;
                }
                else
                {
                    prnt[k] = prnt[k + 1] = i;
                }
            }
        }

        private void Update(int c)
        {
            if (freq[R] == MAX_FREQ)
            {
                Reconst();
            }
            c = prnt[c + T];
            do
            {
                int k = ++freq[c];
                int l = c + 1;
                if (k > freq[l])
                {
                    while (k > freq[++l]) { }
                    l--;
                    freq[c] = freq[l];
                    freq[l] = k;

                    int i = son[c];
                    prnt[i] = l;
                    if (i < T) prnt[i + 1] = l;

                    int j = son[l];
                    son[l] = i;
                    prnt[j] = c;
                    if (j < T) prnt[j + 1] = c;
                    son[c] = j;

                    c = l;
                }
            } while ((c = prnt[c]) != 0);
        }

        private int DecodeChar()
        {
            int c = son[R];
            while (c < T)
            {
                c += GetBit();
                c = son[c];
            }
            c -= T;
            Update(c);
            return c;
        }

        private int DecodePosition()
        {
            int i = GetByte();
            int c = dCode[i] << 6;
            int j = dLen[i] - 2;
            while (j-- > 0)
            {
                i = (i << 1) + GetBit();
            }
            return c | (i & 0x3F);
        }
    }
}
