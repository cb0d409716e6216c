/*
 * Defines the HC32F120/HC32M120 family. Its own connect command replaces the first base connect
 * step. Its download reuses the M001 reset step after erasing, then passes "M012" to programming,
 * verification and encryption.
 */
namespace GARLATIX
{
    /// <summary>
    /// M012系列(HC32F120/HC32M120)：单线或双线连接，编程时跳过0xC8起的保护字，擦除后加密的芯片需要手动重启
    /// </summary>
    public abstract class ClassM012 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "8000000", "16000000", "32000000" };
        public static readonly string PageSize = "512";
        public static readonly int BootloaderBaudrate = 9600;
        public static readonly string RamCodeBinFile = "RamCode/M012.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：双线(全双工)时串口TXD接MCU的RXD，串口RXD接MCU的TXD；单线(半双工)时TXD与RXD一同接MCU的通信引脚；共地，点击下载后8秒内复位MCU进入ISP模式。请选择接口模式和通信时钟频率。";

        protected ClassM012(string mcuName) : base(mcuName)
        {
        }

        protected override byte ConnectCommand()
        {
            // Only the command differs; LoadRamCode and the encryption check of the base Connect
            // still follow it.
            return Form.ConnectL012CMD();
        }

        protected override byte Download()
        {
            // Same order as the M001 family, except that the common steps and encryption receive
            // "M012" instead of "Normal" and no argument.
            return Run(Form.EraseProcess, Form.MCUResetM001, () => CommonSteps("M012"), () => Form.EncryptProcess("M012"));
        }
    }

    public class ClassHC32F120 : ClassM012
    {
        public static readonly string MCUName = "HC32F120";
        /// <summary>
        /// 64 pages × 512 bytes = 32768 bytes = 32KB.
        /// </summary>
        public static readonly string PageCount = "64";
        public static readonly string FlashSize = "32KB";

        public ClassHC32F120() : base(MCUName)
        {
        }
    }

    public class ClassHC32M120 : ClassM012
    {
        public static readonly string MCUName = "HC32M120";
        public static readonly string PageCount = "64";
        public static readonly string FlashSize = "32KB";

        public ClassHC32M120() : base(MCUName)
        {
        }
    }
}
