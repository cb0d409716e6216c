/*
 * Defines the HC32L13x family. It uses the base connect sequence, then a download that erases,
 * resets and loads a second RamCode before the common programming steps and encryption.
 */
namespace GARLATIX
{
    /// <summary>
    /// M002系列(HC32L13x)：擦除后用命令重启加密的芯片，再写入并运行0x20001000处的Upper RamCode
    /// </summary>
    public abstract class ClassM002 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "24000000", "22120000", "16000000", "8000000", "4000000" };
        public static readonly string PageSize = "512";
        public static readonly int BootloaderBaudrate = 9600;
        public static readonly string RamCodeBinFile = "RamCode/M002.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；点击下载后8秒内复位MCU进入ISP模式。请选择通信时钟频率。";

        protected ClassM002(string mcuName) : base(mcuName)
        {
        }

        protected override byte Download()
        {
            // RamCheck and RamJump both take 0x20001000 and bracket WriteUpperRameCode; any
            // failing step skips everything after it, programming included.
            return Run(Form.EraseProcess, Form.MCUResetM002, () => Form.RamCheck(0x20001000), Form.WriteUpperRameCode,
                () => Form.RamJump(0x20001000), () => CommonSteps("Normal"), Form.EncryptProcess);
        }
    }

    public class ClassHC32L13xx8 : ClassM002
    {
        public static readonly string MCUName = "HC32L13xx8";
        /// <summary>
        /// 128 pages × 512 bytes = 65536 bytes = 64KB.
        /// </summary>
        public static readonly string PageCount = "128";
        public static readonly string FlashSize = "64KB";

        public ClassHC32L13xx8() : base(MCUName)
        {
        }
    }
}
