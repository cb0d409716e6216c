using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;

namespace GARLATIX
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds one MCU descriptor per chip class by copying that class's static settings (name,
        /// frequency list, flash layout, bootloader baud rate, RAM-code file, write packet size and
        /// connection type) and appends it to MCUList. The order of the blocks sets the order of
        /// MCUList, so any code that picks an entry by index depends on this sequence. Calling the
        /// method twice appends a second copy of every entry, because nothing clears the list
        /// first.
        /// </summary>
        private void MCUInit()
        {
            //L15xxA
            MCU _MCU = new MCU();
            _MCU.MCUName = ClassHC32L15xxA.MCUName;
            _MCU.FrequenceList = ClassHC32L15xxA.FrequecyList;
            _MCU.StartAddress = ClassHC32L15xxA.StartAddress;
            _MCU.PageSize = ClassHC32L15xxA.PageSize;
            _MCU.PageCount = ClassHC32L15xxA.PageCount;
            _MCU.FlashSize = ClassHC32L15xxA.FlashSize;
            _MCU.BootloaderBaudrate = ClassHC32L15xxA.BootloaderBaudrate;
            _MCU.RamCodeBinFile = ClassHC32L15xxA.RamCodeBinFile;
            _MCU.WritePacketSize = ClassHC32L15xxA.WritePacketSize;
            _MCU.IspConnection = ClassHC32L15xxA.IspConnection;
            MCUList.Add(_MCU);
            //L15xx8
            ClassHC32L15xxA _HC32L15xxA = new ClassHC32L15xxA();
            MCU _MCU1 = new MCU();
            _MCU1.MCUName = ClassHC32L15xx8.MCUName;
            _MCU1.FrequenceList = ClassHC32L15xx8.FrequecyList;
            _MCU1.StartAddress = ClassHC32L15xx8.StartAddress;
            _MCU1.PageSize = ClassHC32L15xx8.PageSize;
            _MCU1.PageCount = ClassHC32L15xx8.PageCount;
            _MCU1.FlashSize = ClassHC32L15xx8.FlashSize;
            _MCU1.BootloaderBaudrate = ClassHC32L15xx8.BootloaderBaudrate;
            _MCU1.RamCodeBinFile = ClassHC32L15xx8.RamCodeBinFile;
            _MCU1.WritePacketSize = ClassHC32L15xx8.WritePacketSize;
            _MCU1.IspConnection = ClassHC32L15xx8.IspConnection;
            MCUList.Add(_MCU1);
            ClassHC32L15xx8 _HC32L15xx8 = new ClassHC32L15xx8();
            //F14xxA
            MCU _MCU2 = new MCU();
            _MCU2.MCUName = ClassHC32F14xxA.MCUName;
            _MCU2.FrequenceList = ClassHC32F14xxA.FrequecyList;
            _MCU2.StartAddress = ClassHC32F14xxA.StartAddress;
            _MCU2.PageSize = ClassHC32F14xxA.PageSize;
            _MCU2.PageCount = ClassHC32F14xxA.PageCount;
            _MCU2.FlashSize = ClassHC32F14xxA.FlashSize;
            _MCU2.BootloaderBaudrate = ClassHC32F14xxA.BootloaderBaudrate;
            _MCU2.RamCodeBinFile = ClassHC32F14xxA.RamCodeBinFile;
            _MCU2.WritePacketSize = ClassHC32F14xxA.WritePacketSize;
            _MCU2.IspConnection = ClassHC32F14xxA.IspConnection;
            MCUList.Add(_MCU2);
            ClassHC32F14xxA HC32F14xxA = new ClassHC32F14xxA();
            //F14xx8
            MCU _MCU3 = new MCU();
            _MCU3.MCUName = ClassHC32F14xx8.MCUName;
            _MCU3.FrequenceList = ClassHC32F14xx8.FrequecyList;
            _MCU3.StartAddress = ClassHC32F14xx8.StartAddress;
            _MCU3.PageSize = ClassHC32F14xx8.PageSize;
            _MCU3.PageCount = ClassHC32F14xx8.PageCount;
            _MCU3.FlashSize = ClassHC32F14xx8.FlashSize;
            _MCU3.BootloaderBaudrate = ClassHC32F14xx8.BootloaderBaudrate;
            _MCU3.RamCodeBinFile = ClassHC32F14xx8.RamCodeBinFile;
            _MCU3.WritePacketSize = ClassHC32F14xx8.WritePacketSize;
            _MCU3.IspConnection = ClassHC32F14xx8.IspConnection;
            MCUList.Add(_MCU3);
            ClassHC32F14xx8 HC32F14xx8 = new ClassHC32F14xx8();
            //L110x4xx
            MCU _MCU4 = new MCU();
            _MCU4.MCUName = ClassHC32L110x4xx.MCUName;
            _MCU4.FrequenceList = ClassHC32L110x4xx.FrequecyList;
            _MCU4.StartAddress = ClassHC32L110x4xx.StartAddress;
            _MCU4.PageSize = ClassHC32L110x4xx.PageSize;
            _MCU4.PageCount = ClassHC32L110x4xx.PageCount;
            _MCU4.FlashSize = ClassHC32L110x4xx.FlashSize;
            _MCU4.BootloaderBaudrate = ClassHC32L110x4xx.BootloaderBaudrate;
            _MCU4.RamCodeBinFile = ClassHC32L110x4xx.RamCodeBinFile;
            _MCU4.WritePacketSize = ClassHC32L110x4xx.WritePacketSize;
            _MCU4.IspConnection = ClassHC32L110x4xx.IspConnection;
            MCUList.Add(_MCU4);
            ClassHC32L110x4xx _HC32L110x4xx = new ClassHC32L110x4xx();
            //L110x6xx
            MCU _MCU5 = new MCU();
            _MCU5.MCUName = ClassHC32L110x6xx.MCUName;
            _MCU5.FrequenceList = ClassHC32L110x6xx.FrequecyList;
            _MCU5.StartAddress = ClassHC32L110x6xx.StartAddress;
            _MCU5.PageSize = ClassHC32L110x6xx.PageSize;
            _MCU5.PageCount = ClassHC32L110x6xx.PageCount;
            _MCU5.FlashSize = ClassHC32L110x6xx.FlashSize;
            _MCU5.BootloaderBaudrate = ClassHC32L110x6xx.BootloaderBaudrate;
            _MCU5.RamCodeBinFile = ClassHC32L110x6xx.RamCodeBinFile;
            _MCU5.WritePacketSize = ClassHC32L110x6xx.WritePacketSize;
            _MCU5.IspConnection = ClassHC32L110x6xx.IspConnection;
            MCUList.Add(_MCU5);
            ClassHC32L110x6xx _HC32L110x6xx = new ClassHC32L110x6xx();
            //L13xx8
            MCU _MCU6 = new MCU();
            _MCU6.MCUName = ClassHC32L13xx8.MCUName;
            _MCU6.FrequenceList = ClassHC32L13xx8.FrequecyList;
            _MCU6.StartAddress = ClassHC32L13xx8.StartAddress;
            _MCU6.PageSize = ClassHC32L13xx8.PageSize;
            _MCU6.PageCount = ClassHC32L13xx8.PageCount;
            _MCU6.FlashSize = ClassHC32L13xx8.FlashSize;
            _MCU6.BootloaderBaudrate = ClassHC32L13xx8.BootloaderBaudrate;
            _MCU6.RamCodeBinFile = ClassHC32L13xx8.RamCodeBinFile;
            _MCU6.WritePacketSize = ClassHC32L13xx8.WritePacketSize;
            _MCU6.IspConnection = ClassHC32L13xx8.IspConnection;
            MCUList.Add(_MCU6);
            ClassHC32L13xx8 _HC32L13xx8 = new ClassHC32L13xx8();
            //F460xExx
            MCU _MCU7 = new MCU();
            _MCU7.MCUName = ClassHC32F460xExx.MCUName;
            _MCU7.FrequenceList = ClassHC32F460xExx.FrequecyList;
            _MCU7.StartAddress = ClassHC32F460xExx.StartAddress;
            _MCU7.PageSize = ClassHC32F460xExx.PageSize;
            _MCU7.PageCount = ClassHC32F460xExx.PageCount;
            _MCU7.FlashSize = ClassHC32F460xExx.FlashSize;
            _MCU7.BootloaderBaudrate = ClassHC32F460xExx.BootloaderBaudrate;
            _MCU7.RamCodeBinFile = ClassHC32F460xExx.RamCodeBinFile;
            _MCU7.WritePacketSize = ClassHC32F460xExx.WritePacketSize;
            _MCU7.IspConnection = ClassHC32F460xExx.IspConnection;
            MCUList.Add(_MCU7);
            ClassHC32F460xExx _HC32F460xExx = new ClassHC32F460xExx();
            //D391
            MCU _MCU8 = new MCU();
            _MCU8.MCUName = ClassHC32D391.MCUName;
            _MCU8.FrequenceList = ClassHC32D391.FrequecyList;
            _MCU8.StartAddress = ClassHC32D391.StartAddress;
            _MCU8.PageSize = ClassHC32D391.PageSize;
            _MCU8.PageCount = ClassHC32D391.PageCount;
            _MCU8.FlashSize = ClassHC32D391.FlashSize;
            _MCU8.BootloaderBaudrate = ClassHC32D391.BootloaderBaudrate;
            _MCU8.RamCodeBinFile = ClassHC32D391.RamCodeBinFile;
            _MCU8.WritePacketSize = ClassHC32D391.WritePacketSize;
            _MCU8.IspConnection = ClassHC32D391.IspConnection;
            MCUList.Add(_MCU8);
            ClassHC32D391 _HC32D391 = new ClassHC32D391();
            //HC32xx7xxAxx
            MCU _MCU9 = new MCU();
            _MCU9.MCUName = ClassHC32xx7xxAxx.MCUName;
            _MCU9.FrequenceList = ClassHC32xx7xxAxx.FrequecyList;
            _MCU9.StartAddress = ClassHC32xx7xxAxx.StartAddress;
            _MCU9.PageSize = ClassHC32xx7xxAxx.PageSize;
            _MCU9.PageCount = ClassHC32xx7xxAxx.PageCount;
            _MCU9.FlashSize = ClassHC32xx7xxAxx.FlashSize;
            _MCU9.BootloaderBaudrate = ClassHC32xx7xxAxx.BootloaderBaudrate;
            _MCU9.RamCodeBinFile = ClassHC32xx7xxAxx.RamCodeBinFile;
            _MCU9.WritePacketSize = ClassHC32xx7xxAxx.WritePacketSize;
            _MCU9.IspConnection = ClassHC32xx7xxAxx.IspConnection;
            MCUList.Add(_MCU9);
            ClassHC32xx7xxAxx _HC32xx7xxAxx = new ClassHC32xx7xxAxx();
            //HC32x19xxCxx
            MCU _MCU10 = new MCU();
            _MCU10.MCUName = ClassHC32x19xxCxx.MCUName;
            _MCU10.FrequenceList = ClassHC32x19xxCxx.FrequecyList;
            _MCU10.StartAddress = ClassHC32x19xxCxx.StartAddress;
            _MCU10.PageSize = ClassHC32x19xxCxx.PageSize;
            _MCU10.PageCount = ClassHC32x19xxCxx.PageCount;
            _MCU10.FlashSize = ClassHC32x19xxCxx.FlashSize;
            _MCU10.BootloaderBaudrate = ClassHC32x19xxCxx.BootloaderBaudrate;
            _MCU10.RamCodeBinFile = ClassHC32x19xxCxx.RamCodeBinFile;
            _MCU10.WritePacketSize = ClassHC32x19xxCxx.WritePacketSize;
            _MCU10.IspConnection = ClassHC32x19xxCxx.IspConnection;
            MCUList.Add(_MCU10);
            ClassHC32x19xxCxx _HC32x19xxCxx = new ClassHC32x19xxCxx();
            //F120
            MCU _MCU11 = new MCU();
            _MCU11.MCUName = ClassHC32F120.MCUName;
            _MCU11.FrequenceList = ClassHC32F120.FrequecyList;
            _MCU11.StartAddress = ClassHC32F120.StartAddress;
            _MCU11.PageSize = ClassHC32F120.PageSize;
            _MCU11.PageCount = ClassHC32F120.PageCount;
            _MCU11.FlashSize = ClassHC32F120.FlashSize;
            _MCU11.BootloaderBaudrate = ClassHC32F120.BootloaderBaudrate;
            _MCU11.RamCodeBinFile = ClassHC32F120.RamCodeBinFile;
            _MCU11.WritePacketSize = ClassHC32F120.WritePacketSize;
            _MCU11.IspConnection = ClassHC32F120.IspConnection;
            MCUList.Add(_MCU11);
            ClassHC32F120 _HC32F120 = new ClassHC32F120();
            //M120
            MCU _MCU12 = new MCU();
            _MCU12.MCUName = ClassHC32M120.MCUName;
            _MCU12.FrequenceList = ClassHC32M120.FrequecyList;
            _MCU12.StartAddress = ClassHC32M120.StartAddress;
            _MCU12.PageSize = ClassHC32M120.PageSize;
            _MCU12.PageCount = ClassHC32M120.PageCount;
            _MCU12.FlashSize = ClassHC32M120.FlashSize;
            _MCU12.BootloaderBaudrate = ClassHC32M120.BootloaderBaudrate;
            _MCU12.RamCodeBinFile = ClassHC32M120.RamCodeBinFile;
            _MCU12.WritePacketSize = ClassHC32M120.WritePacketSize;
            _MCU12.IspConnection = ClassHC32M120.IspConnection;
            MCUList.Add(_MCU12);
            ClassHC32M120 _HC32M120 = new ClassHC32M120();
            //F4A0
            MCU _MCU13 = new MCU();
            _MCU13.MCUName = ClassHC32F4A0.MCUName;
            _MCU13.FrequenceList = ClassHC32F4A0.FrequecyList;
            _MCU13.StartAddress = ClassHC32F4A0.StartAddress;
            _MCU13.PageSize = ClassHC32F4A0.PageSize;
            _MCU13.PageCount = ClassHC32F4A0.PageCount;
            _MCU13.FlashSize = ClassHC32F4A0.FlashSize;
            _MCU13.BootloaderBaudrate = ClassHC32F4A0.BootloaderBaudrate;
            _MCU13.RamCodeBinFile = ClassHC32F4A0.RamCodeBinFile;
            _MCU13.WritePacketSize = ClassHC32F4A0.WritePacketSize;
            _MCU13.IspConnection = ClassHC32F4A0.IspConnection;
            MCUList.Add(_MCU13);
            ClassHC32F4A0 _HC32F4A0 = new ClassHC32F4A0();
            // Version is set only after every chip entry has been added.
            Version = "V2.07";
        }
        /// <summary>
        /// Handshake that pulses RTS and DTR around a burst of sync bytes, then accepts the chip
        /// only if the first byte it sends back is 0x11. Returns 0 on success and 1 on no reply or
        /// a wrong first byte.
        /// </summary>
        public byte ConnectL005CMD()
        {
            // Twenty bytes: the pair 0x18, 0xff repeated ten times.
            byte[] ConnectCMD = new byte[] { 0x18, 0xff, 0x18, 0xff, 0x18, 0xff, 0x18, 0xff, 0x18, 0xff
                                            , 0x18, 0xff, 0x18, 0xff, 0x18, 0xff, 0x18, 0xff, 0x18, 0xff };
            // Both control lines are raised before the burst and dropped right after it, so the
            // burst goes out while they are high.
            SerialPort_Communiction.RtsEnable = true;
            SerialPort_Communiction.DtrEnable = true;
            Delay(0x0A);
            SerialOutBytes(ConnectCMD, 0, ConnectCMD.Length);
            SerialPort_Communiction.RtsEnable = false;
            SerialPort_Communiction.DtrEnable = false;
            // The wait gives the chip time to answer before the input buffer is checked, since the
            // check below does not block.
            Delay(100);

            // An empty input buffer counts as a failed connection, and SerialInBytes is not called
            // at all on this path.
            if (SerialPort_Communiction.BytesToRead == 0)
            {
                LogInfo("连接不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                // Reads exactly the number of bytes already buffered; only the first one decides
                // the outcome, and any other bytes are ignored.
                SerialInBytes(SerialPort_Communiction.BytesToRead, 1000);
                if (ReceiveData[0] != 0x11)
                {
                    LogInfo("连接不成功！");
                    RunErrorDisplay();
                    return 1;
                }
                else
                {
                    LogInfo("连接成功！");
                    return 0;
                }
            }
        }
        /// <summary>
        /// Simpler handshake: sends the single byte 0x18 and waits up to 1000 for a one-byte reply,
        /// retrying until the reply is 0x11 or eight attempts have been made.
        /// </summary>
        public byte ConnectCMD()
        {
            byte[] ConnectCMD = new byte[] { 0x18 };
            // The counter only limits the attempts to eight; it is not used inside the loop.
            for (int i = 8; i > 0; i--)
            {
                SerialOutBytes(ConnectCMD, 0, ConnectCMD.Length);
                SerialInBytes(1, 1000);
                if (ReceiveData[0] == 0x11)
                    break;
            }
            // After the loop, ReceiveData[0] holds the byte from the last read, so success here
            // means the final attempt (or the one that broke out) returned 0x11.
            if (ReceiveData[0] != 0x11)
            {
                LogInfo("连接不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                LogInfo("连接成功！");
                return 0;
            }
        }
        /// <summary>
        /// Asks a chip using the raw command style for its protection state. A first reply byte
        /// other than 0x01 is a failure; otherwise a third byte other than 0xff sets Encrypted. The
        /// method only ever sets Encrypted to true, so a value left over from an earlier check is
        /// kept when the chip reports 0xff.
        /// </summary>
        public byte ReadOutProtectionL006()
        {
            byte[] ReadOutProtectionCMD = new byte[] { 0x01, 0xFC, 0x0B, 0x00, 0x00, 0x02, 0x00, 0x00, 0x00, 0x00 };
            // The last byte is replaced by the additive checksum of the nine bytes before it, so
            // the checksum covers everything except itself.
            ReadOutProtectionCMD[ReadOutProtectionCMD.Length - 1] = CheckSum(ReadOutProtectionCMD, 0, ReadOutProtectionCMD.Length - 1);
            SerialOutBytes(ReadOutProtectionCMD, 0, ReadOutProtectionCMD.Length);
            // The reply is five bytes with a timeout of 10000; index 0 is the acknowledge byte and
            // index 2 carries the protection state.
            SerialInBytes(5, 10000);
            if (ReceiveData[0] != 0x01)
            {
                LogInfo("读取加密信息不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                if (ReceiveData[2] != 0xff)
                {
                    Encrypted = true;
                }
            }
            return 0;
        }
        /// <summary>
        /// Clears protection only when Encrypted is already set, so it must run after a protection
        /// reader. With Encrypted false it does nothing and returns 0. Otherwise the user must
        /// confirm a full erase; OK sends the erase command and clears Encrypted once the chip
        /// answers 0x01, while Cancel logs, shows the error display and returns 1.
        /// </summary>
        public byte Decrypt()
        {
            if (Encrypted == true)
            {
                DialogResult dr = ShowMessage("芯片已加密，确实需要全擦除吗？", "提示信息",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                if (dr == DialogResult.OK)
                {
                    // The fixed five-byte erase command, sent as is with no checksum added.
                    byte[] DecryptCMD = new byte[] { 0xB5, 0x34, 0x84, 0x52, 0xBF };
                    SerialOutBytes(DecryptCMD, 0, DecryptCMD.Length);
                    SerialInBytes(1, 10000);
                    if (ReceiveData[0] != 0x01)
                    {
                        LogInfo("全擦除不成功！");
                        RunErrorDisplay();
                        return 1;
                    }
                    else
                    {
                        // Encrypted is cleared only after the chip acknowledges, so a failed erase
                        // leaves the flag set and a later call would ask again.
                        Encrypted = false;
                    }
                }
                else
                {
                    LogInfo("芯片已加密！选择退出");
                    RunErrorDisplay();
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Announces a RAM-code load: one command byte 0x00, the load address and the length of
        /// BinData, each as four BitConverter bytes, then the additive checksum of those nine
        /// bytes. For example, address 0x20000000 and a 1024-byte image on a little-endian host
        /// give 00 | 00 00 00 20 | 00 04 00 00 | 24. The chip must answer 0x01 within 5000.
        /// </summary>
        public byte DowanloadRamCodeCMD(uint ramCodeAddress)
        {
            byte[] Cmd = new byte[] { 0x00 };
            byte[] startAdd = BitConverter.GetBytes(ramCodeAddress);
            // Summing byte by byte into a byte wraps modulo 256, which gives the same result
            // CheckSum(Command, 0, 9) would.
            byte CheckSum = 0x00;
            CheckSum += Cmd[0];
            CheckSum += startAdd[0];
            CheckSum += startAdd[1];
            CheckSum += startAdd[2];
            CheckSum += startAdd[3];
            // The length sent is BinData.Length alone; the checksum byte that DowanLoadRamCodeDate
            // appends is not counted in it.
            byte[] RamCodelength = BitConverter.GetBytes(this.BinData.Length);
            CheckSum += RamCodelength[0];
            CheckSum += RamCodelength[1];
            CheckSum += RamCodelength[2];
            CheckSum += RamCodelength[3];
            byte[] Command = new byte[10];//Cmd 1+ startAdd 4+length 4 + CheckSum 1
            Array.Copy(Cmd, 0, Command, 0, 1);
            Array.Copy(startAdd, 0, Command, 1, 4);
            Array.Copy(RamCodelength, 0, Command, 5, 4);
            Command[9] = CheckSum;
            SerialOutBytes(Command, 0, Command.Length);
            SerialInBytes(1, 5000);
            if (ReceiveData[0] != 0x01)
            {
                LogInfo("下载命令不成功！");
                RunErrorDisplay();
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Sends the RAM-code image followed by one additive checksum byte, after first writing the
        /// crystal value into the image's last four bytes. BinData is changed in place, so the
        /// patched value stays in the image after the call. The image must be at least four bytes
        /// long, or the patch throws.
        /// </summary>
        public byte DowanLoadRamCodeDate(uint crystal)
        {
            byte[] Send_ByteArray = new byte[this.BinData.Length + 1];
            // The patch has to come before the checksum, so the checksum covers the crystal value
            // the chip will actually receive.
            Array.Copy(BitConverter.GetBytes(crystal), 0, this.BinData, this.BinData.Length - 4, 4);
            byte CheckSum = this.CheckSum(this.BinData, 0, this.BinData.Length);
            Array.Copy(this.BinData, 0, Send_ByteArray, 0, this.BinData.Length);
            Send_ByteArray[this.BinData.Length] = CheckSum;
            SerialOutBytes(Send_ByteArray, 0, Send_ByteArray.Length);
            SerialInBytes(1,5000);
            if (ReceiveData[0] != 0x01)
            {
                LogInfo("下载数据不成功！");
                RunErrorDisplay();
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Sends the fixed ten-byte run command framed by 0xC0 on both ends, then reads an 11-byte
        /// reply. The reply is not inspected: the method logs success and returns 0 whatever comes
        /// back.
        /// </summary>
        public byte ExecuteCMD()
        {
            byte[] ExecuteCMD = new byte[] { 0xC0, 0, 0, 0, 0, 0, 0, 0, 0, 0xC0 };
            SerialOutBytes(ExecuteCMD, 0, ExecuteCMD.Length);
            SerialInBytes(11, 10000);
            LogInfo("下载并运行RAMCODE成功！");
            return 0;
        }
        /// <summary>
        /// Computes a 16-bit CRC over lenght bytes starting at offset. The register starts at
        /// 0xFFFF, each byte is folded in with the shift-and-xor steps below, and the result is
        /// complemented at the end. It is returned as two bytes in BitConverter order, which is low
        /// byte first on a little-endian host; the frame builders and checkers here compare in that
        /// same order.
        /// </summary>
        public byte[] Crc16Calc(byte[] HexStrBytes, int offset, int lenght)
        {
            ushort CRC = 0xFFFF;

            for (int i = offset; i < (offset + lenght); i++)
            {
                byte b = HexStrBytes[i];

                // Mixes the incoming byte with the low byte of the running CRC.
                b = (byte)(b ^ (CRC & 0x00FF));

                // Folds the low nibble into the high nibble, so one byte-wide update can replace
                // eight single-bit steps.
                b = (byte)(b ^ ((b & 0x0F) << 4));

                // Shifts out the consumed low byte and xors in three shifted copies of the mixed
                // byte. The shifts of 8, 3 and 4 correspond to the terms of the generator
                // polynomial.
                CRC = (ushort)((CRC >> 8) ^ (b << 8) ^ (b << 3) ^ (b >> 4));
            }

            // The final complement means an all-zero frame does not give a zero CRC.
            CRC ^= 0xFFFF;
            return BitConverter.GetBytes(CRC);
        }
        /// <summary>
        /// Builds a 0x65-style frame: the header byte 0x65, one length byte equal to Info.Length,
        /// the Info bytes, and the two CRC bytes computed over everything before them. For example,
        /// Info {0x10} gives the five bytes 0x65, 0x01, 0x10, crcLo, crcHi.
        /// </summary>
        public byte[] GenerateFrameByInfo(byte[] Info)
        {
            List<byte> FrameArray = new List<byte>() { 0x65 };
            // Convert.ToByte throws OverflowException when Info is longer than 255 bytes, so one
            // frame can carry at most 255 Info bytes; WriteRamCode's 243-byte packets fit.
            byte[] Lentmp = new byte[] { Convert.ToByte(Info.Length) };
            FrameArray.InsertRange(1, Lentmp);
            FrameArray.InsertRange(2, Info);
            // The CRC is taken before it is inserted, so it covers the header, the length byte and
            // Info, but not itself.
            byte[] CrcTemp = Crc16Calc(FrameArray.ToArray(), 0, FrameArray.ToArray().Length);
            FrameArray.InsertRange(2 + Info.Length, CrcTemp);
            return FrameArray.ToArray();
        }
        /// <summary>
        /// Checks a reply frame in three steps: the first byte must be 0x65, the last two bytes
        /// must equal Crc16Calc over all the bytes before them, and the status byte at index 2 must
        /// be zero. The CRC is located from Data.Length, so Data must hold exactly one frame. A bad
        /// header or CRC returns 1, so a caller sees the same value as for a status byte of 1.
        /// </summary>
        public byte ACKStatusCheck(byte[] Data, string ErrInfo)
        {
            if (Data[0] != 0x65)
            {
                LogInfo(ErrInfo);
                RunErrorDisplay();
                return 1;
            }
            // The CRC is recomputed on each pass of the loop; comparing byte by byte matches the
            // byte order that GenerateFrameByInfo wrote.
            for (int i = 0; i < 2; i++)
            {
                if (Crc16Calc(Data, 0, Data.Length - 2)[i] != Data[Data.Length - 2 + i])
                {
                    LogInfo(ErrInfo);
                    RunErrorDisplay();
                    return 1;
                }
            }
            // For a nonzero status, the FrameStatus name is logged first, with any exception from
            // that step ignored, then the caller's message; the raw status is returned so callers
            // can tell one error from another.
            if (Data[2] != 0x00)
            {
                try { LogInfo(((FrameStatus)Data[2]).ToString()); } catch { }
                LogInfo(ErrInfo);
                RunErrorDisplay();
                return Data[2];
            }
            return Data[2];
        }
        /// <summary>
        /// Same checks as the two-argument overload, but also logs SuccessInfo when the status byte
        /// is zero.
        /// </summary>
        public byte ACKStatusCheck(byte[] Data, string ErrInfo, string SuccessInfo)
        {
            if (Data[0] != 0x65)
            {
                LogInfo(ErrInfo);
                RunErrorDisplay();
                return 1;
            }
            for (int i = 0; i < 2; i++)
            {
                if (Crc16Calc(Data, 0, Data.Length - 2)[i] != Data[Data.Length - 2 + i])
                {
                    LogInfo(ErrInfo);
                    RunErrorDisplay();
                    return 1;
                }
            }
            if (Data[2] != 0x00)
            {
                try { LogInfo(((FrameStatus)Data[2]).ToString()); } catch { }
                LogInfo(ErrInfo);
                RunErrorDisplay();
                return Data[2];
            }
            else
            {
                LogInfo(SuccessInfo);
            }
            return Data[2];
        }
        /// <summary>
        /// Sends the one-byte Info 0x10 as a frame and expects a 13-byte reply frame back within
        /// 1000.
        /// </summary>
        public byte Queue()
        {
            byte[] Info = new byte[] { 0x10 };
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(13, 1000);
            return ACKStatusCheck(ReceiveData, "Query不成功！", "Query成功！");
        }
        /// <summary>
        /// Sends the divisor for the requested baud rate, 3000000 divided by BaudRate and rounded
        /// to the nearest whole number, as two bytes after the 0x11 command byte. For example,
        /// 115200 gives 26.04 + 0.5, which truncates to 26. A result above 65535 is cut to 16 bits
        /// by the ushort cast.
        /// </summary>
        public byte PPS()
        {
            ushort BrrTemp = (ushort)((3000000.0 / BaudRate) + 0.5);
            byte[] BrrValue = BitConverter.GetBytes(BrrTemp);
            byte[] Info = new byte[] { 0x11, BrrValue[0], BrrValue[1] };
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(5, 1000);
            return ACKStatusCheck(ReceiveData, "PPS不成功！", "PPS成功！");
        }
        /// <summary>
        /// Sends command 0x27 with a four-byte base address. Unused address bytes stay zero.
        /// </summary>
        public byte SetBaseAddr(byte[] BaseAddr)
        {
            byte[] Info = new byte[] { 0x27, 0, 0, 0, 0 };
            // ConstrainedCopy throws when BaseAddr is longer than the four free bytes; a shorter
            // array fills only the low positions.
            Array.ConstrainedCopy(BaseAddr, 0, Info, 1, BaseAddr.Length);
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(5, 1000);
            return ACKStatusCheck(ReceiveData, "SetFlashBaseAddr不成功！", "SetFlashBaseAddr成功！");
        }
        /// <summary>
        /// Reads Cnt bytes at a two-byte offset, decodes them as ASCII into a part number, and
        /// rejects the connection when it does not match the selected chip name. The reply length
        /// is fixed at 21 bytes, so Cnt must fit in it after the three leading bytes and the two
        /// CRC bytes.
        /// </summary>
        public byte ReadData(byte[] Offset, byte Cnt)
        {
            byte[] Info = new byte[] { 0x29, 0, 0, 0 };
            // Offset lands at positions 1 and 2; Info[3] is overwritten with Cnt right after, so
            // only a two-byte offset survives.
            Array.ConstrainedCopy(Offset, 0, Info, 1, Offset.Length);
            Info[3] = Cnt;
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(21, 1000);
            byte ret = ACKStatusCheck(ReceiveData, "读取商业编号不成功！", "读取商业编号成功！");
            if (ret != 0)
            {
                return ret;
            }
            else
            {
                byte[] Data = new byte[Cnt];
                // The returned data starts at index 3 of the reply, right after the header, length
                // and status bytes.
                Array.ConstrainedCopy(ReceiveData, 3, Data, 0, Data.Length);
                string PartNumber = System.Text.Encoding.ASCII.GetString(Data);
                LogInfo("商业编号：" + PartNumber);
                string Selected = SelectedMCU.MCUName;
                // Only the characters at positions 0 to 3, 6 and 9 are compared, so names that
                // differ elsewhere still match. Both strings must be at least ten characters long,
                // or Substring throws.
                if (Selected.Substring(0, 4) != PartNumber.Substring(0, 4) || Selected.Substring(6, 1) != PartNumber.Substring(6, 1) || Selected.Substring(9, 1) != PartNumber.Substring(9, 1))
                {
                    LogInfo("请选择正确的目标MCU! 连接的MCU商业编号为：" + PartNumber, InfoColor.Red);
                    RunErrorDisplay();
                    return 1;
                }
                else
                {
                   
                    return 0;
                }
            }
        }
        /// <summary>
        /// Writes the RAM-code image with command 0x28 after patching the crystal value into its
        /// last four bytes. Each packet carries a two-byte start offset and up to 240 data bytes,
        /// and each must be acknowledged before the next is sent. For example, a 600-byte image
        /// gives three packets at offsets 0, 240 and 480, the last one 120 bytes long. An image of
        /// 240 bytes or less goes out as one packet at offset 0.
        /// </summary>
        public byte WriteRamCode(uint Crystal)
        {
            byte ret = 0x01;
            int RamCodeLen = BinData.Length;
            // As in DowanLoadRamCodeDate, the patch changes BinData itself and needs at least four
            // bytes.
            Array.Copy(BitConverter.GetBytes(Crystal), 0, BinData, RamCodeLen - 4, 4);
            if (RamCodeLen > 240)
            {
                // Rounds up: 480 bytes give 2 packets, 481 give 3.
                int PacketCount = RamCodeLen % 240 == 0 ? RamCodeLen / 240 : RamCodeLen / 240 + 1;
                ushort StartOffset = 0;
                // The loop sends every full packet except the last one; the final, possibly
                // shorter packet is built after it.
                for (int i = 0; i < PacketCount - 1; i++)
                {
                    byte[] Info = new byte[243];
                    Info[0] = 0x28;
                    Info[1] = BitConverter.GetBytes(StartOffset)[0];
                    Info[2] = BitConverter.GetBytes(StartOffset)[1];
                    Array.ConstrainedCopy(BinData, i * 240, Info, 3, 240);
                    byte[] FrameArray = GenerateFrameByInfo(Info);
                    SerialOutBytes(FrameArray, 0, FrameArray.Length);
                    SerialInBytes(5, 5000);
                    ret = ACKStatusCheck(ReceiveData, "写RamCode不成功！");
                    // The first rejected packet stops the transfer and its status is returned, so
                    // later packets are never sent.
                    if (ret != 0)
                    {
                        return ret;
                    }
                    StartOffset += 240;
                }
                // The remainder is 1 to 240 bytes, so a length that is an exact multiple of 240
                // still ends with a full packet here rather than an empty one.
                byte[] Info1 = new byte[RamCodeLen-(PacketCount-1)*240+3];
                Info1[0] = 0x28;
                Info1[1] = BitConverter.GetBytes(StartOffset)[0];
                Info1[2] = BitConverter.GetBytes(StartOffset)[1];
                Array.ConstrainedCopy(BinData, (PacketCount-1) * 240, Info1, 3, RamCodeLen-(PacketCount - 1) * 240);
                byte[] FrameArray1 = GenerateFrameByInfo(Info1);
                SerialOutBytes(FrameArray1, 0, FrameArray1.Length);
                SerialInBytes(5, 5000);
                return ACKStatusCheck(ReceiveData, "写RamCode不成功！");
            }
            else
            {
                // Single-packet path with offset 0; the Info length is the image length plus 3.
                byte[] Info = new byte[RamCodeLen + 3];
                Info[0] = 0x28;
                Info[1] = 0;
                Info[2] = 0;
                Array.ConstrainedCopy(BinData, 0, Info, 3, RamCodeLen);
                byte[] FrameArray = GenerateFrameByInfo(Info);
                SerialOutBytes(FrameArray, 0, FrameArray.Length);
                SerialInBytes(5, 5000);
                return ACKStatusCheck(ReceiveData, "写RamCode不成功！");
            }
        }
        /// <summary>
        /// Reads the protection state with command 0x2B 0x55 and a seven-byte reply. A zero byte at
        /// index 3 means the flash is protected: the method sets Encrypted, logs it and returns 1
        /// without erasing anything. A frame error or nonzero status returns that value unchanged.
        /// </summary>
        public byte UploadReadOutProtectionL008()
        {
            byte ret = 0x01;
            byte[] Info = new byte[] { 0x2B, 0x55 };
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(7, 1000);
            ret = ACKStatusCheck(ReceiveData, "ReadOutProtection不成功！", "ReadOutProtection成功！");
            if (ret != 0)
            {
                return ret;
            }
            else
            {
                // Index 3 is the first data byte after header, length and status; only the exact
                // value 0x00 counts as protected.
                if (ReceiveData[3] == 0x00)
                {
                    Encrypted = true;
                    LogInfo("MCU Flash被加密！");
                    RunErrorDisplay();
                    return 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same query as UploadReadOutProtectionL008, but a protected chip is cleared instead of
        /// rejected. With CheckBox_Encrypt checked, it sends the erase command 0x20 and returns its
        /// status. Otherwise it sends 0x2B 0xFF and clears Encrypted only when that is
        /// acknowledged.
        /// </summary>
        public byte ReadOutProtectionL008()
        {
            byte ret = 0x01;
            byte[] Info = new byte[] { 0x2B, 0x55 };
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(7, 1000);
            ret = ACKStatusCheck(ReceiveData, "ReadOutProtection不成功！", "ReadOutProtection成功！");
            if (ret != 0)
            {
                return ret;
            }
            else
            {
                if (ReceiveData[3] == 0x00)
                {
                    Encrypted = true;
                    // The erase path returns right away and leaves Encrypted set to true even when
                    // the erase succeeds.
                    if (CheckBox_Encrypt.Checked)
                    {
                        byte[] InfoEra = new byte[] { 0x20 };
                        byte[] FrameArrayEra = GenerateFrameByInfo(InfoEra);
                        SerialOutBytes(FrameArrayEra, 0, FrameArrayEra.Length);
                        SerialInBytes(5, 1000);
                        return ACKStatusCheck(ReceiveData, "MainErase不成功！", "MainErase成功！");
                    }
                    else
                    {
                        // Seven-byte reply, the same length as the query, since the same command
                        // byte is used with a different argument.
                        byte[] InfoDecrypt = new byte[] { 0x2B, 0xFF };
                        byte[] FrameArrayDecrypt = GenerateFrameByInfo(InfoDecrypt);
                        SerialOutBytes(FrameArrayDecrypt, 0, FrameArrayDecrypt.Length);
                        SerialInBytes(7, 1000);
                        ret = ACKStatusCheck(ReceiveData, "解密不成功！", "解密成功！");
                        if (ret != 0)
                        {
                            return ret;
                        }
                        Encrypted = false;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Sends command 0x30 with a four-byte address. If Addr has fewer than four bytes, the
        /// preset bytes stay in the remaining positions; more than four throws.
        /// </summary>
        public byte Jump(byte[] Addr)
        {
            byte[] Info = new byte[] { 0x30, 0x04, 0x08, 0x00, 0x20 };
            Array.ConstrainedCopy(Addr, 0, Info, 1, Addr.Length);
            byte[] FrameArray = GenerateFrameByInfo(Info);
            SerialOutBytes(FrameArray, 0, FrameArray.Length);
            SerialInBytes(5, 1000);
            return ACKStatusCheck(ReceiveData, "Jump不成功！", "Jump成功！");
        }
        /// <summary>
        /// Like ConnectCMD, but the sync byte is followed by an interface-mode byte and their
        /// additive checksum. With half duplex selected, the command is 0x18, 0x01, 0x19; otherwise
        /// it is 0x18, 0x02, 0x1A. It retries up to eight times until the reply is 0x11.
        /// </summary>
        public byte ConnectL012CMD()
        {
            byte InterfaceMode = (byte)(RadioButton_HalfDuplex.Checked == true ? 0x01 : 0x02);
            byte[] ConnectCMD = new byte[] { 0x18, InterfaceMode, 0x00 };
            ConnectCMD[2] = CheckSum(ConnectCMD, 0, 2);
            for (int i = 8; i > 0; i--)
            {
                SerialOutBytes(ConnectCMD, 0, ConnectCMD.Length);
                SerialInBytes(1, 1000);
                if (ReceiveData[0] == 0x11)
                    break;
            }
            if (ReceiveData[0] != 0x11)
            {
                LogInfo("连接不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                LogInfo("连接成功！");
                return 0;
            }
        }
        /// <summary>
        /// Sends a fixed ten-byte connect sequence starting with 0x18, with the same eight-attempt
        /// retry and 0x11 acceptance rule as ConnectCMD.
        /// </summary>
        public byte ConnectL020CMD()
        {
            byte[] ConnectCMD = new byte[] { 0x18, 0x48, 0x44, 0x53, 0x43, 0x42, 0x4f, 0x4f, 0x54, 0x6E };
            for (int i = 8; i > 0; i--)
            {
                SerialOutBytes(ConnectCMD, 0, ConnectCMD.Length);
                SerialInBytes(1, 1000);
                if (ReceiveData[0] == 0x11)
                    break;
            }
            if (ReceiveData[0] != 0x11)
            {
                LogInfo("连接不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                LogInfo("连接成功！");
                return 0;
            }
        }
        /// <summary>
        /// Adds lenght bytes starting at offset into a byte, so the sum wraps modulo 256; for
        /// example, 0xF0 plus 0x20 gives 0x10. A zero length returns 0.
        /// </summary>
        public byte CheckSum(byte[] data, int offset, int lenght)
        {
            byte checksum = 0x00;
            for (int i = offset; i < (offset + lenght); i++)
            {
                checksum += data[i];
            }
            return checksum;
        }
        /// <summary>
        /// Asks the chip to switch to BaudRate, using a 0x49 frame with an additive checksum, and
        /// changes the local port speed only after the chip acknowledges. Switching the port first
        /// would make the acknowledgement unreadable at the old speed.
        /// </summary>
        public byte SetBaudRate(int BaudRate)
        {
            List<byte> FrameArray = new List<byte>() { 0x49 };
            byte[] Cmd, Len, xBaudRate;
            Cmd = new byte[] { 0x01 };
            Len = new byte[] { 0x04, 0x00 };
            xBaudRate = BitConverter.GetBytes(BaudRate);
            FrameArray.InsertRange(1, Cmd);
            // Frame layout: 0x49, command 0x01, four zero bytes, length 0x04 0x00, four baud-rate
            // bytes, then the checksum at index 12, for 13 bytes in total.
            FrameArray.InsertRange(2, new byte[] { 0x00, 0x00, 0x00, 0x00 });
            FrameArray.InsertRange(6, Len);
            FrameArray.InsertRange(8, xBaudRate);
            byte[] CheckSumTemp = new byte[] { CheckSum(FrameArray.ToArray(), 0, FrameArray.ToArray().Length) };
            FrameArray.InsertRange(12, CheckSumTemp);
            // Up to five attempts. Success breaks out before the decrement, so i is 0 only after
            // five failed replies.
            int i = 5;
            do
            {
                SerialOutBytes(FrameArray.ToArray(), 0, FrameArray.ToArray().Length);
                // The short timeout of 50 per attempt keeps the five retries brief.
                SerialInBytes(9, 50);
                byte ret = SetBaudRateACKCheck(ReceiveData);
                if (ret == 0)
                {
                    LogInfo("更改波特率设置成功！");
                    break;
                }
                i--;
            } while (i > 0);
            if (i == 0)
            {
                LogInfo("更改波特率设置不成功！");
                RunErrorDisplay();
                return 1;
            }
            else
            {
                // The host port moves to the new speed only here, after a good acknowledgement; on
                // failure it stays at the old speed.
                SerialPort_Communiction.BaudRate = BaudRate;
                return 0;
            }
        }
        /// <summary>
        /// Accepts a reply only when byte 0 is 0x49 and byte 8 equals the checksum of bytes 0 to 7,
        /// then returns byte 1 as the status; framing errors return 1. Data must hold at least nine
        /// bytes.
        /// </summary>
        public byte SetBaudRateACKCheck(byte[] Data)
        {
            if (Data[0] != 0x49)
            {
                return 1;
            }
            if (CheckSum(Data, 0, 8) != Data[8])
            {
                return 1;
            }
            return Data[1];
        }
        /// <summary>
        /// Sends the 0x49 query with command 0x08, a zero address and a zero length, nine bytes
        /// with the checksum. It returns 1 either when the reply fails CheckEncryptACKCheck or when
        /// the reply marks the flash as protected.
        /// </summary>
        public byte UploadCheckEncrypt()
        {
            List<byte> FrameArray = new List<byte>() { 0x49 };
            byte[] Cmd, Addr, Len;
            Cmd = new byte[] { 0x08 };
            Addr = new byte[4];
            Len = new byte[2];
            FrameArray.InsertRange(1, Cmd);
            FrameArray.InsertRange(2, Addr);
            FrameArray.InsertRange(6, Len);
            // The checksum covers the eight bytes before it and is inserted at index 8, the end of
            // the frame.
            byte[] CheckSumTemp = new byte[] { CheckSum(FrameArray.ToArray(), 0, FrameArray.ToArray().Length) };
            FrameArray.InsertRange(8, CheckSumTemp);
            SerialOutBytes(FrameArray.ToArray(), 0, FrameArray.ToArray().Length);
            SerialInBytes(10, 5000);
            if (CheckEncryptACKCheck(ReceiveData) != 0)
            {
                LogInfo("加密检查不成功！");
                RunErrorDisplay();
                return 1;
            }
            // Any nonzero byte at index 8 of the ten-byte reply counts as protected.
            if (Convert.ToBoolean(ReceiveData[8]))
            {
                LogInfo("MCU Flash被加密！");
                RunErrorDisplay();
                return 1;
            }
            return 0;
        }
    }
}
