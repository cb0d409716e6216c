/*
 * Defines the HC32L17x/HC32L19x family, whose connect sequence drives the bootloader directly
 * instead of calling LoadRamCode. It switches the port speed through PPS, checks read protection,
 * and writes and runs the RamCode itself. Concrete classes supply only the name and flash
 * geometry.
 */
using System;

namespace GARLATIX
{
    /// <summary>
    /// L008系列(HC32L17x/HC32L19x)：0x65帧的Bootloader，PPS后提高波特率，
    /// RamCode写入0x20000000，核对商业编号后跳转运行
    /// </summary>
    public abstract class ClassL008 : ClassMCU
    {
        public static readonly string[] FrequecyList = { "24000000", "22120000", "16000000", "8000000", "4000000" };
        public static readonly string PageSize = "512";
        public static readonly int BootloaderBaudrate = 9600;
        public static readonly string RamCodeBinFile = "RamCode/L008.bin";
        public static readonly uint WritePacketSize = 512;
        public static readonly string IspConnection = "ISP连接：串口TXD接MCU的RXD，串口RXD接MCU的TXD，共地；点击下载后8秒内复位MCU进入ISP模式。请选择通信时钟频率。";

        protected ClassL008(string mcuName) : base(mcuName)
        {
        }

        protected override byte Connect(bool upload)
        {
            // SetBaseAddr is sent before WriteRamCode, and Jump targets the same 0x20000000; on a
            // little-endian host BitConverter yields the bytes 00 00 00 20. Any nonzero step stops
            // the rest.
            return Run(Form.ConnectCMD, Form.Queue, PPS,
                upload ? (Func<byte>)Form.UploadReadOutProtectionL008 : Form.ReadOutProtectionL008,
                () => Form.SetBaseAddr(BitConverter.GetBytes(0x20000000)),
                () => Form.WriteRamCode(Form.Crystal),
                () => Form.ReadData(new byte[2], 16),
                () => Form.Jump(BitConverter.GetBytes(0x20000000)));
        }

        /// <summary>
        /// 芯片应答PPS后，串口切换到新的波特率
        /// </summary>
        private static byte PPS()
        {
            byte result = Form.PPS();
            // Only a 0 result switches the port to Form.BaudRate; on failure the port keeps its
            // current rate and the nonzero code ends Connect.
            if (result == 0)
                Form.SerialPort_Communiction.BaudRate = Form.BaudRate;
            return result;
        }
    }

    public class ClassHC32xx7xxAxx : ClassL008
    {
        public static readonly string MCUName = "HC32xx7xxAxx";
        public static readonly string PageCount = "256";
        public static readonly string FlashSize = "128KB";

        public ClassHC32xx7xxAxx() : base(MCUName)
        {
        }
    }

    public class ClassHC32x19xxCxx : ClassL008
    {
        public static readonly string MCUName = "HC32x19xxCxx";
        /// <summary>
        /// 512 pages × 512 bytes = 262144 bytes = 256KB; the 256-page class gives 128KB.
        /// </summary>
        public static readonly string PageCount = "512";
        public static readonly string FlashSize = "256KB";

        public ClassHC32x19xxCxx() : base(MCUName)
        {
        }
    }
}
