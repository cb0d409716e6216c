/*
 * Defines the HC32L15/HC32F146/HC32M140 chip family. The abstract base holds the settings the
 * family shares and replaces the whole connect sequence. Each concrete class adds only its name,
 * page count and flash size. Constructing a concrete class passes its name to ClassMCU, which
 * registers the download and upload handlers that call Connect here.
 */
namespace GARLATIX
{
    /// <summary>
    /// L005系列(HC32L15/HC32F146/HC32M140)：RTS/DTR进入ISP，先查询读保护，加密的芯片确认后全擦除
    /// </summary>
    public abstract class ClassL005 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "4000000", "8000000", "12000000", "16000000", "20000000", "24000000", "32000000" };
        public static readonly string PageSize = "512";
        public static readonly int BootloaderBaudrate = 9600;
        public static readonly string RamCodeBinFile = "RamCode/L005.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；串口RTS接复位(RESET)，DTR接MODE引脚，由软件控制进入ISP模式。请选择外部晶振频率。";

        protected ClassL005(string mcuName) : base(mcuName)
        {
        }

        /// <summary>
        /// Overrides the whole connect sequence, so ConnectCommand is never consulted for this
        /// family; each Run stops at the first step that returns nonzero.
        /// </summary>
        protected override byte Connect(bool upload)
        {
            if (upload)
                return Run(Form.ConnectL005CMD, LoadRamCode, Form.UploadCheckEncrypt);
            // When downloading, the protection query and Decrypt run before LoadRamCode, so the
            // RamCode is loaded only after both return 0, and no separate encryption check follows
            // it.
            return Run(Form.ConnectL005CMD, Form.ReadOutProtectionL006, Form.Decrypt, LoadRamCode);
        }
    }

    public class ClassHC32L15xxA : ClassL005
    {
        public static readonly string MCUName = "HC32L15xxA";
        /// <summary>
        /// Page count times PageSize agrees with FlashSize: 256 × 512 = 131072 bytes = 128KB, and
        /// the 128-page variants give 65536 bytes = 64KB.
        /// </summary>
        public static readonly string PageCount = "256";
        public static readonly string FlashSize = "128KB";

        public ClassHC32L15xxA() : base(MCUName)
        {
        }
    }

    public class ClassHC32L15xx8 : ClassL005
    {
        public static readonly string MCUName = "HC32L15xx8";
        public static readonly string PageCount = "128";
        public static readonly string FlashSize = "64KB";

        public ClassHC32L15xx8() : base(MCUName)
        {
        }
    }

    public class ClassHC32F14xxA : ClassL005
    {
        public static readonly string MCUName = "HC32F146xA/HC32M140xA";
        public static readonly string PageCount = "256";
        public static readonly string FlashSize = "128KB";

        public ClassHC32F14xxA() : base(MCUName)
        {
        }
    }

    public class ClassHC32F14xx8 : ClassL005
    {
        public static readonly string MCUName = "HC32F146x8/HC32M140x8";
        public static readonly string PageCount = "128";
        public static readonly string FlashSize = "64KB";

        public ClassHC32F14xx8() : base(MCUName)
        {
        }
    }
}
