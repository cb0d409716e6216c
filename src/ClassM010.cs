/*
 * Defines the HC32F460/HC32D391 family, which uses its own connect command and 8192-byte pages. It
 * passes the type string "M010" to programming, verification and encryption. Between programming
 * and encryption it writes a page-disorder setting built by WriteDisorder from MainForm values.
 */
using System;

namespace GARLATIX
{
    /// <summary>
    /// M010系列(HC32F460/HC32D391)：编程时跳过0x410起的保护字，编程后写乱序页设置，再设置读保护
    /// </summary>
    public abstract class ClassM010 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "8000000", "16000000", "20000000" };
        public static readonly string PageSize = "8192";
        public static readonly int BootloaderBaudrate = 115200;
        public static readonly string RamCodeBinFile = "RamCode/M010.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；MODE引脚接高电平，点击下载后8秒内复位MCU进入ISP模式。请选择通信时钟频率。";

        protected ClassM010(string mcuName) : base(mcuName)
        {
        }

        protected override byte ConnectCommand()
        {
            // Shared with the M020 family; it replaces only the first step of the base Connect, so
            // LoadRamCode and the encryption check still follow.
            return Form.ConnectL020CMD();
        }

        protected override byte Download()
        {
            // WriteDisorder runs after programming and before EncryptProcess, so a failed disorder
            // write also skips encryption.
            return Run(Form.EraseProcess, Form.MCUResetM002, () => CommonSteps("M010"), WriteDisorder, () => Form.EncryptProcess("M010"));
        }

        /// <summary>
        /// 在0x418写入乱序使能字PAGE_DISORDER_EN，随后是乱序页设置(4字节，低字节在前)
        /// </summary>
        private static byte WriteDisorder()
        {
            // Eight bytes: bytes 0 to 3 take the first four bytes of PAGE_DISORDER_EN, and bytes 4
            // to 7 the first four of DisorderValue.
            byte[] data = new byte[8];
            Array.Copy(BitConverter.GetBytes(MainForm.PAGE_DISORDER_EN), 0, data, 0, 4);
            Array.Copy(BitConverter.GetBytes(Form.DisorderValue()), 0, data, 4, 4);
            return Form.WriteDisorderProcess(BitConverter.GetBytes(0x418), data);
        }
    }

    public class ClassHC32F460xExx : ClassM010
    {
        public static readonly string MCUName = "HC32F460xExx";
        /// <summary>
        /// 64 pages × 8192 bytes = 524288 bytes = 512KB.
        /// </summary>
        public static readonly string PageCount = "64";
        public static readonly string FlashSize = "512KB";

        public ClassHC32F460xExx() : base(MCUName)
        {
        }
    }

    public class ClassHC32D391 : ClassM010
    {
        public static readonly string MCUName = "HC32D391";
        public static readonly string PageCount = "64";
        public static readonly string FlashSize = "512KB";

        public ClassHC32D391() : base(MCUName)
        {
        }
    }
}
