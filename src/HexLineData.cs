/*
 * Mutable value type holding one record's parsed fields, with no validation or behavior of its
 * own.
 */
namespace GARLATIX
{
    /// <summary>
    /// Intel HEX 文件中的一行记录
    /// </summary>
    public struct HexLineData
    {
        public byte DataLength;
        public ushort Address;
        public string DataType;
        public byte[] Data;
        public byte CheckSum;
    }
}
