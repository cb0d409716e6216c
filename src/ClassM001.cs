/*
 * Defines the HC32L110 family, which keeps the base connect sequence and changes only the download
 * order by inserting a reset step after erasing. The two concrete classes differ only in name and
 * flash geometry.
 */
namespace GARLATIX
{
    /// <summary>
    /// M001系列(HC32L110)：擦除后加密的芯片需要手动重启
    /// </summary>
    public abstract class ClassM001 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "24000000", "22120000", "16000000", "8000000", "4000000" };
        public static readonly string PageSize = "512";
        public static readonly int BootloaderBaudrate = 9600;
        public static readonly string RamCodeBinFile = "RamCode/M001.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；点击下载后8秒内复位MCU进入ISP模式。请选择通信时钟频率。";

        protected ClassM001(string mcuName) : base(mcuName)
        {
        }

        protected override byte Download()
        {
            // MCUResetM001 sits between erase and programming; if it returns nonzero, Run stops
            // and nothing is blank-checked or programmed.
            return Run(Form.EraseProcess, Form.MCUResetM001, () => CommonSteps("Normal"), Form.EncryptProcess);
        }
    }

    public class ClassHC32L110x4xx : ClassM001
    {
        public static readonly string MCUName = "HC32L110x4xx";
        /// <summary>
        /// 32 pages × 512 bytes = 16384 bytes = 16KB; 64 pages give 32KB.
        /// </summary>
        public static readonly string PageCount = "32";
        public static readonly string FlashSize = "16KB";

        public ClassHC32L110x4xx() : base(MCUName)
        {
        }
    }

    public class ClassHC32L110x6xx : ClassM001
    {
        public static readonly string MCUName = "HC32L110x6xx";
        public static readonly string PageCount = "64";
        public static readonly string FlashSize = "32KB";

        public ClassHC32L110x6xx() : base(MCUName)
        {
        }
    }
}
