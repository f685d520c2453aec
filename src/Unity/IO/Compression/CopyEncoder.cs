using System;

namespace Unity.IO.Compression
{
    /// <summary>
    /// Class containing information about static huffman block, uncompressed block 
    ///     and final block for compression native to Inflater.
    /// </summary>
    internal class CopyEncoder
    {
        /// <summary>
        ///     GetBlock creates an uncompressed block.
        /// </summary>
        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal)
        {
            int count = 0;
            // With null input a zero-length stored block is still written.
            if (input != null)
            {
                // Need count to be atmost 16 bit long.
                count = Math.Min(input.Count, output.FreeBytes - PaddingSize - output.BitsInBuffer);

                // Caps count at 65531 so it fits the 16-bit LEN field.
                if (count > MaxUncompressedBlockSize - PaddingSize)
                {
                    count = MaxUncompressedBlockSize - PaddingSize;
                }
            }

            if (isFinal)
            {
                // The 3-bit header is BFINAL followed by BTYPE 00 (stored), so 1 marks the last
                // block and 0 any other.
                output.WriteBits(3, 1);
            }
            else
            {
                output.WriteBits(3, 0);
            }

            // Stored block data must start on a byte boundary, so pending bits are flushed before
            // LEN.
            output.FlushBits();
            WriteLenNLen((ushort)count, output);

            if (input != null && count > 0)
            {
                output.WriteBytes(input.Buffer, input.StartIndex, count);
                input.ConsumeBytes(count);
            }
        }

        /// <summary>
        ///     WriteLenNLen writes length to output according to as format specified in rfc 1951
        /// </summary>
        private void WriteLenNLen(ushort len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            // NLEN is the ones' complement of LEN; for example, LEN 5 gives NLEN 0xFFFA.
            ushort notLen = (ushort)~len;
            output.WriteUInt16(notLen);
        }

        private const int PaddingSize = 5;
        private const int MaxUncompressedBlockSize = 65536;
    }
}
