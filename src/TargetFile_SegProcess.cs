/*
 * Decodes an Intel HEX file into one packed byte array, plus parallel lists that give each
 * segment's flash address, length and offset in that array. A data record whose address equals the
 * end of the last segment extends it; any other address starts a new segment at the current end of
 * the array. Extended segment and linear address records set a base that is added to later record
 * addresses. The segment lists are cleared on entry and on every failure, and data is empty
 * whenever the result is not 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TargetFile_SegProcess
{
    /// <summary>
    /// 目标文件的分段信息：每段的Flash地址、长度和在数据中的偏移
    /// </summary>
    public class SegsInfo
    {
        /// <summary>
        /// The three lists always have the same count, and index i in each describes the same
        /// segment.
        /// </summary>
        public List<uint> flashAddr = new List<uint>();
        public List<uint> Len = new List<uint>();
        public List<uint> Offset = new List<uint>();
    }

    /// <summary>
    /// 目标文件分段处理
    /// </summary>
    public class FileProcesser
    {
        /// <summary>
        /// Intel HEX文件解码：连续的数据合为一段，地址不连续则开始新的一段。
        /// data只保存各段的数据，按段的顺序排列。
        /// </summary>
        /// <returns>0:解码成功，1:文件不存在，2:记录格式或校验和错误，或文件中没有数据</returns>
        public byte IntelHexFormatDecode(string path, ref byte[] data, SegsInfo segs)
        {
            // Reset first, so a missing file leaves empty lists and an empty array.
            segs.flashAddr.Clear();
            segs.Len.Clear();
            segs.Offset.Clear();
            data = new byte[0];
            if (!File.Exists(path))
            {
                return 1;
            }
            List<byte> bytes = new List<byte>();
            uint baseAddr = 0;
            foreach (string text in File.ReadAllLines(path))
            {
                // Surrounding whitespace is trimmed and blank lines are skipped.
                string line = text.Trim();
                if (line == "")
                {
                    continue;
                }
                byte[] record;
                try
                {
                    // A colon followed by whole hex byte pairs gives an odd length, so an even
                    // length is rejected. Integer division then drops the colon; for example,
                    // ":00000001FF" has 11 characters and gives 5 bytes.
                    if (line[0] != ':' || line.Length % 2 == 0)
                    {
                        throw new FormatException();
                    }
                    record = new byte[line.Length / 2];
                    for (int i = 0; i < record.Length; i++)
                    {
                        // A non-hex pair throws here and is returned as 2.
                        record[i] = Convert.ToByte(line.Substring(1 + i * 2, 2), 16);
                    }
                }
                catch
                {
                    return Fail(segs);
                }
                //长度、地址、类型、数据、校验和
                byte sum = 0;
                foreach (byte b in record)
                {
                    // The byte sum wraps modulo 256, and a valid record including its checksum
                    // sums to 0.
                    sum += b;
                }
                // Five bytes are overhead: count, two address bytes, type and checksum. For
                // example, ":00000001FF" sums to 0x100, which wraps to 0, and has length 0 + 5, so
                // it passes.
                if (record.Length < 5 || record.Length != record[0] + 5 || sum != 0)
                {
                    return Fail(segs);
                }
                switch (record[3])
                {
                    case 0x00:
                        // The 16-bit record address is added to the current base. For example,
                        // base 0x08000000 and address 0x1234 give 0x08001234.
                        uint addr = baseAddr + (uint)((record[1] << 8) | record[2]);
                        int last = segs.flashAddr.Count - 1;
                        // A gap, an address going backwards or an overlapping repeat starts a new
                        // segment; segments are never merged or sorted.
                        if (last < 0 || segs.flashAddr[last] + segs.Len[last] != addr)
                        {
                            segs.flashAddr.Add(addr);
                            segs.Len.Add(0);
                            // The offset is the number of data bytes already collected, so
                            // segments are packed in file order.
                            segs.Offset.Add((uint)bytes.Count);
                            last++;
                        }
                        segs.Len[last] += record[0];
                        // Copies only the data between the type byte and the checksum.
                        for (int i = 4; i < record.Length - 1; i++)
                        {
                            bytes.Add(record[i]);
                        }
                        break;
                    case 0x01:
                        // The end-of-file record stops decoding, so later lines are never read. A
                        // file with no data records is reported as 2.
                        data = bytes.ToArray();
                        return bytes.Count == 0 ? Fail(segs) : (byte)0;
                    case 0x02:
                    case 0x04:
                        //扩展段地址(02)左移4位，扩展线性地址(04)左移16位
                        if (record[0] != 2)
                        {
                            return Fail(segs);
                        }
                        // For example, a 04 record with data 0800 sets the base to 0x08000000, and
                        // a 02 record with data 1000 sets it to 0x10000.
                        baseAddr = (uint)((record[4] << 8) | record[5]) << (record[3] == 0x02 ? 4 : 16);
                        break;
                    case 0x03:
                    // Start-address records are accepted and ignored.
                    case 0x05:
                        break;
                    default:
                        return Fail(segs);
                }
            }
            // A file without an end-of-file record is still accepted if it held data.
            data = bytes.ToArray();
            return bytes.Count == 0 ? Fail(segs) : (byte)0;
        }

        /// <summary>
        /// Returns 2 for every format failure. data is still the empty array set on entry, because
        /// it is only filled on success.
        /// </summary>
        private byte Fail(SegsInfo segs)
        {
            segs.flashAddr.Clear();
            segs.Len.Clear();
            segs.Offset.Clear();
            return 2;
        }
    }
}
