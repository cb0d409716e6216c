/*
 * Defines the HC32F4A0 family, which shares the M010 connect command and the M002 reset step. It
 * has no upper RamCode or disorder steps, programs with "Normal" and encrypts with "M020".
 */
namespace GARLATIX
{
    /// <summary>
    /// M020系列(HC32F4A0)：擦除后用命令重启加密的芯片，编程后设置读保护和写保护
    /// </summary>
    public abstract class ClassM020 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "8000000", "16000000", "20000000" };
        public static readonly string PageSize = "8192";
        public static readonly int BootloaderBaudrate = 115200;
        public static readonly string RamCodeBinFile = "RamCode/M020.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；MODE引脚接高电平，点击下载后8秒内复位MCU进入ISP模式。请选择通信时钟频率。";

        protected ClassM020(string mcuName) : base(mcuName)
        {
        }

        protected override byte ConnectCommand()
        {
            return Form.ConnectL020CMD();
        }

        protected override byte Download()
        {
            // EncryptProcess receives "M020", while programming and verification use "Normal".
            return Run(Form.EraseProcess, Form.MCUResetM002, () => CommonSteps("Normal"), () => Form.EncryptProcess("M020"));
        }
    }

    public class ClassHC32F4A0 : ClassM020
    {
        public static readonly string MCUName = "HC32F4A0";
        /// <summary>
        /// 256 pages × 8192 bytes = 2097152 bytes = 2MB.
        /// </summary>
        public static readonly string PageCount = "256";
        public static readonly string FlashSize = "2MB";

        public ClassHC32F4A0() : base(MCUName)
        {
        }
    }
}
